/*
 * Owns the levels of each category and moves them to and from an XML file with
 * DataContractSerializer. Levels sit in a two-layer map: category number to a dictionary keyed by
 * int, whose CLevel values carry their own SEQ. Load reads the bundled resource, then Init and
 * RoundupData(true) make sure each category exists and remove the save-time placeholders. Save
 * adds those placeholders, writes the file, and removes them again. The lookup methods and AddExp
 * read this map; AddExp walks a category's levels and reports each one whose constraints the
 * caller's current values meet.
 */
using System;
using System.IO;
using System.Xml;
using System.Collections.Generic;
using System.Runtime.Serialization;
using IxvoRo.Platform_All;

/// ********************************
/// <summary>
/// CLevelManager
/// </summary>
/// ********************************
[DataContract]
public class CLevelManager
{
    //
    // Serialized method(s)
    //
    /// ********************************
    /// <summary>
    /// Level Category
    /// </summary>
    /// ********************************
    [CollectionDataContract(Name = "LVLDICT", ItemName = "Dict", KeyName = "DKey", ValueName = "DVal")]
    [KnownTypeAttribute(typeof(CLevel))]
    public class LevelDict : Dictionary<int, CLevel>
    { }
    /// ********************************
    /// <summary>
    /// Level Pool
    /// </summary>
    /// ********************************
    [KnownTypeAttribute(typeof(LevelDict))]
    [CollectionDataContract(Name = "LVLPOOL", ItemName = "Pool", KeyName = "PKey", ValueName = "PVal")]
    public class LevelPool : Dictionary<int, LevelDict>
    { }

    /// ********************************
    /// <summary>
    /// level pool
    /// </summary>
    /// ********************************
    [DataMemberAttribute(Name = "LVLS")]
    private LevelPool                           LevelPools = new LevelPool();

    //
    // Constructor(s)
    //
    public CLevelManager()
    {
    }
    //
    // Method(s)
    //
    private void PrepareStoreLevel()
    {

    }
    private void PrepareBankLevel()
    {

    }
    private void PreparePetLevel()
    {

    }
    public void PrepareTestingData()
    {
        PrepareStoreLevel();
        PrepareBankLevel();
        PreparePetLevel();
    }
    /// <summary>
    /// Makes sure categories 0 to TOTAL-1 each have a dictionary. With false, an empty dictionary
    /// gets key -1 mapped to a placeholder level whose maps hold "DUMMY", and a non-empty one has
    /// each level's maps padded. With true, key -1 is dropped and each level's placeholders are
    /// removed.
    /// </summary>
    public void RoundupData(bool bAfterDeserialize)
    {
        CLevel placeholder = null;
        if(!bAfterDeserialize)
        {
            // One placeholder instance is built here and shared by every empty category.
            placeholder = new CLevel();
            placeholder.Init();
            placeholder.RoundupData(false);
        }
        // For an enum, GetHashCode returns the underlying value, so TOTAL gives 4 and the loop
        // covers PLAYER, STORE, PET and BANK.
        for (int i = 0; i < CLevel.LVL_CAT.TOTAL.GetHashCode(); ++i )
        {
            // A missing or null category gets a new empty dictionary, and it gets no placeholder
            // on this pass.
            if(!LevelPools.ContainsKey(i))
            {
                LevelPools.Add(i, new LevelDict());
            }
            else
            {
                if (null == LevelPools[i])
                {
                    LevelPools[i] = new LevelDict();
                }
                else
                {
                    if (bAfterDeserialize)
                    {
                        // After loading, the -1 placeholder is dropped, leaving only real levels,
                        // and each level's "DUMMY" markers are removed.
                        if (LevelPools[i].ContainsKey(-1))
                        {
                            LevelPools[i].Remove(-1);
                        }
                        foreach (CLevel level in LevelPools[i].Values)
                        {
                            level.RoundupData(true);
                        }
                    }
                    else
                    {
                        if(0 == LevelPools[i].Count)
                        {
                            LevelPools[i].Add(-1, placeholder);
                        }
                        else
                        {
                            foreach(CLevel level in LevelPools[i].Values)
                            {
                                level.RoundupData(false);
                            }
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Returns false with hInstance null when the resource cannot be read or parsed. A failure
    /// while deserializing is rethrown as a new Exception that carries the message.
    /// </summary>
    public static bool Load(out CLevelManager hInstance)
    {
        bool bSuccess = false;
        XmlDocument hDocument = null;
        hInstance = null;
        string name = "XML/Game_HouseKeep";
        try
        {
            GMDebug.Log("CLevelManager::Load() BEGIN ... " + name); 
            // Resources.Load takes a path under a Resources folder without the file extension,
            // which matches the file that Save writes.
            UnityEngine.TextAsset asset = (UnityEngine.TextAsset)UnityEngine.Resources.Load(name);

            hDocument = new XmlDocument();
            // A null resolver stops the parser from fetching external DTDs or entities.
            hDocument.XmlResolver = null;
            hDocument.LoadXml(asset.text);
        }
        catch (Exception ex)
        {
            GMDebug.Log("CLevelManager::Load() Exception found = " + ex.Message);
            return false;
        }
        try
        {
            // The declaration is added at the front. The whole document is then turned back into a
            // string and read again through an XmlReader for the serializer.
            XmlDeclaration xmldecl = hDocument.CreateXmlDeclaration("1.0", null, null);
            XmlElement root = hDocument.DocumentElement;
            hDocument.InsertBefore(xmldecl, root);

            XmlReader xmlReader = XmlReader.Create(new StringReader(hDocument.OuterXml));
            GMDebug.Log(hDocument.InnerXml);

            DataContractSerializer ser = new DataContractSerializer(typeof(CLevelManager));
            hInstance = (CLevelManager)ser.ReadObject(xmlReader);

            if (null != hInstance)
            {
                // DataContractSerializer runs no constructors or field initializers, so LevelPools
                // can be null here. Init rebuilds it before the placeholders are removed.
                hInstance.Init();
                hInstance.RoundupData(true);

                GMDebug.Log("CLevelManager::Load() END ...");
                bSuccess = true;
            }
        }
        catch (Exception ex)
        {
            throw new Exception("CLevelManager::Load() Exception found = " + ex.Message);
        }
        return bSuccess;
    }
    /// <summary>
    /// Writes the manager to the XML file inside the project's Resources folder and returns an
    /// empty string. Any failure is rethrown as a new Exception that carries the message.
    /// </summary>
    public string Save()
    {
        string szXML = string.Empty;
        try
        {
            // Placeholders go in before writing, so empty categories and dictionaries still appear
            // in the file, and come out again after it.
            RoundupData(false);

            string szFilePath = UnityEngine.Application.dataPath + "/Resources/XML/Game_HouseKeep.xml";
            // An existing file is kept as a .backup copy. Any earlier backup is deleted first,
            // because File.Move fails when its target already exists.
            if (System.IO.File.Exists(szFilePath))
            {
                if (System.IO.File.Exists(szFilePath + ".backup"))
                {
                    System.IO.File.Delete(szFilePath + ".backup");
                }
                System.IO.File.Move(szFilePath, szFilePath + ".backup");
            }
            DataContractSerializer ser = new DataContractSerializer(typeof(CLevelManager));
            using (StreamWriter sw = new StreamWriter(szFilePath))
            using (XmlTextWriter writer = new XmlTextWriter(sw))
            {
                writer.Formatting = Formatting.Indented;
                ser.WriteObject(writer, this);
                writer.Flush();
            }
            // Runs after the writer is disposed and removes the placeholders, so the data in
            // memory matches what Load leaves.
            RoundupData(true);
        }
        catch (Exception ex)
        {
            throw new Exception("CLevelManager::Save() Exception found = " + ex.Message);
        }
        return szXML;
    }
    /// <summary>
    /// Acts only when LevelPools is null, and then builds all four categories. A pool that is not
    /// null but lacks some categories is left for RoundupData to complete.
    /// </summary>
    public void Init()
    {
        if (null == LevelPools)
        {
            LevelPools = new LevelPool();
            for (int i = 0; i < CLevel.LVL_CAT.TOTAL.GetHashCode(); ++i)
            {
                LevelPools.Add(i, new LevelDict());
            }
        }
    }
    public void GetLvlConstraintsOfCurrentLvl(int iLevelCat, int iCurrentLevel, out Dictionary<string, int> cons)
    {
        cons = null;
        CLevel currentLv = null;
        GetCurrentLevel(iLevelCat, iCurrentLevel, out currentLv);
        if (null != currentLv)
        {
            // cons is a copy of the level's constraints, so callers can change it without touching
            // the level. It stays null when no level is found.
            cons = new Dictionary<string, int>();
            foreach (KeyValuePair<string, int> kv in currentLv.LevelConstraints)
            {
                cons.Add(kv.Key, kv.Value);
            }
        }
    }
    /// <summary>
    /// Looks up the entry keyed by iCurrentLevel, then returns the entry keyed by that level's SEQ.
    /// When keys equal SEQ values, both lookups give the same level.
    /// </summary>
    public void GetCurrentLevel(int iLevelCat, int iCurrentLevel, out CLevel currentLevel)
    {
        currentLevel = null;
        if (
            LevelPools.ContainsKey(iLevelCat) &&
            LevelPools[iLevelCat].ContainsKey(LevelPools[iLevelCat][iCurrentLevel].SEQ))
        {
            currentLevel = LevelPools[iLevelCat][LevelPools[iLevelCat][iCurrentLevel].SEQ];
        }
    }
    /// <summary>
    /// Returns the entry keyed by the current level's SEQ + 1. When no such key exists, it returns
    /// the entry keyed Count - 1. Example: with keys 0 to 4 and current SEQ 4, key 5 is missing, so
    /// key 4 (Count 5 - 1) is returned, which is the top level itself.
    /// </summary>
    public void GetNextLevel(int iLevelCat, int iCurrentLevel, out CLevel nextLevel)
    {
        nextLevel = null;
        if (LevelPools.ContainsKey(iLevelCat))
        {
            if (LevelPools[iLevelCat].ContainsKey(LevelPools[iLevelCat][iCurrentLevel].SEQ + 1))
            {
                nextLevel = LevelPools[iLevelCat][LevelPools[iLevelCat][iCurrentLevel].SEQ + 1];
            }
            else
            {
                nextLevel = LevelPools[iLevelCat][LevelPools[iLevelCat].Count - 1];
            }
        }
    }

    /// <summary>
    /// Receives the level held before the call, the level just reached, the following level's text
    /// and XP amount, and the rewards of the level reached. AddExp ignores its return value.
    /// </summary>
    public delegate int LEVELUP_EVENT(int iOldLevel, int iNewLevel, string szLevelText, int iNextExp, CLevel.LevelConstraint rewards);
    /// <summary>
    /// Each entry of mapCurrentLevelConsExp holds two ints, which are added together before the
    /// comparison. Levels with SEQ at or below iCurrentLvl are skipped. The walk ends at the first
    /// higher level that has no constraints or whose constraints are not all met. Each met level
    /// fires pLevelEvent, every time with iCurrentLvl as the old level, so one call can report
    /// several levels.
    /// </summary>
    public bool AddExp(int iLevelCat, int iCurrentLvl, Dictionary<string, KeyValuePair<int, int>> mapCurrentLevelConsExp, LEVELUP_EVENT pLevelEvent)
    {
        bool bLevelUp = false;
        if (mapCurrentLevelConsExp.Count >= 0 && LevelPools.ContainsKey(iLevelCat))
        {
            Dictionary<string, bool> levelUpCons = new Dictionary<string, bool>();
            // The walk follows the dictionary's enumeration order, so the early break depends on
            // levels having been added from low to high.
            foreach (KeyValuePair<int, CLevel> kv in LevelPools[iLevelCat])
            {
                if (kv.Value.SEQ <= iCurrentLvl)
                {
                    continue;
                }
                levelUpCons.Clear();
                foreach (KeyValuePair<string, int> levelCons in kv.Value.LevelConstraints)
                {
                    if (!levelUpCons.ContainsKey(levelCons.Key))
                    {
                        levelUpCons.Add(levelCons.Key, false);
                    }
                    if (mapCurrentLevelConsExp.ContainsKey(levelCons.Key))
                    {
                        // Example: an XP pair of (80, 30) adds up to 110, which meets an XP
                        // constraint of 100.
                        int currentConstraint = mapCurrentLevelConsExp[levelCons.Key].Key + mapCurrentLevelConsExp[levelCons.Key].Value;
                        if (levelCons.Value <= currentConstraint)
                        {
                            if (!levelUpCons.ContainsKey(levelCons.Key))
                            {
                                levelUpCons.Add(levelCons.Key, true);
                            }
                            else
                            {
                                levelUpCons[levelCons.Key] = true;
                            }
                        }
                    }
                }
                if (levelUpCons.Count > 0)
                {
                    bool bLevelUpCons = false;
                    // Every key must be true, and the first false one stops the check. Example:
                    // {XP:true, KILL:false} fails.
                    foreach (bool levelup in levelUpCons.Values)
                    {
                        if (false == levelup)
                        {
                            bLevelUpCons = false;
                            break;
                        }
                        else
                        {
                            bLevelUpCons = true;
                        }
                    }
                    if (bLevelUpCons/*all conditions match
                                     */)
                    {
                        if (kv.Value.SEQ > iCurrentLvl)
                        {
                            int iNextExp = -1;
                            string nextLevelText = string.Empty;
                            // When no level SEQ + 1 exists, iNextExp stays -1 and the text stays
                            // empty. Otherwise the next level must hold an "XP" constraint.
                            if (LevelPools[iLevelCat].ContainsKey(kv.Value.SEQ + 1))
                            {
                                CLevel pNextLevel = null;
                                GetNextLevel(iLevelCat, kv.Value.SEQ, out pNextLevel);
                                iNextExp = pNextLevel.LevelConstraints["XP"];
                                nextLevelText = pNextLevel.LevelText;
                            }
                            if (null != pLevelEvent)
                            {
                                pLevelEvent(iCurrentLvl, kv.Value.SEQ, nextLevelText, iNextExp, kv.Value.LevelRewards);
                            }
                            bLevelUp = true;
                        }
                    }
                    else
                    {
                        if (kv.Value.SEQ > iCurrentLvl)
                        {
                            // Given `Level pool' level constraints is ordered from low -> high, 
                            // and we already test up to next level but still not match any of conditions, 
                            // so we know the rest lower level is not satisfy, in order to break the entry of the loop
                            //
                            break;
                        }
                    }
                }
                else
                {
                    // A level with no constraints also stops the walk.
                    if (kv.Value.SEQ > iCurrentLvl)
                    {
                        // Given `Level pool' level constraints is ordered from low -> high, 
                        // and we already test up to next level but still not match any of conditions, 
                        // so we know the rest lower level is not satisfy, in order to break the entry of the loop
                        //
                        break;
                    }
                }
            }
        }
        // True when at least one level was reached.
        return bLevelUp;
    }
}
