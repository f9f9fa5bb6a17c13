/*
 * Resizes a GridLayoutGroup's cells to a fraction of the game view width while keeping the cells'
 * existing width-to-height ratio. It also runs in edit mode and sizes the grid once at Start.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Game.Helpers
{
    [ExecuteInEditMode]
    public class ScaleGrid : MonoBehaviour
    {
        Vector2 viewSize = new Vector2(0, 0);
        public bool onlyHeight = false;

        [SerializeField]
        [Range(0, 1)]
        float widthPercentage = 0;
        float lWidthPercentage = 0;

        // Use this for initialization
        void Start()
        {
            Fix();
        }

        // Update is called once per frame
        void Update()
        {
        }
        public void Fix()
        {
            var grid = GetComponent<GridLayoutGroup>();

            // Example: a view width of 1080 and widthPercentage 0.25 give width 270, so cells of
            // 200 by 100 (ratio 2) become 270 by 135.
            int width = (int)Mathf.Round(GetMainGameViewSize().x * widthPercentage);
            float ratio = (grid.cellSize.x / grid.cellSize.y);

            grid.cellSize = new Vector2(width, width / ratio);
            // Toggling the component off and on makes the grid lay out its children again with the
            // new size.
            grid.enabled = false;
            grid.enabled = true;
        }
        public static Vector2 GetMainGameViewSize()
        {
            // The editor-only GameView type is found by name; in a player build it is absent and
            // the screen size is used instead.
            System.Type T = System.Type.GetType("UnityEditor.GameView,UnityEditor");
            if (T == null) return new Vector2(Screen.width, Screen.height);
            MethodInfo GetSizeOfMainGameView = T.GetMethod("GetSizeOfMainGameView", (System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static));
            return (Vector2)GetSizeOfMainGameView.Invoke(null, null);
        }
    }
}
