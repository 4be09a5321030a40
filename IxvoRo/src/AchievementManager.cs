/*
 * Compares reported progress with the achievement list AchievementDataReader loads and reports
 * each reached achievement to the platform social service at full progress. Start must run first
 * so that list is filled before CheckIsAchieve walks it.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class AchievementManager : MonoBehaviour 
{
	private static Dictionary<string, int> lastAchieveData;
	private static Dictionary<string, int> currentAchieveData; 
    private static Action<bool> sl;


    public static void Start()
    {
        AchievementDataReader.Start();
    }

    public static void UpdateAchievement(string type, int number)
    {
    }

	/// <summary>
	/// Returns false as soon as a key present in both dictionaries maps to different values, and
	/// true otherwise. Keys found in only one dictionary are ignored, so two dictionaries that
	/// share no key give true.
	/// </summary>
	public static bool IsDifferent(Dictionary<string, int> dic1, Dictionary<string, int> dic2)
	{
		foreach(KeyValuePair<string, int> dic in dic1)
		{
			if(dic2.ContainsKey(dic.Key))
			{
				if(dic2[dic.Key] != dic.Value)
					return false;
			}
		}

		return true;
	}

    public static void UpdateLastAchievementData()
    {
    }

    public static void CheckAchievementData()
    {
    }

    public static void CheckIsAchieve(string type, int number)
    {
        foreach (AchievementData achievement in AchievementDataReader.achievements)
        {
            if (achievement.Type.Equals(type))
            {
                // Every achievement of the given type whose Number the passed value has reached is
                // published, so one call can report several achievements.
                if (number >= achievement.Number)
                {
                    PublishAchievement(achievement.Name);
                }
            }
        }
    }

    /// <summary>
    /// The name is mapped to a Google Play achievement code and reported with progress 100. The
    /// callback logs the same message whether or not the report succeeded.
    /// </summary>
    public static void PublishAchievement(string name)
    {
        string szCode = AchievementDataReader.GetGooglePlayAchievementCode(name);
        Social.ReportProgress(szCode, 100, (bool success) =>
        {
            print("unlock achievement");
        });
    }
}
