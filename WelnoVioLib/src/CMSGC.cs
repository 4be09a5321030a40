/*
 * Data contract CMSGC holding an ID, a name, a description, two image paths and a CLIST map of
 * string keys to integers. AddContent and DelContent edit CLIST and then call CleanContent, which
 * drops the DUMMY key only while another key is present.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace WelnoVioLib
{
    [DataContractAttribute(Name = "CMSGC")]
    public class CMSGC
    {
        [DataMemberAttribute(Name = "ID")]
        public Int32 ID
        {
            get;
            set;
        }

        [DataMemberAttribute(Name = "NAME")]
        public String Name
        {
            get;
            set;
        }

        [DataMemberAttribute(Name = "DESC")]
        public String Desc
        {
            get;
            set;
        }

        [DataMemberAttribute(Name = "HIMG")]
        public String HIMG
        {
            get;
            set;
        }

        [DataMemberAttribute(Name = "CIMG")]
        public String CIMG
        {
            get;
            set;
        }

        /// <summary>
        /// A constructed object starts with an empty map; DUMMY with value 0 appears only through
        /// Init when CLIST is null, as after reading XML without CLIST.
        /// </summary>
        [DataMemberAttribute(Name = "CLIST")]
        public Dictionary<String, Int32> CLIST = new Dictionary<String, Int32>();

        public CMSGC()
        {
        }

        public void Init()
        {
            if (CLIST == null)
            {
                CLIST = new Dictionary<String, Int32>();
                CLIST.Add("DUMMY", 0);
            }
        }

        public void CleanContent()
        {
            // {DUMMY:0, k:5} becomes {k:5}; {DUMMY:0} alone is kept.
            if (CLIST.Count > 1 && CLIST.ContainsKey("DUMMY"))
            {
                CLIST.Remove("DUMMY");
            }
        }

        public void AddContent(String key, Int32 val)
        {
            if (CLIST.ContainsKey(key))
            {
                CLIST[key] = val;
            }
            else
            {
                CLIST.Add(key, val);
            }

            CleanContent();
        }

        /// <summary>
        /// Unlike CLuckyDrawResult.DelResult, DUMMY is not put back, so deleting the last key
        /// leaves CLIST empty.
        /// </summary>
        public void DelContent(String key)
        {
            if (CLIST.ContainsKey(key))
            {
                CLIST.Remove(key);
            }

            CleanContent();
        }
    }
}
