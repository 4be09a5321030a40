/*
 * Starts the game: Init initialises GameInstance, then registers the device anonymously or logs in
 * with its unique identifier, and starts a one-second wait that switches to the main screen.
 * RegisterPlayerHandler receives the server profile and may issue another login or registration
 * with itself as callback, so it can run more than once. The switch to the main screen does not
 * wait for any server reply.
 */
using UnityEngine;
using System.Collections;
using WelnoVioLib;
using IxvoRo.Platform_All;

public class StartUpUIController : UIControllerHelper<StartUpUIController> {
	
	public override void Init()
	{
		Debug.Log (Localization.Get("Loading"));
		
		GameInstance.Instance.Init();

		//Checking whether the player has registered in server
		if(GameInstance.Instance.Player != null)
		{
			// IDs "0" and "1" are handled as not yet registered on the server; any other ID is
			// taken as a device that registered before.
			if(GameInstance.Instance.Player.ID.Equals("0") || GameInstance.Instance.Player.ID.Equals("1"))
			{
				//Create player profile
				WWWManager.RegisterAnonymousPlayer(SystemInfo.deviceUniqueIdentifier, RegisterPlayerHandler);
			}
			else
			{				
				//Do login since same device had been register before
				WWWManager.PlayerLogin(SystemInfo.deviceUniqueIdentifier, RegisterPlayerHandler);					
			}
		}
		
		StartCoroutine(Waiting());
	}

	//This is a temporary waiting for server ready ...
	IEnumerator Waiting()
	{
		for (int i = 1; i <= 1 ; i++)
		{
			yield return new WaitForSeconds(1);
			GMDebug.Log("Counting down ... " + i);
		}
		
		// The state change happens after one second whether or not RegisterPlayerHandler has run
		// yet.
		ChangeState(GameControllerHelper.GameState.MainScreen);
	}
	
	public IEnumerator PostMessageContentHandler(bool bResult)
	{
		if(bResult)
		{
			Debug.Log("Message Content updated successfully !!");
		}
		else
		{
			Debug.Log("Message Content failed to updated !!");
		}

		yield return null;	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	IEnumerator RegisterPlayerHandler(CPlayerProfile player)
	{
		if(player != null)
		{
			// MSTS is compared with the enum's hash code, which for an int-based enum equals its
			// numeric value; an existing account leads to a login that calls back into this
			// handler.
			if(player.MSTS == CPlayerProfile.ENUM_MEMBERSTATUS.ALREADY_EXIST.GetHashCode())
			{
				Debug.Log("Player already registered, login in with the UDID instead");
				WWWManager.PlayerLogin(SystemInfo.deviceUniqueIdentifier, RegisterPlayerHandler);
			}
			else if(player.MSTS == CPlayerProfile.ENUM_MEMBERSTATUS.VALID.GetHashCode())
			{
				if(GameInstance.Instance.Player != null)
				{
					// A different ID means a fresh registration, so the new ID is stored and the
					// profile saved; the same ID means a login, so only the social IDs and login
					// flag change and nothing is saved.
					if(!GameInstance.Instance.Player.ID.Equals(player.ID))
					{
						Debug.Log("Player [" + player.ID + "] registered successfully.");
						GameInstance.Instance.Player.ID = player.ID;
						GameInstance.Instance.Player.IsLoggedIntoServer = true;
						
						GameInstance.Instance.SavePlayerProfile();
					}
					else
					{
						GameInstance.Instance.Player.FacebookID = player.FB;
						GameInstance.Instance.Player.GoogleID = player.GP;
						
						GameInstance.Instance.Player.IsLoggedIntoServer = true;
						
						Debug.Log("Player [" + player.ID + "] logged in successfully.");
					}
				}
			}
			else
			{
				Debug.Log("Network problem, should bring message to UI instead.");
			}

		}
		else
		{
			// A null profile starts another anonymous registration with this handler as callback,
			// so repeated null replies keep retrying.
			WWWManager.RegisterAnonymousPlayer(SystemInfo.deviceUniqueIdentifier, RegisterPlayerHandler);
		}
		
		WWWManager.ToggleLoadingIndicator(false);
		yield return new WaitForEndOfFrame();
	}
	
	IEnumerator GetLeaderBoardHandler(CLeaderBoardResult lb)
	{
		int i = 0;
		foreach(LBRD dtl in lb.PL)
		{
			// The counter is formatted with "###", so it has no leading zeros; the loop yields one
			// frame per entry before logging the rank.
			Debug.Log("[000000]" + (++i).ToString("###") + " [-][Player : [FF0000]" + dtl.PID + "[-]] - Result : [0000FF]" + dtl.REST);
			yield return new WaitForEndOfFrame();
		}
		
		Debug.Log("Player Ranking = " + lb.RANK);
		yield return new WaitForEndOfFrame();
	}
}
