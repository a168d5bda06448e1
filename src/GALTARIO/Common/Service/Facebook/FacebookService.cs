/*
 * Wraps the static FB SDK behind IFacebook and turns its asynchronous login, like, feed post and
 * likes query into Action<bool> callbacks. FB.Init is called once the service starts running. Each
 * reply is reduced by parseResponse to a log text and a success flag, which the per-call handler
 * may tighten before calling back.
 */
using System;
using System.Collections.Generic;
using Facebook;
using GALTARIO.Util;

namespace GALTARIO.Common.Service.Facebook
{
	public class FacebookService : AbstractService, IFacebook
	{
		private const string userLoginScope = "publish_actions";
        private static Logger logger = LogManager.GetCurrentClassLogger();



		public override void Initialize()
		{
			base.Initialize();
            logger.Log("Initialize");

			RegisterRunStateListener(serviceStateChangeListener);
		}



		/// <summary>
		/// Static, so every instance shares it. It is set before FB.Init and cleared in
		/// OnInitComplete, which blocks a second Init while one is pending.
		/// </summary>
		private static bool pendingInitCall;

		private void serviceStateChangeListener(bool running)
		{
            logger.Log("serviceStateChange {0} running={1} isPendingInit={2}", this, running, pendingInitCall);

			// A stop does nothing here, and so does a start that comes after Init has finished or
			// while it is still pending.
			if (running && !FB.IsInitialized && !pendingInitCall)
			{
				// in case we are not initialized, call the FB Init() method here

                logger.Log("Call FB.Init {0}", this);
				pendingInitCall = true;
				FB.Init(OnInitComplete, OnHideUnity);
			}
		}


		private void OnInitComplete()
		{
			logger.Log("OnInitComplete {0} wasPendingInit={1}", this, pendingInitCall);
			
			pendingInitCall = false;
		}


		/// <summary>
		/// Only logs the SDK's show or hide notice.
		/// </summary>
		private void OnHideUnity(bool isUnityShown)
		{
			logger.Log("OnHideUnity {0} isUnityShown={1}", this, isUnityShown);
		}


		// MARK: - Implement IFacebook

		public bool IsLoggedIn { get { return FB.IsLoggedIn; } }

		public string UserId { get { return FB.UserId; } }



		public void FbLogin(Action<bool> callback)
		{
            logger.Log("FbLogin {0} START", this);

			// The lambda carries the caller's callback through to OnFbLogin, since the SDK hands
			// back only the FBResult.
			FB.Login(userLoginScope, (result) => { OnFbLogin(result, callback); });
		}
		

		private void OnFbLogin(FBResult result, Action<bool> callback)
		{
			string responseText;
			bool success;
			parseResponse(result, out responseText, out success);
			
			// A reply with text but no active session still counts as failure.
			if (success && !FB.IsLoggedIn)
			{
				success = false;
			}
			
			
            logger.Log("FbLogin {0} DONE success={1} responseText={2}", this, success, responseText);

            if (callback != null) callback(success);
		}



        public void FbLogout(Action<bool> callback)
        {
            logger.Log("FbLogout {0} START", this);
            FB.Logout();
            logger.Log("FbLogout {0} DONE", this);

            // Reports true right after FB.Logout, with no result to check.
            if (callback != null) callback(true);
        }



		public void Like(string objectId, Action<bool> callback)
		{
			Dictionary<string, string> formData = new Dictionary<string, string>();
			// For objectId "123" the url is "/123/likes"; the empty form makes a POST with no
			// fields.
			string url = "/{object-id}/likes".Replace("{object-id}", objectId);

            logger.Log("Like {0} START objectId={1} url={2}", this, objectId, url);

			FB.API(url, HttpMethod.POST, (result) => { OnLike(result, callback); } , formData);
		}


		private void OnLike(FBResult result, Action<bool> callback)
		{
			string responseText;
			bool success;
			parseResponse(result, out responseText, out success);
			
			
            logger.Log("Like {0} DONE success={1} responseText={2}", this, success, responseText);

            if (callback != null) callback(success);
		}



        public void PostToMyFeed(Dictionary<string, string> formData, Action<bool> callback)
        {
            FB.API("/me/feed", HttpMethod.POST, (result) => { OnPostToMyFeed(result, callback); }, formData);
        }


        private void OnPostToMyFeed(FBResult result, Action<bool> callback)
        {
            string responseText;
            bool success;
            parseResponse(result, out responseText, out success);


            logger.Log("PostToMyFeed {0} DONE success={1} responseText={2}", this, success, responseText);

            if (callback != null) callback(success);
        }


		public void QueryLikes(string pageId, Action<bool> callback)
		{
            // A GET carries no form; the page id goes in the path, e.g. "/me/likes/456".
            Dictionary<string, string> formData = null;
            string url = "/me/likes/{page-id}".Replace("{page-id}", pageId);

			logger.Log("QueryLikes {0} START pageId={1} url={2}", this, pageId, url);

			FB.API(url, HttpMethod.GET, (result) => { OnQueryLikes(result, callback); }, formData);
		}


		private void OnQueryLikes(FBResult result, Action<bool> callback)
        {
			string responseText;
			bool success;
			parseResponse(result, out responseText, out success);
            
			if (success)
			{
				// Success here means the page is liked. A reply of exactly {"data":[]} lists no
				// like and gives false, and any other text gives true. A failed request also gives
				// false.
				success = responseText != "{\"data\":[]}";
			}

            logger.Log("QueryLikes {0} DONE success={1} responseText={2}", this, success, responseText);

			if (callback != null) callback(success);
		}


        /// <summary>
        /// Checked in order Error, Text, Texture. An error wins even when text is present, and a
        /// texture alone succeeds and is described by its format and name. A result with none of
        /// them fails as "&lt;EMPTY&gt;".
        /// </summary>
        private void parseResponse(FBResult result, out string responseText, out bool success)
        {
			// there seem to be more then one place to put the error text: error and text
            if (!string.IsNullOrEmpty(result.Error))
            {
                responseText = result.Error;
                success = false;
            }
            else if (!string.IsNullOrEmpty(result.Text))
            {
                responseText = result.Text;
                success = true;
            }
            else if (result.Texture != null)
            {
				responseText = string.Format("<TEXTURE:{0}:{1}>", result.Texture.format, result.Texture.name);
                success = true;
            }
            else
            {
                responseText = "<EMPTY>";
                success = false;
            }
        }


        /// <summary>
        /// Supplies the SDK state printed wherever this service is logged with {0}.
        /// </summary>
        public override string ToString()
        {
            bool ini = FB.IsInitialized;
			bool log = FB.IsLoggedIn;
			string id = FB.UserId;
				
			return string.Format("initDone={0} loggedIn={1} userId={2}", ini, log, id);
		}
	}

}
