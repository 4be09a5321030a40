/*
 * Integer-keyed map of details, written as an ItemDetailDict element with one Entry per pair, each
 * holding Key and CItemDetail.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace WelnoVioLib
{
    [CollectionDataContractAttribute(Name = "ItemDetailDict", ItemName = "Entry", KeyName = "Key", ValueName = "CItemDetail")]
    public class CItemDetailDict : Dictionary<Int32, CItemDetail>
    {
    }
}
