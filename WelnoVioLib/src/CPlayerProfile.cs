/*
 * Holds a player's login, identity and contact strings, coins, level and session state, plus a
 * lazily created map of integers to strings in ServerMap. MSTS stores an ENUM_MEMBERSTATUS value
 * as an int. LastAccessTime together with IsTimeOut tells whether the profile has been idle for a
 * given number of minutes.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace WelnoVioLib
{
    public class CPlayerProfile : IDisposable
    {
        /// <summary>
        /// Backing field for ServerMap; read it through the property, which creates the map when it
        /// is null.
        /// </summary>
        private Dictionary<Int32, String> m_mapServer;
        /// <summary>
        /// Numbered from 0 in declaration order: NOT_SPECIFIED 0, VALID 1, NOT_FOUND 2,
        /// ALREADY_EXIST 3, WRONG_PSW 4, ALREADY_LOGGED 5, TOTAL 6; each is an enum member of the
        /// ENUM_INVALIDMEMBER contract.
        /// </summary>
        [DataContractAttribute(Name = "ENUM_INVALIDMEMBER")]
        public enum ENUM_MEMBERSTATUS : int
        {
            [EnumMemberAttribute]
            NOT_SPECIFIED = 0,
            [EnumMemberAttribute]
            VALID,
            [EnumMemberAttribute]
            NOT_FOUND,
            [EnumMemberAttribute]
            ALREADY_EXIST,
            [EnumMemberAttribute]
            WRONG_PSW,
            [EnumMemberAttribute]
            ALREADY_LOGGED,
            [EnumMemberAttribute]
            TOTAL,
        }

	    [DataMemberAttribute(Name="CID")]
        public String ID
        {
		    get;
		    set;
	    }

	    [DataMemberAttribute(Name="UDID")]
	    public String UDID
        {
		    get;
		    set;
	    }

        [DataMemberAttribute(Name = "LID")]
        public String LoginID
        {
            get;
            set;
        }

        [DataMemberAttribute(Name = "GID")]
        public String GameID
        {
            get;
            set;
        }

        public String FirstName
        {
            get;
            set;
        }

        public String LastName
        {
            get;
            set;
        }

        public String LocalizedName
        {
            get;
            set;
        }

        public String IP_Address
        {
            get;
            set;
        }

        public String Password
        {
            get;
            set;
        }

        public String Token
        {
            get;
            set;
        }

        public String AreaCode
        {
            get;
            set;
        }

        public String Mobile
        {
            get;
            set;
        }

        public String Email
        {
            get;
            set;
        }

        public Int32 Coins
        {
            get;
            set;
        }

        public Int32 Level
        {
            get;
            set;
        }

        public String MemberServer
        {
            get;
            set;
        }

        /// <summary>
        /// Holds an ENUM_MEMBERSTATUS as its integer, e.g. 1 for VALID; cast back with
        /// (ENUM_MEMBERSTATUS)MSTS.
        /// </summary>
        [DataMemberAttribute(Name = "MS")]
        public Int32 MSTS
        {
            get;
            set;
        }

        [DataMemberAttribute(Name = "FB")]
        public String FB
        {
            get;
            set;
        }

        [DataMemberAttribute(Name = "GP")]
        public String GP
        {
            get;
            set;
        }

        public DateTime LastAccessTime
        {
            get;
            set;
        }

        public Boolean IsDirty
        {
            get;
            set;
        }

        /// <summary>
        /// Stamps creation time as the last access; reading ServerMap in the test already allocates
        /// the map, so m_mapServer is non-null after construction either way.
        /// </summary>
        public CPlayerProfile()
        {
            LastAccessTime = DateTime.Now;
            if (ServerMap == null)
            {
                m_mapServer = new Dictionary<Int32, String>();
            }
        }

        /// <summary>
        /// Marks the profile changed and resets MSTS to NOT_SPECIFIED; GetHashCode of an int-backed
        /// enum gives its underlying value, here 0. An existing ServerMap is kept.
        /// </summary>
        public void Init()
        {
            this.IsDirty = true;
            MSTS = ENUM_MEMBERSTATUS.NOT_SPECIFIED.GetHashCode();
            if (ServerMap == null)
            {
                m_mapServer = new Dictionary<Int32, String>();
            }
        }

        public void Dispose()
        {
        }

        public Dictionary<Int32, String> ServerMap {
            get
            {
                if (m_mapServer == null)
                {
                    m_mapServer = new Dictionary<Int32, String>();
                }
                return m_mapServer;
            }
        }

        /// <summary>
        /// Inclusive test on local-clock minutes: accessed 30 minutes ago with a limit of 30 gives
        /// true, with 31 false; a limit of 0 or less is true for any past time. Only the
        /// LastAccessTime setter moves the reference point, so callers must refresh it on activity.
        /// </summary>
        public bool IsTimeOut(int iTimeoutMinutes)
        {
            if (DateTime.Now.Subtract(this.LastAccessTime).TotalMinutes >= iTimeoutMinutes)
            {
                return true;
            }

            return false;
        }
    }
}
