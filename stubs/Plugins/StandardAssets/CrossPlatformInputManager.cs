// Stand-in for the standard assets' cross-platform input: it reads the Input stand-in.
using UnityEngine;

namespace UnityStandardAssets.CrossPlatformInput
{
    public static class CrossPlatformInputManager
    {
        public static bool GetButtonDown(string name) => Input.GetButtonDown(name);
        public static float GetAxis(string name) => Input.GetAxis(name);
    }
}
