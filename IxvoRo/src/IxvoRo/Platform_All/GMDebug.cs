using UnityEngine;

namespace IxvoRo.Platform_All
{
    /// <summary>
    /// The game's log: every line goes to Unity's Debug log.
    /// </summary>
    public static class GMDebug
    {
        public static void Log(string szMessage)
        {
            Debug.Log(szMessage);
        }

        public static void LogError(string szMessage)
        {
            Debug.LogError(szMessage);
        }
    }
}
