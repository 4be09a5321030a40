/*
 * Runs the single-player results panel. Start wires the replay, convert, share and exit buttons to
 * OnClick and the video button to OnVideo, fills localized labels, and masks video when recording
 * is off. UpdateResult shows the score, records it, checks the score achievement, and lists past
 * scores and total experience. Converting points is a chain of callbacks. OnClick's convert branch
 * starts a login, and OnConvertGamePoints stores the social IDs and updates the player on the
 * server. UpdatePlayerHandler then requests the conversion, and ConvertGamePointsHandler clears
 * the accumulated score and returns to the main screen on success.
 */
using UnityEngine;
using System.Collections;

public class SinglePlayerResult : MonoBehaviour {

	public Transform CurrentScore;
	public Transform ScoreHistory;
	public Transform TotalScore;
	public Transform Replay;
	public Transform Convert;
	public Transform Share;
	public Transform Exit;
	public Transform VideoMask;
	public Transform Video;
	public Transform ShareLabel;

	// Use this for initialization
	void Start () {
		// All four buttons share OnClick, which tells them apart by comparing the clicked object's
		// name with each field's name, ignoring case.
		Replay.GetComponent<UIEventListener>().onClick = OnClick;
		Convert.GetComponent<UIEventListener>().onClick = OnClick;
		Share.GetComponent<UIEventListener>().onClick = OnClick;
		Exit.GetComponent<UIEventListener>().onClick = OnClick;
		Video.GetComponent<UIEventListener>().onClick = OnVideo;
		transform.Find("Border/TitleBorder/TitleLabel").GetComponent<UILabel>().text = Localization.Get("Results");
		transform.Find("Border/ScoreLabel").GetComponent<UILabel>().text = Localization.Get("Score");
		transform.Find("Border/HighScoreLabel").GetComponent<UILabel>().text = Localization.Get("HighScores");
		transform.Find("Border/TotalPointLabel").GetComponent<UILabel>().text = Localization.Get("TotalPoints");
		transform.Find("Border/btnConvert/Label").GetComponent<UILabel>().text = Localization.Get("Convert");
		transform.Find("Border/btnScore/Label").GetComponent<UILabel>().text = Localization.Get("Result_Score");
		transform.Find("Border/btnVideo/Label").GetComponent<UILabel>().text = Localization.Get("Result_Video");
		// The mask covers the video button when recording is off; OnVideo checks the same setting,
		// so a click while masked does nothing.
		VideoMask.gameObject.SetActive(!GameInstance.Instance.Player.RecordSetting);
		ShareLabel.GetComponent<UILabel>().text = Localization.Get("Share");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void UpdateResult(int iCurScore)
	{
		CurrentScore.GetComponent<UILabel>().text = "" + iCurScore;
		
		// The score is recorded before PastScores is read below, so the history shows the player's
		// scores after this round was added.
		GameInstance.Instance.AddPlayerScore(iCurScore);

		//Check Achievement
		AchievementManager.CheckIsAchieve("scores", iCurScore);
		
		string sScoreHistory = string.Empty;
		int index = 1;
		foreach(var score in GameInstance.Instance.Player.PastScores)
		{
			// Entries equal to -1 are skipped without using up a number, so past scores {50, -1,
			// 30} list as 1) 50 and 2) 30.
			if(score.Equals(-1)) continue;
			// Both the number and the closing bracket are prefixed with the colour tag [FF4444],
			// giving "[FF4444]1[FF4444]) 50", and each line ends with a newline then a carriage
			// return.
			sScoreHistory += string.Format("{0}{1}[FF4444]) {2}\n\r", "[FF4444]", (index++), score);			
		}
		ScoreHistory.GetComponent<UILabel>().text = sScoreHistory;
		TotalScore.GetComponent<UILabel>().text = GameInstance.Instance.Player.Experiences.ToString();
	}

	public void OnClick(GameObject obj)
	{
		if(obj.name.ToLower().Equals(Replay.name.ToLower()))
		{
			// Each branch restarts the clicked button's scale tween from the beginning before
			// acting, so repeated clicks replay the press animation.
			obj.GetComponent<TweenScale>().ResetToBeginning();
			obj.GetComponent<TweenScale>().PlayForward();
			
			// Replay and exit show a fullscreen ad first unless ads were removed; the state change
			// follows either way.
			if(!GameInstance.Instance.Player.RemoveAds)
			{
				GameController.ShowFullscreenAd();	
			}
			
			GameController.ChangeState(GameControllerHelper.GameState.SinglePlayScreen);
		}
		else if(obj.name.ToLower().Equals(Share.name.ToLower()))
		{
			obj.GetComponent<TweenScale>().ResetToBeginning();
			obj.GetComponent<TweenScale>().PlayForward();
			
			SocialNetworkManager.ShareResult();
		}
		else if(obj.name.ToLower().Equals(Convert.name.ToLower()))
		{
			obj.GetComponent<TweenScale>().ResetToBeginning();
			obj.GetComponent<TweenScale>().PlayForward();
			
			// All three flags are false, unlike the main menu's login, and the result arrives in
			// OnConvertGamePoints; the promotion spawn below runs straight after this call, not
			// after the login finishes.
			SocialNetworkManager.Login(
				false, 
				false,
				false,
				OnConvertGamePoints
			);
			
			GameInstance.Instance.SpawnPetManiacAdv();			
		}
		else if(obj.name.ToLower().Equals(Exit.name.ToLower()))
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
			
			EveryplayManager.PlayLastRecord(Localization.Get("OnePlayer"), CurrentScore.GetComponent<UILabel>().text);
		}
	}
	
	private void OnFacebookShare(bool bResult){
		
	}
	
	private void OnConvertGamePoints(bool bLogin)
	{
		// Without a login a localized dialogue is shown and no server call is made.
		if(!bLogin)
		{
			WWWManager.ToggleShowDialogue(true, Localization.Get("Facebook not yet logged in .."));
			return;
		}
		else
		{
			// The social user IDs are copied onto the player first so the update request below
			// carries them.
			GameInstance.Instance.Player.FacebookID = FB.UserId;
			GameInstance.Instance.Player.GoogleID = Social.localUser.id;
		}		
		

		WWWManager.UpdatePlayer(
			GameInstance.Instance.Player.ID,
			GameInstance.Instance.Player.BusinessToken,
			GameInstance.Instance.Player.FacebookID,
			GameInstance.Instance.Player.GoogleID,
			UpdatePlayerHandler);	

	}
	
	IEnumerator UpdatePlayerHandler(bool result)
	{
		if(result)
		{
			// Conversion is only requested after the player update succeeds; it sends total
			// experience as a string with the business token and both social IDs.
			WWWManager.ConvertGamePoints(
				GameInstance.Instance.Player.ID, 
				GameInstance.Instance.Player.Experiences.ToString(),
				GameInstance.Instance.Player.BusinessToken,
				GameInstance.Instance.Player.FacebookID,
				GameInstance.Instance.Player.GoogleID,
				ConvertGamePointsHandler);
		}
		else
		{
			WWWManager.ToggleShowDialogue(true, Localization.Get("Failed to update player information .."));
		}
		
		yield return new WaitForEndOfFrame();
	}
	
	IEnumerator ConvertGamePointsHandler(bool bResult)
	{
		if(bResult)
		{
            // On success the accumulated score is cleared and the game returns to the main screen;
            // on failure the panel stays and a dialogue is shown.
            GameInstance.Instance.ClearAccumulatedPlayerScore();
			GameController.ChangeState (GameControllerHelper.GameState.MainScreen);
		}
		else
		{
			WWWManager.ToggleShowDialogue(true, Localization.Get("Convert game points failed !!"));
		}

		yield return new WaitForEndOfFrame();
	}
}
