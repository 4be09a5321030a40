/*
 * Runs the two-player results panel. Start wires the replay, share and exit buttons to OnClick and
 * the video button to OnVideo, localizes fixed labels on both players' borders, and masks video
 * when recording is off. UpdateResult shows both scores, counts a versus achievement, hides all
 * six win, lose and draw markers, then shows the pair matching the outcome. OnVideo reads which
 * marker is active to pick the score passed with the last recording, so it relies on UpdateResult
 * having run first.
 */
using UnityEngine;

public class TwoPlayerResult : MonoBehaviour {

	public Transform P1Score;
	public Transform P1Win;
	public Transform P1Lose;
	public Transform P1Draw;
	public Transform P2Score;
	public Transform P2Win;
	public Transform P2Lose;
	public Transform P2Draw;
	public Transform ReplayButton;
	public Transform ShareButton;
	public Transform ExitButton;
	public Transform Video;
	public Transform VideoMask;

	// Use this for initialization
	void Start () {
		ReplayButton.GetComponent<UIEventListener>().onClick = OnClick;
		ShareButton.GetComponent<UIEventListener>().onClick = OnClick;
		ExitButton.GetComponent<UIEventListener>().onClick = OnClick;
		Video.GetComponent<UIEventListener>().onClick = OnVideo;
		transform.Find("Player1Border/TitleBorder/TitleLabel").GetComponent<UILabel>().text = Localization.Get("Results");
		transform.Find("Player1Border/ScoreLabel").GetComponent<UILabel>().text = Localization.Get("Score");
		transform.Find("Player1Border/Player1Win").GetComponent<UILabel>().text = Localization.Get("Win");
		transform.Find("Player1Border/Player1Lose").GetComponent<UILabel>().text = Localization.Get("Lose");
		transform.Find("Player1Border/Player1Draw").GetComponent<UILabel>().text = Localization.Get("Draw");

		transform.Find("Player2Border/TitleBorder/TitleLabel").GetComponent<UILabel>().text = Localization.Get("Results");
		transform.Find("Player2Border/ScoreLabel").GetComponent<UILabel>().text = Localization.Get("Score");
		transform.Find("Player2Border/Player2Win").GetComponent<UILabel>().text = Localization.Get("Win");
		transform.Find("Player2Border/Player2Lose").GetComponent<UILabel>().text = Localization.Get("Lose");
		transform.Find("Player2Border/Player2Draw").GetComponent<UILabel>().text = Localization.Get("Draw");

		transform.Find("MenuBorder/lbshare").GetComponent<UILabel>().text = Localization.Get("Share");
		transform.Find("MenuBorder/btnShare/Label").GetComponent<UILabel>().text = Localization.Get("Result_Score");
		transform.Find("MenuBorder/btnVideo/Label").GetComponent<UILabel>().text = Localization.Get("Result_Video");

		// The mask covers the video button when recording is off; OnVideo checks the same setting,
		// so a click while masked does nothing.
		VideoMask.gameObject.SetActive(!GameInstance.Instance.Player.RecordSetting);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void UpdateResult(int iP1Score, int iP2Score)
	{
		P1Score.GetComponent<UILabel>().text = "" + iP1Score;
		P2Score.GetComponent<UILabel>().text = "" + iP2Score;
		
		//Check Achievement
		AchievementManager.CheckIsAchieve("versus", 1);
		
		int iResult = 1; // 1 for P1 Win, 0 for Draw / Equal, 2 for P2 Win
		// Equal scores give 0, a higher P1 score gives 1 and a higher P2 score gives 2; for
		// example 5 and 5 give 0, 7 and 3 give 1, 2 and 9 give 2. The starting value of 1 is
		// always overwritten.
		iResult = (iP1Score >= iP2Score) ? (iP1Score.Equals(iP2Score) ? 0 : 1) : 2;
		
		// All markers are hidden first so a marker from an earlier match does not stay visible
		// beside the new one.
		HideResultUI();
		if(iResult.Equals(1))
		{
			P1Win.gameObject.SetActive(true);
			P2Lose.gameObject.SetActive(true);
			
			// Only lose and draw markers get their text set again, with upper-case keys; win
			// markers keep their current text.
			P2Lose.GetComponent<UILabel>().text = Localization.Get("LOSE");
		}
		else if(iResult.Equals(0))
		{
			P1Draw.gameObject.SetActive(true);
			P2Draw.gameObject.SetActive(true);
			
			P1Draw.GetComponent<UILabel>().text = Localization.Get("DRAW");
			P2Draw.GetComponent<UILabel>().text = Localization.Get("DRAW");
		}
		else if(iResult.Equals(2))
		{
			P1Lose.gameObject.SetActive(true);
			P2Win.gameObject.SetActive(true);
			
			P1Lose.GetComponent<UILabel>().text = Localization.Get("LOSE");
		}
	}
	
	private void HideResultUI()
	{
		P1Win.gameObject.SetActive(false);
		P1Lose.gameObject.SetActive(false);
		P1Draw.gameObject.SetActive(false);
		P2Win.gameObject.SetActive(false);
		P2Lose.gameObject.SetActive(false);
		P2Draw.gameObject.SetActive(false);
	}

	public void OnClick(GameObject obj)
	{
		// Buttons are told apart by name, ignoring case, and each branch restarts the press tween
		// first. Replay and exit show a fullscreen ad unless ads were removed, then change state,
		// with replay going back to two-player play.
		if(obj.name.ToLower().Equals(ReplayButton.name.ToLower()))
		{
			obj.GetComponent<TweenScale>().ResetToBeginning();
			obj.GetComponent<TweenScale>().PlayForward();

			if(!GameInstance.Instance.Player.RemoveAds)
			{
				GameController.ShowFullscreenAd();	
			}

			Debug.Log("Replay Button");
			GameController.ChangeState (GameControllerHelper.GameState.DoublePlayScreen);
		}
		else if(obj.name.ToLower().Equals(ShareButton.name.ToLower()))
		{
			obj.GetComponent<TweenScale>().ResetToBeginning();
			obj.GetComponent<TweenScale>().PlayForward();
			
			SocialNetworkManager.ShareResult();
		}
		else if(obj.name.ToLower().Equals(ExitButton.name.ToLower()))
		{
			obj.GetComponent<TweenScale>().ResetToBeginning();
			obj.GetComponent<TweenScale>().PlayForward();
			
			if(!GameInstance.Instance.Player.RemoveAds)
			{
				GameController.ShowFullscreenAd();	
			}

			GameController.ChangeState (GameControllerHelper.GameState.MainScreen);
		}
		
	}

	public void OnVideo(GameObject obj)
	{
		if(GameInstance.Instance.Player.RecordSetting)
		{		
			obj.GetComponent<TweenScale>().ResetToBeginning();
			obj.GetComponent<TweenScale>().PlayForward();
			
			string score = string.Empty;
			// The P1 score is used when P1 won; on a draw or a P2 win the P2 score is sent, which
			// on a draw is the same value.
			if(P1Win.gameObject.activeSelf)
			{
				score = P1Score.GetComponent<UILabel>().text;
			}
			else
			{
				score = P2Score.GetComponent<UILabel>().text;
			}
			
			EveryplayManager.PlayLastRecord(Localization.Get("TwoPlayer"), score);
		}
	}
	
	private void OnFacebookShare(bool bLogin)
	{
		
	}
}
