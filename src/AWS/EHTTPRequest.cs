/*
 * HTTP method of an AWSRequest: GET without post data, POST with it.
 */
namespace Fenrivel.AWS {
	public enum EHTTPRequest {
		GET,
		POST,
	}
}
