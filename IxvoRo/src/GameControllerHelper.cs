/*
 * Drives the game's screen flow through enter, update and exit methods named after the GameState
 * values; each enter method loads its scene, then starts and initializes the matching UI
 * controller, with a frame wait between steps. It also routes sound requests to one of four
 * AudioSources by a string key. Each frame it polls an asynchronous scene load and hands the
 * finished load to a caller-supplied delegate. Result panels and a promotional popup are created
 * under the "UI Root" object and kept in fields, so spawning again or closing first destroys the
 * previous instance.
 */
using System;
using System.Collections;
using UnityEngine;
using IxvoRo.Platform_All;

public class GameControllerHelper : FSMBase {
	
	/// <summary>
	/// Set together with the next field and m_szLoadingScene by LoadSceneHelper, and cleared
	/// together in Update once the load is done; while it is null, Update does nothing.
	/// </summary>
	private AsyncOperation m_hLoadSceneAsyncEvent;
	private LOADSCENEASYNCPROC m_hLoadSceneAsyncProc;
	private GameObject m_hLoadingAgent;
	private string m_szLoadingScene = String.Empty;
	/// <summary>
	/// While true, the StartUp, SinglePlayScreen, DoublePlayScreen and ChallengeMode enter methods
	/// skip loading their scene and only start the UI controller; Start clears it right after
	/// choosing the first state.
	/// </summary>
	private bool bAppStart = true;
	
	public FSMBase UIControllerHelperObject;

	/// <summary>
	/// Picked by ToggleSoundEffect_Async through the keys "Effect", "CountinuesEffect", "BGM" and
	/// "CustomerEffect"; SetSoundObjects can replace any of them.
	/// </summary>
	public AudioSource SoundEffect;
	public AudioSource ContinuesSoundEffect;
	public AudioSource BGM;
	public AudioSource CustomerSoundEffect;
	/// <summary>
	/// Hold the spawned instances so that later spawn and close calls can destroy them.
	/// </summary>
	GameObject SinglePlayerPanel;
	GameObject TwoPlayerPanel;
	GameObject PetManiacAdv;

	// Use this for initialization
	void Start () {
		currentState = GameState.Init;
		bAppStart = false;
	}
	
	// Update is called once per frame
	void Update () {
		// Async Operation on Start
		if( m_hLoadSceneAsyncEvent != null )
		{
			// The delegate is called once, on the first frame isDone is true, and gets the name
			// that was passed to LoadSceneHelper. All three fields are cleared first so it is never
			// called again for the same load, and a load that the delegate starts is kept.
			if( m_hLoadSceneAsyncEvent.isDone )
			{
				LOADSCENEASYNCPROC hLoadSceneAsyncProc = m_hLoadSceneAsyncProc;
				string szLoadingScene = m_szLoadingScene;

				m_hLoadSceneAsyncEvent = null;
				m_hLoadSceneAsyncProc = null;
				m_szLoadingScene = String.Empty;

				// Call the delegate proc
				hLoadSceneAsyncProc(szLoadingScene);
			}
			else
			{
				// Logs on every frame until the load reports isDone.
				GMDebug.Log("Loading scene .... ");
			}
		}
	}

	/// <summary>
	/// A null argument leaves that AudioSource as it was, so callers can replace just one source by
	/// passing null for the other three.
	/// </summary>
	public void SetSoundObjects(GameObject soundObj, GameObject contSoundObj, GameObject bgmObj, GameObject customerSoundObj)
	{
		if(soundObj != null)
		{
			SoundEffect = soundObj.GetComponent<AudioSource>();
		}
		if(contSoundObj != null)
		{
			ContinuesSoundEffect = contSoundObj.GetComponent<AudioSource>();
		}
		if(bgmObj != null)
		{
			BGM = bgmObj.GetComponent<AudioSource>();
		}
		if(customerSoundObj != null)
		{
			CustomerSoundEffect = customerSoundObj.GetComponent<AudioSource>();
		}
	}

	public void ToggleLoading(bool bFlag)
	{
	}

#region "UIController Supporters"
	#region "IEnumerator Init_EnterState()"
	/// <summary>
	/// Startup runs before Init on the same controller, one frame apart.
	/// </summary>
	IEnumerator Init_EnterState()
	{
		// Debug
		GMDebug.Log("Init_EnterState()");
		
		UIController<InitUIController>.Startup(this);
		yield return new WaitForEndOfFrame();
		
		UIController<InitUIController>.Init();
		yield return new WaitForEndOfFrame();
	}
	#endregion
	
	#region "void Init_Update()"
	void Init_Update()
	{
	}
	#endregion
	
	#region "IEnumerator Init_ExitState()"
	IEnumerator Init_ExitState()
	{
		// Debug
		GMDebug.Log("Init_ExitState()");

		yield return new WaitForEndOfFrame();
	}
	#endregion
	#region "IEnumerator StartUp_EnterState()"
	IEnumerator StartUp_EnterState()
	{
		// Debug
		GMDebug.Log("Startup_EnterState()");
		

		// Plays whatever clip BGM already holds; ToggleBGM is the path that swaps the clip.
		if (GameInstance.Instance.Player.MusicSettings) {
			BGM.Play();
		}
		if (!bAppStart) {
			// The frame wait lets the scene change take effect before the UI controller starts up
			// in the new scene.
			Application.LoadLevel("Startup");
			yield return new WaitForEndOfFrame();
		}

		UIController<StartUpUIController>.Startup(this);
		yield return new WaitForEndOfFrame();
		
		UIController<StartUpUIController>.Init();
		yield return new WaitForEndOfFrame();
	}
	#endregion
	
	#region "void StartUp_Update()"
	void StartUp_Update()
	{
	}
	#endregion
	
	#region "IEnumerator StartUp_ExitState()"
	IEnumerator StartUp_ExitState()
	{
		// Debug
		GMDebug.Log("StartUp_ExitState()");
		yield return new WaitForEndOfFrame();
	}
	#endregion

	#region "IEnumerator SinglePlayScreen_EnterState()"
	/// <summary>
	/// Recording starts only after the UI controller has been initialized.
	/// </summary>
	IEnumerator SinglePlayScreen_EnterState()
	{
		// Debug
		GMDebug.Log("SinglePlayScreen_EnterState()");
		
		if (!bAppStart) {
			Application.LoadLevel("SinglePlayScreen");
			yield return new WaitForEndOfFrame();
		}
		UIController<SinglePlayScreenUIController>.Startup(this);
		yield return new WaitForEndOfFrame();
		
		UIController<SinglePlayScreenUIController>.Init();
		yield return new WaitForEndOfFrame();

		// Start Everyplay recording
		EveryplayManager.EveryPlayStartRecording();
	}
	#endregion
	
	#region "void SinglePlayScreen_Update()"
	void SinglePlayScreen_Update()
	{
		// Escape leaves the game screen for the main screen; the challenge and two-player screens
		// do the same.
		if(GMEssentials.IsEscapeButtonPressed())
		{
			GameController.ChangeState(GameState.MainScreen);
		}
	}
	#endregion
	
	#region "IEnumerator SinglePlayScreen_ExitState()"
	IEnumerator SinglePlayScreen_ExitState()
	{
		// Debug
		GMDebug.Log("SinglePlayScreen_ExitState()");
		yield return new WaitForEndOfFrame();
	}
	#endregion

	#region "IEnumerator DoublePlayScreen_EnterState()"
	IEnumerator DoublePlayScreen_EnterState()
	{
		// Debug
		GMDebug.Log(" DoublePlayScreen_EnterState()");

		GMDebug.Log("GameControllerHelper::DoublePlayScreen_EnterState(): Hiding Banner");
		// The banner stays hidden for the whole two-player screen and is shown again in
		// DoublePlayScreen_ExitState.
		IxvoRo.Platform_All.Advertisement.BannerAdManager.Hide();

		if (!bAppStart) {
			Application.LoadLevel("DoublePlayScreen");
			yield return new WaitForEndOfFrame();
		}
		UIController<DoublePlayScreenUIController>.Startup(this);
		yield return new WaitForEndOfFrame();
		
		UIController<DoublePlayScreenUIController>.Init();
		yield return new WaitForEndOfFrame();

		// Start Everyplay recording
		EveryplayManager.EveryPlayStartRecording();
	}
	#endregion
	
	#region "void DoublePlayScreen_Update()"
	void DoublePlayScreen_Update()
	{
		if(GMEssentials.IsEscapeButtonPressed())
		{
			GameController.ChangeState(GameState.MainScreen);
		}
	}
	#endregion
	
	#region "IEnumerator DoublePlayScreen_ExitState()"
	IEnumerator DoublePlayScreen_ExitState()
	{
		// Debug
		GMDebug.Log(" DoublePlayScreen_ExitState()");


		GMDebug.Log("GameControllerHelper::DoublePlayScreen_EnterState(): Unhiding Banner");

		// A player who removed ads gets no banner back on exit.
		if (!GameInstance.Instance.Player.RemoveAds) {
			IxvoRo.Platform_All.Advertisement.BannerAdManager.Unhide();
		}

		yield return new WaitForEndOfFrame();
	}
	#endregion

	#region "IEnumerator ChallengeMode_EnterState()"
	IEnumerator ChallengeMode_EnterState()
	{
		// Debug
		GMDebug.Log("ChallengeMode_EnterState()");
		
		if (!bAppStart) {
			Application.LoadLevel("ChallengeMode");
			yield return new WaitForEndOfFrame();
		}
		// Challenge mode has its own scene but runs the single-player UI controller in it.
		UIController<SinglePlayScreenUIController>.Startup(this);
		yield return new WaitForEndOfFrame();
		
		UIController<SinglePlayScreenUIController>.Init();
		yield return new WaitForEndOfFrame();
		
		// Start Everyplay recording
		EveryplayManager.EveryPlayStartRecording();
	}
	#endregion
	
	#region "void ChallengeMode_Update()"
	void ChallengeMode_Update()
	{
		if(GMEssentials.IsEscapeButtonPressed())
		{
			GameController.ChangeState(GameState.MainScreen);
		}
	}
	#endregion
	
	#region "IEnumerator ChallengeMode_ExitState()"
	IEnumerator ChallengeMode_ExitState()
	{
		// Debug
		GMDebug.Log("ChallengeMode_ExitState()");
		yield return new WaitForEndOfFrame();
	}
	#endregion

	#region "IEnumerator MainScreen_EnterState()"
	IEnumerator MainScreen_EnterState()
	{
		// Debug
		GMDebug.Log("MainScreen_EnterState()");

		GMDebug.Log("GameControllerHelper::MainScreen_EnterState(): Calling Banner Ad()");
		// The banner is shown only without RemoveAds, while the Chartboost ad is cached in either
		// case.
		if (!GameInstance.Instance.Player.RemoveAds) {
			IxvoRo.Platform_All.Advertisement.BannerAdManager.Show();
		}
		ChartboostAdController.CacheAd();

		// Unlike the other enter methods, this one loads its scene whether or not bAppStart is
		// set.
		Application.LoadLevel("Main");
		yield return new WaitForEndOfFrame();
		
		UIController<MainUIController>.Startup(this);
		yield return new WaitForEndOfFrame();
		
		UIController<MainUIController>.Init();
		yield return new WaitForEndOfFrame();
	}
	#endregion
	
	#region "void MainScreen_Update()"
	void MainScreen_Update()
	{
	}
	#endregion
	
	#region "IEnumerator MainScreen_ExitState()"
	IEnumerator MainScreen_ExitState()
	{
		// Debug
		GMDebug.Log("MainScreen_ExitState()");
		yield return new WaitForEndOfFrame();
	}
	#endregion
#endregion

#region "Coroutine funcs"
	#region IEnumerator SavePlayerProfile()
	/// <summary>
	/// Saves synchronously and then yields once to the next fixed update, so a caller running it as
	/// a coroutine resumes after that step.
	/// </summary>
	public IEnumerator SavePlayerProfile()
	{
		GameInstance.Instance.SavePlayerProfile();
		yield return new WaitForFixedUpdate();
	}
	#endregion
	
	#region IEnumerator LoadPlayerProfile()
	public IEnumerator LoadPlayerProfile()
	{
		GameInstance.Instance.LoadPlayerProfile();
		yield return new WaitForFixedUpdate();
	}
	#endregion
	
	#region " IEnumerator ToggleSoundEffect_Async(string szAudioType, string szEffect, AudioPlaybackOperation eOper) "
	/// <summary>
	/// Replaces the clip of the chosen AudioSource before any operation, so Stop or Pause also
	/// loads szEffect. A name containing "/", such as "Audio/Click", is loaded from Resources; a
	/// plain name such as "Click" is looked up in GameInstance.Instance.sounds. The public wrappers
	/// below pass only the four keys handled here.
	/// </summary>
	IEnumerator ToggleSoundEffect_Async(string szAudioType,  string szEffect, AudioPlaybackOperation eOper)
	{
		AudioSource avs = null;
		if(szAudioType.Equals("BGM")) avs = BGM;
		else if(szAudioType.Equals("CountinuesEffect")) avs = ContinuesSoundEffect;
		else if(szAudioType.Equals("Effect")) avs = SoundEffect;
		else if(szAudioType.Equals("CustomerEffect")) avs = CustomerSoundEffect;
		
		if(szEffect.IndexOf("/") >= 0)
		{
			GMDebug.Log("GameControllerHelper::ToggleSoundEffect_Async() - Load from Resources");
			avs.clip = Resources.Load<AudioClip>(szEffect);
		}
		else
		{
			GMDebug.Log("GameControllerHelper::ToggleSoundEffect_Async() - GameInstance.Instance.sounds");
			avs.clip = GameInstance.Instance.sounds[szEffect];
		}
	
		// Play it
		switch( eOper )
		{
		case AudioPlaybackOperation.Play: avs.Play();
			break;
		case AudioPlaybackOperation.Stop: avs.Stop();
			break;
		case AudioPlaybackOperation.Pause: avs.Pause();
			break;
		// Stopping first makes the clip play again from its start, even if it was already playing.
		case AudioPlaybackOperation.Restart:
			avs.Stop();
			avs.Play();
			break;
		}
		
		yield return new WaitForEndOfFrame();
	}
	#endregion
	
	#region public void ToggleSoundEffect(string szEffect, AudioPlaybackOperation eOper)
	/// <summary>
	/// Each wrapper fixes the key for one AudioSource and runs the change as a coroutine on this
	/// object.
	/// </summary>
	public void ToggleSoundEffect(string szEffect, AudioPlaybackOperation eOper)
	{
		StartCoroutine(ToggleSoundEffect_Async("Effect",szEffect, eOper));
	}
	#endregion

	#region public void ToggleContinuesSoundEffect(string szEffect, AudioPlaybackOperation eOper)
	public void ToggleContinuesSoundEffect(string szEffect, AudioPlaybackOperation eOper)
	{
		StartCoroutine(ToggleSoundEffect_Async("CountinuesEffect",szEffect, eOper));
	}
	#endregion

	#region public void ToggleCustomerSoundEffect(string szEffect, AudioPlaybackOperation eOper)
	public void ToggleCustomerSoundEffect(string szEffect, AudioPlaybackOperation eOper)
	{
		StartCoroutine(ToggleSoundEffect_Async("CustomerEffect",szEffect, eOper));
	}
	#endregion

	#region public void ToggleBGM(string szBGM, AudioPlaybackOperation eOper)
	public void ToggleBGM(string szBGM, AudioPlaybackOperation eOper)
	{
		StartCoroutine(ToggleSoundEffect_Async("BGM",szBGM, eOper));
	}
	#endregion

	#region "void LoadSceneHelper(string szSceneName, LOADSCENEASYNCPROC asyncProc)"
	/// <summary>
	/// A call made before an earlier load finishes overwrites all three fields, so only the latest
	/// delegate is called, once, with its own scene name.
	/// </summary>
	public void LoadSceneHelper(string szSceneName,  LOADSCENEASYNCPROC asyncProc)
	{
		m_hLoadSceneAsyncEvent = Application.LoadLevelAsync(szSceneName);
		m_hLoadSceneAsyncProc = asyncProc;
		m_szLoadingScene = szSceneName;
	}
	#endregion

	/// <summary>
	/// Starts a social-network login with OnFBLogin as the callback.
	/// </summary>
	public void DoConvertGamePoints(int iGamePoints)
	{
		SocialNetworkManager.Login(false, false, false, OnFBLogin);
	}
	/// <summary>
	/// Destroys any earlier single-player panel first, so at most one exists. If "UI Root" is not
	/// found, no panel is made and the field stays null.
	/// </summary>
	public IEnumerator SpawnSinglePlayerResultPanel(int iScore)
	{
		// Destroy the GameObject if it is not empty
		if(SinglePlayerPanel != null)
		{
			DestroyObject (SinglePlayerPanel);
			SinglePlayerPanel = null;
		}

		// Create it
		GameObject uiRoot = GameObject.Find("UI Root");
		if(uiRoot != null)
		{
			SinglePlayerPanel = Instantiate (Resources.Load ("Prefabs/GameUI/SinglePlayerResultPanel")) as GameObject;
			SinglePlayerPanel.GetComponent<SinglePlayerResult>().UpdateResult(iScore);
			// Assigning transform.parent keeps the world transform, which changes the local scale,
			// so the scale is set back to 1 afterwards.
			SinglePlayerPanel.transform.parent = uiRoot.transform;
			SinglePlayerPanel.transform.localScale = new Vector3(1f, 1f, 1f);
		}

		// Wait for the frame
		yield return new WaitForEndOfFrame();
	}
	/// <summary>
	/// Works the same way as the single-player panel, but for the two-player prefab and both
	/// scores.
	/// </summary>
	public IEnumerator Spawn2PlayersResultPanel(int iP1Score, int iP2Score)
	{
		// Destroy the GameObject if it is not empty
		if(TwoPlayerPanel != null)
		{
			DestroyObject (TwoPlayerPanel);
			TwoPlayerPanel = null;
		}

		// Create it
		GameObject uiRoot = GameObject.Find("UI Root");
		if(uiRoot != null)
		{
			TwoPlayerPanel = Instantiate (Resources.Load ("Prefabs/GameUI/TwoPlayerResultPanel")) as GameObject;
			TwoPlayerPanel.GetComponent<TwoPlayerResult>().UpdateResult(iP1Score, iP2Score);
			TwoPlayerPanel.transform.parent = uiRoot.transform;
			TwoPlayerPanel.transform.localScale = new Vector3(1f, 1f, 1f);
		}
		
		// Wait for the frame
		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// Removes both result panels. A popup parented to one of them is destroyed with it, and Unity
	/// then treats the PetManiacAdv reference as null.
	/// </summary>
	public IEnumerator ClosePlayerResultPanel ()
	{
		if(SinglePlayerPanel != null)
		{
			DestroyObject (SinglePlayerPanel);
			SinglePlayerPanel = null;
		}
		if(TwoPlayerPanel != null)
		{
			DestroyObject (TwoPlayerPanel);
			TwoPlayerPanel = null;
		}
		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// The popup goes on the single-player panel if there is one, otherwise on the two-player
	/// panel, otherwise directly under "UI Root". Its scale tween starts 0.4 seconds after it is
	/// spawned.
	/// </summary>
	public IEnumerator SpawnPetManiacAdv()
	{
		// Load the prefab
		GameObject AdvPrefab = Resources.Load<GameObject>("Prefabs/NewUI/PetManiacAdvDL");

		// Make sure we get rid of any previous advertisement if they exist
		if(PetManiacAdv != null)
		{
			DestroyObject (PetManiacAdv);
			PetManiacAdv = null;
		}
		
		// Check to see if there's a single player panel up & running
		if(SinglePlayerPanel != null)
		{
			// Create an adv and place it on a result panel
			PetManiacAdv = Instantiate (AdvPrefab) as GameObject;
			PetManiacAdv.transform.parent = SinglePlayerPanel.transform;
			// Wait for a bit before playing the animation
			yield return new WaitForSeconds(0.4f);
			// Unity makes a destroyed object compare equal to null, so this skips the tween when
			// the popup or its parent panel was closed during the wait. The same check is used in
			// the other two branches and before the click handler below.
			if(PetManiacAdv != null)
				PetManiacAdv.GetComponent<TweenScale>().PlayForward();
		}
		else if(TwoPlayerPanel != null)
		{
			PetManiacAdv = Instantiate (AdvPrefab) as GameObject;
			PetManiacAdv.transform.parent = TwoPlayerPanel.transform;
			// Wait for a bit before playing the animation
			yield return new WaitForSeconds(0.4f);
			if(PetManiacAdv != null)
				PetManiacAdv.GetComponent<TweenScale>().PlayForward();
		}
		else 
		{
			PetManiacAdv = Instantiate (AdvPrefab) as GameObject;
			// Looked up by name at call time, as in the result-panel spawners.
			PetManiacAdv.transform.parent = GameObject.Find("UI Root").transform;
			// Wait for a bit before playing the animation
			yield return new WaitForSeconds(0.4f);
			if(PetManiacAdv != null)
				PetManiacAdv.GetComponent<TweenScale>().PlayForward();
		}
		// The click handler is attached one frame later, after the tween has started.
		yield return new WaitForEndOfFrame();

		// Set the event delegate to it, unless it was closed meanwhile
		if(PetManiacAdv != null)
			UIEventListener.Get(PetManiacAdv).onClick = new UIEventListener.VoidDelegate(OpenPetManiac);
	}

	/// <summary>
	/// Opens the store URL held by GameInstance when the popup is clicked.
	/// </summary>
	public void OpenPetManiac(GameObject GO)
	{
		Application.OpenURL(GameInstance.Instance.PetManiacAndroidMarket);
	}
	/// <summary>
	/// Leaves the result panels in place and removes only the popup.
	/// </summary>
	public IEnumerator ClosePetManiacAdv ()
	{
		if(PetManiacAdv != null)
		{
			DestroyObject (PetManiacAdv);
			PetManiacAdv = null;
		}
		yield return new WaitForEndOfFrame();
	}

#endregion

#region "Callbacks"

	// Login callback function
	public void OnFBLogin(bool result) 
	{
	}
	
#endregion

	/// <summary>
	/// Each name matches the prefix of an enter, update and exit method trio in this class.
	/// </summary>
	public enum GameState
	{
		Init,
		StartUp,
		MainScreen,
		SinglePlayScreen,
		DoublePlayScreen,
		ChallengeMode
	};
	
	/// <summary>
	/// Restart means stop, then play; Pause keeps the playback position for a later Play.
	/// </summary>
	public enum AudioPlaybackOperation
	{
		Play,
		Stop,
		Pause,
		Restart
	}
	/// <summary>
	/// Receives the same scene name that was passed to LoadSceneHelper.
	/// </summary>
	public delegate void LOADSCENEASYNCPROC(string szSceneName);
}
