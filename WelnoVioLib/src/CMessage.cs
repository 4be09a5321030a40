/*
 * Data contract CMSG holding a player ID field, an integer ID, an integer NT, a CMSGC object in
 * CTN and the strings EDT, XDT and CNT.
 */
using System;
using System.Runtime.Serialization;


namespace WelnoVioLib
{
    [DataContractAttribute(Name = "CMSG")]
    public class CMessage
    {
        /// <summary>
        /// A public field rather than a property; DataContractSerializer writes both alike.
        /// </summary>
        [DataMemberAttribute(Name = "PID")]
        public String PlayerID;

        [DataMemberAttribute(Name = "ID")]
        public Int32 ID
        {
            get;
            set;
        }

        [DataMemberAttribute(Name = "NT")]
        public Int32 NT
        {
            get;
            set;
        }

        [DataMemberAttribute(Name = "CTN")]
        public CMSGC CTN
        {
            get;
            set;
        }

        [DataMemberAttribute(Name = "EDT")]
        public String EDT
        {
            get;
            set;
        }

        [DataMemberAttribute(Name = "XDT")]
        public String XDT
        {
            get;
            set;
        }

        [DataMemberAttribute(Name = "CNT")]
        public String CNT
        {
            get;
            set;
        }

        public CMessage() 
        {
        }
        
        /// <summary>
        /// Creates CTN only when absent; the new CMSGC already has an empty CLIST from its
        /// initializer, so its Init adds no DUMMY entry and the content map starts empty.
        /// </summary>
        public void Init()
        {
            if (CTN == null)
            {
                CTN = new CMSGC();
                if (CTN != null)
                    CTN.Init();
            }
        }
    }
}
