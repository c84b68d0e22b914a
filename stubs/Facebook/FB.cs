// Stand-in for the Facebook SDK for Unity (Facebook.Unity): sign-in and the Graph API's "me" and
// "me/friends", answered from the account the host or a test puts on this phone (FB.Account).
using System.Collections.Generic;
using System.Linq;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }
    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { }

    class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public bool Cancelled { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; } = new Dictionary<string, object>();
    }

    /// <summary>A Facebook user: id, name and friends.</summary>
    public class FacebookAccount
    {
        public string id, name;
        public FacebookAccount[] friends;
        public FacebookAccount(string id, string name, params FacebookAccount[] friends) { this.id = id; this.name = name; this.friends = friends; }
        internal Dictionary<string, object> Node() { return new Dictionary<string, object> { { "id", id }, { "name", name } }; }
    }

    public static class FB
    {
        static FacebookAccount account;
        /// <summary>Hook: the account this phone signs in with (null: none, sign-in ends cancelled); setting it signs out.</summary>
        public static FacebookAccount Account { get { return account; } set { account = value; IsLoggedIn = false; } }
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get; private set; }

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            IsLoggedIn = account != null;
            callback?.Invoke(new Result { Cancelled = !IsLoggedIn });
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            string path = query.Split('?')[0];
            var result = new Result();
            if (!IsLoggedIn) result.Error = "An active access token must be used to query information about the current user.";
            else if (path == "me") result.ResultDictionary = account.Node();
            else if (path == "me/friends") result.ResultDictionary["data"] = account.friends.Select(f => (object)f.Node()).ToList();
            else result.Error = "Unknown path components: /" + path;
            callback?.Invoke(result);
        }
    }
}
