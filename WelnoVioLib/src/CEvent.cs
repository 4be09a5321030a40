/*
 * Entity for an event that adds a string ID, a description and a publish date to the AEntity
 * members, under the element names ID, Desc and DT. The string ID is separate from the inherited
 * integer IID.
 */
using System;
using System.Runtime.Serialization;


namespace WelnoVioLib
{
    [DataContractAttribute]
    public class CEvent : AEntity
    {
        [DataMemberAttribute(Name = "ID")]
        public String ID
        {
            get;
            set;
        }

        [DataMemberAttribute(Name = "Desc")]
        public String Description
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
        /// Has no DataMember attribute, so it is never written and reads back as false.
        /// </summary>
        public Boolean bIsRead
        {
            get;
            set;
        }

        public CEvent()
            :base()
        {
            
        }

        public override void Init()
        {
            base.Init();
        }
    }
}
