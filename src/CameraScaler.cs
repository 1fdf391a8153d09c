/*
 * At start, and also in edit mode, picks the screen orientation and sets the UI canvas scale
 * factor to the largest zoom at which a 160 by 240 layout still fits the screen.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DeadShell
{
    [ExecuteInEditMode]
    public class CameraScaler : MonoBehaviour
    {
        private const float LargeScreenWidth = 1600;

        [SerializeField]
        private CanvasScaler canvasScaler;

        private void Start()
        {
            // Landscape only for tablet-like screens whose width is not exactly 1600 and height
            // not exactly 2560. A 2048x1536 screen (ratio 0.75) gets landscape; 1600x1200 gets
            // portrait.
            if(IsTablet(Screen.width, Screen.height) && Screen.width != LargeScreenWidth && Screen.height != 2560){
            Screen.orientation = ScreenOrientation.LandscapeLeft;
            }else{
            Screen.orientation = ScreenOrientation.Portrait;
            }
            canvasScaler.scaleFactor = GetZoomForHUD();

        }

        private float GetZoomForHUD()
        {
            // For 1080x1920: 1920/240 = 8 and 1080/160 = 6.75, so the scale is 6.75.
            return Mathf.Min(Screen.height / 240.0f, Screen.width / 160.0f);
        }

        private bool IsTablet(float screenWidth, float screenHeight)
        {
            return (screenHeight / screenWidth) >= 0.74f && screenWidth >= LargeScreenWidth;
        }
    }
}
