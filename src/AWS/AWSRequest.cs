/*
 * Holds what is needed to send and sign one HTTP call: the endpoint, optional post data, header
 * and query dictionaries, and the service namespace and region parsed once from the endpoint host.
 * GetFullURL and GetHeaders produce both what StartRequestCoroutine passes to WWW and what
 * AWSCredentials reads when signing, so every edit must happen before signing. Post data alone
 * selects the method: null means GET, anything else means POST.
 */
#region using region
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
#endregion

namespace Fenrivel.AWS {
	/// <summary>
	/// Store request detail to communicate with AWS.
	/// </summary>
	public class AWSRequest {
		/// <summary>
		/// Receives the finished WWW in the base send; AWSElasticRequest passes null here.
		/// </summary>
		protected readonly System.Action<WWW> _callback;
		/// <summary>
		/// Store header if null then no header send to server.
		/// </summary>
		protected readonly Dictionary<string, string> _headers;

		/// <summary>
		/// if null then don't use HTTPRequest type is GET.
		/// </summary>
		protected byte[] _postData;

		/// <summary>
		/// URL of the service endpoint without query string.
		/// </summary>
		protected readonly string _endPointURL;

		/// <summary>
		/// May be null, in which case GetFullURL returns the bare endpoint; the query setters need
		/// a dictionary.
		/// </summary>
		protected readonly Dictionary<string, string> _queryString;

		/// <summary>
		/// Both are fixed at construction by ExtractServiceNamespaceAndRegion and are empty strings
		/// for hosts outside amazonaws.com.
		/// </summary>
		protected readonly string _serviceNamespace;
		protected readonly string _region;

		//constructor

		/// <summary>
		/// Create AWSRequest
		/// </summary>
		/// <param name="endPointURL">The URL to POST to. For example,for SQS Service it is https://sqs.us-east-1.amazonaws.com ,; for DynamoDB Service it is https://dynamodb.us-east-1.amazonaws.com </param>
		/// <param name="postData">if null then don't use HTTPRequest type is GET, else try use POST. </param>
		/// <param name="headers">List of Headers that will be send to AWS.</param>
		/// <param name="queryString">Query String to be should append in the 2nd line of Connonical Request</param>
		/// <param name="callback">Called when the request is done.</param>
		/// <param name="bypassWWWCache">Add a time query string to bypass WWW cache.</param>
		public AWSRequest(string endPointURL, byte[] postData, Dictionary<string, string> headers, Dictionary<string, string> queryString, System.Action<WWW> callback, bool bypassWWWCache) {
			_endPointURL = endPointURL;
			// _endPointURL must be assigned first, because ExtractServiceNamespaceAndRegion reads
			// the field as well as its argument.
			ExtractServiceNamespaceAndRegion(_endPointURL, out _serviceNamespace, out _region);
			_headers = headers;
			_postData = postData;
			_callback = callback;
			_queryString = queryString;
			if(bypassWWWCache) {
				if(_queryString == null) {
					_queryString = new Dictionary<string, string>();
				}
				//Use date time for WWW Request Query String to bypass unityWWW cache.
				_queryString["aBcDxyZ"] = DateTime.UtcNow.ToString("yyyyMMddTHms");
			}
		}

		public AWSRequest(string endPointURL, byte[] postData, Dictionary<string, string> headers, Dictionary<string, string> queryString, System.Action<WWW> callback) : this(endPointURL, postData, headers, queryString, callback, false) {

		}

		/// <summary>
		/// Starts with empty dictionaries, so headers and query entries can be added later.
		/// </summary>
		public AWSRequest(string endPointURL, System.Action<WWW> callback) : this(endPointURL, null, new Dictionary<string, string>(), new Dictionary<string, string>(), callback) {
			
		}

		public EHTTPRequest GetRequestType() {
			if(_postData == null) {
				return EHTTPRequest.GET;
			}
			return EHTTPRequest.POST;
		}

		public string GetServiceNamespace() {
			return _serviceNamespace;
		}

		public string GetRegion() {
			return _region;
		}

		public void SetQueryString(string key, string value) {
			_queryString[key] = value;
		}
		public string GetQueryString(string key) {
			string value = null;
			_queryString.TryGetValue(key, out value);
			return value;
		}
		public void RemoveQueryString(string key) {
			_queryString.Remove(key);
		}
		public void SetHeader(string key, string value) {
			_headers[key] = value;
		}
		public bool HaveHeader(string key) {
			return _headers.ContainsKey(key);
		}
		public string GetHeader(string key) {
			string value = null;
			if(_headers.ContainsKey(key)) {
				value = _headers[key];
			}
			return value;
		}

		public Dictionary<string, string> GetHeaders() {
			// An empty header dictionary is reported as null, so WWW gets no header argument.
			if(_headers != null && _headers.Count == 0) {
				return null;
			}
			return _headers;
		}

		public void RemoveHeader(string key) {
			_headers.Remove(key);
		}

		public void SetPostData(byte[] data) {
			_postData = data;
		}
		
		public byte[] GetPostData() {
			return _postData;
		}

		public string GetFullURL() {
			if(_queryString != null && _queryString.Count > 0) {
				StringBuilder result = new StringBuilder(_endPointURL);
				result.Append('?');
				foreach(var query in _queryString) {
					// '&' is written before every pair except the first, which is detected by '?'
					// still being the last character.
					if(result[result.Length - 1] != '?') {
						result.Append('&');
					}
					result.Append(WWW.EscapeURL(query.Key));
					result.Append('=');
					result.Append(WWW.EscapeURL(query.Value));
				}
				return result.ToString();
			}
			return _endPointURL;
		}

		/// <summary>
		/// Do Request To AWS.
		/// </summary>
		public virtual IEnumerator StartRequestCoroutine() {
			string fullUrl = GetFullURL();
			Dictionary<string, string> header = GetHeaders();
			WWW www = new WWW(fullUrl, _postData, header);
			// Yielding the WWW resumes the coroutine only after the download completes.
			yield return www;
			if(_callback != null) {
				_callback(www);
			}
		}

		/// <summary>
		/// Extract the service namespace and region from an AWS endpoint URL.
		/// </summary>
		/// <param name="endPointUrl">Endpoint URL, eg. https://dynamodb.us-east-1.amazonaws.com</param>
		/// <param name="serviceNamespace">Service namespace, eg. dynamodb.</param>
		/// <param name="region">Region, eg. us-east-1.</param>
		private void ExtractServiceNamespaceAndRegion(string endPointUrl, out string serviceNamespace, out string region) {
			int endNamespaceIndex = endPointUrl.IndexOf(".amazonaws.com");
			if(endNamespaceIndex != -1) {
				serviceNamespace = string.Empty;
				region = string.Empty;

				//The region may be omitted for requests to the IAM endpoint and Amazon S3 endpoint in the US East (N. Virginia) (us-east-1) Region. 

				//         Region Name	                                    Endpoint	                        Protocol
				//US East (N. Virginia) Region	iam.amazonaws.com	HTTPS

				//US East (N. Virginia) Region	s3.amazonaws.com	HTTP and HTTPS
				//US West (N. California) Region	s3-us-west-1.amazonaws.com	HTTP and HTTPS
				//US West (Oregon) Region	s3-us-west-2.amazonaws.com	HTTP and HTTPS
				int iamStart = _endPointURL.IndexOf("iam.amazonaws");
				int s3Start = _endPointURL.IndexOf("s3-");
				int s3GeneralStart = _endPointURL.IndexOf("s3.amazonaws.");
				int s3ExternalStart = _endPointURL.IndexOf("s3-external-1.amazonaws");

				// Hosts are checked in order: the IAM host, an S3 host with a region after 's3-'
				// (not s3-external-1), a general or external S3 host, then the generic service.region form.
				if(iamStart > 0 && iamStart < endNamespaceIndex) {//Found IAM without region. Such as iam.amazonaws.com
					serviceNamespace = "iam";
					region = "us-east-1";
				} else if(s3Start > 0 && s3Start < endNamespaceIndex && s3Start != s3ExternalStart) {//Found S3 Url with region, eg. s3-us-west-2.amazonaws.com;		
					serviceNamespace = "s3";
					region = _endPointURL.Substring(s3Start + 3, endNamespaceIndex - s3Start - 3);
				} else if((s3GeneralStart > 0 && s3GeneralStart < endNamespaceIndex) || (s3ExternalStart > 0 && s3ExternalStart < endNamespaceIndex)) {//IAM and General S3 have not region.

					serviceNamespace = "s3";
					region = "us-east-1";
				} else {
					// Without '://', IndexOf returns -1 and the sum is 2, which resets the start
					// to 0 so a bare host is read from its first character.
					int namespaceStartIndex = endPointUrl.IndexOf("://") + 3;
					if(namespaceStartIndex == 2) {//Fix bug for un-finding "://"
						namespaceStartIndex = 0;
					}

					int i;
					for(i = namespaceStartIndex; i <= endNamespaceIndex; i++) {
						if(endPointUrl[i] == '.') {
							serviceNamespace = endPointUrl.Substring(namespaceStartIndex, i - namespaceStartIndex);
							break;
						}
					}

					// A host with a single label before .amazonaws.com stops at the marker itself,
					// so its region stays empty.
					if(i < endNamespaceIndex && i > namespaceStartIndex) {
						int regionStartIndex = i + 1;
						// The region is rewritten at every later period, and the last period is
						// the marker, so the region spans everything between the first period and
						// .amazonaws.com, e.g. us-east-1.
						for(i = i + 1; i <= endNamespaceIndex; i++) {
							//Region ends at the last period before ".amazonaws.com".
							if(endPointUrl[i] == '.') {
								region = endPointUrl.Substring(regionStartIndex, i - regionStartIndex);
							}
						}
					}
				}
			} else {
				serviceNamespace = string.Empty;
				region = string.Empty;
			}

		}
	}
}
