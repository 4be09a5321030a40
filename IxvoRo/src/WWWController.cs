using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using WelnoVioLib;

public class WWWController : MonoBehaviour 
{
	private static readonly int		SERVER_TIMEOUT = 10;
	private static readonly int		SERVER_PORT = 35798;
	public  bool					UsingRemoteServer = true;
	public  string					RemoteServerURL = "game-server.example";
	public  string					LocalServerURL  = "192.168.56.1";
	
	// Delegates for external caller in this version ...
	private WWWControllerDelegate.STREAMDATA_RESULT 		m_hStreamDataResultHandler;
	private WWWControllerDelegate.GET_LUCKYDRAW_RESULT      m_hGetLuckyDrawHandler;
	private WWWControllerDelegate.GET_LEADER_BOARD      	m_hGetLeaderBoardHandler;
	private WWWControllerDelegate.WWW_RESULT 				m_hWWWHandler;
	private WWWControllerDelegate.PLAYER_RESULT 			m_hPlayerHandler;
	private WWWControllerDelegate.MSG_RESULT 				m_hMessageHandler;

	// Player Profile ...
	CPlayerProfile 		player = null;
	
	// WWW wait dialogue ...
	private GameObject	pLoadingObj = null;
	private GameObject	pDialogueObj = null;

	public GameObject	WWWDialogueObject
	{
		get { return pDialogueObj; }
		set { pDialogueObj = value; }
	}
	
	string     ServerURL
	{
		get 
		{   
			if ( UsingRemoteServer )
				return RemoteServerURL + ":" + SERVER_PORT.ToString(); // Remote Server
			else
				return LocalServerURL + ":" + SERVER_PORT.ToString(); // Local Server 
		}
	}
		
	public string PlayerID
	{
		get 
		{   
			if(null != player)
				return player.ID;
			else 
				return "-1";
		}
	}
	
	public string FacebookID
	{
		get 
		{   
			if(null != player)
				return player.FB;
			else 
				return string.Empty;
		}
	}
	
	public string GoogleID
	{
		get 
		{
			if(null != player)
				return player.GP;
			else 
				return string.Empty;	
		}
	}
	
	// Use this for initialization
	void Start()
	{
	}
	
	// Update is called once per frame
	void Update()
	{		
	}
	
	public static string DoEncrypt( string toEncrypt ) 
	{
		string szRet = toEncrypt;
	
		return szRet;
	}
	
	public static string DoDecrypt( string cipherString ) 
	{
		string szRet = cipherString;
		
		return szRet;
	}
	
	public static string DoDecode( string szInput ) 
	{
		return System.Uri.UnescapeDataString( szInput );
	}

	public static string DoEncode( string szInput ) 
	{
		return System.Uri.EscapeDataString( szInput );
	}
	
	public string SerializeJ<T>(T pObject)
	{
		string szRet = string.Empty;
		
		try
		{
			szRet = Newtonsoft.Json.JsonConvert.SerializeObject(pObject); 
		}
		catch(Exception ex)
		{
			throw new Exception(ex.Message);
		}
		
		return szRet;
	}

	public static void DeserializeJ<T>(string szInput, out T pObject)
	{
		pObject = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(szInput);
	}

	public string Serialize<T>(string szFilePath, bool bToFile, T pObject)
    {
		string szRet = string.Empty;
		
		try
		{
		    using (System.IO.StringWriter sw = new System.IO.StringWriter())
			{
				using (XmlTextWriter writer = new XmlTextWriter(sw))
				{
					writer.Formatting = Formatting.Indented;
					
					DataContractSerializer serializer = new DataContractSerializer(typeof(T));
					serializer.WriteObject(writer, pObject);
				
					szRet = sw.GetStringBuilder().ToString();
					szRet = DoEncrypt( szRet );	
				}
			}	

#if	!UNITY_ANDROID && !UNITY_IPHONE
			if( true == bToFile )
			{			    
				// NOTE: We can't serialize generic type to a data contract file by using XmlSerializer ...
			    DataContractSerializer nSerializer = new DataContractSerializer(typeof(T));
				
				using (StreamWriter oWriter = new StreamWriter(szFilePath)) 
				{
                    using (XmlTextWriter txtWriter = new XmlTextWriter(oWriter)) 
					{
                        txtWriter.Formatting = System.Xml.Formatting.Indented;
                        nSerializer.WriteObject(txtWriter, pObject);
                        txtWriter.Flush();
                    }
                }
			}
#endif	
			
		}
		catch(Exception ex)
		{
			throw new Exception("Serialize() Exception found = " + ex.Message);
		}
		
		return szRet;
    }

	public static bool DeserializeFromFile<T>(string szFilePath, out T pObject)
	{
	   	bool bRet = false;
		
		pObject = default(T);
		
		try
		{
		    DataContractSerializer nSerializer = new DataContractSerializer(typeof(T));
			using System.IO.FileStream fs = new System.IO.FileStream(szFilePath, System.IO.FileMode.Open);

			pObject = (T)nSerializer.ReadObject(fs);
			fs.Close();
			bRet = true;
		}
		catch(Exception ex)
		{
			throw new Exception("Deserialize() Exception found = " + ex.Message);
		}
		
	    return bRet;
	}

	public static bool Deserialize<T>( string szResponse, out T pObject)
	{
	   	bool bRet = false;
		
		pObject = default(T);
		
		// Let's decrypt the cipher ...
		try
		{
			XmlDocument doc = new XmlDocument();
			doc.XmlResolver = null;
			
			string szBuffer = WelnoVioLib.WelnoVioLibCommon.DoDecrypt( szResponse );
			
			doc.LoadXml(szBuffer);
			
			XmlDeclaration xmldecl;
			xmldecl = doc.CreateXmlDeclaration("1.0", null, null);
			XmlElement root = doc.DocumentElement;
			if( !(doc.FirstChild is XmlDeclaration) )
				doc.InsertBefore(xmldecl, root);
			
			XmlReader reader = XmlReader.Create(new System.IO.StringReader(doc.OuterXml));
			
		    DataContractSerializer nSerializer = new DataContractSerializer(typeof(T));

			pObject = (T)nSerializer.ReadObject(reader);
			
			bRet = true;
		}
		catch(Exception ex)
		{
			throw new Exception("Deserialize() Exception found = " + ex.Message);
		}
		
		return bRet;
	}
	
	private void JsonDeserializePacked<T>(string szInput, out T pObject)
	{
		szInput = szInput.Substring(1, szInput.Length-2);
		pObject = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(szInput); 
	}

	// Deserialize the JSON formatted string.
	private void JsonDeserialize<T>(string szInput, out T pObject)
	{
		pObject = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(szInput); 
	}
	
	private bool JSONDeserializeA<T>( string szInput, out T pObject)
	{	
		bool bRet = false;
		
		pObject = default(T); 
		
		// Let's decrypt the cipher ...
		try
		{
			szInput = szInput.Substring(1, szInput.Length-2);
			string szOutput = WelnoVioLib.WelnoVioLibCommon.DoDecrypt( szInput );
			
			pObject = Newtonsoft.Json.JsonConvert.DeserializeObject<T>(szOutput); 
			
			bRet = true;
		}
		catch(Exception ex)
		{
			throw new Exception("JSONDeserializeA() Exception found = " + ex.Message);
		}
		
		return bRet;
	}
	
	public void ShowDialogue(string szMessage)
	{
		Debug.Log("Showing Dialogue ...");
		
		if( null == pDialogueObj )
		{			
		    pDialogueObj = Instantiate(Resources.Load("Prefabs/WWW/pfWWWDialogue")) as GameObject;
		    pDialogueObj.GetComponent<pfWWWDialogueScript>().DialogueText(szMessage);
		}
	}
	
	public void HideDialogue()
	{
		if( null != pDialogueObj )
		{
			DestroyObject(pDialogueObj);
			pDialogueObj = null;
		}
	}

	public void StartLoadingBar()
	{
	}
	
	public void EndLoadingBar()
	{
	}
	
	IEnumerator PostPlayerGameDataHandler(WWW webObj, string szResponse)
	{
		Debug.Log("Response = " + szResponse);
			
		string szInput = WelnoVioLib.WelnoVioLibCommon.PrepareWebRespone(szResponse);
			
		if(szInput.Length > 0)
		{			
			bool bResult = false;
			Debug.Log("szInput = " + szInput); 
			
			JsonDeserialize<bool>(szInput, out bResult); 
			Debug.Log("Result = " + bResult.ToString()); 
			
			if( null != m_hWWWHandler )
				StartCoroutine(m_hWWWHandler(bResult));
		}
		
		EndLoadingBar();
		
		yield return new WaitForEndOfFrame();
	} 
	
	IEnumerator GetPlayerGameDataHandler(WWW webObj, string szResponse)
	{
		Debug.Log("Response = " + szResponse);
			
		string szInput = WelnoVioLib.WelnoVioLibCommon.PrepareWebRespone(szResponse);
			
		if(szInput.Length > 0)
		{			
			Debug.Log("szInput = " + szInput); 
			
			if( null != m_hStreamDataResultHandler )
				StartCoroutine(m_hStreamDataResultHandler(szInput));
		}
		
		EndLoadingBar();
		
		yield return new WaitForEndOfFrame();
	} 

	IEnumerator ConvertGamePointsHandler(WWW webObj, string szResponse)
	{	
		Debug.Log("Response = " + szResponse);
			
		string szInput = WelnoVioLib.WelnoVioLibCommon.PrepareWebRespone(szResponse);
			
		if(szInput.Length > 0)
		{			
			bool bResult = false;
			Debug.Log("szInput = " + szInput); 
			
			JsonDeserialize<bool>(szInput, out bResult); 
			Debug.Log("Result = " + bResult.ToString()); 
			
			if( null != m_hWWWHandler )
				StartCoroutine(m_hWWWHandler(bResult));
		}
		
		EndLoadingBar();
		
		yield return new WaitForEndOfFrame();
	}
	
	IEnumerator RequestLuckyDrawHandler(WWW webObj, string szResponse)
	{	
		Debug.Log("Response = " + szResponse);
			
		string szInput = WelnoVioLib.WelnoVioLibCommon.PrepareWebRespone(szResponse);
			
		if(szInput.Length > 0)
		{			
			Debug.Log("szInput = " + szInput); 
			CLuckyDrawResult lb = null;
			JsonDeserialize<CLuckyDrawResult>(szInput, out lb); 
			if( null != lb && null != m_hGetLuckyDrawHandler ) 
			{
				StartCoroutine(m_hGetLuckyDrawHandler(lb));
			}
		}
		
		EndLoadingBar();
		
		yield return new WaitForEndOfFrame();
	}
	
	IEnumerator PostMessageContentHandler(WWW webObj, string szResponse)
	{	
		Debug.Log("Response = " + szResponse);
			
		string szInput = WelnoVioLib.WelnoVioLibCommon.PrepareWebRespone(szResponse);
			
		if(szInput.Length > 0)
		{			
			bool bResult = false;
			Debug.Log("szInput = " + szInput); 
			
			JsonDeserialize<bool>(szInput, out bResult); 
			Debug.Log("Result = " + bResult.ToString()); 

			if( null != m_hWWWHandler )
				StartCoroutine(m_hWWWHandler(bResult));
		}
		
		EndLoadingBar();
		
		yield return new WaitForEndOfFrame();
	}

	IEnumerator GetMessageHandler(WWW webObj, string szResponse)
	{	
		Debug.Log("Response = " + szResponse);
			
		string szInput = WelnoVioLib.WelnoVioLibCommon.PrepareWebRespone(szResponse);
			
		if(szInput.Length > 0)
		{			
			Debug.Log("szInput = " + szInput); 
			List<CMessage> messages = null;
			JsonDeserialize<List<CMessage>>(szInput, out messages); 
			if( null != m_hMessageHandler ) 
			{
				StartCoroutine(m_hMessageHandler(messages));
			}
		}
		else
		{
			if( null != m_hMessageHandler ) 
			{
				StartCoroutine(m_hMessageHandler(null));
			}
		}
		
		EndLoadingBar();
		
		yield return new WaitForEndOfFrame();
	}
	
	IEnumerator UpdateAccountHandler(WWW webObj, string szResponse)
	{
		Debug.Log("Response = " + szResponse);
			
		string szInput = WelnoVioLib.WelnoVioLibCommon.PrepareWebRespone(szResponse);
			
		if(szInput.Length > 0)
		{			
			bool bResult = false;
			Debug.Log("szInput = " + szInput); 
			
			JsonDeserialize<bool>(szInput, out bResult); 
			Debug.Log("Result = " + bResult.ToString()); 
			
			if( null != m_hWWWHandler )
				StartCoroutine(m_hWWWHandler(bResult));
		}
		else
		{
			if( null != m_hWWWHandler )
				StartCoroutine(m_hWWWHandler(false));
		}
		
		EndLoadingBar();
		
		yield return new WaitForEndOfFrame();
	} 
	
	IEnumerator DoGetLeaderBoardHandler(WWW webObj, string szResponse)
	{
		Debug.Log("Response = " + szResponse);
			
		string szInput = WelnoVioLib.WelnoVioLibCommon.PrepareWebRespone(szResponse);
			
		if(szInput.Length > 0)
		{			
			Debug.Log("szInput = " + szInput); 
			CLeaderBoardResult lb = null;
			JsonDeserialize<CLeaderBoardResult>(szInput, out lb); 
			if( null != lb && null != m_hGetLeaderBoardHandler ) 
			{
				StartCoroutine(m_hGetLeaderBoardHandler(lb));
			}
		}
		
		EndLoadingBar();
		
		yield return new WaitForEndOfFrame();
	} 
	
	IEnumerator DoPostResultHandler(WWW webObj, string szResponse)
	{
		Debug.Log("Response = " + szResponse);
			
		string szInput = WelnoVioLib.WelnoVioLibCommon.PrepareWebRespone(szResponse);
			
		if(szInput.Length > 0)
		{			
			bool bResult = false;
			Debug.Log("szInput = " + szInput); 
			
			JsonDeserialize<bool>(szInput, out bResult); 
			Debug.Log("Result = " + bResult.ToString()); 
			            
			if( null != m_hWWWHandler )
				StartCoroutine(m_hWWWHandler(bResult));
		}
		
		EndLoadingBar();
		
		yield return new WaitForEndOfFrame();

	} 
	
	IEnumerator CheckIDHandler(WWW webObj, string szResponse)
	{
		Debug.Log("Response = " + szResponse);
			
		string szInput = WelnoVioLib.WelnoVioLibCommon.PrepareWebRespone(szResponse);
			
		if(szInput.Length > 0)
		{			
			bool bResult = false;

			JsonDeserialize<bool>(szInput, out bResult); 

			if( null != m_hWWWHandler )
				StartCoroutine(m_hWWWHandler(bResult));
		}
		
		EndLoadingBar();
		
		yield return new WaitForEndOfFrame();
	} 
	
	IEnumerator LoginHandler(WWW webObj, string szResponse)
	{
		Debug.Log("Response = " + szResponse);
			
		string szInput = WelnoVioLib.WelnoVioLibCommon.PrepareWebRespone(szResponse);
			
		if(szInput.Length > 0)
		{			
			player = null;
			DeserializeJ<CPlayerProfile>(szInput, out player );
			
			if( null != m_hPlayerHandler )  
				StartCoroutine(m_hPlayerHandler(player));
		}
		else
		{
			if( null != m_hPlayerHandler )  
				StartCoroutine(m_hPlayerHandler(null));
		}
		
		yield return new WaitForEndOfFrame();
	} 
	
	IEnumerator RegisterHandler(WWW webObj, string szResponse)
	{
		Debug.Log("Response = " + szResponse);
			
		string szInput = WelnoVioLib.WelnoVioLibCommon.PrepareWebRespone(szResponse);
			
		if(szInput.Length > 0)
		{		
			player = null;
			DeserializeJ<CPlayerProfile>(szInput, out player);
				
			Debug.Log("Login ID = " + player.LoginID);
		}
		else
		{
			Debug.Log("Login ID [" + (null != player ? player.LoginID : string.Empty) + "] already existed.");
		}

		yield return new WaitForEndOfFrame();
	}
	
	IEnumerator RegisterHandlerPlain(WWW webObj, string szResponse)
	{
		Debug.Log("Response = " + szResponse);
			
		string szInput = WelnoVioLib.WelnoVioLibCommon.PrepareWebRespone(szResponse);

		if(szInput.Length > 0)
		{
			player = null;
			DeserializeJ<CPlayerProfile>(szInput, out player );
			if( null != m_hPlayerHandler ) 
				StartCoroutine(m_hPlayerHandler(player));
		}
		
		EndLoadingBar();
		
		yield return new WaitForEndOfFrame();
	}

	IEnumerator LogoutHandler(WWW webObj, string szResponse)
	{
		string szInput = WelnoVioLib.WelnoVioLibCommon.PrepareWebRespone(szResponse);

		Debug.Log("Response = " + szInput);
			
		if(szInput.Length > 0)
		{			
			if(szInput.ToUpper().Contains("TRUE"))
			{
				Debug.Log( "Logout succesfully !" );
			}
			else if(szInput.ToUpper().Contains("FALSE"))
			{
				Debug.Log( "Logout failed !" );
			}
		}

		yield return new WaitForEndOfFrame();
	}
	
	IEnumerator RandomGetPlayerHandler(WWW webObj, string szResponse)
	{
		Debug.Log("Response = " + szResponse);
			
		string szInput = WelnoVioLib.WelnoVioLibCommon.PrepareWebRespone(szResponse);
			
		if(szInput.Length > 0)
		{			
			player = null;
			DeserializeJ<CPlayerProfile>(szInput, out player );
			if( null != m_hPlayerHandler )  
				StartCoroutine(m_hPlayerHandler(player));
		}
		else
		{
			if( null != m_hPlayerHandler )  
				StartCoroutine(m_hPlayerHandler(null));
		}
		
		yield return new WaitForEndOfFrame();
	}
	
	IEnumerator DownloadImageHandler(WWW webObj, string szResponse)
	{	
		if( null != webObj ) 
		{
		}
		
		EndLoadingBar();
		yield return new WaitForEndOfFrame();
	}

	//-----------------------------------------------------------------------------------------
	public void		DoGetFriendLeadingBoard(string szLeaderBoardID, string szPlayerID, List<string> friends
	                                        ,WWWControllerDelegate.GET_LEADER_BOARD handler)
	{
		if( !szPlayerID.Equals("0") && !szPlayerID.Equals("-1") && friends.Count > 0 )
		{
			StartLoadingBar();
			m_hGetLeaderBoardHandler = handler;

			UnityEngine.WWWForm form = new UnityEngine.WWWForm();
			form.AddField("gameID", WWWManager.GAME_ID);
			form.AddField("lbid", szLeaderBoardID);
			form.AddField("pid", szPlayerID);
			
			string flist = "FacebookID in (";
			foreach(var item in friends)
				flist += "'" + (item ?? string.Empty).Replace("'", "''") + "',";
			
			flist = flist.Substring(0, flist.Length-1)+")";
		    
			Debug.Log("Friend list = " + flist);
			form.AddField("friends", flist);

			// The player posting the result might be a Guest ...
			WWW_Wrapper client = new WWW_Wrapper(this);
			client.WWWHandler = DoGetLeaderBoardHandler;
			client.WebPost( "http://" + ServerURL + "/PlayerRESTService/getFriendLeadingBoard", form, SERVER_TIMEOUT );
		}
	}

	public void		DoGetLeadingBoard(string szLeaderBoardID, string szPlayerID, int iStart, int iNumOfRows, bool bIsDescOrder
	                                     ,WWWControllerDelegate.GET_LEADER_BOARD handler)
	{
		StartLoadingBar();
		m_hGetLeaderBoardHandler = handler;

		WWW_Wrapper client = new WWW_Wrapper(this);
		client.WWWHandler = DoGetLeaderBoardHandler;
		
		string szUrl = string.Format("http://{0}/PlayerRESTService/getLeadingBoard/{1}/{2}/{3}/{4}/{5}/{6}", 
			ServerURL, 
			WWWManager.GAME_ID, 
			szLeaderBoardID, 
			szPlayerID, 
			iStart, 
			iNumOfRows, 
			bIsDescOrder?1:0);
		
		client.WebGet( szUrl, SERVER_TIMEOUT );			
	}
	
	public void		DoPostResult(string szLeaderBoardID, string szPlayerID, string szResult
	                             ,WWWControllerDelegate.WWW_RESULT handler)
	{
		if( !szPlayerID.Equals("0") && !szPlayerID.Equals("-1") && !szPlayerID.Equals("1") )
		{
			StartLoadingBar();
			m_hWWWHandler = handler;

			UnityEngine.WWWForm form = new UnityEngine.WWWForm();
			form.AddField("gameID", WWWManager.GAME_ID);
			form.AddField("lbid", szLeaderBoardID);
			form.AddField("pid", szPlayerID);
			form.AddField("result", szResult);

			// The player posting the result might be a Guest ...
			WWW_Wrapper client = new WWW_Wrapper(this);
			client.WWWHandler = DoPostResultHandler;
			client.WebPost( "http://" + ServerURL + "/PlayerRESTService/postLeadingBoardResult", form, SERVER_TIMEOUT );
		}
		else
		{
			if( null != handler )
				StartCoroutine(handler(false));
		}
	}
	
	public void 	DoDownloadImage(string szImageURL)
	{					
		StartLoadingBar();
		
		WWW_Wrapper client = new WWW_Wrapper(this);
		client.WWWHandler = DownloadImageHandler;
		client.WebGet( szImageURL, 90 );
	}

	public void		DoLoginSimple(string szUDID
	                              ,WWWControllerDelegate.PLAYER_RESULT handler)
	{
		StartLoadingBar();
		m_hPlayerHandler = handler;
		
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("gameID", WWWManager.GAME_ID);
		form.AddField("udid", szUDID);

		WWW_Wrapper client = new WWW_Wrapper(this);
		client.WWWHandler = LoginHandler;
		client.WebPost( "http://" + ServerURL + "/LoginRESTService/loginSimple", form, SERVER_TIMEOUT );	
	}

	public void		DoLogin(string szPlayerLoginID, string szPassword	
	                            ,WWWControllerDelegate.PLAYER_RESULT handler)
	{
		StartLoadingBar();
		m_hPlayerHandler = handler;
			
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("gameID", WWWManager.GAME_ID);
		form.AddField("loginID", szPlayerLoginID);
		form.AddField("pswHash", szPassword);
		form.AddField("localizedName", string.Empty);
	    form.AddField("szIP", WelnoVioLib.WelnoVioLibCommon.GetIP() );

		WWW_Wrapper client = new WWW_Wrapper(this);
		client.WWWHandler = LoginHandler;
		client.WebPost( "http://" + ServerURL + "/LoginRESTService/login", form, SERVER_TIMEOUT );
	}
	
	public void 	DoLogout(string szPlayerLoginID)
	{
		StartLoadingBar();
			
		WWW_Wrapper client = new WWW_Wrapper(this);
		client.WWWHandler = LogoutHandler;
		client.WebGet( "http://" + ServerURL + "/LoginRESTService/logout/" + WWWManager.GAME_ID.ToString() 
		                             + "/" + DoEncode(szPlayerLoginID), SERVER_TIMEOUT );	
	}
	
	public void 	DoCheckID(string szPlayerLoginID
	                          ,WWWControllerDelegate.WWW_RESULT handler)
	{
		StartLoadingBar();
		m_hWWWHandler = handler;
			
		WWW_Wrapper client = new WWW_Wrapper(this);
		client.WWWHandler = CheckIDHandler;
		client.WebGet( "http://" + ServerURL + "/LoginRESTService/checkID/" + WWWManager.GAME_ID.ToString() 
		                             + "/" + DoEncode(szPlayerLoginID), SERVER_TIMEOUT );
	}
	
	public void	DoRegister(string szUDID
	                      ,CPlayerProfile player, bool IsRegMemberPlain)
	{
		StartLoadingBar();

		if(false == IsRegMemberPlain)
		{
			// Let's use Self Defined Serializer to Serialize the content ...
			string szContent = this.SerializeJ<CPlayerProfile>(player);

			UnityEngine.WWWForm form = new UnityEngine.WWWForm();
			form.AddField("content", szContent);

			WWW_Wrapper client = new WWW_Wrapper(this);
			client.WWWHandler = RegisterHandler;
			client.WebPost( "http://" + ServerURL + "/LoginRESTService/memberRegister", form, SERVER_TIMEOUT );	
		}
		else
		{
			UnityEngine.WWWForm form = new UnityEngine.WWWForm();
			form.AddField("gameID", WWWManager.GAME_ID);
			form.AddField("loginID", player.LoginID);
			form.AddField("udid", UnityEngine.SystemInfo.deviceUniqueIdentifier);				

			WWW_Wrapper client = new WWW_Wrapper(this);
			client.WWWHandler = RegisterHandlerPlain;
			client.WebPost( "http://" + ServerURL + "/LoginRESTService/memberRegisterPlain", form, SERVER_TIMEOUT );				
		}
	}

	public void 	DoRegisterAnonymous(string szUDID, WWWControllerDelegate.PLAYER_RESULT handler)
	{
		StartLoadingBar();
		m_hPlayerHandler = handler;
		
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("gameID", WWWManager.GAME_ID);
		form.AddField("udid", szUDID);

		WWW_Wrapper client = new WWW_Wrapper(this);
		client.WWWHandler = RegisterHandlerPlain;
		client.WebPost( "http://" + ServerURL + "/LoginRESTService/memberRegisterPlain", form, SERVER_TIMEOUT );					
	}
	
	public void 	DoUpdateAccount( string playerID, string szBToken, string szFacebookID, string szGoogleID
	                                        ,WWWControllerDelegate.WWW_RESULT handler)
	{
		// Do not update if the regist player is a Guest or Some error occurred while registering ...
		if( !playerID.Equals("0") && !playerID.Equals("-1") && !playerID.Equals("1") )
		{
			StartLoadingBar();
			m_hWWWHandler = handler;

			UnityEngine.WWWForm form = new UnityEngine.WWWForm();
			form.AddField("gameID", WWWManager.GAME_ID);
			form.AddField("id", playerID);
			form.AddField("fb", szFacebookID);
			form.AddField("gp", szGoogleID);
			form.AddField("bt", szBToken);

			// The player posting the result might be a Guest ...
			WWW_Wrapper client = new WWW_Wrapper(this);
			client.WWWHandler = UpdateAccountHandler;
			client.WebPost( "http://" + ServerURL + "/LoginRESTService/updateAccountWithBToken", form, SERVER_TIMEOUT );
		}
		else
		{
			if( null != handler )
				StartCoroutine(handler(false));
		}
	}

	public void 	DoUpdateAccountInfo( string playerID
	                                     , string loginName, string firstName, string lastName, string email, string tel
	                                    ,string szBToken, string szFacebookID, string szGoogleID
	                                        ,WWWControllerDelegate.WWW_RESULT handler)
	{
		// Do not update if the regist player is a Guest or Some error occurred while registing ...
		if( !playerID.Equals("0") && !playerID.Equals("-1") && !playerID.Equals("1") )
		{
			StartLoadingBar();
			m_hWWWHandler = handler;

			UnityEngine.WWWForm form = new UnityEngine.WWWForm();
			form.AddField("gameID", WWWManager.GAME_ID);
			form.AddField("id", playerID);
			form.AddField("lg", loginName);
			form.AddField("fn", firstName);
			form.AddField("ln", lastName);
			form.AddField("em", email);
			form.AddField("tel", tel);
			form.AddField("fb", szFacebookID);
			form.AddField("gp", szGoogleID);
			form.AddField("bt", szBToken);

			// The player posting the result might be a Guest ...
			WWW_Wrapper client = new WWW_Wrapper(this);
			client.WWWHandler = UpdateAccountHandler;
			client.WebPost( "http://" + ServerURL + "/LoginRESTService/updateAccountInfo", form, SERVER_TIMEOUT );
		}
		else
		{
			if( null != handler )
				StartCoroutine(handler(false));
		}
	}

	public void	DoGetMessages(int nature, string szPlayerID, DateTime dtEffective, DateTime dtExpiredDate
	                          ,int iStart, int iNumOfRows, WWWControllerDelegate.MSG_RESULT handler)
	{
		if( !szPlayerID.Equals("0") && !szPlayerID.Equals("-1") && !szPlayerID.Equals("1") )
		{
			StartLoadingBar();
			m_hMessageHandler = handler;

			UnityEngine.WWWForm form = new UnityEngine.WWWForm();
			form.AddField("et", dtEffective.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture));
			form.AddField("ed", dtExpiredDate.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture));
			form.AddField("sr", iStart);
			form.AddField("nr", iNumOfRows);

			WWW_Wrapper client = new WWW_Wrapper(this);
			client.WWWHandler = GetMessageHandler;
			string szUrl = string.Format("http://{0}/PlayerRESTService/getMessages/{1}/{2}/{3}", ServerURL
			                                 ,WWWManager.GAME_ID.ToString()
			                                 ,nature.ToString(), szPlayerID);
			
			client.WebPost( szUrl, form, SERVER_TIMEOUT );	
		}
		else
		{
			if( null != handler )
				StartCoroutine(handler(null));
		}		
	}
	
	public void	DoGetMessagesWithFB(int nature, string szPlayerID, DateTime dtEffective, DateTime dtExpiredDate
	                          			,int iStart, int iNumOfRows, string szFacebookID, string szGoogleID, WWWControllerDelegate.MSG_RESULT handler)
	{
		if( !szPlayerID.Equals("0") && !szPlayerID.Equals("-1") && !szPlayerID.Equals("1") )
		{
			StartLoadingBar();
			m_hMessageHandler = handler;

			UnityEngine.WWWForm form = new UnityEngine.WWWForm();
			form.AddField("et", dtEffective.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture));
			form.AddField("ed", dtExpiredDate.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture));
			form.AddField("sr", iStart);
			form.AddField("nr", iNumOfRows);
			form.AddField("fb", szFacebookID);
			form.AddField("gp", szGoogleID);

			WWW_Wrapper client = new WWW_Wrapper(this);
			client.WWWHandler = GetMessageHandler;
			string szUrl = string.Format("http://{0}/PlayerRESTService/getMessagesWithFB/{1}/{2}/{3}", ServerURL
			                                 ,WWWManager.GAME_ID.ToString()
			                                 ,nature.ToString(), szPlayerID);
			
			client.WebPost( szUrl, form, SERVER_TIMEOUT );	
		}
		else
		{
			if( null != handler )
				StartCoroutine(handler(null));
		}		
	}

	public void	DoPostMessageContent(string szMsgID, int iNature, string szPlayerID, string szName, string szDesc
	                                 , DateTime dtEffective, DateTime dtExpiryDate, string szConstraint, Dictionary<string,int> listContent
	                                 , WWWControllerDelegate.WWW_RESULT handler)
	{
		StartLoadingBar();
		m_hWWWHandler = handler;

		string szContent = string.Empty;
		CMessage pMsg = new CMessage();
		if(null != pMsg)
		{
			pMsg.ID = System.Convert.ToInt32(szMsgID);
			pMsg.EDT = dtEffective.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture);
			pMsg.XDT = dtExpiryDate.ToString("yyyy/MM/dd", System.Globalization.CultureInfo.InvariantCulture);
			pMsg.NT = iNature;
			pMsg.PlayerID = szPlayerID;
			pMsg.CNT = szConstraint;
			
			pMsg.CTN = new CMSGC();
			if(null != pMsg.CTN)
			{
				pMsg.CTN.Name = szName;
				pMsg.CTN.Desc = szDesc;
				foreach(var item in listContent)
					pMsg.CTN.AddContent(item.Key, item.Value);
			}
			
			szContent = this.SerializeJ<CMessage>(pMsg);
		}							
		
		if(szContent.Length > 0)
		{
			UnityEngine.WWWForm form = new UnityEngine.WWWForm();
			form.AddField("gameID", WWWManager.GAME_ID);
			form.AddField("msgContent", szContent);

			WWW_Wrapper client = new WWW_Wrapper(this);
			client.WWWHandler = PostMessageContentHandler;
			string szUrl = string.Format("http://{0}/PlayerRESTService/postMessageContent", ServerURL);			
			client.WebPost( szUrl, form, SERVER_TIMEOUT );			
		}
	}
	
	public void	DoRequestLuckyDraw(string szPlayerID, string szLuckyDrawID, string szCurrentDT
	                               ,WWWControllerDelegate.GET_LUCKYDRAW_RESULT handler)
	{
		StartLoadingBar();
		m_hGetLuckyDrawHandler = handler;
		
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("gameID", WWWManager.GAME_ID);
		form.AddField("pid", szPlayerID);
		form.AddField("currentDT", szCurrentDT);
		form.AddField("ldid", szLuckyDrawID);

		WWW_Wrapper client = new WWW_Wrapper(this);
		client.WWWHandler = RequestLuckyDrawHandler;
		string szUrl = string.Format("http://{0}/PlayerRESTService/requestLuckyDraw", ServerURL);			
		client.WebPost( szUrl, form, SERVER_TIMEOUT );			
	}
	
	public void			DoConvertGamePoints(string PlayerID, string GamePoints, string szBusinessToken, string szFacebookID, string szGoogleID
	                                        ,WWWControllerDelegate.WWW_RESULT handler)
	{
		StartLoadingBar();
		m_hWWWHandler = handler;
		
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddField("gameID", WWWManager.GAME_ID);
		form.AddField("pid", PlayerID);
		form.AddField("pts", GamePoints);
		form.AddField("fb", szFacebookID);
		form.AddField("gp", szGoogleID);
		form.AddField("bt", szBusinessToken);

		WWW_Wrapper client = new WWW_Wrapper(this);
		client.WWWHandler = ConvertGamePointsHandler;
		string szUrl = string.Format("http://{0}/PlayerRESTService/convertGamePoints", ServerURL);			
		client.WebPost( szUrl, form, SERVER_TIMEOUT );				
	}
	
	// If we use string szPlayerGameData instead of the generic type, then we don't need serializer,
	// this method will directly call Data Accessing Object and store the string directly into 
	// Data Base ...
	public void		DoPostPlayerGameData(string PlayerID, int GamePoints, string szPlayerGameData
	                                     ,WWWControllerDelegate.WWW_RESULT handler)
	{
		StartLoadingBar();
		m_hWWWHandler = handler;
		
		UnityEngine.WWWForm form = new UnityEngine.WWWForm();
		form.AddBinaryData("content", System.Text.Encoding.UTF8.GetBytes(szPlayerGameData));

		WWW_Wrapper client = new WWW_Wrapper(this);
		client.WWWHandler = PostPlayerGameDataHandler;
		// ...../postPlayerGameData/<game id>/<type name>/<player id>/<score> --------------------
		string szUrl = string.Format("http://{0}/PlayerRESTService/postPlayerGameData/{1}/{2}/{3}/{4}", ServerURL, WWWManager.GAME_ID
		                             ,"1", PlayerID, GamePoints);
		client.WebPost( szUrl, form, SERVER_TIMEOUT );		
	}
	
	public void		DoGetPlayerGameData(WWWControllerDelegate.STREAMDATA_RESULT handler)
	{
		StartLoadingBar();
		m_hStreamDataResultHandler = handler;
			
		WWW_Wrapper client = new WWW_Wrapper(this);
		client.WWWHandler = GetPlayerGameDataHandler;
		
		string szUrl = string.Empty;
		szUrl = string.Format("http://{0}/PlayerRESTService/getPlayerGameData/{1}/{2}", 
		                    ServerURL, WWWManager.GAME_ID.ToString() ,"1");
		
		client.WebGet( szUrl, SERVER_TIMEOUT );			
	}
	
	public void 	DoRandomGetPlayer(WWWControllerDelegate.PLAYER_RESULT handler)
	{
		StartLoadingBar();
		m_hPlayerHandler = handler;

		WWW_Wrapper client = new WWW_Wrapper(this);
		client.WWWHandler = RandomGetPlayerHandler;

		string szUrl = string.Empty;
		szUrl = string.Format("http://{0}/GameRESTService/randomGetPlayerGeneral/{1}", 
		                              ServerURL, WWWManager.GAME_ID.ToString());
		
		client.WebGet( szUrl, SERVER_TIMEOUT );	
	}
	
}
