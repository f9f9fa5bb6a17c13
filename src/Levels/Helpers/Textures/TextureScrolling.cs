/*
 * Scrolls the renderer's main texture, setting its offset each frame to game time times each axis
 * speed, e.g. speed 0.5 gives offset 2 after 4 s.
 */
using UnityEngine;

namespace Levels.Helpers.Textures
{
    public class TextureScrolling : MonoBehaviour
    {

        public float XAxisScrollSpeed = .5f;
        public float YAxisScrollSpeed = .5f;

        // Update is called once per frame
        private void Update ()
        {
            var offset = Time.time * XAxisScrollSpeed;
            var yOffset = Time.time * YAxisScrollSpeed;

            GetComponent<Renderer>().material.mainTextureOffset = new Vector2(offset, yOffset);
        }
    }
}
