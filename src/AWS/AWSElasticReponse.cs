#region using region
using System;
using System.Collections.Generic;
using UnityEngine;
using JsonFx.Json;
#endregion

namespace Fenrivel.AWS {
	/// <summary>
	/// Class for store WWW response from AWS web service and analysis it.
	/// Example usage: see AWSElasticbeanstalk.
	/// </summary>
	public class AWSElasticReponse : IDisposable {

		#region private members
		#region variable declaration region

		private WWW _www;
		private string _error;
		private string _errorCode;
		private string _errMsg;
		/// <summary>
		/// True only when the transport error equals WWWErrorStr.m_couldNotConnect; header error
		/// codes never set it.
		/// </summary>
		private bool _cloudntConnectToHost;
		#endregion
		#endregion

		#region constructor

		/// <summary>
		/// Create response from a finished aws request.
		/// </summary>
		/// <param name="www">Finished request.</param>
		public AWSElasticReponse(WWW www) {
			_www = www;

			if(www.responseHeaders.ContainsKey("ERR-CODE")) {
				_errorCode = www.responseHeaders["ERR-CODE"];
			} else {
				_errorCode = null;
			}
			if(www.responseHeaders.ContainsKey("ERR-MSG")) {
				_errMsg = www.responseHeaders["ERR-MSG"];
			} else {
				_errMsg = null;
			}

			// The transport error takes priority: with both a WWW error and an ERR-CODE header,
			// m_error holds the WWW error while m_errCode still holds the code. With neither,
			// m_error is null.
			if(string.IsNullOrEmpty(www.error) == false) {
				_error = www.error;
				_cloudntConnectToHost = _error == WWWErrorStr.m_couldNotConnect;
			} else if(_errorCode != null) {
				_error = _errorCode;
			} else {
				_error = null;
			}
		}
		#endregion

		#region public properties
		public string m_error {
			get {
				return _error;
			}
		}

		public string m_errCode {
			get {
				return _errorCode;
			}
		}

		/// <summary>
		/// AWS Error detail if have error.
		/// </summary>
		public string m_errMsg {
			get {
				return _errMsg;
			}
		}

		/// <summary>
		/// These pass-through properties read the wrapped WWW, so read them before Dispose.
		/// </summary>
		public AssetBundle m_AssetBundle {
			get {
				return _www.assetBundle;
			}
		}

		public AudioClip m_audioClip {
			get {
				return _www.audioClip;
			}
		}

		public byte[] m_bytes {
			get {
				return _www.bytes;
			}
		}

		public int m_bytesDoownloaded {
			get {
				return _www.bytesDownloaded;
			}
		}

		public bool m_isDone {
			get {
				return _www.isDone;
			}
		}

		public float m_progress {
			get {
				return _www.progress;
			}
		}

		public string m_text {
			get {
				return _www.text;
			}
		}

		public Texture2D m_texture {
			get {
				return _www.texture;
			}
		}

		public Texture2D m_textureNonReadable {
			get {
				return _www.textureNonReadable;
			}
		}

		public float m_uploadProgress {
			get {
				return _www.uploadProgress;
			}
		}

		public string m_url {
			get {
				return _www.url;
			}
		}

		public bool m_cloudntConnectToHost {
			get {
				return _cloudntConnectToHost;
			}
		}

		public Dictionary<string, string> m_responseHeaders {
			get {
				return _www.responseHeaders;
			}
		}
		#endregion

		#region public methods
		public void Dispose() {
			_www.Dispose();
		}
		#endregion

		/// <summary>
		/// The finalizer also disposes the WWW, so a response dropped without Dispose releases it
		/// once it is collected.
		/// </summary>
		~AWSElasticReponse() {
			Dispose();
		}
	}
}
