// Stand-in for the Everyplay SDK (global class): records recording state, metadata and
// how often the sharing modal was asked for. No capture, no network.
using System.Collections.Generic;

public static class Everyplay
{
    public static bool IsRecording;
    public static Dictionary<string, object> Metadata = new Dictionary<string, object>();
    public static int ShareModalShown;

    public static bool IsSupported()
    {
        return true;
    }

    public static void StartRecording()
    {
        IsRecording = true;
    }

    public static void StopRecording()
    {
        IsRecording = false;
    }

    public static void SetMetadata(string key, object val)
    {
        Metadata[key] = val;
    }

    public static void ShowSharingModal()
    {
        ShareModalShown++;
    }

    public static void Reset()
    {
        IsRecording = false;
        Metadata.Clear();
        ShareModalShown = 0;
    }
}
