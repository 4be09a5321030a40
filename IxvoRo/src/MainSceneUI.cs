using UnityEngine;

using IxvoRo.Platform_All;

public class MainSceneUI : MonoBehaviour {

	private const string copyRightText = "COPYRIGHT © 2015 BY EXAMPLE " +
        "STUDIOS LTD. ALL RIGHTS RESERVED.";
	
	public GameObject mainPanel;
	public GameObject creditPanel;
	public GameObject blackCard;
	public UILabel versionLabel;
	public UILabel copyRightLabel;
	
	/// <summary>
	/// Set only in Start, so instance is null for any caller that runs before this component's
	/// Start.
	/// </summary>
	private static MainSceneUI m_hInstance = null;
	
	//Singleton
	public static MainSceneUI instance
	{
    	get
    	{
			return m_hInstance;
    	}
	}

	// Use this for initialization
	void Start () {
		m_hInstance  = this;
		
		OpenAllUI();

		// The credit panel is activated just before this, so its TweenScale can run; playing it in
		// reverse shrinks it, and the scene opens with credits hidden until CreditButtonClick
		// plays the tween forward.
		creditPanel.GetComponent<TweenScale>().PlayReverse();
		UpdateVersionLabel();
		UpdateCopyRightLabel();
		
		CheckAd();
	}

	private void UpdateVersionLabel()
	{
			versionLabel.text = "ver " + CurrentBundleVersion.version;
	}
	
	private void UpdateCopyRightLabel()
	{
			copyRightLabel.text = copyRightText;
	}
	
	private void OpenAllUI()
	{
		mainPanel.SetActive(true);	
			creditPanel.SetActive(true);
	}

	private void CloseAllUI()
	{
		mainPanel.SetActive(false);
			creditPanel.SetActive(false);
	}
	
	private void CheckAd()
	{
		// The black card is only ever hidden here, never shown, so without removed ads it keeps
		// whatever state the scene gave it.
		if(GameInstance.Instance.Player.RemoveAds)
		{
			blackCard.SetActive(false);
		}
	}
		
	//Button Panel
	public void StartButtonClick()
	{
		GameController.ToggleSoundEffect("open", GameControllerHelper.AudioPlaybackOperation.Play);
		
		GMDebug.Log("[Button-Start] Click.");
		GameController.ChangeState (GameControllerHelper.GameState.SinglePlayScreen);
        // The login starts after the state change, and onLogin only logs the boolean, so a failed
        // login does not undo the move to single play.
        SocialNetworkManager.Login (true, true, true, onLogin);
	}

	private void onLogin(bool result)
	{
		GMDebug.Log(result.ToString());
	}

	public void TwoPlayerButtonClick()
	{
		GameController.ToggleSoundEffect("open", GameControllerHelper.AudioPlaybackOperation.Play);
				
		GameController.ChangeState (GameControllerHelper.GameState.DoublePlayScreen);
		GMDebug.Log("[Button-TwoPlayer] Click.");
	}

	public void SettingButtonClick()
	{
		GameController.ToggleSoundEffect("open", GameControllerHelper.AudioPlaybackOperation.Play);
		
		GMDebug.Log("[Button-Setting] Click.");
	}
	public void HowToPlayButtonClick()
	{		
		GMDebug.Log("[Button-HowToPlay] Click.");
	}
	public void CreditButtonClick()
	{
		GameController.ToggleSoundEffect("open", GameControllerHelper.AudioPlaybackOperation.Play);
				
		GMDebug.Log("[Button-Credit] Click.");
		ToggleCreditPanel(true);
	}	
	
	public void SettingCloseButtonClick()
	{
		GMEssentials.AllowBackButton();
		
		GameController.ToggleSoundEffect("close", GameControllerHelper.AudioPlaybackOperation.Play);
		
			 GMDebug.Log("[Button-CloseSetting] Click.");
	}
	public void VolumnOnButtonClick()
	{
		GameController.ToggleSoundEffect("open", GameControllerHelper.AudioPlaybackOperation.Play);
		
		GMDebug.Log("[Button-VolumnOn] Click.");
	}
	public void VolumnOffButtonClick()
	{
		GameController.ToggleSoundEffect("open", GameControllerHelper.AudioPlaybackOperation.Play);
		
		GMDebug.Log("[Button-VolumnOff] Click.");
	}
	public void SoundOnButtonClick()
	{
		GameController.ToggleSoundEffect("open", GameControllerHelper.AudioPlaybackOperation.Play);
			
		GMDebug.Log("[Button-SoundOn] Click.");
	}
	public void SoundOffButtonClick()
	{
		GameController.ToggleSoundEffect("open", GameControllerHelper.AudioPlaybackOperation.Play);
		
		GMDebug.Log("[Button-SoundOff] Click.");
	}
	public void PetManiacButtonClick()
	{
		GMDebug.Log("[Button-PetManiac] Click.");
	}

	public void CreditCloseButtonClick()
	{
		GameController.ToggleSoundEffect("close", GameControllerHelper.AudioPlaybackOperation.Play);
				
		GMDebug.Log("[Button-CloseCredit] Click.");
		ToggleCreditPanel(false);
	}
	
	private void ToggleSettingPanel(bool open)
	{
	}
	
	private void ToggleCreditPanel(bool open)
	{
		// Play(true) runs the tween forward to open the panel and Play(false) runs it back to
		// close it, the same reverse direction Start uses to hide it.
		creditPanel.GetComponent<TweenScale>().Play(open);
	}

	// Update is called once per frame
	void Update () {

	}
}
