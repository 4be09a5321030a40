// Stand-in for the Soomla profile SDK: no provider account can be had here, so Login signs in to
// none and status updates are not posted. No network.
namespace Soomla.Profile
{
    public sealed class Provider
    {
        public static readonly Provider GOOGLE = new Provider();
    }

    public static class SoomlaProfile
    {
        public static void Initialize()
        {
        }

        public static bool IsLoggedIn(Provider provider)
        {
            return false;
        }

        public static void Login(Provider provider)
        {
        }

        public static void UpdateStatus(Provider provider, string status)
        {
        }
    }
}
