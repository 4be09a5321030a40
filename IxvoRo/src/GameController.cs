/*
 * A static facade that owns one persistent helper object and forwards game-wide requests to it.
 * Start keeps that object alive across scene loads and attaches localization, language, analytics
 * and ad components to it. State, audio, loading and panel calls are all handed to the helper. The
 * panel methods run as coroutines on the helper. Sound effect calls first check the player's sound
 * setting through GameInstance.
 */
using IxvoRo.Platform_All;
using System.Diagnostics;
using UnityEngine;
using IxvoRo.Platform_All.Advertisement;


/// <summary>
/// Every member goes through the static helper field, whose initializer creates the GameObject
/// before the class is first used.
/// </summary>
internal static class GameController {
    #region GameControllerHelper
    //this variable is used to only 1 instance of gamecontrollerHelper (ensures only one instance of it anywhere)
    private static GameControllerHelper gamecontrollerHelper = new GameObject ("GameControllerHelper").AddComponent<GameControllerHelper> ();


    #endregion
    #region Start() and general function
    //sets up the basics for the start of the game
    public static void Start () {
        //ensure gamecontrollerhelper doesnt get destroyed when the scene gets destroyed and loads the new one
        Object.DontDestroyOnLoad (gamecontrollerHelper);

        //add one child script to the gamecontrollerhelper game object child so we can set up all preset critical global events
        gamecontrollerHelper.gameObject.AddComponent<Localization> ();
        gamecontrollerHelper.gameObject.AddComponent<LanguageSelection> ();
        gamecontrollerHelper.gameObject.AddComponent<GoogleAnalyticsManager> ();
        gamecontrollerHelper.gameObject.AddComponent<GameAnalyticsManager> ();
        gamecontrollerHelper.gameObject.AddComponent<ChartboostAnalyticsManager> ();
        gamecontrollerHelper.gameObject.AddComponent<TransactionToAnalyticsManager> ();

        // Ad components go on the same persistent object; ShowFullscreenAd below calls the static
        // ShowAd of two of them.
        gamecontrollerHelper.gameObject.AddComponent<BannerAdManager> ();
        gamecontrollerHelper.gameObject.AddComponent<UnityAdsController> ();
        gamecontrollerHelper.gameObject.AddComponent<ChartboostAdController> ();
    }

    public static void ShowFullscreenAd () {
        // The int overload of Random.Range excludes its upper bound, so passing 2 splits calls
        // evenly between the two branches.
        if (Random.Range (0, 2) == 0) //either 0 or 1
        {
            //50% probability for unityads
            UnityAdsController.ShowAd ();
        } else {
            //50% probability for chartboost
            ChartboostAdController.ShowAd ();
        }
    }


    #endregion
    #region Audio Related functions
    /// <summary>
    /// Forwards the four objects unchanged and in the same order to the helper.
    /// </summary>
    public static void SetSoundObjects (GameObject soundObj, GameObject contSoundObj, GameObject bgmObj, GameObject customerSoundObj) {
        gamecontrollerHelper.SetSoundObjects (soundObj, contSoundObj, bgmObj, customerSoundObj);
    }

    #endregion
    #region UIControllerHelper
    /// <summary>
    /// An expression-bodied property, so each read returns whatever the helper holds at that
    /// moment.
    /// </summary>
    public static FSMBase CurrentUIController => gamecontrollerHelper.UIControllerHelperObject;


    #endregion
    #region GameState
    #region Game state change
    /// <summary>
    /// Logs the new state, then stores it on the helper; nothing else reacts here, so code that
    /// cares must read GetState.
    /// </summary>
    public static void ChangeState (GameControllerHelper.GameState state) {
        UnityEngine.Debug.Log ("Change State:"+state.ToString());
        gamecontrollerHelper.currentState = state;
    }

    #endregion

    public static GameControllerHelper.GameState GetState () {
        // Casts the value stored on the helper back to the GameState enum.
        return (GameControllerHelper.GameState) gamecontrollerHelper.currentState;
    } 


    #endregion
    #region In-Game soundeffect and bgm control
    /// <summary>
    /// When the player's sound setting is off, the call is dropped whatever eOper asks for.
    /// </summary>
    public static void ToggleSoundEffect (string szEffect, GameControllerHelper.AudioPlaybackOperation eOper) {
        if (GameInstance.Instance.Player.SoundSettings) {
            gamecontrollerHelper.ToggleSoundEffect (szEffect, eOper);
        }
    }

    /// <summary>
    /// Gated by the same sound setting check as ToggleSoundEffect.
    /// </summary>
    public static void ToggleContinuesSoundEffect (string szEffect, GameControllerHelper.AudioPlaybackOperation eOper) {
        if (GameInstance.Instance.Player.SoundSettings) {
            gamecontrollerHelper.ToggleContinuesSoundEffect (szEffect, eOper);
        }
    }

    /// <summary>
    /// Gated by the same sound setting check as ToggleSoundEffect.
    /// </summary>
    public static void ToggleCustomerSoundEffect (string szEffect, GameControllerHelper.AudioPlaybackOperation eOper) {
        if (GameInstance.Instance.Player.SoundSettings) {
            gamecontrollerHelper.ToggleCustomerSoundEffect(szEffect, eOper);
        }
    }

    /// <summary>
    /// Unlike the sound effect methods, background music is forwarded without checking the player's
    /// sound setting.
    /// </summary>
    public static void ToggleBGM(string szBGM, GameControllerHelper.AudioPlaybackOperation eOper)
    {
        gamecontrollerHelper.ToggleBGM(szBGM, eOper);
    }

    #endregion
    #region Localization and AudioResources
    public static void LoadInGameTextDB (string inGameTextDBPath, string szDefaultLang) {
        // Loads the path from Resources as a TextAsset; if loading fails, only an error is logged
        // and the method carries on.
        if (!Localization.LoadCSV (Resources.Load (inGameTextDBPath) as TextAsset)) {
            GMDebug.LogError ("GameController::LoadInGameTextDB() - " + inGameTextDBPath + "load failure!");
        }

        // The default language is set even when the text database failed to load.
        Localization.language = szDefaultLang;
    }
    #endregion

    #region GameLoading
    public static void ToggleLoading(bool bFlag) {
        gamecontrollerHelper.ToggleLoading(bFlag);
    }
    #endregion


    #region Player Result
    public static void SpawnSinglePlayerResultPanel(int iScore) {
        // Runs on the helper, which is kept through scene loads, so the coroutine is not cut off
        // by a scene change.
        gamecontrollerHelper.StartCoroutine(gamecontrollerHelper.SpawnSinglePlayerResultPanel(iScore));
    }

    public static void ClosePlayerResultPanel() {
        // Closing also runs as a coroutine on the helper.
        gamecontrollerHelper.StartCoroutine(gamecontrollerHelper.ClosePlayerResultPanel());
    }

    public static void Spawn2PlayersResultPanel(int iP1Score, int iP2Score) {
        // Same pattern as the single-player panel, with two scores.
        gamecontrollerHelper.StartCoroutine(gamecontrollerHelper.Spawn2PlayersResultPanel(iP1Score, iP2Score));
    }

    #endregion

    #region PetManiac
    public static void SpawnPetManiacAdv() {
        // Spawned and closed through helper coroutines, like the result panels.
        gamecontrollerHelper.StartCoroutine(gamecontrollerHelper.SpawnPetManiacAdv());
    }

    public static void ClosePetManiacAdv() {
        gamecontrollerHelper.StartCoroutine(gamecontrollerHelper.ClosePetManiacAdv());

    }

    #endregion

}
