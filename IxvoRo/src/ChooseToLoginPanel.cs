/*
 * Offers a choice between Google Play and Facebook sign-in. Start binds the two buttons and fills
 * the labels with localized text, and pressing either button hides the panel before that login
 * starts. A login callback writes the returned social ID into the player profile, saves it, then
 * sends it to the account update call, whose handler shares and destroys the panel once the update
 * succeeds.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;

public class ChooseToLoginPanel : MonoBehaviour

{
    public UIEventListener GPBtn;
    public UIEventListener FBBtn;

    public UILabel title;
    public UILabel loginGoogle;
    public UILabel loginFacebook;
    // Use this for initialization
	void Start () {
        GPBtn.onClick = LoginWithGP;
        FBBtn.onClick = LoginWithFacebook;
        title.text = Localization.Get("Login_title");
        loginGoogle.text = Localization.Get("Login_Google+");
        loginFacebook.text = Localization.Get("Login_Facebook");
	}
	
	void LoginWithGP(GameObject go){
        this.gameObject.SetActive(false);
		SocialNetworkManager.LoginWithGooglePlus(OnLoginGooglePlusCallBack);        
	}

    void LoginWithFacebook(GameObject go)
    {
        this.gameObject.SetActive(false);
        SocialNetworkManager.Login(true, true, true,FBLoginCallBack);
    }
    
    /// <summary>
    /// On a failed Facebook login nothing further runs, so the panel stays inactive and is not
    /// destroyed.
    /// </summary>
    void FBLoginCallBack(bool result)
    {
        if (result)
        {
            GameInstance.Instance.Player.FacebookID = FB.UserId;
            GameInstance.Instance.SavePlayerProfile();
            // The Facebook ID goes in the eighth argument and the Google ID slot (ninth) stays
            // empty; the Google callback below does the reverse.
            WWWManager.UpdateAccountInfo(GameInstance.Instance.Player.ID, GameInstance.Instance.Player.NickName, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty, FB.UserId, string.Empty, UpdateAccountInfoHandler);
        }
    }

    void OnLoginGooglePlusCallBack(bool result)
    {
        GameInstance.Instance.Player.NickName = Social.localUser.userName;
        GameInstance.Instance.Player.GoogleID = Social.localUser.id;
        GameInstance.Instance.SavePlayerProfile();       
        WWWManager.UpdateAccountInfo(GameInstance.Instance.Player.ID, GameInstance.Instance.Player.NickName, string.Empty, string.Empty, string.Empty, string.Empty, string.Empty,string.Empty,Social.localUser.id, UpdateAccountInfoHandler);
    }
    
    IEnumerator UpdateAccountInfoHandler(bool result)
    {
        if (result)
        {
            SocialNetworkManager.ShareResult();
            Destroy(this.gameObject);
        }
        yield return true;
    }

}
