/*
 * Startup controller that sets a full-screen resolution of fixed height and, after a frame
 * countdown, moves the game to the StartUp state.
 */
using UnityEngine;
using IxvoRo.Platform_All;

public class InitUIController : UIControllerHelper<InitUIController> 
{
    private int iCountDown = 6;
    private int targetScreenHeight = 1820;

    public override void Init()
    {
		GMDebug.Log("Game Initialization routine ... ");
        SetDeviceScreenResolution();

        iCountDown = 6;
    }

    void Update()
    {
        // Counts down once per frame: after Init sets 6, the sixth Update reaches 0 and calls
        // ChangeState, and each later Update calls it again.
        if ((iCountDown -= 1) <= 0)
        {
            ChangeState(GameControllerHelper.GameState.StartUp);
        }
    }

    private void SetDeviceScreenResolution()
    {
        Camera camera = GameObject.Find("Main Camera").camera;
        if(camera != null)
        {
            // Keeps the camera's aspect at height 1820; an aspect of 0.5625 gives 1023.75, which
            // the cast truncates to 1023.
            int targetScreenWidth = (int)(camera.aspect * targetScreenHeight);

            Screen.SetResolution(targetScreenWidth, targetScreenHeight, true);

            GMDebug.Log("InitUIController::SetDeviceScreenResolution() - Set Resolution to " + targetScreenWidth + " * " + targetScreenHeight);
        }
	}
}
