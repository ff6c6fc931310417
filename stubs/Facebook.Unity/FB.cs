// Stand-in for the Facebook SDK for Unity: init and login succeed as the OS user, the graph calls
// answer from that user, and share and invite print what they send.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { Texture2D Texture { get; } }
    public interface IShareResult : IResult { }
    public interface IAppInviteResult : IResult { }

    class Resultado : ILoginResult, IGraphResult, IShareResult, IAppInviteResult
    {
        public string Error { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public Texture2D Texture { get; set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        /// <summary>
        /// Here Init finishes at once, setting IsInitialized and running onInitComplete before it
        /// returns, whereas the real SDK initializes asynchronously.
        /// </summary>
        public static void Init(InitDelegate onInitComplete)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            IsLoggedIn = IsInitialized;
            Console.WriteLine("Facebook: login " + (IsLoggedIn ? "de " + Environment.UserName : "sin init") + " (" + string.Join(", ", permissions) + ")");
            if (callback != null) callback(new Resultado { Error = IsLoggedIn ? null : "not initialized" });
        }

        public static void LogOut()
        {
            IsLoggedIn = false;
            Console.WriteLine("Facebook: logout");
        }

        /// <summary>Answers "/me..." with the user's id and name, and "/me/picture..." with a blank picture.</summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback)
        {
            // The method argument is ignored. A logged-in query that starts with neither path gets
            // an answer with no error and no data.
            var r = new Resultado { Error = IsLoggedIn ? null : "not logged in" };
            if (IsLoggedIn && query.StartsWith("/me/picture")) r.Texture = new Texture2D(128, 128) { name = "picture " + Environment.UserName };
            else if (IsLoggedIn && query.StartsWith("/me")) r.ResultDictionary = new Dictionary<string, object> { { "id", Environment.UserName.GetHashCode().ToString("x") }, { "name", Environment.UserName } };
            callback(r);
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Console.WriteLine("Facebook: compartir \"" + contentTitle + "\" \"" + contentDescription + "\" " + contentURL + " " + photoURL);
            if (callback != null) callback(new Resultado { Error = IsLoggedIn ? null : "not logged in" });
        }

        public static void FeedShare(string toId = "", Uri link = null, string linkName = "", string linkCaption = "", string linkDescription = "",
                                     Uri picture = null, string mediaSource = "", FacebookDelegate<IShareResult> callback = null)
        {
            Console.WriteLine("Facebook: compartir con usuario '" + toId + "' \"" + linkName + "\" \"" + linkCaption + "\" \"" + linkDescription + "\" " + link + " " + picture);
            if (callback != null) callback(new Resultado { Error = IsLoggedIn ? null : "not logged in" });
        }

        public static class Mobile
        {
            public static void AppInvite(Uri appLinkUrl, Uri previewImageUrl = null, FacebookDelegate<IAppInviteResult> callback = null)
            {
                Console.WriteLine("Facebook: invitar " + appLinkUrl + " " + previewImageUrl);
                if (callback != null) callback(new Resultado { Error = IsLoggedIn ? null : "not logged in" });
            }
        }
    }
}
