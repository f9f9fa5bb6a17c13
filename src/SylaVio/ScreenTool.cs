/*
 * Returns the current screen width and height in pixels as a Vector2.
 */
using UnityEngine;

namespace SylaVio
{
    public class ScreenTool
    {
        public static Vector2 GetViewportSize()
        {
            return new Vector2(Screen.width, Screen.height);
        }
    }
}
