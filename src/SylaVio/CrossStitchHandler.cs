/*
 * Cross-stitch handler: Init names its texture, shader, 30-pixel item width and default scale 3,
 * and OnScaleUpdated sizes the low-resolution canvas and tells the shader how many stitch tiles
 * cover it.
 */
using UnityEngine;

namespace SylaVio
{
    public class CrossStitchHandler : StitchBaseHandler
    {
        public override void Init(IRenderShaderDelegate renderDelegate)
        {
            textureName = "Textures/__CrossView_CrossImage";
            shaderName = "Beltetor/CrossOutput-";
            itemWidth = 30;
            defaultScale = 3f;
            // The fields must be set first because base.Init loads the shader and texture from
            // them.
            base.Init (renderDelegate);
        }
        public override string GetName()
        {
            return "Cross stitch";
        }

        public override void OnScaleUpdated(float scale)
        {
            Vector2 viewportSize = ScreenTool.GetViewportSize();
            Texture2D itemTexture = textureLoader.texture;

            // Columns equal viewport width over item width times scale, for example 1080 / 30 * 3
            // = 108, clamped to 1 to 2048.
            float width = Mathf.Clamp(Mathf.RoundToInt((viewportSize.x / itemWidth) * scale), 1, 2048);
            float height = Mathf.Clamp(Mathf.RoundToInt((viewportSize.y / itemTexture.height) * scale), 1, 2048);

            resolution = new Vector4(width, height, 0, 0);

            // Texture repeats across the canvas: with a 90-pixel-wide texture, 108 * 30 / 90 = 36.
            float texSize = (width * itemWidth) / itemTexture.width;
            float itemsCount = height;
            Vector4 itemsAmount = new Vector4(texSize, itemsCount, 0, 0);
         
            material.SetTexture ("_ItemTex", itemTexture);
            material.SetVector ("_Resolution", resolution);
            material.SetVector ("_ItemsAmount", itemsAmount);
        }
    }
}
