/*
 * Loads a Texture2D from Resources by name in its constructor and throws NullReferenceException
 * when none is found, so the texture property is never null after construction.
 */
using System;
using UnityEngine;

namespace SylaVio
{

    public class TextureLoader
    {
        Texture2D _texture;

        public Texture2D texture
        {
            get { return _texture; }
        }

        public TextureLoader(string textureName)
        {
            _texture = Resources.Load<Texture2D>(textureName);

            if (_texture == null)
            {
                throw new NullReferenceException("Texture '" + textureName + "' not found.");
            }
        }
    }
}
