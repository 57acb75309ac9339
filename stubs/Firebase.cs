/*
 * Stand-in for the Firebase Unity SDK (App, Analytics, Messaging, Remote Config): the dependency
 * check answers Available; analytics records nothing; no messages or tokens arrive; remote
 * config has no server, so a fetch brings nothing and every value is the default the game set.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;

namespace Firebase
{
    public enum DependencyStatus { Available }

    public class FirebaseApp
    {
        public static Task<DependencyStatus> CheckAndFixDependenciesAsync() => Task.FromResult(DependencyStatus.Available);
    }
}

namespace Firebase.Analytics
{
    public class Parameter
    {
        public Parameter(string parameterName, string parameterValue) { }
        public Parameter(string parameterName, long parameterValue) { }
    }
}

namespace Firebase.Messaging
{
    public class FirebaseMessage { public string From { get; } }
    public class MessageReceivedEventArgs : EventArgs { public FirebaseMessage Message { get; } }
    public class TokenReceivedEventArgs : EventArgs { public string Token { get; } }

    public static class FirebaseMessaging
    {
        public static event EventHandler<TokenReceivedEventArgs> TokenReceived;
        public static event EventHandler<MessageReceivedEventArgs> MessageReceived;
    }
}

namespace Firebase.RemoteConfig
{
    public class ConfigSettings { public bool IsDeveloperMode { get; set; } }

    public struct ConfigValue
    {
        internal string value;
        public string StringValue => value ?? "";
        public double DoubleValue => double.TryParse(StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : 0;
        public bool BooleanValue => StringValue.Equals("true", StringComparison.OrdinalIgnoreCase) || StringValue == "1";
    }

    public static class FirebaseRemoteConfig
    {
        static readonly Dictionary<string, string> defaults = new Dictionary<string, string>();

        public static ConfigSettings Settings { get; set; } = new ConfigSettings();

        public static void SetDefaults(IDictionary<string, object> d)
        {
            defaults.Clear();
            foreach (KeyValuePair<string, object> kv in d) defaults[kv.Key] = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
        }

        public static Task FetchAsync(TimeSpan cacheExpiration) => Task.CompletedTask;
        /// <summary>
        /// Always false here; in Firebase it is true when fetched values were activated. As
        /// FetchAsync fetches nothing, GetValue keeps returning the defaults.
        /// </summary>
        public static bool ActivateFetched() => false;
        public static ConfigValue GetValue(string key) => new ConfigValue { value = defaults.GetValueOrDefault(key) };
    }
}
