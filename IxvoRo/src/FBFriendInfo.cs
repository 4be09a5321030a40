using UnityEngine;

/// <summary>
/// All fields stay null until assigned; this class fetches nothing itself.
/// </summary>
public class FBFriendInfo {
	//friend's info
	public string firstName;
	public Texture2D picture;
	
	//callback function pointers for info retrieval
	public SocialDelegate.STRING_DELEGATE firstNameCallBack;
}
