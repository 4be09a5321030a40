/*
 * Data contract CLDR holding a player ID, reward ID, name and description, and a string-to-string
 * Result map that AddResult and DelResult never leave empty, using a DUMMY placeholder key. The
 * constructor leaves Result null, so Init must run before either method on a new object.
 * LuckyDraw_ItemDetail is a plain class with no contract attributes.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace WelnoVioLib
{
    [DataContractAttribute(Name = "CLDR")]
    public class CLuckyDrawResult
    {
        [DataMemberAttribute(Name = "PID")]
        public Int32 PlayerID
        {
            get;
            set;
        }

        [DataMemberAttribute(Name = "RID")]
        public String RewardID
        {
            get;
            set;
        }

        [DataMemberAttribute(Name = "RNAME")]
        public String RewardName
        {
            get;
            set;
        }

        [DataMemberAttribute(Name = "RDESC")]
        public String RewardDesc
        {
            get;
            set;
        }

        [DataMemberAttribute(Name = "RESULT")]
        public Dictionary<String, String> Result
        {
            get;
            set;
        }

        public CLuckyDrawResult()
        {
        }

        public void Init()
        {
            if (Result == null)
            {
                Result = new Dictionary<String, String>();
                AddResult("DUMMY", null);
            }
        }

        /// <summary>
        /// Inserts or overwrites the key, then drops DUMMY once any other entry exists: from
        /// {DUMMY}, AddResult("A","x") gives {DUMMY, A}, count 2, so DUMMY is removed and {A}
        /// remains. Adding DUMMY while other keys exist removes it again at once.
        /// </summary>
        public void AddResult(String key, String value)
        {
            if (!Result.ContainsKey(key))
            {
                Result.Add(key,value);
            }
            else
            {
                Result[key] = value;
            }

            if (Result.Count > 1)
            {
                Result.Remove("DUMMY");
            }
        }

        /// <summary>
        /// Removing the last real key leaves count 0, so DUMMY is added back with a null value; the
        /// count is then 1 and AddResult keeps it.
        /// </summary>
        public void DelResult(String key)
        {
            if (Result.ContainsKey(key))
            {
                Result.Remove(key);
            }

            if (Result.Count.Equals(0))
            {
                AddResult("DUMMY", null);
            }
        }
    }

    public class LuckyDraw_ItemDetail
    {
        public Int32 ID
        {
            get;
            set;
        }

        public String Name
        {
            get;
            set;
        }

        public Int32 Seed
        {
            get;
            set;
        }

        public Int32 Pool
        {
            get;
            set;
        }

        public String Prize
        {
            get;
            set;
        }
    }
}
