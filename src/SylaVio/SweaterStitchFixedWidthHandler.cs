/*
 * Sweater-stitch handler whose column count comes only from the stitch texture and scale, not from
 * the viewport width. The row count then follows the viewport's aspect ratio. It shares the
 * texture and shader with SweaterStitchHandler.
 */
using UnityEngine;

namespace SylaVio
{
    public class SweaterStitchFixedWidthHandler : StitchBaseHandler
    {
        private float itemsCount;

        public override void Init(IRenderShaderDelegate renderDelegate)
        {
            textureName = "Textures/__StitchView_StitchesImage";
            shaderName = "Beltetor/StitchOutput-";
            itemWidth = 30;
            defaultScale = 1f;
            base.Init (renderDelegate);

            // Computed once, after base.Init has loaded the texture: a 300-pixel-wide texture
            // holds 300 / 30 = 10 items.
            itemsCount = (float)textureLoader.texture.width / itemWidth;
        }

        public override string GetName()
        {
            return "Sweater stitch fixed width";
        }

        public override void OnScaleUpdated(float scale)
        {
            Vector2 viewportSize = ScreenTool.GetViewportSize();
            Texture2D itemTexture = textureLoader.texture;

            float screenRatio = viewportSize.y / viewportSize.x;

            // Columns are items times scale, doubled: 10 items at scale 1 give 20, clamped to 1 to
            // 2048.
            float width = Mathf.Clamp(Mathf.RoundToInt(itemsCount * scale) * 2, 1, 2048);
            // Rows keep the stitch's aspect ratio on screen: a 60-pixel-high texture on a 1920 by
            // 1080 viewport gives 30 / 60 * 0.5625 * 20 = 5.625, rounded to 6.
            float height = Mathf.Clamp(Mathf.RoundToInt((float)itemWidth / itemTexture.height * screenRatio * width), 1, 2048);

            resolution = new Vector4(width, height, 0, 0);

            float texSize = (width * itemWidth) / (2f * itemTexture.width);
            // Halves the doubled height, so the shader gets rows of stitches rather than canvas
            // pixels.
            float rowsCount = height / 2f;
            Vector4 itemsAmount = new Vector4(texSize, rowsCount, 0, 0);

            material.SetTexture ("_ItemTex", itemTexture);
            material.SetVector ("_Resolution", resolution);
            material.SetVector ("_ItemsAmount", itemsAmount);
        }
    }
}
