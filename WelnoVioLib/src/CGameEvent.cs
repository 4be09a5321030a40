/*
 * Standalone data contract GEVT with a string ID, a name and a publish date; it does not derive
 * from AEntity, so AEntity's helpers and known types do not cover it.
 */
using System;
using System.Runtime.Serialization;


namespace WelnoVioLib
{
    [DataContractAttribute(Name = "GEVT")]
    public class CGameEvent
    {
        [DataMemberAttribute(Name = "ID")]
        public String ID
        {
            get;
            set;
        }

        [DataMemberAttribute(Name = "Name")]
        public String Name
        {
            get;
            set;
        }

        [DataMemberAttribute(Name = "DT")]
        public DateTime PublishDate
        {
            get;
            set;
        }

        /// <summary>
        /// Not serialized; an object read from XML has false here.
        /// </summary>
        public Boolean bIsRead
        {
            get;
            set;
        }

        public CGameEvent()
        {
        }
    }
}
