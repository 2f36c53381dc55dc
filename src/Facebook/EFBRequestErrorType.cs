/*
 * Families of graph request errors, as FBRequestError.GetFBRequestErrorType sorts the codes.
 */
namespace Fenrivel.Facebook
{
    public enum EFBRequestErrorType
    {
        OAuthException,
        APISession,
        APIUnknown,
        APIService,
        APITooManyCalls,
        APIUserTooManyCalls,
        APIPermissionDenied,
        APIPermissionError,
        APICallSuccessButReturnError,
        HttpError,
        Unknown,
    }
}
