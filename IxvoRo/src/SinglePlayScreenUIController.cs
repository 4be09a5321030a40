/*
 * UI controller type whose Init override and private resolution method are both empty.
 */
using UnityEngine;

public class SinglePlayScreenUIController : UIControllerHelper<SinglePlayScreenUIController> 
{
    public override void Init()
    {
    }

    private void SetDeviceScreenResolution()
    {
    }
}
