/*
 * Finds a shader by name through Shader.Find and throws NullReferenceException when none matches,
 * so a constructed loader always holds a shader.
 */
using System;
using UnityEngine;

namespace SylaVio {

    public class ShaderLoader
    {
        Shader _shader;

        public Shader shader
        {
            get { return _shader; }
        }

        public ShaderLoader(string baseName, bool relativeToOS = true)
        {
            string fullName;

            // With relativeToOS true, the suffix is the literal android on every platform, so Foo
            // is looked up as Fooandroid.
            if (relativeToOS)
            {
                fullName = baseName + "android";
            }
            else {
                fullName = baseName;
            }


            _shader = Shader.Find(fullName);

            if (_shader == null) {
                throw new NullReferenceException("Shader '" + fullName + "' not found.");
            }
        } 
    }

}
