// Stand-in for Unity's engine: Social and its local user (the Google Play side). The user signs
// in only where Host configured one; reported progress is recorded in Host.ReportedProgress.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        string id { get; }
        string userName { get; }
        Texture2D image { get; }
        void Authenticate(Action<bool> callback);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        internal static LocalUser user = new LocalUser(null, null);

        public static ILocalUser localUser => user;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            // Progress is only appended to Host.ReportedProgress and the callback always gets
            // true, whereas Unity's Social hands the call to the active platform, whose callback
            // can report failure.
            Host.ReportedProgress.Add(new KeyValuePair<string, double>(achievementID, progress));
            if (callback != null)
            {
                callback(true);
            }
        }
    }

    internal sealed class LocalUser : ILocalUser
    {
        private readonly string m_id;
        private readonly string m_userName;
        private bool m_authenticated;

        internal LocalUser(string id, string userName)
        {
            m_id = id;
            m_userName = userName;
        }

        public string id => m_authenticated ? m_id : "";
        public string userName => m_authenticated ? m_userName : "";
        public Texture2D image => null;

        public void Authenticate(Action<bool> callback)
        {
            m_authenticated = m_id != null;
            if (callback != null)
            {
                callback(m_authenticated);
            }
        }
    }
}
