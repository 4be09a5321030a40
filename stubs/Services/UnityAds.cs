// Stand-in for Unity Ads (1.x-style static Advertisement): ready once initialised;
// Show only counts the ads asked for.
namespace UnityEngine.Advertisements
{
    public class ShowOptions { }

    public static class Advertisement
    {
        public static bool Initialized;
        public static int Shown;

        public static void Initialize(string appId, bool testMode)
        {
            Initialized = true;
        }

        public static bool isReady(string zoneId)
        {
            return Initialized;
        }

        public static void Show(string zoneId, ShowOptions options)
        {
            if (Initialized)
            {
                Shown++;
            }
        }
    }
}
