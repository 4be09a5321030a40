using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;

namespace IxvoRo.Platform_All
{
    /// <summary>
    /// The saved player profile. GameInstance writes it encrypted to PlayerProfile.dat; every
    /// property change raises PropertyChanged.
    /// </summary>
    [DataContract]
    public class PlayerProfile : INotifyPropertyChanged
    {
        public const int PAST_SCORE_COUNT = 3;

        [DataMember(Name = "ID")]
        private string m_szID;
        [DataMember(Name = "Name")]
        private string m_szName;
        [DataMember(Name = "NickName")]
        private string m_szNickName;
        [DataMember(Name = "FB")]
        private string m_szFacebookID;
        [DataMember(Name = "GP")]
        private string m_szGoogleID;
        [DataMember(Name = "BT")]
        private string m_szBusinessToken;
        [DataMember(Name = "Version")]
        private string m_szVersion;
        [DataMember(Name = "Exp")]
        private int m_iExperiences;
        [DataMember(Name = "Level")]
        private int m_iLevel;
        [DataMember(Name = "Scores")]
        private int[] m_aPastScores;
        [DataMember(Name = "FirstTime")]
        private int m_iFirstTimePlay;
        [DataMember(Name = "Sound")]
        private bool m_bSoundSettings;
        [DataMember(Name = "Music")]
        private bool m_bMusicSettings;
        [DataMember(Name = "Record")]
        private bool m_bRecordSetting;
        [DataMember(Name = "NoAds")]
        private bool m_bRemoveAds;

        // This run only: never saved.
        private bool m_bIsLoggedIntoServer;

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// "0" until the server registers this device.
        /// </summary>
        public string ID { get { return m_szID; } set { SetValue(ref m_szID, value); } }
        public string Name { get { return m_szName; } }
        public string NickName { get { return m_szNickName; } set { SetValue(ref m_szNickName, value); } }
        public string FacebookID { get { return m_szFacebookID; } set { SetValue(ref m_szFacebookID, value); } }
        public string GoogleID { get { return m_szGoogleID; } set { SetValue(ref m_szGoogleID, value); } }
        public string BusinessToken { get { return m_szBusinessToken; } set { SetValue(ref m_szBusinessToken, value); } }
        public string Version { get { return m_szVersion; } set { SetValue(ref m_szVersion, value); } }
        /// <summary>
        /// Points earned and not yet converted on the server.
        /// </summary>
        public int Experiences { get { return m_iExperiences; } set { SetValue(ref m_iExperiences, value); } }
        public int Level { get { return m_iLevel; } }
        /// <summary>
        /// The best scores, best first; -1 marks an empty slot.
        /// </summary>
        public int[] PastScores { get { return m_aPastScores; } }
        /// <summary>
        /// 1 until the how-to-play panel has been dismissed.
        /// </summary>
        public int FirstTimePlay { get { return m_iFirstTimePlay; } set { SetValue(ref m_iFirstTimePlay, value); } }
        public bool SoundSettings { get { return m_bSoundSettings; } set { SetValue(ref m_bSoundSettings, value); } }
        public bool MusicSettings { get { return m_bMusicSettings; } set { SetValue(ref m_bMusicSettings, value); } }
        public bool RecordSetting { get { return m_bRecordSetting; } set { SetValue(ref m_bRecordSetting, value); } }
        public bool RemoveAds { get { return m_bRemoveAds; } set { SetValue(ref m_bRemoveAds, value); } }
        public bool IsLoggedIntoServer { get { return m_bIsLoggedIntoServer; } set { SetValue(ref m_bIsLoggedIntoServer, value); } }

        /// <summary>
        /// First values of a new player: not registered, sound, music and recording on, ads shown.
        /// </summary>
        public void start()
        {
            m_szID = "0";
            m_szName = string.Empty;
            m_szNickName = string.Empty;
            m_szFacebookID = string.Empty;
            m_szGoogleID = string.Empty;
            m_szBusinessToken = string.Empty;
            m_szVersion = string.Empty;
            m_iExperiences = 0;
            m_iLevel = 0;
            m_aPastScores = null;
            m_iFirstTimePlay = 1;
            m_bSoundSettings = true;
            m_bMusicSettings = true;
            m_bRecordSetting = true;
            m_bRemoveAds = false;
            m_bIsLoggedIntoServer = false;
            RoundUpStructure(false);
        }

        /// <summary>
        /// Readies a profile loaded from its file (true) or just made (false).
        /// </summary>
        public void Init(bool bLoaded)
        {
            if (bLoaded)
            {
                RoundUpStructure(true);
            }
            m_bIsLoggedIntoServer = false;
        }

        /// <summary>
        /// A loaded file has no initialisers run, so strings left out come back empty, a missing ID
        /// as "0", and the score slots always number PAST_SCORE_COUNT.
        /// </summary>
        public void RoundUpStructure(bool bAfterDeserialize)
        {
            m_szID = string.IsNullOrEmpty(m_szID) ? "0" : m_szID;
            m_szName = m_szName ?? string.Empty;
            m_szNickName = m_szNickName ?? string.Empty;
            m_szFacebookID = m_szFacebookID ?? string.Empty;
            m_szGoogleID = m_szGoogleID ?? string.Empty;
            m_szBusinessToken = m_szBusinessToken ?? string.Empty;
            m_szVersion = m_szVersion ?? string.Empty;

            if (null == m_aPastScores || PAST_SCORE_COUNT != m_aPastScores.Length)
            {
                int[] aScores = new int[PAST_SCORE_COUNT];
                for (int i = 0; i < PAST_SCORE_COUNT; ++i)
                {
                    aScores[i] = (null != m_aPastScores && i < m_aPastScores.Length) ? m_aPastScores[i] : -1;
                }
                m_aPastScores = aScores;
            }
        }

        /// <summary>
        /// Puts the score in its place among the best scores; a lower one than all of them is
        /// dropped.
        /// </summary>
        public void AddScore(int iScore)
        {
            for (int i = 0; i < m_aPastScores.Length; ++i)
            {
                if (-1 == m_aPastScores[i] || iScore > m_aPastScores[i])
                {
                    for (int j = m_aPastScores.Length - 1; j > i; --j)
                    {
                        m_aPastScores[j] = m_aPastScores[j - 1];
                    }
                    m_aPastScores[i] = iScore;
                    OnPropertyChanged("PastScores");
                    return;
                }
            }
        }

        private void SetValue<T>(ref T field, T value, [CallerMemberName] string szProperty = null)
        {
            if (!Equals(field, value))
            {
                field = value;
                OnPropertyChanged(szProperty);
            }
        }

        private void OnPropertyChanged(string szProperty)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (null != handler)
            {
                handler(this, new PropertyChangedEventArgs(szProperty));
            }
        }
    }
}
