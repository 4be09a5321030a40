/*
 * Loads the achievement list from an XML text resource into the shared static list, and looks up
 * an achievement's Google Play code by its name. Start must run before any lookup. Until it has
 * loaded the resource, the list is empty and every lookup returns an empty string.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;
using IxvoRo.Platform_All;

/// <summary>
/// Reads the achievements from their data resource and gives each one's Google Play code.
/// </summary>
public static class AchievementDataReader
{
    private const string DATA_PATH = "XML/Achievements";

    public static List<AchievementData> achievements = new List<AchievementData>();

    public static void Start()
    {
        TextAsset asset = Resources.Load(DATA_PATH) as TextAsset;
        // When the resource is missing, the list is left as it was. Before any load, that is the
        // empty list from the field's initialiser.
        if (null == asset)
        {
            GMDebug.LogError("AchievementDataReader::Start() - " + DATA_PATH + " not found");
            return;
        }

        XmlSerializer serializer = new XmlSerializer(typeof(List<AchievementData>), new XmlRootAttribute("Achievements"));
        using (StringReader reader = new StringReader(asset.text))
        {
            // The deserialized list replaces the old one instead of adding to it, so a second
            // Start reloads the data. The XML root element must be named Achievements.
            achievements = (List<AchievementData>)serializer.Deserialize(reader);
        }
    }

    /// <summary>
    /// Empty for an unknown name.
    /// </summary>
    public static string GetGooglePlayAchievementCode(string szName)
    {
        foreach (AchievementData achievement in achievements)
        {
            // The comparison is ordinal and case-sensitive, and the first entry with that name
            // wins.
            if (achievement.Name.Equals(szName))
            {
                return achievement.Code;
            }
        }

        return string.Empty;
    }
}
