/*
 * Holds the single-player score panel's labels and offers setters for score, high scores and total
 * points. Start records the component as the static instance, and the button handlers only log
 * their clicks.
 */
using UnityEngine;

public class SinglePlayerSceneUI : MonoBehaviour {

	public GameObject resultPanel;
	
	public UILabel scoreLabel;
	public UILabel highScoreLabel;
	public UILabel totalPointLabel;
	
	private static SinglePlayerSceneUI m_hInstance = null;
	
	//Singleton
	public static SinglePlayerSceneUI instance
	{
    	get
    	{
			return m_hInstance;
    	}
	}
	
	// Use this for initialization
	void Start () {
		m_hInstance  = this;
	}

	void CloseAllUI()
	{
		resultPanel.SetActive(false);
	}
	
	void OpenAllUI()
	{
		resultPanel.SetActive(true);
	}
	
	public void SetScoreLabel(int score)
	{
		this.scoreLabel.text = string.Empty + score;
	}
	
	public void SetHighScoreLabel(int[] highScore)
	{
		// Only an array of exactly three scores is shown; any other length leaves the label
		// unchanged. For {90, 70, 40} the text becomes "1. 90\n2. 70\n3. 40", with no newline
		// after the last entry.
		if(highScore.Length != 3)
			return;
		this.highScoreLabel.text = string.Empty;
		for(int i = 1 ; i <= highScore.Length ; i++)
		{
			if(i != highScore.Length)
			this.highScoreLabel.text += i + ". " + highScore[i - 1] + "\n";
			else
			this.highScoreLabel.text += i + ". " + highScore[i - 1];
		}
	}
	
	public void SetTotalPointLabel(int point)
	{
		this.totalPointLabel.text = string.Empty + point;
	}
	
	//Button Panel
	public void ReplayButtonClick()
	{
		IxvoRo.Platform_All.GMDebug.Log("[Button-Replay] Click.");
	}
	public void ConvertButtonClick()
	{
		IxvoRo.Platform_All.GMDebug.Log("[Button-Convert] Click.");
	}
	public void ExitButtonClick()
	{
		IxvoRo.Platform_All.GMDebug.Log("[Button-Exit] Click.");
	}
	public void ShareButtonClick()
	{
		IxvoRo.Platform_All.GMDebug.Log("[Button-Share] Click.");
	}
	
	private void ToggleResultPanel(bool open)
	{
		resultPanel.GetComponent<TweenScale>().Play(open);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
