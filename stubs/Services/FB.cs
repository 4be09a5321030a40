// Stand-in for the Facebook SDK (6.x-style global FB): signs in and answers a few graph
// queries only for a local account that the host configured. No network.
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Facebook
{
    public enum HttpMethod { GET, POST }
}

public delegate void InitDelegate();
public delegate void HideUnityDelegate(bool isGameShown);
public delegate void FacebookDelegate(FBResult result);

public class FBResult
{
    internal FBResult(string text, string error)
    {
        Text = text;
        Error = error;
    }

    public string Text { get; }
    public string Error { get; }
}

public static class FB
{
    private static string accountId;
    private static string accountFirstName;
    private static Dictionary<string, string> accountFriends = new Dictionary<string, string>();

    public static List<string> Posts = new List<string>();
    public static List<string> Requests = new List<string>();

    public static bool IsInitialized { get; private set; }
    public static bool IsLoggedIn { get; private set; }
    public static string UserId { get; private set; } = "";

    public static void SetLocalAccount(string id, string firstName, Dictionary<string, string> friends)
    {
        accountId = id;
        accountFirstName = firstName;
        accountFriends = friends != null ? new Dictionary<string, string>(friends) : new Dictionary<string, string>();
    }

    public static void Reset()
    {
        SetLocalAccount(null, null, null);
        Posts.Clear();
        Requests.Clear();
        IsInitialized = false;
        Logout();
    }

    public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity = null, string authResponse = null)
    {
        IsInitialized = true;
        onInitComplete?.Invoke();
    }

    /// <summary>
    /// The scope is ignored and no dialog appears in this stub, while the SDK opens Facebook's
    /// login dialog and asks for the listed permissions.
    /// </summary>
    public static void Login(string scope, FacebookDelegate callback)
    {
        if (accountId == null)
        {
            Answer(callback, null, "no local account");
            return;
        }
        IsLoggedIn = true;
        UserId = accountId;
        Answer(callback, new JObject { ["user_id"] = accountId }.ToString(Formatting.None), null);
    }

    public static void Logout()
    {
        IsLoggedIn = false;
        UserId = "";
    }

    /// <summary>
    /// This stub answers only POST to me/feed or me/photos, GET me/friends and GET of a single id,
    /// and gives an error for anything else, while the SDK sends any query to the Graph API.
    /// </summary>
    public static void API(string query, Facebook.HttpMethod method, FacebookDelegate callback, Dictionary<string, string> formData = null)
    {
        if (!IsLoggedIn)
        {
            Answer(callback, null, "not logged in");
            return;
        }
        string path = query ?? "";
        int q = path.IndexOf('?');
        if (q >= 0)
        {
            path = path.Substring(0, q);
        }
        path = "/" + path.Trim('/');

        if (method == Facebook.HttpMethod.POST && (path == "/me/feed" || path == "/me/photos"))
        {
            string message = null;
            if (formData != null)
            {
                formData.TryGetValue("message", out message);
            }
            Posts.Add(path + ": " + message);
            Answer(callback, new JObject { ["id"] = UserId + "_" + Posts.Count }.ToString(Formatting.None), null);
        }
        else if (method == Facebook.HttpMethod.GET && path == "/me/friends")
        {
            JArray data = new JArray();
            foreach (KeyValuePair<string, string> friend in accountFriends)
            {
                data.Add(Person(friend.Key, friend.Value));
            }
            Answer(callback, new JObject { ["data"] = data }.ToString(Formatting.None), null);
        }
        else if (method == Facebook.HttpMethod.GET && path.IndexOf('/', 1) < 0 && path.Length > 1)
        {
            string id = path.Substring(1);
            string firstName;
            if (id == "me" || id == accountId)
            {
                Answer(callback, Person(accountId, accountFirstName).ToString(Formatting.None), null);
            }
            else if (accountFriends.TryGetValue(id, out firstName))
            {
                Answer(callback, Person(id, firstName).ToString(Formatting.None), null);
            }
            else
            {
                Answer(callback, null, "unknown id " + id);
            }
        }
        else
        {
            Answer(callback, null, "unsupported query " + method + " " + path);
        }
    }

    /// <summary>
    /// In this stub every configured friend is listed as a recipient and no dialog is shown, while
    /// the SDK lets the player choose friends in a request dialog.
    /// </summary>
    public static void AppRequest(string message, FacebookDelegate callback)
    {
        if (!IsLoggedIn)
        {
            Answer(callback, null, "not logged in");
            return;
        }
        Requests.Add(message);
        JObject answer = new JObject
        {
            ["request"] = Requests.Count.ToString(),
            ["to"] = new JArray(accountFriends.Keys)
        };
        Answer(callback, answer.ToString(Formatting.None), null);
    }

    private static JObject Person(string id, string firstName)
    {
        return new JObject { ["id"] = id, ["first_name"] = firstName };
    }

    private static void Answer(FacebookDelegate callback, string text, string error)
    {
        callback?.Invoke(new FBResult(text, error));
    }
}
