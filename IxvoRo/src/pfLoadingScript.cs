using UnityEngine;

/// <summary>
/// Drives a radial fill on the sprite named SpriteFG that grows to full over fDuration, then
/// shrinks back with the fill inverted, looping until destroyed.
/// </summary>
public class pfLoadingScript : MonoBehaviour {
	private float fDuration = 1f;
	Transform m_pRootObject;
    GameObject tLoadingObj = null;

    UISprite spriteFG;
    float elapsedTime;
    bool isInvert = false;
    bool isStarted = false;

    /// <summary>
    /// pRootObject is not stored or used; this overload behaves the same as Init(float).
    /// </summary>
    public void Init(Transform pRootObject, float duration) {
		// Special call when object is unknown
        fDuration = duration;               // Loading Duration

        // Store the references
        tLoadingObj = gameObject;                                   // Current Object
        tLoadingObj.SetActive(true);                                // Show Loading
        // Looks the sprite up by name across the scene, so the first object named SpriteFG wins
        // and a missing one throws here.
        spriteFG = GameObject.Find("SpriteFG").GetComponent<UISprite>();

        // Let Update() to be aware of the active of this object
        isStarted = true;
	}

    // Known Root Object
	public void Init(float duration) {
        fDuration = duration;               // Loading Duration
		
		// Store the references
		tLoadingObj = gameObject;                                   // Current Object
		tLoadingObj.SetActive(true);                                // Show Loading
        spriteFG = GameObject.Find("SpriteFG").GetComponent<UISprite>();
		
		// Let Update() to be aware of the active of this object
		isStarted = true;
	}

    void OnDestroy()
    {
        isStarted = false;
        // tLoadingObj is only assigned in Init, so destroying an object that was never initialised
        // throws here.
        tLoadingObj.SetActive(false);
    }

    void Start()
    {
    }

    void Update()
    {
        // Only perform the loading when the loading is activated
        if (isStarted)
        {
            // elapsedTime can overshoot past 0 or fDuration by one frame's delta, so fillAmount
            // may briefly fall just outside 0..1 before the direction flips.
            if (isInvert == true)
            {
                // Decrement
                elapsedTime -= Time.deltaTime;
                // With fDuration 2 and elapsedTime 0.5 the fill is 0.25; a duration of zero gives
                // a division by zero.
                spriteFG.fillAmount = 1f * (elapsedTime / fDuration);
                spriteFG.invert = true;

                if (elapsedTime <= 0)		// Next Cycle
                {
                    isInvert = false;
                }
            }
            else
            {
                // Increment
                elapsedTime += Time.deltaTime;
                spriteFG.fillAmount = 1f * (elapsedTime / fDuration);
                spriteFG.invert = false;

                if (elapsedTime >= fDuration)	// Next Cycle
                {
                    isInvert = true;
                }
            }
        }
    }
}
