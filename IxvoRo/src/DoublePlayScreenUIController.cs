/*
 * UI controller type whose Init override and private resolution method are both empty.
 */
using UnityEngine;

public class DoublePlayScreenUIController : UIControllerHelper<DoublePlayScreenUIController> 
{
    public override void Init()
    {
    }

    private void SetDeviceScreenResolution()
    {
    }
}
