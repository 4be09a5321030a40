/*
 * Data contract LBRD for one row of CLeaderBoardResult.PL, a flat record of integer and string
 * members, each under an element named like its property. No member sets Order, so
 * DataContractSerializer writes them in alphabetical order of name, FBID first and REST last, and
 * expects that order when reading; elements out of order are skipped.
 */
using System;
using System.Runtime.Serialization;


namespace WelnoVioLib
{
    [DataContractAttribute(Name = "LBRD")]
    public class LBRD
    {
        [DataMemberAttribute(Name = "PID")]
        public Int32 PID { get; set; }

        [DataMemberAttribute(Name = "LGN")]
        public String LGN { get; set; }

        [DataMemberAttribute(Name = "FBID")]
        public String FBID { get; set; }

        [DataMemberAttribute(Name = "GPID")]
        public String GPID { get; set; }

        [DataMemberAttribute(Name = "PNAME")]
        public String PNAME { get; set; }

        [DataMemberAttribute(Name = "PLVL")]
        public Int32 PLVL { get; set; }

        [DataMemberAttribute(Name = "PTID")]
        public Int32 PTID { get; set; }

        [DataMemberAttribute(Name = "PIID1")]
        public Int32 PIID1 { get; set; }

        [DataMemberAttribute(Name = "PIID2")]
        public Int32 PIID2 { get; set; }

        [DataMemberAttribute(Name = "PIID3")]
        public Int32 PIID3 { get; set; }

        [DataMemberAttribute(Name = "REST")]
        public String REST { get; set; }
        
        [DataMemberAttribute(Name = "RANK")]
        public Int32 RANK { get; set; }
    }
}
