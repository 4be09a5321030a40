/*
 * Drives a timed round of at most MaxTime seconds in which targets spawn inside one or two
 * players' screen panels and are tapped, or dragged for carrots, by touch. Start and the
 * CustomStart coroutine size the per-player arrays, wire the UI, and capture the screen into a
 * doubled texture that later masks each target. Update then runs a state machine: ready plays the
 * Ready/Go animation, Running ticks the timer and handles touches, spawning and the fever gauge,
 * and ShowResult posts the score once before gameOver. The per-player arrays are indexed by player
 * number and reached from outside through the static Instance and addFever.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class MainGameController : MonoBehaviour
{
    /// <summary>
    /// Round length in seconds. Timer starts here, and the spawn ceiling, spawn cooldown and time
    /// bar all scale by Timer / MaxTime.
    /// </summary>
    public const int MaxTime = 60;
    /// <summary>
    /// Base for the spawn ceiling, which runs from about 21 live targets at full time down to 6 at
    /// zero (see the ceiling check in Update).
    /// </summary>
    public const int MaxTargetNumber = 6;
    /// <summary>
    /// Combo points per hammer tier. getHammer divides Combo by this and caps the result at 2, so
    /// tiers start at 0, 30 and 60.
    /// </summary>
    public const int UpgradeHammer = 30;
    /// <summary>
    /// Length of a full fever in seconds. Fever drains feverMax / feverTime, which is 20 per
    /// second, so a full bar lasts this long.
    /// </summary>
    public const float feverTime = 5;
    /// <summary>
    /// Fever gauge ceiling. Fever starts once FeverValue reaches it, and FeverBar shows FeverValue
    /// / feverMax.
    /// </summary>
    public const int feverMax = 100;
    /// <summary>
    /// Amount addFever adds per call, and also the base of the per-second decay outside fever.
    /// </summary>
    public const int AddFever = 3;

    /// <summary>
    /// Set in CustomStart and used by getHammer.
    /// </summary>
    public static MainGameController Instance;
    public Sprite[] MudFrontSprite;

	/// <summary>
	/// Local round state, separate from GameController's scene state.
	/// </summary>
	public GameState gameState; 

    public Texture2D BgTexture;

    /// <summary>
    /// Number of players. CustomStart sizes Combo, Score, TargetNow, coolDownTime and AddTime by
    /// it.
    /// </summary>
    public int player;
	public bool OutOfTime;

	/// <summary>
	/// Seconds left. It drops below zero while a fever finishes, and the round ends once it reaches
	/// -1.
	/// </summary>
	public float Timer;
	/// <summary>
	/// Per-player seconds until the next spawn is allowed.
	/// </summary>
	public float[] coolDownTime;

	/// <summary>
	/// Per-player spawn areas in screen fractions. CreateTargetObj multiplies x and width by
	/// Screen.width, and y and height by Screen.height.
	/// </summary>
	public Rect[] Panel;
	/// <summary>
	/// Per-player count of spawned targets, compared against the spawn ceiling. A failed placement
	/// decrements it again.
	/// </summary>
	public int[] TargetNow;
    public int[] Score;
    /// <summary>
    /// Per-player pending request for a time-bonus target, read by CreateTargetObj in single
    /// player.
    /// </summary>
    public bool[] AddTime;
	public int[] Combo;
    public float[] FeverValue;
    public bool[] isFeverMode;

    /// <summary>
    /// Every live target for all players. Update ticks each one, and isOverLap checks new spawns
    /// against it.
    /// </summary>
    public List<TargetObject> targetObj;
    public GameObject[] Prefab;
    public GameObject[] HammerPerfab;
    public GameObject[] ParticleEffect;

    public Transform LabelPanel;
    public GameObject ScoreAddprefab;

    [Header("UI Items")]
    public UIProgressBar TimeRemain;
    public UIProgressBar[] FeverBar;
    public TweenAlpha[] FeverAlpha;
    public UILabel TimeRemainLabel;
    public UILabel[] ComboText;
    public UILabel[] ScoreText;
    public UILabel[] TimeUpLabel;
    public UIEventListener pauseButton;
    public Camera UICam;

    [Header("PausePanel")]
    public GameObject PausePanel;
    public UIEventListener resume;
    public UIEventListener Exit;
    public UIEventListener replay;

    [Header("ReadyPanel")]
    public GameObject[] ReadyText;
    [Header("ReadyPanel")]
    public GameObject[] GoText;

	/// <summary>
	/// Challenge mode only: player 0's score sampled once per whole second, sent to the server as
	/// comma-separated text.
	/// </summary>
	private List<int> TimeScore;

    [Header("Ads")]
    public GameObject blackCard;
    [Header("ScoreSimulation")]
    private ScoreSimulation Simulation;

    void Start()
    {
        // Profiles with ads removed hide the black card.
        if (GameInstance.Instance.Player.RemoveAds)
        {
            if (blackCard != null)
            {
                blackCard.SetActive(false);
            }
        }

        if (GameController.GetState() == GameControllerHelper.GameState.ChallengeMode)
        {
            // Challenge mode adds a score simulation and removes the pause button, so PauseGame
            // never sees a click from it there.
            Simulation = gameObject.AddMissingComponent<ScoreSimulation>();
            Simulation.CustomStart();
			TimeScore = new List<int> ();
			pauseButton.gameObject.SetActive (false);
        }

        gameState = GameState.init;
        targetObj = new List<TargetObject>();
        // Resets the static carrot count shared by all targets.
        TargetObject.totalCarrot = 0;

        pauseButton.onClick = PauseGame;
        // StartCoroutine runs CustomStart up to its first yield at once, so Score, Combo and the
        // other per-player arrays exist before the UI loop below writes to them.
        StartCoroutine(CustomStart(player));

        // The fever arrays are sized by the number of fever bars, not by player, so the scene must
        // hold one bar per player.
        FeverValue = new float[FeverBar.Length];
        isFeverMode = new bool[FeverBar.Length];
        for (int ControlPlayer = 0; ControlPlayer < ReadyText.Length; ControlPlayer++)
        {
            // Both labels slide from the panel center outward. Mathf.Pow(-1, ControlPlayer) is 1
            // for player 0 and -1 for player 1, so the two players' labels move in opposite
            // directions. Go travels twice as far as Ready.
            ReadyText[ControlPlayer].GetComponent<TweenPosition>().from = new Vector3(0, 0, 0);
            ReadyText[ControlPlayer].GetComponent<TweenPosition>().to = new Vector3( -GoText[ControlPlayer].transform.parent.localPosition.x * Mathf.Pow(-1, ControlPlayer), 0, 0);
            ReadyText[ControlPlayer].GetComponent<TweenPosition>().delay = 0.2f;
            GoText[ControlPlayer].GetComponent<TweenPosition>().from = new Vector3(0, 0, 0);
            GoText[ControlPlayer].GetComponent<TweenPosition>().to = new Vector3( -GoText[ControlPlayer].transform.parent.localPosition.x * Mathf.Pow(-1, ControlPlayer) * 2, 0, 0);
            GoText[ControlPlayer].GetComponent<TweenPosition>().delay = 0.2f;
            ReadyText[ControlPlayer].transform.parent.gameObject.SetActive(false);
        }

		OutOfTime = false;

        // Rewinds the pause background's scale tween so the first PauseGame plays it from its
        // start.
        PausePanel.transform.FindChild("Background").GetComponent<TweenScale>().ResetToBeginning();
        PausePanel.SetActive(false);
        resume.onClick = resumeGame;
        Exit.onClick = returnToMenu;
        replay.onClick = Replay;

        TimeRemainLabel.parent.GetComponent<UILabel>().text = Localization.Get("TimeWithInteger");
        for (int i = 0; i < ScoreText.Length; i++)
        {
            if (GameController.GetState() != GameControllerHelper.GameState.ChallengeMode)
            {
                ScoreText[i].transform.parent.GetComponent<UILabel>().text = Localization.Get("ScoreWithInteger");
            }
            ComboText[i].transform.GetChild(0).GetComponent<UILabel>().text = Localization.Get("Combo");
            TimeUpLabel[i].text = Localization.Get("TimeUp");
            FeverValue[i] = 0;
            FeverBar[i].value = 0;
            isFeverMode[i] = false;
            TimeUpLabel[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Shows the Ready/Go labels and replays their tweens, both at the round's start and after a
    /// resume. GameRun is chained to the last Go tween, which starts the Running state.
    /// </summary>
    public void GameReady()
    {
        PausePanel.SetActive(false);
        for (int i = 0; i < ReadyText.Length; i++)
        {
            ReadyText[i].transform.parent.gameObject.SetActive(true);
            ReadyText[i].GetComponent<TweenPosition>().ResetToBeginning();
            GoText[i].GetComponent<TweenPosition>().ResetToBeginning();
            ReadyText[i].GetComponent<TweenPosition>().PlayForward();
        }
        // GameRun clears this callback again, so repeated resumes do not stack up GameRun calls.
        GoText[ReadyText.Length-1].GetComponent<TweenPosition>().AddOnFinished(GameRun);
    }

    /// <summary>
    /// Closes the first-play help panel. When its reverse scale tween finishes, the state becomes
    /// ready and the panel destroys itself. Saving FirstTimePlay as 0 stops CustomStart from
    /// showing the panel again.
    /// </summary>
    public void quitHowToPlay(GameObject Go)
    {
        Transform tweenObj = Go.transform.parent;
        tweenObj.GetComponent<TweenScale>().AddOnFinished(delegate { gameState = GameState.ready; });
        SelfDestroy selfDestroy =tweenObj.GetComponent<SelfDestroy>();
        tweenObj.GetComponent<TweenScale>().AddOnFinished(selfDestroy.selfDestroy);
        tweenObj.GetComponent<TweenScale>().PlayReverse();
        GameInstance.Instance.Player.FirstTimePlay = 0;
        GameInstance.Instance.SavePlayerProfile();
    }

    /// <summary>
    /// Hides the Ready labels and hands control to the Running branch of Update.
    /// </summary>
    public void GameRun()
    {
        for (int i = 0; i < ReadyText.Length; i++)
        {
            ReadyText[i].transform.parent.gameObject.SetActive(false);
        }
        GoText[ReadyText.Length - 1].GetComponent<TweenPosition>().onFinished.Clear();
        gameState = GameState.Running;
    }

    /// <summary>
    /// Plays the pause background out, then runs the full Ready/Go sequence before play continues.
    /// gameState stays Pause until GameRun sets Running.
    /// </summary>
    public void resumeGame(GameObject GO)
    {
        PausePanel.transform.FindChild("Background").GetComponent<TweenScale>().PlayReverse();
        PausePanel.transform.FindChild("Background").GetComponent<TweenScale>().AddOnFinished(GameReady);
    }

    public void returnToMenu(GameObject GO)
    {
        GameController.ChangeState(GameControllerHelper.GameState.MainScreen);
    }

    public void Replay(GameObject GO)
    {
        // Re-entering the current scene state restarts the round.
        GameController.ChangeState(GameController.GetState());
    }

    /// <summary>
    /// Resets the per-player arrays, builds BgTexture if it is not set, then either shows the
    /// first-play help or moves straight to ready.
    /// </summary>
    public IEnumerator CustomStart(int playerNo)
    {
		Instance = this;

		Timer = MaxTime;
		Random.seed = Mathf.FloorToInt(DateTime.Now.Millisecond * 10) + DateTime.Now.Minute + DateTime.Now.Day * 30 + DateTime.Now.Year;
		Random.seed = Mathf.FloorToInt (Time.deltaTime * 10000) * Random.Range (1, 10) % Random.Range (100, 9999);
		player = playerNo;
		Combo = new int[playerNo];
		Score = new int[playerNo];
		TargetNow = new int[playerNo];
		coolDownTime = new float[playerNo];
        AddTime = new bool[playerNo];

        for (int i = 0; i < playerNo; i++) {
			Combo [i] = 0;
			Score [i] = 0;
			// The first spawn for each player comes after a random 0.5–1.5 s delay.
			coolDownTime [i] = UnityEngine.Random.Range (0.5f, 1.5f);
            AddTime[i] = false;
            ComboText [i].text = Combo [i].ToString ();
			ScoreText [i].text = Score [i].ToString ();
            ComboText[i].gameObject.SetActive(false);
        }

        // ReadPixels can only read the finished frame, so the capture waits for the end of the
        // frame.
        yield return new WaitForEndOfFrame();

        if (BgTexture == null)
        {
            Texture2D tempScreencap = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
            tempScreencap.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0);
            tempScreencap.Apply();

            // Copies the frame's pixels twice into a texture of double height, with both halves
            // identical. On an 800×480 screen, 384000 pixels become 768000 in an 800×960 texture.
            // CreateTargetObj samples the upper half for player 0.
            Color[] tempPixel = tempScreencap.GetPixels();
            Color[] targetPixel = new Color[tempPixel.Length * 2];
            for (int i = 0; i < tempPixel.Length * 2; i++)
            {
                targetPixel[i] = tempPixel[i % (tempPixel.Length)];
            }
            BgTexture = new Texture2D(Screen.width, Screen.height * 2, TextureFormat.RGB24, false);
            BgTexture.SetPixels(targetPixel);
            BgTexture.Apply();
        }

        yield return new WaitForEndOfFrame();

        // With a value of 1, the help panel stays up and quitHowToPlay later sets ready. Otherwise
        // the round goes to ready at once.
        if (GameInstance.Instance.Player.FirstTimePlay == 1)
        {
            GameObject HowToPlayPanel = NGUITools.AddChild(UICam.transform.parent.gameObject, Resources.Load<GameObject>("Prefabs/NewUI/HowtoplayPanel"));
            HowToPlayPanel.transform.FindChild("GoBtn").GetComponent<UIEventListener>().onClick = quitHowToPlay;
            HowToPlayPanel.GetComponent<TweenScale>().ResetToBeginning();
            HowToPlayPanel.GetComponent<TweenScale>().PlayForward();
        }
        else {
            gameState = GameState.ready;
        }

        if (playerNo == 1)
        {
            GoogleAnalyticsManager.LogScreen("1P Game Start");
        }
        else {
            GoogleAnalyticsManager.LogScreen("2P Game Start");
        }

    }

    void Update()
	{
		switch (gameState)
		{
		case GameState.Running:
                // Once 10 seconds or fewer remain, the sound coroutine starts whenever OutOfTime
                // is false. It holds that flag for one second, so the sound repeats about once a
                // second.
                if (Timer <= MaxTime - 50 && !OutOfTime)
                {
                    StartCoroutine(OutOfTimeEffect());
                }

                Timer -= Time.deltaTime;

			    for (int i = 0; i < targetObj.Count; i++)
			    {
				    targetObj [i].CustomUpdate ();
			    }

			    if (GameController.GetState () == GameControllerHelper.GameState.ChallengeMode) {
					// Timer + deltaTime is last frame's value. The test passes only when that
					// value lies more than one second above floor(Timer), which means a
					// whole-second mark was crossed. For example, 42.03 → 41.98 gives 42.03 − 41 =
					// 1.03, so one sample is taken.
					if (Timer + Time.deltaTime - Mathf.FloorToInt (Timer) > 1 && Timer >= 0) {
						TimeScore.Add (Score [0]);
					}

					Simulation.CustomUpdate ();
			    }

			    // Touch handling: Began hits or grabs a target, Moved drags grabbed carrots, and
			    // Ended releases every grabbed carrot.
			    if (Input.touchCount > 0) {
				    foreach (Touch t in Input.touches) {
					    if (t.phase == TouchPhase.Began) {
						    for (int i = 0; i < targetObj.Count; i++) {

							    TargetObject TargetNow = targetObj [i];
							    if (TargetNow.CanHit) {

								    // Maps pixel coordinates to world coordinates, with the main
								    // camera's view centered on the origin. x runs from
								    // −size·aspect to +size·aspect and y from −size to +size. A
								    // touch at the screen center maps to (0, 0).
								    if (TargetNow.ThisCollider.OverlapPoint (new Vector2 ((t.position.x / Screen.width) * Camera.main.orthographicSize * Camera.main.aspect * 2 - Camera.main.orthographicSize * Camera.main.aspect, (t.position.y / Screen.height) * Camera.main.orthographicSize * 2 - Camera.main.orthographicSize))) {
									    if (TargetNow.type != TargetObject.ObjType.Carrot) {
										    GameController.ToggleSoundEffect ("hit",GameControllerHelper.AudioPlaybackOperation.Play);

										    GameObject label = NGUITools.AddChild (LabelPanel.gameObject, ScoreAddprefab);
										    // The floating label shows the points for the player's
										    // current hammer tier. Positive values get a "+" sign.
										    // Zero or negative values show as they are.
										    if (TargetNow.RecievePoint [getHammer (TargetNow.player)] > 0)
											    label.GetComponent<UILabel> ().text = "+";
										    else
											    label.GetComponent<UILabel> ().text = "";
										    label.GetComponent<UILabel> ().text += TargetNow.RecievePoint [getHammer (TargetNow.player)].ToString ();
										    // Player 1 gets −1 on both axes, turning the label
										    // 180° so it reads from that player's side.
										    label.transform.localScale = new Vector3 (Mathf.Pow (-1, TargetNow.player), Mathf.Pow (-1, TargetNow.player), 1);
                                            label.transform.position = new Vector3((t.position.x / Screen.width) * UICam.orthographicSize * UICam.aspect * 2 - UICam.orthographicSize * UICam.aspect,
											    (t.position.y / Screen.height) * UICam.orthographicSize * 2 - UICam.orthographicSize, -0.5f);
                                            // The label starts 80 units above the touch and rises
                                            // 120 more, toward the player's own edge.
                                            label.GetComponent<TweenPosition>().from = label.transform.localPosition + Vector3.up * 80 * Mathf.Pow(-1, TargetNow.player);
                                            label.GetComponent<TweenPosition>().to = label.GetComponent<TweenPosition>().from + Vector3.up * 120 * Mathf.Pow(-1, TargetNow.player);

										    // The hammer and particle prefabs follow the same tier
										    // index as the points, so they change at 30 and 60
										    // combo.
										    GameObject hammer = Instantiate (HammerPerfab [getHammer (TargetNow.player)]) as GameObject;
										    hammer.transform.position = Camera.main.ScreenToWorldPoint (new Vector3 (t.position.x, (t.position.y + 30 * Mathf.Pow(-1, TargetNow.player)), 1));
											hammer.transform.localScale = new Vector3 (1, Mathf.Pow(-1, TargetNow.player), 1);
										    GameObject effect = Instantiate (ParticleEffect [getHammer (TargetNow.player)]) as GameObject;
										    effect.transform.position =hammer.transform.position + Vector3.down * 1 * Mathf.Pow (-1, TargetNow.player) +Vector3.left * 0.5f;
										    TargetNow.Clicked ();
									    } else {
										    // A carrot is only marked as grabbed here. It scores
										    // through Dragging on later Moved touches.
										    TargetNow.isHit = true;
									    }
									    // Only the first hittable target under the touch takes the
									    // hit.
									    break;
								    }
							    }
						    }
					    } else if (t.phase == TouchPhase.Moved) {
						    for (int i = 0; i < targetObj.Count; i++) {
							    TargetObject TargetNow = targetObj [i];
							    if (TargetNow.CanHit && TargetNow.type == TargetObject.ObjType.Carrot && TargetNow.isHit) {
								    if (TargetNow.Dragging (new Vector3 (t.position.x, t.position.y, 10))) {
                                        GameController.ToggleSoundEffect ("carrot",GameControllerHelper.AudioPlaybackOperation.Play);

									    GameObject label = NGUITools.AddChild (LabelPanel.gameObject, ScoreAddprefab);
									    label.GetComponent<UILabel> ().text = "+" + TargetNow.RecievePoint [getHammer (TargetNow.player)].ToString ();
                                        label.transform.localScale = new Vector3(Mathf.Pow(-1, TargetNow.player), Mathf.Pow(-1, TargetNow.player), 1);
                                        label.transform.position = new Vector3((t.position.x / Screen.width) * UICam.orthographicSize * UICam.aspect * 2 - UICam.orthographicSize * UICam.aspect,
                                                                                (t.position.y / Screen.height) * UICam.orthographicSize * 2 - UICam.orthographicSize, -0.5f);
									    label.GetComponent<TweenPosition> ().from = label.transform.localPosition;
									    label.GetComponent<TweenPosition> ().to = label.GetComponent<TweenPosition> ().from + Vector3.up * 100 * Mathf.Pow (-1, TargetNow.player);
								    }
							    }
						    }
					    } else if (t.phase == TouchPhase.Ended) {
						    // Releases every grabbed carrot, whichever touch ended.
						    foreach (TargetObject _tempTarObj in targetObj) {
							    if (_tempTarObj.type == TargetObject.ObjType.Carrot && _tempTarObj.isHit) {
								    _tempTarObj.DragFinish ();
							    }
						    }
					    }
				    }
			    }

			    // When time is up, each player not in fever is locked out and shown Time Up. A
			    // player still in fever keeps playing, and the round waits for that player.
			    if (Timer <= 0) {
				    bool isFinish = true;
				    for (int i = 0; i < isFeverMode.Length; i++)
				    {
						if (isFeverMode[i]) {
							isFinish = false;
						} else {
							foreach (TargetObject _tempTarObj in targetObj) {
								if (_tempTarObj.player == i) _tempTarObj.CanHit = false;
							}
							TimeUpLabel [i].gameObject.SetActive (true);
							TimeUpLabel [i].GetComponent<TweenRotation> ().PlayForward ();
						}
				    }

					// Challenge mode also waits until the simulation reports it has finished.
					if (GameController.GetState () == GameControllerHelper.GameState.ChallengeMode && !Simulation.finish) {
						isFinish = false;
						TimeUpLabel [0].GetComponent<TweenRotation> ().PlayForward ();
						TimeUpLabel [0].gameObject.SetActive (true);
					}

				    if (isFinish)
				    {
					    // Timer is also reduced at the top of this case, so below zero it falls at
					    // twice real speed, and the gap from 0 to −1 lasts about half a second
					    // before the result.
					    if (Timer <= -1)
					    {
						    gameState = GameState.ShowResult;
					    }else
						    Timer -= Time.deltaTime; 
				    }
			    }

			    for (int i = 0; i < player; i++) {

				    coolDownTime [i] -= Time.deltaTime;

				    // Spawning happens only with time left and outside fever. The spawn ceiling is
				    // MaxTargetNumber·(1.5·e^(Timer/60) − 0.5), about 21.5 at 60 s and 6 at 0 s.
				    if (!isFeverMode[i] && Timer > 0) {
					    if ((MaxTargetNumber * (Mathf.Exp (Timer / MaxTime) * 1.5f - 0.5f)) >= TargetNow [i] && coolDownTime [i] <= 0) {
						    TargetNow [i]++;
						    CreateTargetObj (i);
						    // The cooldown shrinks with time left. At Timer = 30 the factor is
						    // 0.5, so the next gap is 0.15–0.9 s. The factor never falls below
						    // 0.2.
						    coolDownTime [i] = Random.Range (0.3f, 1.8f) * Mathf.Clamp (Timer / MaxTime, 0.2f, 1);
					    }

					    // A full gauge starts fever. Each of this player's targets gets Timer 0
					    // and isHit set, then a fever target spawns, because RandomObj returns
					    // index 7 in fever.
					    if (FeverValue[i] >= feverMax)
					    {
						    foreach (TargetObject tempTarObj in targetObj)
						    {
							    if (tempTarObj.player == i)
							    {
								    tempTarObj.Timer = 0;
								    tempTarObj.isHit = true;
							    }
						    }

						    isFeverMode[i] = true;

						    FeverAlpha[i].ResetToBeginning();
						    FeverAlpha[i].PlayForward();

						    TargetNow[i]++;
						    CreateTargetObj(i);

					    }else {
						    // Outside fever, the gauge decays by AddFever·(1 +
						    // clamp(level/20/player, 1.5, 3)) per second. At single-player level
						    // 40 that is 3·(1+2) = 9 per second. The clamp keeps the rate between
						    // 7.5 and 12.
						    FeverValue[i] -= AddFever * (1 + Mathf.Clamp(getLevel(i)/20f/player,1.5f,3) ) * Time.deltaTime;
						    if (FeverValue[i] <= 0) {
							    FeverValue[i] = 0;
						    }
						    FeverBar[i].value = FeverValue[i] / feverMax;
					    }
				    }else {

					    // In fever, the gauge drains 20 per second. When it empties, the first
					    // Boss target for this player gets Timer 0 and fever ends.
					    FeverValue[i] -= Time.deltaTime * feverMax / feverTime;
					    FeverBar[i].value = FeverValue[i] / feverMax;

					    if (FeverValue[i] <= 0)
					    {
						    foreach (TargetObject tempTarObj in targetObj)
						    {
							    if (tempTarObj.type == TargetObject.ObjType.Boss && tempTarObj.player == i)
							    {
								    tempTarObj.Timer = 0;
								    break;
							    }
						    }

							isFeverMode [i] = false;
							FeverAlpha [i].enabled = false;
							FeverAlpha [i].ResetToBeginning ();
					    }
				    }
			    }

			    TimeRemain.value = (Timer / MaxTime);
                TimeRemainLabel.text = TimeToString(Timer);

			break;

		case GameState.Pause:
			
			break;

		case GameState.ShowResult:
                /*********** SINGLE PLAYER RESULT ************/
                if (GameController.GetState() == GameControllerHelper.GameState.SinglePlayScreen)
                { 
                    // Post Score To Server
                    Debug.Log("[INFO] Player Score posted to server = " + Score[0].ToString());
                    // Single player posts the score and shows the solo result panel.
                    WWWManager.PostResult("23", GameInstance.Instance.Player.ID, Score[0].ToString(), null);
                    GameInstance.Instance.SpawnSinglePlayerResultPanel(Score[0]);
                }
                else if (GameController.GetState() == GameControllerHelper.GameState.DoublePlayScreen) /*********** DOUBLE PLAYER RESULT ************/
                {
                    GameInstance.Instance.Spawn2PlayersResultPanel(Score[0], Score[1]);
                }
                else if (GameController.GetState() == GameControllerHelper.GameState.ChallengeMode)
                {
                    GameObject Go = NGUITools.AddChild(GameObject.Find("UI Root"), Resources.Load<GameObject>("Prefabs/GameUI/CHALLENGEPANEL"));
                    // Challenge mode compares the simulated score with player 0's score and sends
                    // the per-second samples.
                    Go.GetComponent<challengeResult>().showResult(Simulation.ScoreNow, Score[0]);

                    Debug.Log("[INFO] Player Score posted to server = " + Score[0].ToString());
					WWWManager.PostPlayerGameData (GameInstance.Instance.Player.ID, Score [0],ToServerStr(TimeScore), null);
                }

                // Save Player Data
                GameInstance.Instance.SavePlayerProfile();

				EveryplayManager.EveryPlayStopRecording ();

                // Moving to gameOver makes this branch run for a single frame.
                gameState = GameState.gameOver;
                GoogleAnalyticsManager.LogTiming(new TimingHitBuilder().SetTimingCategory("Game Duration"));
			break;

		case GameState.gameOver:
			
			break;
		case GameState.init :

			break;

		case GameState.ready :
                // Challenge mode waits in ready until the simulation's data is loaded. Switching
                // to init prevents GameReady from running again on the next frame.
                if (GameController.GetState() == GameControllerHelper.GameState.ChallengeMode)
                {
                    Debug.Log(Simulation.DataReady);
                    if (Simulation.DataReady)
                    {
                        GameReady();
                        gameState = GameState.init;
                    }
                }
                else
                {
                    GameReady();
                    gameState = GameState.init;
                }
                break;
        }
    }

    /// <summary>
    /// Holds OutOfTime for one second so Update does not restart the sound every frame.
    /// </summary>
    IEnumerator OutOfTimeEffect()
    {
        OutOfTime = true;
        GameController.ToggleCustomerSoundEffect("time run out", GameControllerHelper.AudioPlaybackOperation.Play);
        yield return new WaitForSeconds(1f);
        OutOfTime = false;
    }

    /// <summary>
    /// Spawns one target for a player, places it in the player's panel, gives it a mask cut from
    /// BgTexture, and adds it to targetObj. When placement keeps overlapping other targets, the
    /// target is removed.
    /// </summary>
    void CreateTargetObj( int playerNo)
	{
		GameObject Obj = Instantiate (Prefab [RandomObj (playerNo)]) as GameObject;
		TargetObject NewObj = Obj.GetComponent<TargetObject> ();
		Obj.transform.parent = transform;
        int count = 3;

        if (isFeverMode[playerNo])
        {
            // A fever target is enlarged and placed near the panel center instead of at random,
            // and it skips the overlap check.
            NewObj.CreateObj(playerNo, 8f);

            if (player == 1)
            {
                Obj.transform.localScale *= 4f;
                NewObj.ChangePosition(new Vector2(Panel[playerNo].width * Screen.width / 2 - NewObj.PrintScreenRect().width * 1.8f + Panel[playerNo].x * Screen.width,
                                                                    Panel[playerNo].height * Screen.height / 2- NewObj.PrintScreenRect().height * 1.8f + Panel[playerNo].y * Screen.height));
            }
            else
            {
                Obj.transform.localScale *= 3f;
                NewObj.ChangePosition(new Vector2(Panel[playerNo].width * Screen.width / 2 - NewObj.PrintScreenRect().width * 1.2f + Panel[playerNo].x * Screen.width,
                                                                    Panel[playerNo].height * Screen.height / 2 - NewObj.PrintScreenRect().height * Mathf.Pow(-1, playerNo) + Panel[playerNo].y * Screen.height));
            }
        }
        else
        {
            // -getLevel(playerNo) / 3 is integer division. Level 7 gives −2, so the factor is
            // Random(0.5, 2)·(e^−2 + 0.5) ≈ Random(0.5, 2)·0.635.
            NewObj.CreateObj(playerNo, Random.Range(0.5f, 2f) * (Mathf.Exp(-getLevel(playerNo) / 3) + 0.5f));
            NewObj.ChangePosition(new Vector2(Random.Range(0, Panel[playerNo].width * Screen.width - NewObj.PrintScreenRect().width) + Panel[playerNo].x * Screen.width,
                                                                                            Random.Range(0, Panel[playerNo].height * Screen.height - NewObj.PrintScreenRect().height) + Panel[playerNo].y * Screen.height));

            // The new target is not in targetObj yet, so it is only checked against other targets.
            // count allows at most three new positions.
            while (isOverLap(NewObj.ColliderRect()) && count > 0)
            {
                NewObj.ChangePosition(new Vector2(Random.Range(0, Panel[playerNo].width * Screen.width - NewObj.PrintScreenRect().width) + Panel[playerNo].x * Screen.width,
                                                                            Random.Range(0, Panel[playerNo].height * Screen.height - NewObj.PrintScreenRect().height) + Panel[playerNo].y * Screen.height));

                count--;
            }
        }

		// When the last of 3 retries still overlaps, the target is dropped and the spawn count is
		// rolled back, so TargetNow stays equal to the live count.
		if (count <= 0 && isOverLap(NewObj.ColliderRect())) {
			DestroyImmediate (NewObj);
			DestroyImmediate (Obj);
			TargetNow[playerNo]--;
		} else {
			Rect ImageRect = NewObj.PrintScreenRect();

			if (playerNo != 0)
			{
				ImageRect.height *= Mathf.Pow(-1,player);
			}

			if (isFeverMode[playerNo])
			{
				ImageRect.width *= 2.5f;
				ImageRect.height *= 2.5f;
			}

			// Player 0's mask is taken from the upper copy of the doubled capture.
			if (playerNo == 0)
				ImageRect.y += (BgTexture.height / 2);

			// Extends the mask rectangle two pixels below its lower edge while keeping the top
			// edge in place.
			ImageRect.y -= 2;
			ImageRect.height += 2;
			// Pivot at the bottom-left corner, 100 pixels per unit.
			Sprite tempSprite = Sprite.Create (BgTexture, ImageRect, Vector2.zero, 100.0f,0,SpriteMeshType.FullRect);
			NewObj.SetMask (tempSprite);

			if (player == 1) {
				// Time bonus targets appear only in single player. Each spawn has a 5% chance, or
				// a pending AddTime request forces one (it stays pending until a critter that can
				// carry the bonus spawns). They never appear during fever or in challenge mode.
				if (Random.Range(0, feverMax) < 5 || AddTime[playerNo]) {
						if (!isFeverMode[playerNo] && GameController.GetState() != GameControllerHelper.GameState.ChallengeMode)
						{
							NewObj.addTimeBonus ();
                            AddTime[playerNo] = AddTime[playerNo] && !NewObj.AddTime;
						}
					}
			}

			// Only targets that were placed successfully are added, so isOverLap and Update never
			// see a removed target.
			this.targetObj.Add (NewObj);
		}
    }

    /// <summary>
    /// Pausing is possible only while Running and outside challenge mode. Clearing the background's
    /// onFinished drops the GameReady callback left by the last resume, so it does not fire when
    /// the tween plays forward.
    /// </summary>
    public void PauseGame(GameObject GO)
    {
        if (gameState == GameState.Running)
        {
            if (GameController.GetState() != GameControllerHelper.GameState.ChallengeMode)
            {
                GO.GetComponent<TweenScale>().ResetToBeginning();
                GO.GetComponent<TweenScale>().PlayForward();
                PausePanel.transform.FindChild("Background").GetComponent<TweenScale>().onFinished.Clear();
                PausePanel.transform.FindChild("Background").GetComponent<TweenScale>().PlayForward();
                PausePanel.SetActive(true);
                gameState = GameState.Pause;
            }
        }
    }

    /// <summary>
    /// Picks a prefab index: 7 during fever. Otherwise, with chance 20·(1 − e^(−level/7)) percent,
    /// it picks 0 or 1 in a 65/35 split. At level 7 that chance is about 12.6%.
    /// </summary>
    int RandomObj(int playerNo)
	{
        if (isFeverMode[playerNo])
			return 7;

        if (Random.Range(0f, 100f) < 20 * (1f - Mathf.Exp(-getLevel(playerNo)/7f) ))
        {
            if (Random.Range(0,feverMax) <  65)
                return 0;
            else
                return 1;
        }

        // The int overload of Random.Range gives 0–99. Single player weights indices 2–6 as
        // 40/30/15/10/5 percent. Two players weight 2, 3, 4 and 6 as 50/25/15/10 percent, and
        // never pick 5.
        float Range = Random.Range(0, feverMax);

		if (player <= 1)
		{
			if (Range >= 0 && Range < 40)
				return 2;
			else if (Range >= 40 && Range < 70)
				return 3;
			else if (Range >= 70 && Range < 85)
				return 4;
			else if (Range >= 85 && Range < 95)
				return 5;
			else if (Range >= 95 && Range < feverMax)
				return 6;
			
			return 0;
		}else
		{
			if (Range >= 0 && Range < 50)
				return 2;
			else if (Range >= 50 && Range < 75)
				return 3;
			else if (Range >= 75 && Range < 90)
				return 4;
			else if (Range >= 90 && Range < feverMax)
				return 6;

			return 0;
		}
	}

    /// <summary>
    /// Checks the rectangle against the collider rectangle of every live target.
    /// </summary>
    public bool isOverLap(Rect ObjRect)
    {
        foreach (TargetObject objCheck in targetObj)
        {
            Rect checkRect = objCheck.ColliderRect();
            if (checkRect.Overlaps(ObjRect))
                return true;
        }
        return false;
    }

    /// <summary>
    /// Single player: level = ceil(score / 50), at least 1, so a score of 120 gives 3. Two players:
    /// level = ceil((own − other) / 20 + 10), floored at 0, so 100 against 40 gives 13.
    /// </summary>
    public int getLevel(int playerID) {
		if (player == 1)
		{
			return Mathf.Clamp(Mathf.CeilToInt(Score[playerID] / 50f), 1, 100000);
		} else
		{
			return Mathf.Clamp(Mathf.CeilToInt(((Score[playerID] - Score[(playerID + 1) % 2]) / 20f) + 10), 0, 100000);
		}
    }

    public int getHammer(int playerID)
    {
        // The division is integer division. Combo 65 gives 65 / 30 = 2, and anything above 89
        // still gives 2.
        return Mathf.Clamp(Mathf.FloorToInt(Instance.Combo[playerID] / UpgradeHammer),0,2);
    }

    /// <summary>
    /// Formats seconds as zero-padded MM:SS. 75.6 gives "01:15", and any negative time gives
    /// "00:00". Minutes of 100 or more print all their digits.
    /// </summary>
    public static string TimeToString(float time)
    {
        string result = string.Empty;
        if (time >= 0)
        {
            if (Mathf.FloorToInt(time / 60) == 0)
                result += "00";
            else if (Mathf.FloorToInt(time / 60) < 10)
            {
                result += "0";
                result += Mathf.FloorToInt(time / 60).ToString();
            }
            else
                result += Mathf.FloorToInt(time / 60);
            result += ":";
            if (Mathf.FloorToInt(time % 60) == 0)
                result += "00";
            else if (Mathf.FloorToInt(time % 60) < 10)
            {
                result += "0";
                result += Mathf.FloorToInt(time % 60).ToString();
            }
            else
                result += Mathf.FloorToInt(time % 60);
        }
        else
            result = "00:00";
        return result;
    }

    public void addFever(int playerNo)
    {
        FeverBar[playerNo].GetComponentInChildren<TweenColor>().ResetToBeginning();
        FeverBar[playerNo].GetComponentInChildren<TweenColor>().PlayForward();
        // The gauge is not capped here. Update starts fever once it reaches feverMax.
        FeverValue[playerNo] += AddFever;
    }

	/// <summary>
	/// Joins the samples with a comma after each one, trailing comma included. [12, 30] gives
	/// "12,30,", and an empty list gives an empty string.
	/// </summary>
	private string ToServerStr(List<int> TimeInt)
	{
		string TimeString = string.Empty;
		foreach (int i in TimeInt) {
			TimeString += i.ToString ();
			TimeString += ",";
		}
		return TimeString;
	}

    #region public variable
    /// <summary>
    /// The round moves from init to ready, then through the Ready/Go animation to Running, and ends
    /// with ShowResult and gameOver. Pause is entered from Running and left through GameReady.
    /// </summary>
    public enum GameState
    {
        Pause,
        init,
        ready,
        Running,
        ShowResult,
        gameOver,
    }
    #endregion
}
