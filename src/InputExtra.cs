using UnityEngine;

namespace DeadShell
{
    public static class InputExtra
    {
        /// <summary>
        /// Pressure of the first touch from 0 to 1; 0 without a touch.
        /// </summary>
        public static float PressureCoef
        {
            get
            {
                if (Input.touchCount == 0)
                    return 0f;
                Touch touch = Input.GetTouch(0);
                return touch.maximumPossiblePressure > 0 ? Mathf.Clamp01(touch.pressure / touch.maximumPossiblePressure) : 0f;
            }
        }
    }
}
