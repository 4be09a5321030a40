using UnityEngine;

/// <summary>
/// Lets a tween's onFinished remove the object it played on.
/// </summary>
public class SelfDestroy : MonoBehaviour
{
    public void selfDestroy()
    {
        Destroy(gameObject);
    }
}
