/*
 * Facebook operations used by the game: session state and user id, plus login, logout, like, feed
 * post and page-like query, each reporting a bool.
 */
using System;
using System.Collections.Generic;
using GALTARIO.Util;

namespace GALTARIO.Common.Service.Facebook
{
    public interface IFacebook : IService
    {
		bool IsLoggedIn { get; }

		string UserId { get; }


        void FbLogin(Action<bool> callback);
        void FbLogout(Action<bool> callback);

        void Like(string objectId, Action<bool> callback);

		void PostToMyFeed(Dictionary<string, string> formData, Action<bool> callback);
		void QueryLikes(string pageId, Action<bool> callback);
    }
}
