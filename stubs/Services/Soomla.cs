// Stand-in for the Soomla profile SDK: sign-in to a provider only where the host configured
// an account for it; status updates are recorded while signed in. No network.
using System.Collections.Generic;

namespace Soomla
{
    // Gives the namespace `Soomla` (imported by the game) something to hold.
    internal static class SoomlaStandIn
    {
    }
}

namespace Soomla.Profile
{
    public sealed class Provider
    {
        public static readonly Provider GOOGLE = new Provider("google");
        public static readonly Provider FACEBOOK = new Provider("facebook");

        private Provider(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public override string ToString()
        {
            return Name;
        }
    }

    public static class SoomlaProfile
    {
        private static readonly Dictionary<Provider, string> accounts = new Dictionary<Provider, string>();
        private static readonly HashSet<Provider> loggedIn = new HashSet<Provider>();

        public static bool Initialized { get; private set; }
        public static List<string> Statuses = new List<string>();

        public static void SetLocalAccount(Provider provider, string userId)
        {
            if (userId == null)
            {
                accounts.Remove(provider);
            }
            else
            {
                accounts[provider] = userId;
            }
        }

        public static void Reset()
        {
            accounts.Clear();
            loggedIn.Clear();
            Statuses.Clear();
            Initialized = false;
        }

        public static void Initialize()
        {
            Initialized = true;
        }

        public static bool IsLoggedIn(Provider provider)
        {
            return loggedIn.Contains(provider);
        }

        public static void Login(Provider provider)
        {
            if (provider != null && accounts.ContainsKey(provider))
            {
                loggedIn.Add(provider);
            }
        }

        public static void UpdateStatus(Provider provider, string status)
        {
            if (IsLoggedIn(provider))
            {
                Statuses.Add(provider.Name + ": " + status);
            }
        }
    }
}
