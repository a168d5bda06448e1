using System;
using System.Collections.Generic;


namespace GALTARIO.Common.Service.Facebook
{
    // IFacebook service provides methods of interacting with Facebook API
    public interface IFacebook
    {
        // property to check the state of being login
        bool IsLoggedIn { get; }

        /// <summary>
        /// Results arrive through a bool callback, not a return value.
        /// </summary>
        void FbLogin(Action<bool> result);

        void FbLogout(Action<bool> result);

        /// <summary>
        /// Meant to be read only when IsLoggedIn is true.
        /// </summary>
        string UserId { get; }

        void Like(string objectId, Action<bool> result);

        /// <summary>
        /// Post content is given as string key/value pairs.
        /// </summary>
        void PostToMyFeed(Dictionary<string, string> parameters, Action<bool> result);

        void QueryLikes(string pageId, Action<bool> result);

    }
}
