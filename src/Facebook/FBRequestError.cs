/*
 * Holds the details of a failed graph request and turns raw error payloads into that form.
 * JsonToFBRequestError accepts either a parsed error object with message, type and code keys or a
 * plain string. It builds the struct, and the constructor then derives the error category from the
 * code through GetFBRequestErrorType. The codes -1000 and -1001 are local markers with no payload
 * code of their own. int.MinValue marks an error whose code could not be read.
 */
using System.Collections.Generic;

namespace Fenrivel.Facebook
{
    /// <summary>
    /// FBRequestError
    /// You can get the error about Facebook Request Fail information.
    /// Error Type
    /// https://developers.facebook.com/docs/graph-api/using-graph-api/
    /// and
    /// https://developers.facebook.com/docs/graph-api/using-graph-api/error-handling
    /// </summary>
    public struct FBRequestError
    {
        #region Private member variables
        
        /// <summary>
        /// Error message
        /// </summary>
        private string _message;

        /// <summary>
        /// Error type description
        /// </summary>
        private string _typeDescription;

        /// <summary>
        /// Error type
        /// </summary>
        private EFBRequestErrorType _type;

        /// <summary>
        /// Payload error code
        /// </summary>
        private int _code;

        #endregion


        #region Contructor

        /// <summary>
        /// Contructor
        /// </summary>
        /// <param name="message">Error message</param>
        /// <param name="typeDescription">Type description</param>
        /// <param name="code">Error Code</param>
        public FBRequestError(string message, string typeDescription, int code)
        {
            this._message = message;
            this._typeDescription = typeDescription;
            // The category is derived from the code, so it always matches m_code. For example, 190
            // gives OAuthException, any code from 200 to 299 gives APIPermissionError, and -1001
            // gives APICallSuccessButReturnError. An unmatched value such as int.MinValue falls
            // through to Unknown.
            this._type = GetFBRequestErrorType(code);
            this._code = code;
        }

        #endregion


        #region Public member variables

        /// <summary>
        /// Decsription message  equal to error message.
        /// </summary>
        public string m_message
        {
            get { return this._message; }
        }

        /// <summary>
        /// Type description
        /// </summary>
        public string m_typeDescription
        {
            get { return this._typeDescription; }
        }

        /// <summary>
        /// Error type
        /// </summary>
        public EFBRequestErrorType m_type
        {
            get { return this._type; }
        }

        /// <summary>
        /// Payload error code
        /// </summary>
        public int m_code
        {
            get { return this._code; }
        }

        #endregion


        #region public memeber method

        /// <summary>
        /// Gets Http Rrror code
        /// </summary>
        /// <returns>Http error code</returns>
        public static int GetHttpErrorCode()
        {
            // Fixed marker code that GetFBRequestErrorType maps to HttpError.
            return -1000;
        }

        /// <summary>
        /// Gets API call success but return error
        /// </summary>
        /// <returns>API calls success but return error code</returns>
        public static int GetAPICallSuccessButReturnErrorCode()
        {
            // Fixed marker code for a response whose error arrives only as a string;
            // JsonToFBRequestError assigns it, and it classifies as APICallSuccessButReturnError.
            return -1001;
        }

        /// <summary>
        /// Returns FBRequestErrorType based on Error code
        /// </summary>
        /// <param name="code">Error payload code</param>
        /// <returns>Returns error type</returns>
        public static EFBRequestErrorType GetFBRequestErrorType(int code)
        {
            // OAuth Exception
            if (code == 190)                    // If this code happen, we should request user to login again.
                return EFBRequestErrorType.OAuthException;


            // API errors
            if (code == 102)
                return EFBRequestErrorType.APISession;
            else if (code == 1)
                return EFBRequestErrorType.APIUnknown;
            else if (code == 2)
                return EFBRequestErrorType.APIService;
            else if (code == 4)
                return EFBRequestErrorType.APITooManyCalls;
            else if (code == 17)
                return EFBRequestErrorType.APIUserTooManyCalls;
            else if (code == 10)
                return EFBRequestErrorType.APIPermissionDenied;
            else if (code >= 200 && code <= 299)                // All the APIs that require a valid access_token will also require a valid user_id parameter
                return EFBRequestErrorType.APIPermissionError;
            else if (code == GetAPICallSuccessButReturnErrorCode())
                return EFBRequestErrorType.APICallSuccessButReturnError;
            else if (code == GetHttpErrorCode())
                return EFBRequestErrorType.HttpError;


            // Unknown error
            return EFBRequestErrorType.Unknown;
        }

        /// <summary>
        /// Adapter, it transforms json-object into FBRequestError format.
        /// </summary>
        /// <param name="jsonObj"></param>
        public static FBRequestError JsonToFBRequestError(object jsonObj)
        {
            // A null payload yields a null message and type with code int.MinValue, which
            // classifies as Unknown.
            if (jsonObj == null)
                return new FBRequestError(null, null, int.MinValue);

            Dictionary<string, object> jsonObject = jsonObj as Dictionary<string, object>;
            if (jsonObject != null)
            {
                // All three keys must be present; an object missing any of them gets the generic
                // Unknown Error values rather than a partial result.
                if (jsonObject.ContainsKey("message") && jsonObject.ContainsKey("type") && jsonObject.ContainsKey("code"))
                {
                    // The as-cast gives null when the value is not a string, so message or type
                    // can be null even when the key exists.
                    string message = jsonObject["message"] as string;
                    string typeDescription = jsonObject["type"] as string;
                    // This is an unboxing cast, so it succeeds only when the parser stored the
                    // code as a boxed int; any other stored type throws InvalidCastException.
                    int code = (int)jsonObject["code"];
                    return new FBRequestError(message, typeDescription, code);
                }
                else
                   return new FBRequestError("Unknown Error", "Unknown Type", int.MinValue);
            }
            else if (jsonObj is string)
            {
                // A bare string payload becomes the message, and the -1001 marker code makes the
                // type resolve to APICallSuccessButReturnError.
                return new FBRequestError(jsonObj as string, "API call success but return error.", GetAPICallSuccessButReturnErrorCode());
            }

            // Any other payload type, such as a list or a number, ends here.
            return new FBRequestError("Unknown Error", "Unknown Type", int.MinValue);
        }


        /// <summary>
        /// Returns a <see cref="System.String"/> that represents the current <see cref="Fenrivel.Facebook.FBRequestError"/>.
        /// </summary>
        /// <returns>A <see cref="System.String"/> that represents the current <see cref="Fenrivel.Facebook.FBRequestError"/>.</returns>
        public override string ToString()
        {
            // Prints the message, the type description and the code, for logging.
            return string.Format("[FBRequestError: m_message={0}, m_type={1}, m_code={2}]", m_message, m_typeDescription, m_code);
        }

        #endregion
    }
}
