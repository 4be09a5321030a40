/*
 * Fills the credit panel's title, game title and body labels with localized text when it starts;
 * InitDialogPanel binds a scene object named btnClose to CloseDialog, which only writes a log
 * line.
 */
using UnityEngine;
using IxvoRo.Platform_All;
public class CreditPanel : MonoBehaviour
{
	Transform btnClose;
    public UILabel creditTitle;
    public UILabel creditContent;
    public UILabel gameTitle;

    // Use this for initialization
	void Start()
    {
        creditTitle.text = Localization.Get("Credits");
        gameTitle.text = Localization.Get("GameTitle");
        creditContent.text = Localization.Get("Credits_Content");
	}

	// Update is called once per frame
	void Update ()
    {
		
	}

	public void OpenDialog(string title, string dialog)
	{
       
        
	}

	void UpdateText()
	{
	
	}
    
	void InitDialogPanel()
	{
		// GameObject.Find returns null when no active object has this name, and the .transform
		// access would then throw.
		btnClose = GameObject.Find("btnClose").transform;
        btnClose.GetComponent<UIEventListener>().onClick = CloseDialog;
	}
	
	void CloseDialog(GameObject go)
	{
        GMDebug.Log("CreditPanel::CloseDialog-Destroy the dialog Panel");
	}

}
