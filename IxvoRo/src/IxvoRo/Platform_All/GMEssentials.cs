using System.Globalization;
using UnityEngine;

namespace IxvoRo.Platform_All
{
    /// <summary>
    /// Device helpers: the language's display name, the escape (Android back) key, and whether a
    /// screen lets the back key quit the game.
    /// </summary>
    public static class GMEssentials
    {
        private static bool m_bBackButtonAllowed = false;

        /// <summary>
        /// English name of the device language, e.g. "Chinese (Traditional, Taiwan)".
        /// </summary>
        public static string GetDeviceLanguageDisplayName()
        {
            return CultureInfo.CurrentUICulture.EnglishName;
        }

        public static bool IsEscapeButtonPressed()
        {
            return Input.GetKeyDown(KeyCode.Escape);
        }

        public static void AllowBackButton()
        {
            m_bBackButtonAllowed = true;
        }

        public static void DisallowBackButton()
        {
            m_bBackButtonAllowed = false;
        }

        public static bool IsBackButtonAllowed()
        {
            return m_bBackButtonAllowed;
        }
    }
}
