// Stand-in for the Facebook SDK: a local user signs in; FB.API answers likes and feed posts from memory.
using System;
using System.Collections.Generic;
using Facebook;
using UnityEngine;
using UnityEngine.StandIn;

namespace Facebook
{
    public enum HttpMethod { GET, POST, DELETE }
}

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isUnityShown);
public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
    public FBResult(string text, string error = null)
    {
        Text = text;
        Error = error;
    }

    public string Text { get; private set; }
    public string Error { get; private set; }
    public Texture2D Texture { get; private set; }
}

// Callbacks arrive on the next frame, as the SDK answers from its native side later.
public static class FB
{
    private static readonly HashSet<string> likes = new HashSet<string>();
    private static readonly List<Dictionary<string, object>> feed = new List<Dictionary<string, object>>();
    private static string localUserId;

    public static bool IsInitialized { get; private set; }
    public static bool IsLoggedIn { get; private set; }
    public static string UserId { get; private set; }

    /// <summary>
    /// onHideUnity and authResponse are ignored here, while the SDK calls onHideUnity as Facebook's
    /// own UI hides or shows the game.
    /// </summary>
    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        IsInitialized = true;
        Debug.Log("FB: Init");
        if (onInitComplete != null) Host.Post(() => onInitComplete());
    }

    /// <summary>
    /// No dialog appears and scope is only echoed: after Init every login succeeds, with an id
    /// drawn once per run and reused after Logout, where the SDK asks the user through Facebook.
    /// </summary>
    public static void Login(string scope = "", FacebookDelegate callback = null)
    {
        FBResult result;
        if (!IsInitialized) result = new FBResult(null, "FB.Login called before FB.Init");
        else
        {
            if (localUserId == null) localUserId = System.Random.Shared.NextInt64(100000000000000L, 999999999999999L).ToString();
            UserId = localUserId;
            IsLoggedIn = true;
            result = new FBResult(Json.Serialize(new Dictionary<string, object> { { "is_logged_in", true }, { "user_id", UserId }, { "scope", scope } }));
        }
        Debug.Log("FB: Login " + (result.Error ?? result.Text));
        Answer(callback, result);
    }

    public static void Logout()
    {
        IsLoggedIn = false;
        UserId = null;
        Debug.Log("FB: Logout");
    }

    public static void API(string query, HttpMethod method, FacebookDelegate callback = null, Dictionary<string, string> formData = null)
    {
        FBResult result = Graph(query ?? "", method, formData);
        Debug.Log("FB: API " + method + " " + query + " -> " + (result.Error ?? result.Text));
        Answer(callback, result);
    }

    private static FBResult Graph(string query, HttpMethod method, Dictionary<string, string> formData)
    {
        if (!IsLoggedIn) return new FBResult(null, "FB.API called with no user logged in");
        string[] parts = query.Split('?')[0].Trim('/').Split('/');
        for (int i = 0; i < parts.Length; i++) if (parts[i] == "me") parts[i] = UserId;
        // /{object-id}/likes
        if (parts.Length == 2 && parts[1] == "likes" && parts[0] != UserId && method == HttpMethod.POST)
        {
            likes.Add(parts[0]);
            return new FBResult("{\"success\":true}");
        }
        // /me/likes/{page-id}
        if (parts.Length == 3 && parts[0] == UserId && parts[1] == "likes" && method == HttpMethod.GET)
        {
            var data = new List<object>();
            if (likes.Contains(parts[2])) data.Add(new Dictionary<string, object> { { "id", parts[2] } });
            return new FBResult(Json.Serialize(new Dictionary<string, object> { { "data", data } }));
        }
        // /me/feed
        if (parts.Length == 2 && parts[0] == UserId && parts[1] == "feed")
        {
            if (method == HttpMethod.GET) return new FBResult(Json.Serialize(new Dictionary<string, object> { { "data", feed } }));
            if (method == HttpMethod.POST)
            {
                var post = new Dictionary<string, object> { { "id", UserId + "_" + (feed.Count + 1) } };
                if (formData != null) foreach (var field in formData) post[field.Key] = field.Value;
                feed.Insert(0, post);
                return new FBResult(Json.Serialize(new Dictionary<string, object> { { "id", post["id"] } }));
            }
        }
        // Other paths fail here, where the SDK passes them on to the Graph API.
        return new FBResult(null, "Unsupported request: " + method + " " + query);
    }

    private static void Answer(FacebookDelegate callback, FBResult result)
    {
        if (callback != null) Host.Post(() => callback(result));
    }
}
