using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Does the Unity player's part: builds the first scene's objects that the start code looks up,
/// points the game at the game server on this machine, and runs frames paced to the clock.
/// Usage: dotnet run --project example [seconds] [data folder]
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        float fSeconds = args.Length > 0 ? float.Parse(args[0], CultureInfo.InvariantCulture) : 10f;
        if (args.Length > 1)
        {
            // The device's own data folder, where the saved profile lives.
            Host.PersistentDataPath = args[1];
        }
        Host.EchoLog = true;

        GameStart start = new GameObject("GameStart").AddComponent<GameStart>();
        start.SoundEffect = SoundObject("SoundEffect");
        start.ContSoundEffect = SoundObject("ContSoundEffect");
        start.BGM = SoundObject("BGM");
        start.CustomerSoundEffect = SoundObject("CustomerSoundEffect");
        new GameObject("Main Camera").AddComponent<Camera>();
        new GameObject("GAv3").AddComponent<GoogleAnalyticsV3>();

        // GameStart.Start runs in the first frame and creates the game's WWWManager object.
        Host.Frame();
        GameObject.Find("WWWManager").GetComponent<WWWController>().RemoteServerURL = "127.0.0.1";

        Host.Run(fSeconds, true);
    }

    private static GameObject SoundObject(string szName)
    {
        GameObject sound = new GameObject(szName);
        sound.AddComponent<AudioSource>();
        return sound;
    }
}
