using UnityEngine;

/// <summary>
/// Empty placeholder for the two-player screen; Start and Update do nothing yet.
/// </summary>
public class TwoPlayerSceneUI : MonoBehaviour
{
		
		// Use this for initialization
		void Start()
		{
		}
		
		// Update is called once per frame
		void Update()
		{
				
		}
}
