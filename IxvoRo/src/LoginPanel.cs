/*
 * Runs the login screen, which opens on the Facebook, Google+ and guest buttons with the name
 * input hidden. Each login route sets the player's nickname, saves the profile and sends account
 * details through WWWManager.UpdateAccountInfo. It also adds a MainPanel under "UI Root" and
 * deactivates this screen. The guest route first swaps to the name input, where Go needs a
 * non-empty name.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using IxvoRo.Platform_All;

public class LoginPanel : MonoBehaviour
{
	public UIInput inputField;
	public UIEventListener FBLogin;
	public UIEventListener GPLogin;
	public UIEventListener GuestLogin;
	public UIEventListener LikeBtn;
	public UIEventListener PMIcon;
	public UIEventListener GoBtn;
	public UIEventListener GMBtn;
	public UIPanel inputPanel;
	public UIPanel buttonPanel;
	public UILabel title;
	public UILabel fbLogin;
	public UILabel gpLogin;
	public UILabel guestLogin;

	void Start () {
		// Guest name entry stays hidden until OnGuestLogin swaps the two panels.
		inputPanel.gameObject.SetActive (false);
		buttonPanel.gameObject.SetActive (true);
		// These listeners are assigned, not added, so each replaces any earlier onClick handler on
		// its object. PMIcon opens the ad rather than mail.
		FBLogin.onClick = OnFBLogin;
		GPLogin.onClick = OnGPLogin;
		GuestLogin.onClick = OnGuestLogin;
		LikeBtn.onClick = OnLike;
		PMIcon.onClick = OnGMIcon;
		GoBtn.onClick = OnGoBtn;
		GMBtn.onClick = ToGM;
		title.text = Localization.Get ("Login_InputName");
		fbLogin.text = Localization.Get ("Login_Facebook");
		gpLogin.text = Localization.Get ("Login_Google+");
		guestLogin.text = Localization.Get ("Login_Guest");
	}

	// Update is called once per frame
	void Update () {
	}

	private void OnFBLogin(GameObject go){
		StartCoroutine (StartMainPanel ());
	}

	/// <summary>
	/// Waits for the end of the frame before starting the Facebook login, then half a second before
	/// adding MainPanel. The menu appears without waiting for OnFBLoginCallBack, so the callback
	/// can arrive after MainPanel exists.
	/// </summary>
	private IEnumerator StartMainPanel(){
		yield return new WaitForEndOfFrame ();

		SocialNetworkManager.Login (true,true,true,OnFBLoginCallBack);

		yield return new WaitForSeconds(0.5f);

		GameObject mainPanel = NGUITools.AddChild (GameObject.Find ("UI Root"),
			Resources.Load<GameObject>("Prefabs/NewUI/MainPanel"));

		this.gameObject.SetActive (false);
	}

	private void ToGM(GameObject go){
		Application.OpenURL (GameInstance.Instance.CompanyWeb);
	}

	private void OnGPLogin(GameObject go){
		// Unlike the Facebook route, MainPanel is created at once, before the Google+ callback
		// reports anything.
		this.gameObject.SetActive (false);

		SocialNetworkManager.LoginWithGooglePlus (OnLoginGooglePlusCallBack);

		GameObject mainPanel = NGUITools.AddChild (GameObject.Find ("UI Root"),
			Resources.Load<GameObject>("Prefabs/NewUI/MainPanel"));
	}

	private void OnGoBtn(GameObject go){
		// Reads the UILabel on the input object, not the UIInput value. Only an exactly empty
		// string counts as missing, so a name of spaces passes.
		if (!inputField.GetComponent<UILabel>().text.Equals(string.Empty)) {
			this.gameObject.SetActive (false);
			GameInstance.Instance.Player.NickName = inputField.GetComponent<UILabel> ().text;

			GameInstance.Instance.SavePlayerProfile ();
			GameObject mainPanel = NGUITools.AddChild (GameObject.Find ("UI Root"),
				Resources.Load<GameObject>("Prefabs/NewUI/MainPanel"));

			// The last field is the platform social user id; the other optional account fields go
			// empty.
			WWWManager.UpdateAccountInfo (GameInstance.Instance.Player.ID,
				GameInstance.Instance.Player.NickName, 
				string.Empty, 
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				string.Empty,
				Social.localUser.id,
				UpdateAccountInfoHandler);
		} else {
			// Restarting the title's scale tween from its beginning replays the prompt on every
			// empty submit.
			title.GetComponent<TweenScale> ().ResetToBeginning ();
			title.GetComponent<TweenScale> ().PlayForward ();
		}
	}

	private void OnLike(GameObject go){
		Application.OpenURL (GameInstance.Instance.CompanyWeb);
	}

	private void OnGMIcon(GameObject go){
		GameInstance.Instance.SpawnPetManiacAdv ();
	}

	private void OnGuestLogin(GameObject go){
		inputPanel.gameObject.SetActive (true);
		buttonPanel.gameObject.SetActive (false);
	}

    /// <summary>
    /// Copies the local user's name, id and image whatever result says. The image is stored in
    /// SocialNetworkManager.mFBSelfPicture. Then it saves the profile and sends the Google id as
    /// the last account field.
    /// </summary>
    public void OnLoginGooglePlusCallBack(bool result)
    {
        GMDebug.Log("OnLoginGooglePlusCallBack::Orin");

        GameInstance.Instance.Player.NickName = Social.localUser.userName;
        GameInstance.Instance.Player.GoogleID = Social.localUser.id;
        SocialNetworkManager.mFBSelfPicture = Social.localUser.image;

        GameInstance.Instance.SavePlayerProfile();

        WWWManager.UpdateAccountInfo(GameInstance.Instance.Player.ID,
	        GameInstance.Instance.Player.NickName,
	        string.Empty,
	        string.Empty,
	        string.Empty,
	        string.Empty,
	        string.Empty,
	        string.Empty,
	        GameInstance.Instance.Player.GoogleID,
	        UpdateAccountInfoHandler);
    }

	/// <summary>
	/// Nothing happens on failure. On success the saved nickname is the Facebook name, while the
	/// second account field is taken from the input label.
	/// </summary>
	private void OnFBLoginCallBack(bool result){
		if (result) {
			GameInstance.Instance.Player.NickName = SocialNetworkManager.mFBSelfName;

			GameInstance.Instance.SavePlayerProfile ();

			WWWManager.UpdateAccountInfo (GameInstance.Instance.Player.ID,
				inputField.GetComponent<UILabel>().text, 
				SocialNetworkManager.mFBSelfName, 
				string.Empty,
				string.Empty,
				string.Empty,
				GameInstance.Instance.Player.BusinessToken,
				FB.UserId,
				string.Empty,
				UpdateAccountInfoHandler);
		}
	}

	/* updateAccountInfo handler */
	IEnumerator UpdateAccountInfoHandler(bool result)
	{
		// The result is not acted on; the handler yields one end-of-frame so it can serve as the
		// coroutine callback.
		if(result) {
		}

		yield return new WaitForEndOfFrame();
	}
}
