/*
 * The app's online services; for now the Facebook manager.
 */
using Fenrivel.Facebook;

namespace Fenrivel.Online
{
	public class GameOnlineManager
	{
		public GameOnlineManager(FacebookManager facebookManager)
		{
			m_facebookManager = facebookManager;
		}

		public FacebookManager m_facebookManager { get; private set; }
	}
}
