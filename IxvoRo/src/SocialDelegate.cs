/*
 * Callback signatures for social calls. FB_PICTURE returns IEnumerator so FBLoadPicture can run
 * each callback as a coroutine.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class SocialDelegate
{
	public delegate void BOOL_DELEGATE(bool result);
    public delegate void FRIEND_LIST(List<string> friendList);
	public delegate IEnumerator FB_PICTURE(string FBID, Texture2D fbPicture);
	public delegate void STRING_DELEGATE(string FBID,string firstname);
}
