/*
 * Sets up the main screen. Init starts payments and asks the server for the current player's
 * messages, with GetMessageHandler as the callback. It then adds either the login panel (no
 * nickname) or the main panel under "UI Root", hooks the object named "Background" to open the
 * company web address, and starts the social network manager. GetMessageHandler reads
 * advertisement messages and stores each link in GameInstance under a numeric code. LaunchWebsite
 * and DoGoInstallApps open those stored links, so they only hold server values once the response
 * has arrived.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using IxvoRo.Platform_All;
using WelnoVioLib;

public class MainUIController : UIControllerHelper<MainUIController> {
	
	private GameObject welnoVioIcon;
	
	public override void Init()
	{
		PaymentManager.InitPayment();
				
		//Get any new messages since last login
		GMDebug.Log("MainUIController::Init() - Getting ALL messages from server");
		
		// Arguments are nature ALL, the player ID, two timestamps both set to now, and the range 0
		// to 100; results come back through GetMessageHandler.
		WWWManager.GetMessages(WWWManager.MSG_NATURE.ALL, GameInstance.Instance.Player.ID, System.DateTime.Now, System.DateTime.Now, 0, 100, GetMessageHandler);
		
		StartCoroutine(Waiting());
		
		// A null or empty nickname is treated as a player who still has to log in, so the login
		// panel prefab is added instead of the main panel.
		if(GameInstance.Instance.Player.NickName == null || GameInstance.Instance.Player.NickName.Equals(string.Empty))
		{
			Debug.Log ("MainUIController::Init() - Set LoginPanel Active");
				GameObject loginInstance = NGUITools.AddChild(GameObject.Find("UI Root"), Resources.Load <GameObject>("Prefabs/NewUI/LoginPanel"));
				loginInstance.SetActive(true);
		}
		else
		{
				GameObject mainInstance = NGUITools.AddChild(GameObject.Find("UI Root"), Resources.Load<GameObject>("Prefabs/NewUI/MainPanel"));
			mainInstance.SetActive(true);
		}
		
		welnoVioIcon = GameObject.Find("Background");
		// The click is only wired if the found object already carries a UIEventListener;
		// GameObject.Find returns an active object with that name or null.
		if(welnoVioIcon.GetComponent<UIEventListener>() != null)
		{
			welnoVioIcon.GetComponent<UIEventListener>().onClick = LaunchWebsite;
		}
		
		// Start the social media framework, like facebook and google
		SocialNetworkManager.Start();
	}
				
	/// <summary>
	/// Waits one second and logs a single countdown line; Init does not wait for it and carries on
	/// at once.
	/// </summary>
	IEnumerator Waiting()
	{
		for (int i = 1; i <= 1 ; i++)
		{
			yield return new WaitForSeconds(1);
			GMDebug.Log("Counting down ... " + i);
		}
	}
	
	void LaunchWebsite(GameObject go)
	{
		// Opens whatever GetMessageHandler last stored in CompanyWeb under code 0.
		Application.OpenURL(GameInstance.Instance.CompanyWeb);	
	}
	
	IEnumerator GetMessageHandler(List<CMessage> messages)
	{
		if(messages.Count > 0)
		{
			foreach(CMessage msg in messages)
			{
				GMDebug.Log("Message [" + msg.ID + "] - " + msg.CTN.Name + ", " + msg.CTN.Desc + " Effective from " + msg.EDT + " - " + msg.XDT);
				foreach(KeyValuePair<string, int> kvp in msg.CTN.CLIST)
				{
					GMDebug.Log("Message Detail = " + kvp.Key + " [" + kvp.Value + "]");	
					
					// Only messages named "advertisement", in any letter case, fill links. In each
					// pair the key is the link and the value picks the field, so a pair with value
					// 0 becomes CompanyWeb. Values outside 0 to 4 are only logged.
					if(msg.CTN.Name.ToLower().Equals("advertisement"))
					{
						if(kvp.Value.Equals(0))
						{
							GameInstance.Instance.CompanyWeb = kvp.Key;	
						}
						else if(kvp.Value.Equals(1))
						{
							GameInstance.Instance.PetManiacAndroidMarket = kvp.Key;	
						}
						else if(kvp.Value.Equals(2))
						{
							GameInstance.Instance.PetManiacAppsStore = kvp.Key;	
						}
						else if(kvp.Value.Equals(3))
						{
							GameInstance.Instance.CarrotRushAndroidMarket = kvp.Key;	
						}
						else if(kvp.Value.Equals(4))
						{
							GameInstance.Instance.CarrotRushAppsStore = kvp.Key;	
						}
					}					
				}
			}			
		}
		else
		{
			GMDebug.Log("No Message ...");
		}
		
		yield return new WaitForEndOfFrame();
	}
	
	IEnumerator LuckyDrawHandler(CLuckyDrawResult result)
	{
		if(result != null)
		{	
            // RewardID is converted to an integer; above zero counts as a win and its result pairs
            // are logged, while zero or below is logged as no prize.
            if(System.Convert.ToInt32(result.RewardID) > 0)
			{
				Debug.Log("Reward = " + result.RewardID + ", " + result.RewardName);
					
					foreach(KeyValuePair<string, string> kvp  in result.Result)
				{
						Debug.Log("       = " + kvp.Key + " -> " + kvp.Value);
				}
			}
			else
			{
				Debug.Log("Bad luck ... Try next time ...");
			}
		}
		
		yield return new WaitForEndOfFrame();
	}
	
	IEnumerator ConvertGamePointsHandler(bool bResult)
	{
		if(bResult)
		{
			Debug.Log("Convert game points successfully !!");
		}
		else
		{
			Debug.Log("Convert game points failed !!");
		}

		yield return new WaitForEndOfFrame();
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	IEnumerator DoGoInstallApps()
	{
		Application.OpenURL(GameInstance.Instance.PetManiacAndroidMarket);
		yield return new WaitForEndOfFrame();
	}
}
