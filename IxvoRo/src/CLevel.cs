/*
 * Holds one level's data for a category: its sequence number, text, max-level flag, and two
 * string-to-int maps, one of amounts needed to reach it and one of rewards. DataContractSerializer
 * writes it under short element names. RoundupData puts a "DUMMY" entry into empty maps before
 * writing and takes it out after reading, and the manager calls it for each level around its own
 * save and load.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxvoRo.Platform_All;


/// ********************************
/// <summary>
/// CLevel
/// </summary>
/// ********************************
[DataContract]
public class CLevel
{
    /// <summary>
    /// TOTAL is not a category: its value, 4, is the count of the four values before it. The
    /// manager loops from 0 to TOTAL-1 to create one level dictionary for each category.
    /// </summary>
    [DataContract(Name = "LVL_CAT")]
    public enum LVL_CAT
    {
        [EnumMember]
        PLAYER = 0,
        [EnumMember]
        STORE,
        [EnumMember]
        PET,
        [EnumMember]
        BANK,
        [EnumMember]
        TOTAL
    };

    //
    // Serialized method(s)
    //
    [DataMemberAttribute(Name = "ISMAX")]
    public bool                                 IsMaxLevel;
    
    /// ********************************
    /// <summary>
    /// level seqeunce number
    /// </summary>
    /// ********************************
    [DataMember(Name = "LSEQ")]
    public int                                  SEQ
    {
        get;
        set;
    }
    /// ********************************
    /// <summary>
    /// level category
    /// </summary>
    /// ********************************
    [DataMember(Name = "LCAT")]
    public LVL_CAT                              Category
    {
        get;
        set;
    }
    /// ********************************
    /// <summary>
    /// player level description
    /// </summary>
    /// ********************************
    [DataMember(Name = "LVLTXT")]
    public string                               LevelText
    { 
        get; 
        set; 
    }
    /// ********************************
    /// <summary>
    /// player level constraints
    /// </summary>
    /// ********************************
    [CollectionDataContract(Name = "LVLCONS", ItemName = "Entry", KeyName = "Key", ValueName = "Value")]
    public class LevelConstraint : Dictionary<string, int>
    { }
    /// <summary>
    /// Keys name a stat and values give the amount needed to reach this level. AddExp in the
    /// manager requires every key to be met, and it reads the next level's "XP" entry.
    /// </summary>
    [DataMember(Name = "LVLCONS")]
    public LevelConstraint                  LevelConstraints
    {
        get;
        set;
    }
    /// ********************************
    /// <summary>
    /// player level rewards
    /// </summary>
    /// ********************************
    [DataMember(Name = "LVLRWDS")]
    public LevelConstraint                 LevelRewards
    {
        get;
        set;
    }
    //
    // Method(s)
    //
    public void Init()
    {
        // Only null maps are filled in; existing entries, placeholders included, are left alone.
        if (null == LevelConstraints)
        {
            LevelConstraints = new LevelConstraint();
        }
        if (null == LevelRewards)
        {
            LevelRewards = new LevelConstraint();
        }
    }
    /// <summary>
    /// With false (before writing), an empty map gets "DUMMY" → 0; with true (after reading), that
    /// key is removed. In both cases a null map becomes an empty one. Example: an empty
    /// LevelRewards becomes {DUMMY:0} for the save and {} again after the following
    /// RoundupData(true).
    /// </summary>
    public void RoundupData(bool bAfterDeserialize)
    {
        if (null == LevelConstraints)
        {
            LevelConstraints = new LevelConstraint();
        }
        else
        {
            if (bAfterDeserialize)
            {
                if (LevelConstraints.ContainsKey("DUMMY"))
                {
                    LevelConstraints.Remove("DUMMY");
                }
            }
            else
            {
                // Only an empty map gets the placeholder, so a real constraint never sits beside
                // it.
                if (0 == LevelConstraints.Count)
                {
                    LevelConstraints.Add("DUMMY", 0);
                }
            }
        }
        if (null == LevelRewards)
        {
            LevelRewards = new LevelConstraint();
        }
        else
        {
            if (bAfterDeserialize)
            {
                if (LevelRewards.ContainsKey("DUMMY"))
                {
                    LevelRewards.Remove("DUMMY");
                }
            }
            else
            {
                if (0 == LevelRewards.Count)
                {
                    LevelRewards.Add("DUMMY", 0);
                }
            }
        }
    }
}
