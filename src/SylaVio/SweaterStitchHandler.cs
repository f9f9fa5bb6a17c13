/*
 * Sweater-stitch handler that scales with the viewport: column and row counts come from the
 * viewport size divided by item width or texture height, times scale, each doubled. The texture
 * size passed to the shader and the row count passed to it are then halved again.
 */
using UnityEngine;

namespace SylaVio
{
    public class SweaterStitchHandler : StitchBaseHandler
    {
        public override void Init(IRenderShaderDelegate renderDelegate)
        {
            textureName = "Textures/__StitchView_StitchesImage";
            shaderName = "Beltetor/StitchOutput-";
            itemWidth = 30;
            defaultScale = 2.823529f;
            // Init must run before use, since base.Init loads the shader and texture named just
            // above.
            base.Init (renderDelegate);
        }

        public override string GetName()
        {
            return "Sweater stitch";
        }

        public override void OnScaleUpdated(float scale)
        {
            Vector2 viewportSize = ScreenTool.GetViewportSize();
            Texture2D itemTexture = textureLoader.texture;

            // A 1080-pixel-wide viewport at scale 2 gives 1080 / 30 * 2 = 72, doubled to 144
            // columns, clamped to 1 to 2048.
            float width = Mathf.Clamp(Mathf.RoundToInt((viewportSize.x / itemWidth) * scale) * 2, 1, 2048);
            float height = Mathf.Clamp(Mathf.RoundToInt((viewportSize.y / itemTexture.height) * scale) * 2, 1, 2048);

            resolution = new Vector4(width, height, 0, 0);

            // Divides by twice the texture width to undo the doubling, so 144 * 30 / (2 * 90) = 24
            // repeats for a 90-pixel-wide texture.
            float texSize = (width * itemWidth) / (2f * itemTexture.width);
            float itemsCount = height / 2f;
            Vector4 itemsAmount = new Vector4(texSize, itemsCount, 0, 0);

            material.SetTexture ("_ItemTex", itemTexture);
            material.SetVector ("_Resolution", resolution);
            material.SetVector ("_ItemsAmount", itemsAmount);
        }
    }
}
