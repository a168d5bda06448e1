/*
 * Front for HTTP calls. Get and Post go through a plain HttpImpl, while SecureGet and SecurePost
 * go through a SecureHttpImpl whose handshake state lives as long as this service instance.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Net;

namespace GALTARIO.Common.Service.Http
{
	public class HttpService : AbstractService, IHttpService
	{
		private SecureHttpImpl _secureHttp = new SecureHttpImpl();
		private HttpImpl _http = new HttpImpl();

		public HttpService ()
		{
		}

		public void Get(string uri, Dictionary<string, string> data, SuccessCallback success, ErrorCallback fail) 
		{
			_http.Get(uri, data, success, fail);
		}

		public void Post(string uri, Dictionary<string, string> data, SuccessCallback success, ErrorCallback fail) 
		{
			_http.Post(uri, data, success, fail);
		}

		public void SecureGet(string uri, Dictionary<string, string> data, SuccessCallback success, ErrorCallback fail) 
		{
			_secureHttp.Get(uri, data, success, fail);
		}
		
		public void SecurePost(string uri, Dictionary<string, string> data, SuccessCallback success, ErrorCallback fail)
		{
			_secureHttp.Post(uri, data, success, fail);
		}

		/// <summary>
		/// Blocks the calling thread on a HEAD request. Any exception logs a warning and gives
		/// false, and a response obtained without an exception gives true whatever its content.
		/// </summary>
		public static bool IsConnectionToServerOk(string url)
		{
			WebRequest request = WebRequest.Create(url);
			request.Method = "HEAD";
			
			WebResponse response = null;
			
			try {
				 response = request.GetResponse();
				 response.Close();
			} catch {
				response = null;
				
				Debug.LogWarning(url + " unreachable");
			}
			
			return response != null;
		}
	}
}
