/*
 * Error texts the engine's WWW reports, compared against to tell transport failures apart.
 */
namespace Fenrivel.AWS {
	public static class WWWErrorStr {
		/// <summary>
		/// The engine's error text for a connection the host refused or could not be reached.
		/// </summary>
		public const string m_couldNotConnect = "Couldn't connect to host";
	}
}
