/*
 * Sends a request to the backend as a Unity coroutine, repeating the send with growing waits while
 * the host cannot be reached or is busy (InternalServerError, ProvisionedThroughputExceededException)
 * and retries remain. It then maps authorization error codes to
 * D_OnAuthorizeError and hands the last AWSElasticReponse to the callback. The retry budget and
 * backoff come from IAWSRetryConfig at construction and belong to this instance.
 */
using Fenrivel.Config;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Fenrivel.AWS {
	/// <summary>
	/// AWSRequest tailor to communication with ElasticBeanStalk. Have authorize error and retry handler.
	/// </summary>
	public class AWSElasticRequest : AWSRequest {
		protected int _retryCount;
		protected ExponentialBackoff _expoBackoff;
		protected D_OnAuthorizeError _onAuthorizeError;
		protected System.Action<AWSElasticReponse> _onCallback;

		/// <summary>
		/// Passes a null WWW callback to the base, because results are delivered through
		/// _onCallback as an AWSElasticReponse instead.
		/// </summary>
		public AWSElasticRequest(string endPointURL, System.Action<AWSElasticReponse> callback, D_OnAuthorizeError onAuthorizeError, IAWSRetryConfig config) : base(endPointURL, null) {
			_onAuthorizeError = onAuthorizeError;
			_onCallback = callback;
			SetConfig(config);
		}

		public AWSElasticRequest(string endPointURL, byte[] postData, Dictionary<string, string> headers, Dictionary<string, string> queryString, System.Action<AWSElasticReponse> callback, D_OnAuthorizeError onAuthorizeError, bool byPassWWWCache, IAWSRetryConfig config) : base(endPointURL, postData, headers, queryString, null, byPassWWWCache) {
			_onAuthorizeError = onAuthorizeError;
			_onCallback = callback;
			SetConfig(config);
		}

		public AWSElasticRequest(string endPointURL, byte[] postData, Dictionary<string, string> headers, Dictionary<string, string> queryString, System.Action<AWSElasticReponse> callback, D_OnAuthorizeError onAuthorizeError, IAWSRetryConfig config) : base(endPointURL, postData, headers, queryString, null) {
			_onAuthorizeError = onAuthorizeError;
			_onCallback = callback;
			SetConfig(config);
		}

		private void SetConfig(IAWSRetryConfig config) {
			// The budget is spent as errors arrive and never refilled, so restarting the coroutine
			// on the same instance continues with whatever remains.
			_retryCount = config.m_maxRetry;
			_expoBackoff = new ExponentialBackoff(config.m_maxCollisionth, config.m_collisionTimeSlot);
		}

		public override IEnumerator StartRequestCoroutine() {

			AWSElasticReponse response = null;
			// The URL and headers are read once, so every attempt resends the same query string,
			// including any cache-bypass value, and the same signature.
			string fullUrl = GetFullURL();
			Dictionary<string, string> header = GetHeaders();

			while(true) {
				WWW www = new WWW(fullUrl, _postData, header);
				yield return www;
				response = new AWSElasticReponse(www);
				if(string.IsNullOrEmpty(response.m_error) == false) {
					// With m_maxRetry 2, an unreachable host gets up to three attempts; with 0,
					// the first error is returned at once.
					if(_retryCount > 0) {
						Debug.Log(response.m_error);
						if(response.m_cloudntConnectToHost) {
							_retryCount--;
							float delay = _expoBackoff.IncreaseCollisionAndGetDelay();
							yield return new WaitForSeconds(delay);
						} else if(response.m_errCode != null) {
							string command = new System.Uri(_endPointURL).AbsolutePath;
							Debug.Log("Error:" + response.m_errCode + " command:" + command);

							if(response.m_errCode == "ProvisionedThroughputExceededException" || response.m_errCode == "InternalServerError") {
								_retryCount--;
								float delay = _expoBackoff.IncreaseCollisionAndGetDelay();
								yield return new WaitForSeconds(delay);
								continue;
							} else if(_onAuthorizeError != null) {
								// Only these two codes reach the authorization callback, and the
								// handler runs before _onCallback receives the response.
								if(response.m_errCode == "InvalidLoginAccessToken") {
									_onAuthorizeError(command, EAuthorizeError.FB_TOKEN_ERROR);
								} else if(response.m_errCode == "NoAccessTokenOrID") {
									_onAuthorizeError(command, EAuthorizeError.DONT_HAVE_TOKEN_OR_ID);
								}
							}
							break;
						} else {
							break;
						}
					} else {
						break;
					}
				} else {
					break;
				}
			}


			if(_onCallback != null) {
				_onCallback(response);
			}
		}
	}
}
