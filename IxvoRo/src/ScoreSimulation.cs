/*
 * Replays an opponent's recorded score over time, next to the player's own name and picture.
 * CustomStart requests the score data and a random opponent profile, and starts a three-second
 * check that shows the network-error popup if no data has arrived. An empty reply retries
 * CustomStart. A non-empty reply is parsed by CustomStartCallBack into TimeScoreList, which also
 * resets the replay state. From then on each CustomUpdate call advances ScoreNow and writes it to
 * ScoreText until the list is used up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WelnoVioLib;

public class ScoreSimulation:MonoBehaviour {

    /// <summary>
    /// One recorded score per deltaRecord second; entry i becomes ScoreNow once timer reaches i+1
    /// seconds.
    /// </summary>
    public List<int> TimeScoreList;
    public UILabel ScoreText;
    public bool DataReady = false;
    public bool finish = false;
	private float timer;
	private int RecordCycle;
    public int ScoreNow;
	private int addScore;
	/// <summary>
	/// Seconds left before the next random step between two recorded points.
	/// </summary>
	private float TimeStop;
    public const float deltaRecord = 1f;
    public GameObject NetWorkError;
    public int Trials = 0;
    public const int MaxTrial = 3;
    public UILabel OppName;
    public UILabel SelfName;
    public UITexture OppIcon;
    public UITexture SelfTexture;
    public void Start() {
        Trials = 0;
        NetWorkError.SetActive(false);
        OppName.text = string.Empty;
        ScoreText.text = "--";
    }

    System.Collections.IEnumerator CanGetDataCountDown()
    {
        yield return new WaitForSeconds(3);
        if(!DataReady)
        {
            NetWorkError.gameObject.SetActive(true);
            NetWorkError.GetComponent<TweenScale>().ResetToBeginning();
            NetWorkError.GetComponent<TweenScale>().PlayForward();
        }
    }

    public void CustomStart()
    {
        DataReady = false;
        // Each call, including every retry, clears DataReady and starts its own countdown, data
        // request and profile request.
        StartCoroutine(CanGetDataCountDown());
        WWWManager.GetPlayerGameData(CustomStartCallBack);
        WWWManager.RandomGetPlayer(RandomPlayerCallback);
        SelfName.text = GameInstance.Instance.Player.NickName;
        if (SocialNetworkManager.mFBSelfPicture != null)
            SelfTexture.mainTexture = SocialNetworkManager.mFBSelfPicture;
    }

    void NameCallBack(string FBID, string firstname)
    {
        Debug.Log(FBID + " : " + firstname);
        OppName.text = firstname;
    }

    System.Collections.IEnumerator FBPicCallBack(string FBID,Texture2D fbPicture)
    {
        Debug.Log( FBID + " : " + fbPicture.ToString());
        OppIcon.mainTexture = fbPicture;
        yield return new WaitForEndOfFrame();
    }

    public void quitScene()
    {
        GameController.ChangeState( GameControllerHelper.GameState.MainScreen);
    }

    public System.Collections.IEnumerator CustomStartCallBack(string InString){
        if(InString.Length == 0){
            // Retries run while Trials is 0 to 3, so the first empty reply can be followed by four
            // more requests; the fifth empty reply in a row shows the error popup instead.
            if(Trials <= MaxTrial)
            {
                    CustomStart();
                    Trials++;
                    Debug.Log("Trials :" + Trials);
            }
            else
            {
                NetWorkError.gameObject.SetActive(true);
                NetWorkError.GetComponent<TweenScale>().ResetToBeginning();
                NetWorkError.GetComponent<TweenScale>().PlayForward();
            }
        }
        else{
            string[] strings = InString.Split(',');
            TimeScoreList = new List<int>();
            // The text after the last comma is never parsed: with a trailing comma, as in
            // "5,12,30,", the list is 5, 12, 30.
            for (int i=0;i<strings.Length-1;i++){
                TimeScoreList.Add(int.Parse(strings[i]));
            }

            timer = 0;
            ScoreNow  = 0;
            RecordCycle = 0;
            finish = false;
            DataReady = true;
            ScoreText.text = "0";
        }
        yield return new WaitForEndOfFrame();
    }
    System.Collections.IEnumerator RandomPlayerCallback(CPlayerProfile player) {
        // Drawing the local player again sends another request, and this repeats until a different
        // player comes back.
        if (player.ID == GameInstance.Instance.Player.ID) { 
            // Rentry
            WWWManager.RandomGetPlayer(RandomPlayerCallback);
        }
        else { 
            // Got it
            string FBID = player.FB;

            Debug.Log("Getting " + FBID + "'s Profile Pic");

            // A LoginID of 20 or more characters is never shown; the name comes from the Facebook
            // first name when possible, otherwise from a random label from Player 1 to Player 99.
            if (player.LoginID.Length >= 20){
                if (FB.IsLoggedIn && FBID.Length > 0) {
                    SocialNetworkManager.FBFirstName(FBID, NameCallBack);
                }
                else {
                    OppName.text = "Player " + Random.Range(1, 100).ToString();
				}
            } else {
                OppName.text = player.LoginID;
            }

            if ( FB.IsLoggedIn ) {
                SocialNetworkManager.FBLoadPicture( FBID, FBPicCallBack );
            }
		}
        yield return new WaitForEndOfFrame();
		
    }

	public void CustomUpdate() {
        if(!finish){
            timer += Time.deltaTime;
			// A new cycle starts when another whole deltaRecord second passes: at timer 2.3 the
			// floor is 2, so if RecordCycle is 1 the score snaps to entry 1.
			if(Mathf.FloorToInt(timer/deltaRecord) > RecordCycle){
				ScoreNow = TimeScoreList[RecordCycle];
				RecordCycle ++;
				
				// Reaching the end sets finish, which stops all further updates and leaves the
				// last recorded score shown.
				if(RecordCycle == TimeScoreList.Count){
					finish = true;
				}
                else if(TimeScoreList[RecordCycle] - ScoreNow == 0){
                    TimeStop = 1;   
                }
                else{
                    // Spaces the steps so that the gap to the next record is covered in about one
                    // second: with addScore 4 and 20 points to go, TimeStop is 0.2 s. Here
                    // addScore still holds the previous random step.
                    TimeStop = addScore/(TimeScoreList[RecordCycle]-(float)ScoreNow);
                }
			}else if(TimeStop <= 0){
                // Between records the score rises in random steps of 1 to 9, and it can pass the
                // next recorded value before the next snap sets it back.
                addScore = Random.Range(1,10);
                if(TimeScoreList[RecordCycle]- ScoreNow == 0){
                    TimeStop = 1;   
                }
                else{
                    TimeStop = addScore/(TimeScoreList[RecordCycle]-(float)ScoreNow);
                }
                ScoreNow += addScore;
            }
            else{
                TimeStop -= Time.deltaTime;
            }
            ScoreText.text = ScoreNow.ToString();
        }
	}
	
}
