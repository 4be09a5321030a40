using UnityEngine;

/// <summary>
/// Dialog with a text label and a dismiss button that asks WWWManager to close it.
/// </summary>
public class pfWWWDialogueScript : MonoBehaviour {
    public Transform bnDismiss;
    public UILabel lblText;

	// Use this for initialization
	void Start () {
        if(bnDismiss != null) {
            // Requires a UIEventListener on the dismiss button; a button without one throws in
            // Start.
            bnDismiss.GetComponent<UIEventListener>().onClick = DoDismiss;
        }
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void DialogueText( string msg) {
        lblText.text = msg;
    }
    
    void DoDismiss( GameObject obj) {
        // Closing goes through WWWManager with an empty message rather than deactivating this
        // object directly.
        WWWManager.ToggleShowDialogue(false, string.Empty);
    }
}
