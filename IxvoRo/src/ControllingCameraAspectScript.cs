/*
 * Once at Start, fits the camera's viewport to a centered 16:9 region. On narrower screens it
 * shrinks the height to leave bars above and below, and otherwise it shrinks the width to leave
 * bars at the sides. The rect values are 0–1 fractions of the screen.
 */
using UnityEngine;

public class ControllingCameraAspectScript : MonoBehaviour {
    void Start() {

        float targetaspect = 16.0f / 9.0f; // Convert targetting resolution into a point of referring options
        float windowaspect = (float) Screen.width / (float) Screen.height; // For splitscreen change this to the area's rect bounds
        float scaleheight = windowaspect / targetaspect; // Find the required display scale
        Camera camera = GetComponent<Camera>();

        // Example: a 4:3 screen gives 1.333 / 1.778 = 0.75, so the height becomes 0.75 and y =
        // 0.125, leaving equal bars at the top and bottom.
        if (scaleheight < 1.0f) {
            
            Rect rect = camera.rect;

            rect.width = 1.0f;
            rect.height = scaleheight;
            rect.x = 0;
            rect.y = (1.0f - scaleheight) / 2.0f;
            
            camera.rect = rect;

            IxvoRo.Platform_All.GMDebug.Log("ControllingCameraAspectScript::Start() - Scaled height is less than current height, add letterbox");
        } else {
            // Example: a 21:9 screen gives scaleheight 1.3125 and scalewidth 0.762, so x = 0.119
            // on each side. An exact 16:9 screen also lands here, with width 1 and x 0.
            float scalewidth = 1.0f / scaleheight;
            
            Rect rect = camera.rect;
            
            rect.width = scalewidth;
            rect.height = 1.0f;
            rect.x = (1.0f - scalewidth) / 2.0f;
            rect.y = 0;
            
            camera.rect = rect;

            IxvoRo.Platform_All.GMDebug.Log("ControllingCameraAspectScript::Start() - Scaled height is greater than or equal to current height, add pillarbox");
            
        }

    }
}
