/*
 * Puts a login step in front of Facebook actions: Like, HasLiked and PostToMyFeed each call Login
 * first. They send their request only when Login reports success, and otherwise report CANCEL.
 * Every callback is optional and is checked for null before use.
 */
using System;
using System.Collections.Generic;

namespace GALTARIO.Game.Scene {
	public static class FacebookHelper {

		public static void Login(Action<bool> callback = null) {

			GALTARIO.Common.Service.Facebook.IFacebook FB = GALTARIO.Common.Service.ServiceLocator.Facebook;

			// With no Facebook service the result is false, and an existing session reports true
			// without a new login.
			if (FB != null) {
				if (FB.IsLoggedIn) {
					if (callback != null)
						callback(true);
				}
				else {
					FB.FbLogin(delegate(bool loginResult) {
						if (callback != null)
							callback(loginResult);
					});
				}
			}
			else {
				if (callback != null)
					callback(false);
			}
		}


		public static void Like(string objectId, Action<TriStateResult> result = null) {

			Login(delegate(bool isLogged) {
				if (isLogged) {
					GALTARIO.Common.Service.Facebook.IFacebook FB = GALTARIO.Common.Service.ServiceLocator.Facebook;
					// A true result maps to OK and false maps to ERROR.
					FB.Like(objectId, delegate(bool postResult) {
						if (result != null)
							result(postResult ? TriStateResult.OK : TriStateResult.ERROR);
					});
				}
				else if (result != null)
					result(TriStateResult.CANCEL);
			});
		}

		public static void HasLiked(string objectId, Action<TriStateResult, bool> result = null) {

			Login(delegate(bool isLogged) {
				if (isLogged) {
					GALTARIO.Common.Service.Facebook.IFacebook FB = GALTARIO.Common.Service.ServiceLocator.Facebook;

					// The status is OK whenever the query returns, and the query's bool is passed
					// through as the second value.
					FB.QueryLikes(objectId, delegate(bool postResult) {
						if (result != null)
							result(TriStateResult.OK, postResult);
					});
				}
				else if (result != null)
					result(TriStateResult.CANCEL, false);
			});
		}

		public static void PostToMyFeed(string message,
										string picture = null,
										string name = null,
										string description = null,
										Action<TriStateResult> result = null) {

			// The form is built before login. Optional fields are added only when non-empty, and
			// link is always the game's Facebook URL. For example, message "hi" with name "" sends
			// only message and link.
			Dictionary<string, string> formData = new Dictionary<string, string>();
			formData.Add("message", message);
			if (!string.IsNullOrEmpty(picture))
				formData.Add("picture", picture);
			if (!string.IsNullOrEmpty(name))
				formData.Add("name", name);
			if (!string.IsNullOrEmpty(description))
				formData.Add("description", description);
			formData.Add("link", GALTARIO.Game.Model.Storage.GameConfig.GameFacebookUrl);

			Login(delegate(bool isLogged) {
				if (isLogged) {
					GALTARIO.Common.Service.Facebook.IFacebook FB = GALTARIO.Common.Service.ServiceLocator.Facebook;
					FB.PostToMyFeed(formData, delegate(bool postResult)
						{
							XDebug.Log("PostToMyFeed executing callback with status {0}", postResult);
							if (result != null)
								result(postResult ? TriStateResult.OK : TriStateResult.ERROR);
						});
				}
				else if (result != null)
					result(TriStateResult.CANCEL);
			});
		}
	}
}
