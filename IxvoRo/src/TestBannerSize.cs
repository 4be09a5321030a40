/*
 * Converts the screen size into UIRoot units, places this object half the root height down and
 * then up by a DPI-based offset, and shows both sizes and the DPI in the label.
 */
using UnityEngine;

public class TestBannerSize : MonoBehaviour 
{
		public UIRoot uiRoot;
		public UILabel label;
		private Transform tran;
		// Use this for initialization
		void Start () 
		{
				tran = transform;
				// Scales pixels to root units, for example an activeHeight of 640 on a 1280-pixel
				// screen gives 0.5.
				float rate = (float)uiRoot.activeHeight/Screen.height;
			    Debug.Log(rate);
				float rootWidth = Mathf.Ceil(Screen.width * rate);
				float rootHeight = Mathf.Ceil(Screen.height*rate);
			    Debug.Log(rootHeight);
				tran.localPosition = new Vector3(0,rootHeight*-0.5f+Screen.dpi*90/160*rate,0);
				label.text = Screen.width+":"+Screen.height+"\n"+rootWidth+":"+rootHeight +"\n"+Screen.dpi;
		}
		
		// Update is called once per frame
		void Update () {
		
		}
}
