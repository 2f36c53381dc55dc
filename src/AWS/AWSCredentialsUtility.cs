/*
 * Static helpers behind AWSCredentials: reading the request's date header and formatting it,
 * creating a fresh x-amz-date header, HMAC-SHA256 and the chained signing-key derivation,
 * lowercase hex encoding, and trimming of header values. Both date formatters call GetDateTime, so
 * the date stamp and the full timestamp of one request come from the same instant.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Security.Cryptography;
using System.Text;

namespace Fenrivel.AWS {
	public class AWSCredentialsUtility {
		#region public methods
		public static string GetDateString(AWSRequest awsRequest) {
			return GetDateTime(awsRequest).ToUniversalTime().ToString("yyyyMMdd");//We must use UTC+0 with postfix 'Z'.
		}

		public static string GetDateTimeString(AWSRequest awsRequest) {
			return GetDateTime(awsRequest).ToUniversalTime().ToString("yyyyMMddTHHmmssZ");//We must use UTC+0 with postfix 'Z'.
		}

		public static DateTime GetDateTime(AWSRequest awsRequest) {
			// x-amz-date takes precedence over Date and date; when none is present the default
			// DateTime is returned, and every derived string then comes from that value.
			if(awsRequest.HaveHeader("x-amz-date")) {
				//Use x-amz-date instead because c# WWW can't access Date header.
				return DateTime.ParseExact(awsRequest.GetHeader("x-amz-date"), "yyyyMMddTHHmmssZ", CultureInfo.InvariantCulture);
			} else if(awsRequest.HaveHeader("Date")) {
				return DateTime.Parse(awsRequest.GetHeader("Date"));
			} else if(awsRequest.HaveHeader("date")) {
				return DateTime.Parse(awsRequest.GetHeader("date"));
			}
			return new DateTime();
		}

		/// <summary>
		/// Get x-amz-date Key-Entry and correct datetime. x-amz-date is the same as Date in http's header. 
		/// </summary>
		/// <returns>Key : x-amz-date, Value: Correct datetime. </returns>
		public static KeyValuePair<string, string> GetAWSDateHeaderEntry() {
			// Uses the same yyyyMMddTHHmmssZ pattern that GetDateTime parses, so a header made
			// here round-trips through ParseExact.
			string currentTime = DateTime.UtcNow.ToString("yyyyMMddTHHmmssZ");
			return new KeyValuePair<string, string>("x-amz-date", currentTime);
		}

		/// <summary>
		/// Computes the keyed hash of a string, HmacSHA256(data, key).
		/// </summary>
		/// <param name="data">The string.</param>
		/// <param name="key">The key.</param>
		/// <returns>keyed hash of a string.</returns>
		public static byte[] HmacSHA256(string data, byte[] key) {
			string algorithm = "HmacSHA256";
			// Creates a new keyed hasher on every call and sets the key before hashing; data is
			// hashed as UTF-8.
			KeyedHashAlgorithm kha = KeyedHashAlgorithm.Create(algorithm);
			kha.Key = key;

			return kha.ComputeHash(UTF8Encoding.UTF8.GetBytes(data));
		}

		/// <summary>
		/// Derive the Signature Key used in Task 2: Calculate Signature.
		/// https://docs.aws.amazon.com/general/latest/gr/signature-v4-examples.html#signature-v4-examples-csharp
		/// </summary>
		/// <param name="key">AWS Secret Access Key.</param>
		/// <param name="dateStamp">YYYYMMDD</param>
		/// <param name="regionName">Region Name, for example: us-east-1</param>
		/// <param name="serviceName">Service Name, for example: iam or DynamodbV2</param>
		/// <returns>Signing key.</returns>
		public static byte[] GetSignatureKey(string key, string dateStamp, string regionName, string serviceName) {
			// Each HMAC result keys the next: the 'AWS4'-prefixed secret signs the date stamp,
			// that digest signs the region, then the service, then the constant aws4_request. The
			// resulting key therefore changes with the day, region and service.
			byte[] kSecret = UTF8Encoding.UTF8.GetBytes(("AWS4" + key).ToCharArray());

			byte[] kDate = HmacSHA256(dateStamp, kSecret);
			byte[] kRegion = HmacSHA256(regionName, kDate);
			byte[] kService = HmacSHA256(serviceName, kRegion);
			byte[] kSigning = HmacSHA256("aws4_request", kService);
			return kSigning;
		}

		/// <summary>
		/// Convert bytes to lowercase hex string.
		/// </summary>
		public static StringBuilder Byes2LowerHexStr(byte[] bytes) {
			StringBuilder sb = new StringBuilder();
			for(int i = 0; i < bytes.Length; ++i) {
				// Two digits per byte with a leading zero, e.g. 10 becomes 0a; a 32-byte SHA-256
				// digest yields 64 characters.
				sb.AppendFormat("{0:x2}", bytes[i]);
			}

			return sb;
		}
		public static StringBuilder TrimHeaderValue(string headerValue) {
			if(string.IsNullOrEmpty(headerValue)) {
				return new StringBuilder(string.Empty);
			}

			StringBuilder ret = new StringBuilder();

			// firstIndex and lastIndex bracket the text between leading and trailing spaces; for "
			// a   b  " they are 2 and 6.
			int firstIndex = headerValue.Length;//All spaces: nothing is copied.
			int lastIndex = headerValue.Length - 1;
			for(int i = 0; i < headerValue.Length; i++) {
				if(headerValue[i] != ' ') {
					firstIndex = i;
					break;
				}
			}

			for(int i = lastIndex; i >= 0; i--) {
				if(headerValue[i] != ' ') {
					lastIndex = i;
					break;
				}
			}

			//Remove space begin and end of a string.
			//Replace more than one spaces between text to one space.
			int quoteCount = 0;
			for(int i = firstIndex; i <= lastIndex; i++) {
				if(headerValue[i] == '"') {
					quoteCount++;
				}
			}
			// An odd quote count drops one, so an unmatched final quote is treated as an ordinary
			// character instead of opening a quoted run.
			if(quoteCount % 2 == 1) {
				quoteCount--;
			}
			int cpByteOffset = firstIndex;
			// State 0 copies text, state 1 skips a run of spaces after writing its first one, and
			// state 2 copies a quoted span untouched. For example, a   "x  y" becomes a "x  y",
			// keeping the spaces inside the quotes.
			int state = 0;
			for(int i = firstIndex; i <= lastIndex; i++) {
				if(state == 0) {//Normal state
					if(headerValue[i] == ' ') {
						state = 1;//Found space, Add to string	
						ret.Append(headerValue, cpByteOffset, i - cpByteOffset + 1);
					} else if(headerValue[i] == '"' && quoteCount > 0) {
						quoteCount--;
						state = 2;
					}
				} else if(state == 1) {//Erasing space characters.
					if(headerValue[i] != ' ') {//Stop erasing and start adding to temp.
						cpByteOffset = i;
						if(headerValue[i] == '"' && quoteCount > 0) {
							quoteCount--;
							state = 2;
						} else {
							state = 0;
						}
					}
				} else if(state == 2) {
					//escape character
					if(headerValue[i] == '"') {
						quoteCount--;
						state = 0;
					}
				}

				// The pending span is flushed at the final index, whatever state the loop is in.
				if(i == lastIndex) {//End of string.
					ret.Append(headerValue, cpByteOffset, lastIndex - cpByteOffset + 1);
				}
			}

			return ret;
		}
		#endregion

	}
}
