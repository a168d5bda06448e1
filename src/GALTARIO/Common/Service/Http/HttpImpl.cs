/*
 * Sends GET and POST requests through the HTTP.Request client and turns each reply into a success
 * or fail callback. A body goes to success as a deserialized JSON object when the content-type
 * mentions json, and as the raw string otherwise. Fail gets the status and headers, or -1 and null
 * headers when the client hands back no request. _isSyncronous is copied onto every request, so a
 * subclass can choose synchronous sending.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using GALTARIO.Util;

namespace GALTARIO.Common.Service.Http
{
	public class HttpImpl : GALTARIO.Common.Service.IHttpService
	{

		protected bool _isSyncronous;

		public HttpImpl()
		{
			_isSyncronous = false;
		}


		public virtual void Get(string uri, Dictionary<string, string> data, SuccessCallback success, ErrorCallback fail)
		{
			if (data != null)
			{
				// Data is appended to the uri as a query string; with null data the uri is sent
				// unchanged.
				uri += "?" + HTTPHelper.UrlEncode (data);    
			}
			                      
			HTTP.Request httpRequest = new HTTP.Request ("get", uri);
			httpRequest.synchronous = _isSyncronous;
			
			httpRequest.Send((request) => {
				if (request == null) {
					if (fail != null) {
						fail(-1, null);
					}
					return;
				}
				
				if (request.state == HTTP.RequestState.Done) 
				{
					object responseObj = null;
					
					if (request.response.Text != null) {
						// cache string
						string getResultString = request.response.Text;
						if (IsJson(request.response)) {
							// create Json object from returned string and pass it to callback
							responseObj = Json.Deserialize(getResultString);
						} else {
							// pass string to callback
							responseObj = request.response.Text;
						}
					}
					
					// Success needs status 200 and a non-null body, and a 200 with no text goes to
					// fail instead. A 200 with a body but no success callback calls neither
					// callback.
					if (request.response.status == 200 && responseObj != null && success != null) {
						success(responseObj, request.response.GetHeadersDictionary());
					} else if(fail != null && (responseObj == null || request.response.status != 200)) {
						fail(request.response.status, request.response.GetHeadersDictionary());
					}
				} 
				else if (request.state == HTTP.RequestState.Error) 
				{
					if (fail != null) {
						fail(request.response.status, request.response.GetHeadersDictionary());
					}
				}
			});	
		}
		
		
		
		public virtual void Post(string uri, Dictionary<string, string> data, SuccessCallback success, ErrorCallback fail)
		{
			// Fields go into a WWWForm body; null data sends an empty form.
			WWWForm form = new WWWForm ();
			if (data != null) {
				foreach(KeyValuePair<string, string> kvp in data){
					form.AddField (kvp.Key, kvp.Value);
				}
			}
			
			HTTP.Request httpRequest = new HTTP.Request ("post", uri, form);
			httpRequest.synchronous = _isSyncronous;
			
			httpRequest.Send((request) => {
				if (request == null) {
					if (fail != null) {
						fail(-1, null);
					}
					return;
				}
				
				if (request.state == HTTP.RequestState.Done) {
					object responseObj = null;
					
					if (request.response.Text != null) {
						// cache string
						string getResultString = request.response.Text;
						if (IsJson(request.response)) {
							// create Json object from returned string and pass it to callback
							responseObj = Json.Deserialize(getResultString);
						} else {
							// pass string to callback
							responseObj = request.response.Text;
						}
					}
					
					// Unlike Get, a 200 reaches success even when the body is null.
					if (request.response.status == 200 && success != null) {
						success(responseObj, request.response.GetHeadersDictionary());
					} else if (fail != null) {
						fail(request.response.status, request.response.GetHeadersDictionary());
					}
				} else if(request.state == HTTP.RequestState.Error) {
					if (fail != null) {
						fail(request.response.status, request.response.GetHeadersDictionary());
					}
				}
			});
		}


		/// <summary>
		/// Looks up the lowercase "content-type" key and matches any value containing "json", such
		/// as "application/json; charset=utf-8". A missing header means plain text.
		/// </summary>
		private bool IsJson(HTTP.Response response) {
			Dictionary<string, string> responseHeaders = response.GetHeadersDictionary();
			string contentType;
			if (responseHeaders.TryGetValue("content-type", out contentType) && contentType.Contains("json")) {
				return true;
			}

			return false;
		}
	}
}
