// Stand-in for the Unity editor's game view: its size is the Screen stand-in's size.
using UnityEngine;

namespace UnityEditor
{
    internal class GameView
    {
        private static Vector2 GetSizeOfMainGameView() => new Vector2(Screen.width, Screen.height);
    }
}
