/*
 * Data contract LBR holding start, end and current times, the integers LBID and RANK, and the row
 * list PL of LBRD records.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace WelnoVioLib
{
    [DataContractAttribute(Name = "LBR")]
    public class CLeaderBoardResult
    {
        [DataMemberAttribute(Name = "SDT")]
        public DateTime StartDT;

        [DataMemberAttribute(Name = "EDT")]
        public DateTime EndDT;

        [DataMemberAttribute(Name = "CDT")]
        public DateTime CurrentDT;

        /// <summary>
        /// The -1 applies only to constructed objects; XML without this element reads back as 0.
        /// </summary>
        [DataMemberAttribute(Name = "LBID")]
        public Int32 LBID = -1;

       

        [DataMemberAttribute(Name = "RANK")]
        public Int32 RANK = -1;

        

        [DataMemberAttribute(Name = "PL")]
        public List<LBRD> PL = new List<LBRD>();

        public CLeaderBoardResult()
        {
        }

        /// <summary>
        /// Call after deserialization: the initializer does not run then, and XML without PL leaves
        /// the list null.
        /// </summary>
        public void Init()
        {
            if (PL == null)
            {
                PL = new List<LBRD>();
            }
        }
    }
}
