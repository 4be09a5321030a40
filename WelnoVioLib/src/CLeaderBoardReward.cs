/*
 * Data contract LBRW pairing a start rank and an end rank with a map of string keys to integer
 * values under RWDS.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace WelnoVioLib
{
    [DataContractAttribute(Name = "LBRW")]
    public class CLeaderBoardReward
    {
        [DataMemberAttribute(Name = "RNKS")]
        public Int32 Rank_Start { get; set; }

        [DataMemberAttribute(Name = "RNKE")]
        public Int32 Rank_End { get; set; }

        /// <summary>
        /// The initializer does not run for objects read from XML, so a missing RWDS leaves this
        /// null.
        /// </summary>
        [DataMemberAttribute(Name = "RWDS")]
        public Dictionary<String, Int32> Rewards = new Dictionary<String,Int32>();
    }
}
