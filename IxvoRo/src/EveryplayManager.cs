/*
 * Wraps Everyplay gameplay recording. Starting, stopping and the sharing dialog are each gated on
 * the player's RecordSetting, while IsLollipop and SetAutoRecord decide from the OS string and
 * Everyplay support whether auto recording may be on. Update clears the ShowDialog flag three
 * seconds after it finds it set.
 */
using UnityEngine;

public class EveryplayManager :MonoBehaviour
{
    private static bool AutoRecord = false;
	private static bool ShowDialog;
	private float timer = 0.0f;
	
	public static void Start ()
    {
	}

    public static bool IsLollipop()
    {
        string systemVersion = UnityEngine.SystemInfo.operatingSystem.ToLower();
        IxvoRo.Platform_All.GMDebug.Log("EveryplayManager::IsLollipop()--" + systemVersion);
        if (systemVersion.Length < 14)
        {
            return false;
        }
        IxvoRo.Platform_All.GMDebug.Log("EveryplayManager::IsLollipop()--" + systemVersion[11].ToString() + systemVersion[13].ToString());
        // Reads single characters at fixed positions 11 and 13 of the lower-cased OS string; a
        // string shorter than 14 characters is not this version.
        if (systemVersion[11].ToString().Equals("4"))
        {
            if (systemVersion[13].ToString().Equals("4"))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Where Everyplay is supported and IsLollipop is false, this returns true. Otherwise it
    /// returns the opposite of the request, so asking for true gives false. The AutoRecord field is
    /// left as it is.
    /// </summary>
    public static bool SetAutoRecord(bool isAutoRecord)
    {
        bool result = false;

        if (Everyplay.IsSupported() == false || IsLollipop()==true)
        {
            IxvoRo.Platform_All.GMDebug.Log("EveryplayManager::IsLollipop()--true");
            if (isAutoRecord == true)
            {
                result = false;
            }
            else
            {
                result = true;
            }
		}
        else
        {
            result = true;
        }

        return result;
    }

	/// <summary>
	/// timer only advances while ShowDialog is set and is reset to 0 when the flag clears, so each
	/// showing gets a fresh three seconds.
	/// </summary>
	void Update()
	{
        if (ShowDialog == true)
		{
			timer += Time.deltaTime;
		    if(timer>=3.0f)
			{
				timer = 0;
				ShowDialog = false;
			}
		}
	}

    public static bool GetAutoRecord()
    {
        return AutoRecord;
    }
	
	public static void EveryPlayStartRecording()
	{
		if(GameInstance.Instance.Player.RecordSetting == true)
		{
			Everyplay.StartRecording();
		}
	}
	
	public static void EveryPlayStopRecording()
	{
		if(GameInstance.Instance.Player.RecordSetting == true)
		{
			Everyplay.StopRecording();
		}
	}
	
	/// <summary>
	/// The metadata is attached even when recording is off; only the sharing modal depends on
	/// RecordSetting.
	/// </summary>
	public static void PlayLastRecord(string mode,string score)
	{ 
		Everyplay.SetMetadata("mode",mode);
		Everyplay.SetMetadata("score",score);
		if(GameInstance.Instance.Player.RecordSetting == true)
		{
			Everyplay.ShowSharingModal ();
		}
	}

}
