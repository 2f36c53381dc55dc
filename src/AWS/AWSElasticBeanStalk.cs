/*
 * The app's backend client. SendCommand sends one command (a URL path under the configured
 * Elastic Beanstalk URL) as an AWSElasticRequest stamped with an x-amz-date header and signed with
 * the config's keys, runs it as this component's coroutine and hands the response to the
 * callback. Authorization failures of any command are raised on me_onAuthorizeError.
 */
using System.Collections.Generic;
using Fenrivel.Config;

namespace Fenrivel.AWS {
	public class AWSElasticBeanStalk : AWSMonoBehaviour {
		public event D_OnAuthorizeError me_onAuthorizeError;

		private AWSConfig _config;
		private AWSCredentials _credentials;

		public void Initialize(AWSConfig config) {
			_config = config;
			_credentials = new AWSCredentials(config.m_accessKey, config.m_secretKey);
		}

		public void SendCommand(string command, Dictionary<string, string> queryString, byte[] postData, System.Action<AWSElasticReponse> callback) {
			KeyValuePair<string, string> dateHeader = AWSCredentialsUtility.GetAWSDateHeaderEntry();
			Dictionary<string, string> headers = new Dictionary<string, string>();
			headers.Add(dateHeader.Key, dateHeader.Value);
			AWSRequest request = new AWSElasticRequest(_config.m_elasticBeanStalkURL + command, postData, headers, queryString, callback, OnAuthorizeError, _config);
			_credentials.AddAuthorizationSignature(ref request);
			StartCoroutine(request.StartRequestCoroutine());
		}

		private void OnAuthorizeError(string command, EAuthorizeError err) {
			if(me_onAuthorizeError != null) {
				me_onAuthorizeError(command, err);
			}
		}
	}
}
