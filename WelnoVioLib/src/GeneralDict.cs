/*
 * Integer-to-string map written as a GeneralDict element with one Entry per pair, each holding Key
 * and Value.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;


namespace WelnoVioLib
{
    [CollectionDataContractAttribute(Name = "GeneralDict", ItemName = "Entry", KeyName = "Key", ValueName = "Value")]
    public class GeneralDict : Dictionary<Int32, String>
    {
        public GeneralDict()
            : base()
        {
        }
    }
}
