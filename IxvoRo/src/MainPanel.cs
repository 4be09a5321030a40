/*
 * Runs the main menu. Start anchors the panel to "UI Root", sends clicks from every entry in
 * buttons and from the no-IAP dialog's exit to one OnClick, and localizes the labels. The
 * remove-ads and restore buttons appear only while ads are not removed. OnClick dispatches on the
 * clicked object's name and is gated by isAvailiable. Opening ranking, settings or the no-IAP
 * dialog closes that gate; the exit button or SetClickAvailiable opens it again. Update quits the
 * app on escape while the back button is allowed.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using IxvoRo.Platform_All;

using CONTROL = GameControllerHelper;


public class MainPanel : MonoBehaviour
{
    [Header("Buttons' Label")]
    public GameObject singleLabel;
    public GameObject multiLabel;
    public GameObject challengeLabel;
    public GameObject settingLabel;
    public GameObject scoreLabel;
    public GameObject restoreLabel;
    public GameObject removeAdsLabel;

    [Header("Buttons")]
    public GameObject[] buttons;
    public GameObject IAPButton;
    public GameObject restoreButton;

    [Header("IAP")]
    public UIPanel IAPNOPanel;
    public UIEventListener ExitDialog;
    public UILabel NOIAPTitle;
    public UILabel NOIAPContent;

    /// <summary>
    /// While false, OnClick ignores every name except the exit button. It starts false, so clicks
    /// before Start finishes do nothing.
    /// </summary>
    bool isAvailiable = false;

    void Start()
    {
        GameObject Anchor_Panel = GameObject.Find("UI Root");
        gameObject.GetComponent<UIPanel>().SetAnchor(Anchor_Panel.transform);

        for (int i = 0; i < buttons.Length; i++)
        {
            // Every entry needs a UIEventListener; assignment replaces any earlier handler.
            buttons[i].GetComponent<UIEventListener>().onClick = OnClick;
        }

        // Once ads are removed, both buy and restore are hidden, so neither can be clicked again.
        if (GameInstance.Instance.Player.RemoveAds)
        {
            IAPButton.gameObject.SetActive(false);
            restoreButton.SetActive(false);
        }
        else
        {
            IAPButton.gameObject.SetActive(true);
            restoreButton.SetActive(true);
        }

        NOIAPTitle.text = Localization.Get("NoIAP_Title");
        NOIAPContent.text = Localization.Get("NoIAP_Dialog");

        isAvailiable = true;

        // Turns the back button back on; the settings branch turns it off.
        GMEssentials.AllowBackButton();

        UpdateLabels();

        ExitDialog.onClick = OnClick;
        IAPNOPanel.gameObject.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        // Escape quits the application directly, but only while the back button is allowed, so it
        // is inert while settings is open.
        if (GMEssentials.IsBackButtonAllowed() == true) 
        {
            if (GMEssentials.IsEscapeButtonPressed() == true) 
            {
                GMDebug.Log("MainPanel: Back button pressed");
                Application.Quit ();
            }
        }
    }

    /// <summary>
    /// On success it chains a fetch whose result goes to GetPlayerGameDataHandler; both handlers
    /// only log and then yield one end-of-frame.
    /// </summary>
    IEnumerator PostPlayerGameDataHandler(bool bResult)
    {
        if (bResult) {
            Debug.Log ("Player game data posted successfully !!");
            WWWManager.GetPlayerGameData(GetPlayerGameDataHandler);
        } else {
            Debug.Log ("Player game data failed to posted !!");
        }



        yield return new WaitForEndOfFrame();
    }

    IEnumerator GetPlayerGameDataHandler(string szPlayerGameData)
    {
        // A null string and an empty string both count as a failed fetch.
        if (szPlayerGameData != null && szPlayerGameData.Length > 0) {
            Debug.Log ("PlayerGameData = " + szPlayerGameData);
        } else {
            Debug.Log ("Failed to get player game data ... ");
        }



        yield return new WaitForEndOfFrame();
    }

    void OnClick(GameObject go)
    {
        // The exit button is checked before the gate, so it still works while the dialog holds
        // isAvailiable false. Its name then falls through to the default case.
        if (go.name.Equals("exitbtn"))
        {
            IAPNOPanel.gameObject.SetActive(false);
            isAvailiable = true;
        }
        if (isAvailiable) {
            switch(go.name){
                case "btn_1player":
                    GMDebug.Log("MainPanel::OnClick_1player");
                    // Restarting the tween replays the press animation on each click before the
                    // state change.
                    go.GetComponent<TweenScale>().ResetToBeginning();
                    go.GetComponent<TweenScale>().PlayForward();
                    GameController.ChangeState(CONTROL.GameState.SinglePlayScreen);
                    break;
                case "btn_2player":
                    go.GetComponent<TweenScale>().ResetToBeginning();
                    go.GetComponent<TweenScale>().PlayForward();
                    Debug.Log("MainPanel::OnClick_2player");
                    GameController.ChangeState(CONTROL.GameState.DoublePlayScreen);
                    break;
                case "btn_Challenge":
                    go.GetComponent<TweenScale>().ResetToBeginning();
                    go.GetComponent<TweenScale>().PlayForward();
                    GMDebug.Log("MainPanel::OnClick_Challenge");
                    GameController.ChangeState(CONTROL.GameState.ChallengeMode);
                    break;
                case "btn_welnovioicon":
                    Application.OpenURL (GameInstance.Instance.CompanyWeb);
                    break;
                case "btn_ranking":
                    go.GetComponent<TweenScale>().ResetToBeginning();
                    go.GetComponent<TweenScale>().PlayForward();
                    // The ranking panel becomes a child of this panel and closes the gate. Clicks
                    // only work again after SetClickAvailiable(true).
                    GameObject rankingPanel = NGUITools.AddChild (gameObject,
                        Resources.Load<GameObject>("Prefabs/NewUI/RankingPanel"));
                    isAvailiable = false;
                    GMDebug.Log("MainPanel::OnClick_ranking");
                    break;
                case "btn_setting":
                    go.GetComponent<TweenScale>().ResetToBeginning();
                    go.GetComponent<TweenScale>().PlayForward();
                    GameObject settingPanel = NGUITools.AddChild (GameObject.Find("UI Root"),
                        Resources.Load <GameObject>("Prefabs/NewUI/SettingPanel"));
                    // Settings goes under "UI Root" at a fixed local offset, and back-button
                    // quitting stays off while it is open.
                    settingPanel.transform.localPosition = new Vector3(-28, -760, 0);
                    GMDebug.Log("MainPanel::OnClick_setting");
                    isAvailiable = false;
                    GMEssentials.DisallowBackButton();
                    break;
                case "btn_petmaniacicon":
                    go.GetComponent<TweenScale>().ResetToBeginning();
                    go.GetComponent<TweenScale>().PlayForward();
                    GMDebug.Log("MainPanel::OnClick_petmaniac");
                    GameInstance.Instance.SpawnPetManiacAdv ();
                    break;
                case "btn_FBlike":
                    break;
                case "btn_like":
                    Application.OpenURL(GameInstance.Instance.CompanyWeb);
                    break;
                case "btn_IAP":
                    // When billing is not initialised, the no-IAP dialog opens and blocks other
                    // buttons until its exit is clicked.
                    if (UnibillManager.Initialised())
                    {
                        PaymentManager.PayRemoveAds();
                    }
                    else
                    {
                        isAvailiable = false;
                        IAPNOPanel.gameObject.SetActive(true);
                    }
                    break;
                case "btn_restore":
                    // Restore is requested without checking whether billing is initialised.
                    Unibiller.restoreTransactions();
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Apart from the dialog's exit button, this is the only way to reopen the gate after ranking
    /// or settings closes it.
    /// </summary>
    public void SetClickAvailiable(bool availiable)
    {
        isAvailiable = availiable;
    }

    void UpdateLabels()
    {
        // Every label object needs a UILabel. Texts are read only at Start, so a later language
        // change shows only in a new instance.
        singleLabel.GetComponent<UILabel>().text = Localization.Get("OnePlayer");
        multiLabel.GetComponent<UILabel>().text = Localization.Get("TwoPlayer");
        challengeLabel.GetComponent<UILabel>().text = Localization.Get("ChallengeMode");
        settingLabel.GetComponent<UILabel>().text = Localization.Get("Settings");
        scoreLabel.GetComponent<UILabel>().text = Localization.Get("Ranking");
        removeAdsLabel.GetComponent<UILabel>().text = Localization.Get("Remove_Advert");
        restoreLabel.GetComponent<UILabel>().text = Localization.Get("Restore_Purchase");
    }
}
