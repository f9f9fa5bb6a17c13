/*
 * Shared base for stitch handlers: subclasses set textureName, shaderName, itemWidth and
 * defaultScale, then call Init, which loads the shader and texture and builds the material. Their
 * OnScaleUpdated fills resolution, which OnRenderImage uses to shrink the source into a
 * point-filtered canvas and then draw it through the material.
 */
using UnityEngine;

namespace SylaVio
{
    public class StitchBaseHandler : IRenderShaderHandler
    {
        protected string textureName;
        protected string shaderName;
        protected int itemWidth;
        protected float defaultScale;

        protected TextureLoader textureLoader;
        protected ShaderLoader shaderLoader;
        protected Material material;
        protected Vector4 resolution;

        private IRenderShaderDelegate renderDelegate;

        public virtual void Init(IRenderShaderDelegate renderDelegate)
        {
            this.shaderLoader = new ShaderLoader (shaderName, true);
            this.textureLoader = new TextureLoader(textureName);
            material = new Material(shaderLoader.shader);
            // DontSave keeps this runtime material out of saved scenes.
            material.hideFlags = HideFlags.DontSave;

            this.renderDelegate = renderDelegate;
        }

        public virtual string GetName()
        {
            // An empty name tells ShaderView not to list this handler.
            return "";
        }

        public virtual void OnScaleUpdated(float scale)
        {
        }

        public virtual void OnRenderImage(RenderTexture src, RenderTexture dest)
        {
            RenderTexture canvasTexture = RenderTexture.GetTemporary((int)resolution.x, (int)resolution.y);
            // Point filtering keeps each canvas pixel a hard block when stretched, rather than
            // blending neighbours.
            canvasTexture.filterMode = FilterMode.Point;

            Graphics.Blit(src, canvasTexture);
            // The first blit downsamples to the canvas size, and the second stretches the canvas
            // to the full destination through the stitch material.
            Graphics.Blit(canvasTexture, dest, material);

            RenderTexture.ReleaseTemporary(canvasTexture);
        }

        public virtual void OnStart()
        {
            // The default scale goes through the delegate, so ShaderView stores it and calls
            // OnScaleUpdated back.
            renderDelegate.OnScaleChanged (defaultScale);
        }

        public virtual void OnEnd()
        {
        }
    }
}
