/*
 * Stand-in for the Facebook SDK for Unity (sign-in and Graph API): init succeeds; login signs in
 * one local player whose id and name come from the environment (GAME_FB_ID, GAME_FB_NAME;
 * defaults "1001", "Local Player"); graph calls answer for that player ("me" with id, name and
 * first_name = that name; a picture is a blank texture) and, as nobody else plays here, every
 * list (friends, scores) is empty. Callbacks run at once.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void FacebookDelegate<T>(T result) where T : IResult;
    public enum HttpMethod { GET }

    public interface IResult
    {
        string Error { get; }
        IDictionary<string, object> ResultDictionary { get; }
        string RawResult { get; }
    }
    public interface ILoginResult : IResult { }
    public interface IGraphResult : IResult { Texture2D Texture { get; } }

    class Result : ILoginResult, IGraphResult
    {
        public Result(string error, Dictionary<string, object> dict, Texture2D texture = null)
        {
            Error = error; ResultDictionary = dict ?? new Dictionary<string, object>(); Texture = texture;
            RawResult = JsonConvert.SerializeObject(ResultDictionary);
        }
        public string Error { get; }
        public IDictionary<string, object> ResultDictionary { get; }
        public string RawResult { get; }
        public Texture2D Texture { get; }
    }

    public class AccessToken
    {
        internal AccessToken(string userId) { UserId = userId; }
        public static AccessToken CurrentAccessToken { get; internal set; }
        public string UserId { get; }
    }

    public static class FB
    {
        static string PlayerName => Environment.GetEnvironmentVariable("GAME_FB_NAME") ?? "Local Player";

        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn => AccessToken.CurrentAccessToken != null;

        public static void Init(InitDelegate onInitComplete = null)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            AccessToken.CurrentAccessToken = new AccessToken(Environment.GetEnvironmentVariable("GAME_FB_ID") ?? "1001");
            callback?.Invoke(new Result(null, null));
        }

        // query: "path?fields=a,b"; "me" answers the asked fields the player has, "<id>/picture" a
        // blank texture, anything else (friends, scores) an empty "data" list.
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null)
        {
            if (!IsLoggedIn) { callback?.Invoke(new Result("Not logged in", null)); return; }
            string[] parts = query.Split('?');
            string path = parts[0].Trim('/');
            Result r;
            if (path == "me")
            {
                Dictionary<string, object> me = new Dictionary<string, object>
                    { ["id"] = AccessToken.CurrentAccessToken.UserId, ["name"] = PlayerName, ["first_name"] = PlayerName };
                string fields = parts.Length > 1 ? Array.Find(parts[1].Split('&'), p => p.StartsWith("fields=")) : null;
                if (fields != null)
                    foreach (string k in new List<string>(me.Keys))
                        if (Array.IndexOf(fields.Substring(7).Split(','), k) < 0) me.Remove(k);
                r = new Result(null, me);
            }
            else if (path.EndsWith("/picture"))
                r = new Result(null, null, new Texture2D(128, 128));
            else
                r = new Result(null, new Dictionary<string, object> { ["data"] = new List<object>() });
            callback?.Invoke(r);
        }
    }

    public static class Utilities
    {
        public static bool TryGetValue<T>(this IDictionary<string, object> dictionary, string key, out T value)
        {
            if (dictionary.TryGetValue(key, out object o) && o is T t) { value = t; return true; }
            value = default(T);
            return false;
        }
    }
}
