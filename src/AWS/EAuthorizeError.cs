/*
 * Authorization failures the backend reports: the access token is no longer the user's current
 * one (another device logged in), or the request carried no token or user id. D_OnAuthorizeError
 * receives the failing command's path with the failure.
 */
namespace Fenrivel.AWS {
	public enum EAuthorizeError {
		FB_TOKEN_ERROR,
		DONT_HAVE_TOKEN_OR_ID,
	}

	public delegate void D_OnAuthorizeError(string command, EAuthorizeError err);
}
