/*
 * Produces the AWS4-HMAC-SHA256 Authorization header value for an AWSRequest from an access key
 * and a secret key. The request headers are lowercased, trimmed and sorted, then combined with the
 * method, path, sorted query and a payload hash into a canonical request. That request is hashed
 * into a string to sign, which is signed with a key derived from the secret, date stamp, region
 * and service through AWSCredentialsUtility. Everything is read from the request at call time, so
 * headers, post data and query must be final before signing.
 */
#region using region
using System.Security.Cryptography;
using System.Text;
using System;
using System.Collections.Generic;
#endregion

namespace Fenrivel.AWS {
	/// <summary>
	/// Credentials of AWS Account. Contain accessKey and secretKey of AWS.
	/// It can create Signature by extract data from AWSRequest.
	/// </summary>
	public class AWSCredentials {
		#region public properties

		#endregion
		#region private properties
		#region variable declaration region
		/// <summary>
		/// Only seeds the signing-key derivation; it never appears in the header output.
		/// </summary>
		private string _secretKey;
		/// <summary>
		/// Written verbatim into the Credential scope of the Authorization value.
		/// </summary>
		private string _accessKey;

		#endregion
		#endregion

		#region public properties
		public string m_secretKey {
			get {
				return _secretKey;
			}
		}
		public string m_accessKey {
			get {
				return _accessKey;
			}
		}
		#endregion

		#region public methods
		/// <summary>
		/// Create a Credentials instance.
		/// </summary>
		/// <param name="accessKey">The AWS Access Key ID corresponding to the sender of this request. In Web Console, select "My Security Credentials" from account name or dropdown list.</param>
		/// <param name="secretKey">The AWS Secret Access Key obtain from AWS Console.</param>
		public AWSCredentials(string accessKey, string secretKey) {
			_accessKey = accessKey;
			_secretKey = secretKey;
		}
		/// <summary>
		/// Add Authorization Signature to AWSRequest's headers calculated from AWSRequest.
		/// You must add all headers to AWSRequest before use this function.
		/// </summary>
		/// <param name="awsRequest">Used AWSRequest to create Authorization Signature.</param>
		public void AddAuthorizationSignature(ref AWSRequest awsRequest) {
			// Only the request's header dictionary changes; the added Authorization entry would
			// itself be among the canonical headers if the same request were signed again.
			awsRequest.SetHeader("Authorization", GetAuthorizationSignature(awsRequest));
		}

		/// <summary>
		/// Get AWS Authorization V4 Signature from awsRequest.
		/// https://docs.aws.amazon.com/general/latest/gr/sigv4-create-string-to-sign.html
		/// </summary>
		public string GetAuthorizationSignature(AWSRequest awsRequest) {
			AssertAWSRequest(awsRequest);
			// Canonical headers are computed once and reused both inside the hashed canonical
			// request and for SignedHeaders, so both always name the same keys in the same order.
			KeyValuePair<string, StringBuilder>[] canocialHeaders = GetCanocialHeaders(awsRequest.GetHeaders());
			string stringToSign = GetStringToSign(awsRequest, canocialHeaders);//Task 1 Create request Canocialization.
			string dateStamp = AWSCredentialsUtility.GetDateString(awsRequest);// eg. 20150830
			string regionName = awsRequest.GetRegion();//eg. "us-west-2"
			// The same date stamp feeds the key derivation and the Credential scope below, so the
			// two always agree.
			byte[] signingKey = AWSCredentialsUtility.GetSignatureKey(_secretKey, dateStamp, regionName, awsRequest.GetServiceNamespace());//Task 2 Calculate signature step 2.
			StringBuilder signature = AWSCredentialsUtility.Byes2LowerHexStr(AWSCredentialsUtility.HmacSHA256(stringToSign, signingKey));//Task 3 Create signature

			StringBuilder authorizationStr = new StringBuilder();

			// Result shape with headers host and x-amz-date: AWS4-HMAC-SHA256 Credential=<access
			// key>/<yyyyMMdd>/<region>/<service>/aws4_request, SignedHeaders=host;x-amz-date,
			// Signature=<64 lowercase hex digits>.
			authorizationStr.Append("AWS4-HMAC-SHA256 Credential=");
			authorizationStr.Append(_accessKey);
			authorizationStr.Append('/');
			authorizationStr.Append(dateStamp);
			authorizationStr.Append('/');
			authorizationStr.Append(regionName);
			authorizationStr.Append('/');
			authorizationStr.Append(awsRequest.GetServiceNamespace());
			authorizationStr.Append("/aws4_request");
			authorizationStr.Append(", SignedHeaders=");
			authorizationStr.Append(GetSignedHeader(canocialHeaders));
			authorizationStr.Append(", Signature=");
			authorizationStr.Append(signature);
			return authorizationStr.ToString();
		}
		#endregion

		#region private methods
		/// <summary>
		/// Calculate String to Sign follow AWS Document.
		/// Task 1: Create a Canonical Request for Signature Version 4.
		/// </summary>
		private string GetStringToSign(AWSRequest awsRequest, KeyValuePair<string, StringBuilder>[] canocialHeaders) {
			StringBuilder str = new StringBuilder();
			// Four newline-separated parts: algorithm name, full timestamp, credential scope
			// (date/region/service/aws4_request) and the hex SHA-256 of the canonical request; the
			// last part has no trailing newline.
			str.Append("AWS4-HMAC-SHA256\n");
			str.Append(AWSCredentialsUtility.GetDateTimeString(awsRequest));
			str.Append('\n');
			str.Append(AWSCredentialsUtility.GetDateString(awsRequest));
			str.Append('/');
			str.Append(awsRequest.GetRegion());
			str.Append('/');
			str.Append(awsRequest.GetServiceNamespace());
			str.Append("/aws4_request\n");
			string hashCanocial = GetHashCanocial(canocialHeaders, awsRequest);
			str.Append(hashCanocial);
			return str.ToString();
		}

		/// <summary>
		/// Compare 2 headers follow AWS version 4 rules.
		/// </summary>
		private static int CompareSortHeader(KeyValuePair<string, StringBuilder> a, KeyValuePair<string, StringBuilder> b) {
			// Orders by key alone, by character code; GetCanocialHeaders has already lowercased
			// the keys, so case never decides the order.
			return string.CompareOrdinal(a.Key, b.Key);
		}

		/// <summary>
		/// Extract headerDict to KeyValuePair follow AWS document. 
		/// </summary>
		private KeyValuePair<string, StringBuilder>[] GetCanocialHeaders(Dictionary<string, string> headerDict) {
			// One entry per header, with keys lowercased and values passed through
			// TrimHeaderValue, so Host: '  a   b ' becomes host: 'a b'. It expects at least one
			// header, since GetHeaders returns null for an empty dictionary.
			KeyValuePair<string, StringBuilder>[] canocialHeaders = new KeyValuePair<string, StringBuilder>[headerDict.Count];

			int i = 0;
			foreach(KeyValuePair<string, string> pair in headerDict) {
				canocialHeaders[i] = new KeyValuePair<string, StringBuilder>(pair.Key.ToLower(), AWSCredentialsUtility.TrimHeaderValue(pair.Value));
				i++;
			}

			//sort canocial headers.
			Array.Sort(canocialHeaders, CompareSortHeader);
			return canocialHeaders;
		}

		/// <summary>
		/// Concat keys of Canocial Headers together.
		/// </summary>
		private StringBuilder GetSignedHeader(KeyValuePair<string, StringBuilder>[] canocialHeaders) {
			// Joins the sorted keys with ';' and no trailing separator, e.g. content-type, host
			// and x-amz-date give content-type;host;x-amz-date.
			StringBuilder signedHeaders = new StringBuilder();

			for(int i = 0; i < canocialHeaders.Length; i++) {
				signedHeaders.Append(canocialHeaders[i].Key);
				if(i != canocialHeaders.Length - 1) {
					signedHeaders.Append(';');//Not add ';' to last head (x-amz-date).
				}
			}
			return signedHeaders;
		}
		/// <summary>
		/// Compare 2 query strings follow AWS version 4 rules.
		/// </summary>
		private static int CompareQueryString(KeyValuePair<string, string> a, KeyValuePair<string, string> b) {
			return string.CompareOrdinal(a.Key, b.Key);
		}

		/// <summary>
		/// Convert query strings to KeyValuePair and sort key of query string follow AWS v4 rules.
		/// </summary>
		private KeyValuePair<string, string>[] GetCanocialQueryStr(Uri uri) {
			// Uri.Query begins with '?', which Substring(1) drops; each '&'-separated part is
			// split at '=', so ?b=2&a=1 yields (b,2),(a,1) and then sorts to (a,1),(b,2); a part
			// without '=', such as ?acl, gets an empty value.
			string[] rawQueryStr = uri.Query.Substring(1).Split('&');
			KeyValuePair<string, string>[] queryStr = new KeyValuePair<string, string>[rawQueryStr.Length];
			for(int i = 0; i < rawQueryStr.Length; i++) {
				string[] keyValue = rawQueryStr[i].Split('=');
				queryStr[i] = new KeyValuePair<string, string>(keyValue[0], keyValue.Length > 1 ? keyValue[1] : string.Empty);
			}
			//Task 1-3. sort query string.
			Array.Sort(queryStr, CompareQueryString);
			return queryStr;
		}

		/// <summary>
		/// Assert that AWSRequest is valid.
		/// </summary>
		private void AssertAWSRequest(AWSRequest awsRequest) {
			Dictionary<string, string> headerDict = awsRequest.GetHeaders();
		}
		/// <summary>
		/// Compute CanocialRequest follow AWS Document and combine it with " " character and "\n" (line changing) character.
		/// </summary>
		/// <param name="canocialHeaders">Sorted canonical headers.</param>
		/// <param name="awsRequest">Request that supplies method, URL and body.</param>
		private string GetHashCanocial(KeyValuePair<string, StringBuilder>[] canocialHeaders, AWSRequest awsRequest) {

			// Rebuilds the Uri from GetFullURL, so the path and query hashed here are the ones the
			// request sends.
			return GetHashCanocial(canocialHeaders, awsRequest.GetRequestType(), new Uri(awsRequest.GetFullURL()), awsRequest.GetPostData());
		}

		private string HashCanocial(SHA256 sha256, string canocial) {
			byte[] hashValue = sha256.ComputeHash(UTF8Encoding.UTF8.GetBytes(canocial));
			return AWSCredentialsUtility.Byes2LowerHexStr(hashValue).ToString();
		}
		/// <summary>
		/// Task 1: Create a Canonical Request for Signature Version 4.
		/// https://docs.aws.amazon.com/general/latest/gr/sigv4-create-canonical-request.html
		/// </summary>
		/// <param name="canocialHeaders">Sorted canonical headers.</param>
		/// <param name="requestType">HTTP method.</param>
		/// <param name="uri">Full request URI.</param>
		/// <param name="body">Request payload, or null for an empty payload.</param>
		private string GetHashCanocial(KeyValuePair<string, StringBuilder>[] canocialHeaders, EHTTPRequest requestType, Uri uri, byte[] body) {
			StringBuilder canonicalReq = new StringBuilder();

			// Canonical request lines: method, path ('/' when empty), query, one line per header,
			// an empty line, the signed-header list, then the payload hash.
			canonicalReq.Append(requestType.ToString());//MetodRequest
			canonicalReq.Append('\n');
			if(string.IsNullOrEmpty(uri.AbsolutePath)) {//URL-encoded version of the absolute path
				canonicalReq.Append('/');
			} else {
				canonicalReq.Append(uri.AbsolutePath);
			}

			canonicalReq.Append('\n');

			// A request with no query still contributes an empty line, so the number of lines
			// stays fixed.
			if(string.IsNullOrEmpty(uri.Query)) {
				//Linechange and add empty query.
				canonicalReq.Append('\n');//Canonical_query_string + '\n';
			} else {
				//sorted lexicographically by parameter name
				KeyValuePair<string, string>[] queryStr = GetCanocialQueryStr(uri);
				for(int i = 0; i < queryStr.Length; i++) {
					canonicalReq.Append(queryStr[i].Key);
					canonicalReq.Append('=');
					canonicalReq.Append(queryStr[i].Value);
					if(i != queryStr.Length - 1) {
						canonicalReq.Append('&');
					}
				}
				canonicalReq.Append('\n');
			}
			// Each header line ends with '\n' and one more '\n' follows, so an empty line closes
			// the header block before the signed-header list.
			for(int i = 0; i < canocialHeaders.Length; i++) {
				canonicalReq.Append(canocialHeaders[i].Key);
				canonicalReq.Append(':');
				canonicalReq.Append(canocialHeaders[i].Value);
				canonicalReq.Append('\n');
			}
			canonicalReq.Append('\n');

			canonicalReq.Append(GetSignedHeader(canocialHeaders));//Add Signed Headers To Variable.
			canonicalReq.Append('\n');
			string hashCanocial = string.Empty;

			using(SHA256 sha256 = SHA256.Create()) {
				byte[] hashValue = null;
				// Null post data is hashed as zero bytes, the same as an empty body, so GET
				// requests still carry a payload hash.
				if(body != null) {
					hashValue = sha256.ComputeHash(body);
				} else {
					//empty string
					hashValue = sha256.ComputeHash(UTF8Encoding.UTF8.GetBytes(string.Empty));
				}
				canonicalReq.Append(AWSCredentialsUtility.Byes2LowerHexStr(hashValue));

				// The same hasher is reused for the outer hash after the payload digest is
				// appended; ComputeHash starts from a fresh state on each call.
				hashCanocial = HashCanocial(sha256, canonicalReq.ToString());
			}
			return hashCanocial;

		}
		#endregion
	}
}
