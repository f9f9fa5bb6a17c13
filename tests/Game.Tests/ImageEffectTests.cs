/*
 * Tests a camera image effect that renders each frame at reduced resolution and draws it through a
 * selectable stitch material, plus a component that sizes grid cells from the game view width.
 * Camera() registers the shaders and textures as engine resources before creating the effect. The
 * tests then read its private shader-name list through Field, change the selected index and scale,
 * and inspect what Render() reports reached the screen: the material, its vectors and the chain of
 * source textures.
 */
using System;
using System.Linq;
using System.Reflection;
using Game.Helpers;
using SylaVio;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Jobs 29 and 30: the stitch image effect on the camera, and the editor's grid scaling.</summary>
    public class ImageEffectTests : EngineTest
    {
        /// <summary>
        /// Reads a non-public instance field by name from the target's runtime type.
        /// </summary>
        private static object Field(object target, string name) =>
            target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);

        /// <summary>
        /// The two flags let a test leave out both shaders or the stitch texture. The background
        /// alpha of 0.25 shows whether the effect overrides it and later restores it.
        /// </summary>
        private static ShaderView Camera(bool shaders = true, bool stitchTexture = true)
        {
            if (shaders)
            {
                EngineHost.AddShader("Beltetor/CrossOutput-android");
                EngineHost.AddShader("Beltetor/StitchOutput-android");
            }
            EngineHost.AddResource("Textures/__CrossView_CrossImage", new Texture2D(90, 60));
            if (stitchTexture) EngineHost.AddResource("Textures/__StitchView_StitchesImage", new Texture2D(300, 60));
            return Create<ShaderView>(v =>
            {
                v.tag = "MainCamera";
                v.gameObject.AddComponent<Camera>().backgroundColor = new Color(0.1f, 0.2f, 0.3f, 0.25f);
            }, "Main Camera");
        }

        /// <summary>A frame, which the camera sends through the effect after rendering; gives what reached the screen.</summary>
        private static RenderTexture Render()
        {
            Frames(1);
            return Graphics.screen;
        }

        [Fact]
        public void TheCameraDrawsItsFramesThroughTheSelectedStitch()
        {
            var view = Camera();
            Frames(1);
            var camera = view.GetComponent<Camera>();
            // After the first frame the background alpha has been raised from 0.25 to 1.
            Assert.Equal(1f, camera.backgroundColor.a);

            // Names are compared sorted because their stored order is not asserted. The index of
            // "Cross stitch" is looked up rather than assumed.
            var names = (string[])Field(view, "m_shaderNames");
            Assert.Equal(new[] { "Cross stitch", "Sweater stitch", "Sweater stitch fixed width" }, names.OrderBy(n => n));
            var cross = Array.IndexOf(names, "Cross stitch");
            // Selecting another stitch and then switching back makes the cross stitch selection a
            // real change, which resets the scale to its default of 3.
            view.currentShaderIndex = (cross + 1) % 3;
            view.currentShaderIndex = cross;

            Assert.Equal(3f, view.scale);
            var drawn = Render();
            Assert.Equal("(192.00, 54.00, 0.00, 0.00)", drawn.drawnWith.GetVector("_Resolution").ToString());
            Assert.Equal("(64.00, 54.00, 0.00, 0.00)", drawn.drawnWith.GetVector("_ItemsAmount").ToString());
            Assert.Equal(90, drawn.drawnWith.GetTexture("_ItemTex").width);
            var canvas = (RenderTexture)drawn.drawnFrom;
            // The full 1920 x 1080 frame is first drawn into a 192 x 54 point-filtered texture,
            // and that texture is then drawn through the material.
            Assert.Equal((192, 54, FilterMode.Point), (canvas.width, canvas.height, canvas.filterMode));
            Assert.Equal((1920, 1080), (canvas.drawnFrom.width, canvas.drawnFrom.height));

            view.scale = 2;
            // Going from scale 3 to scale 2 shrinks the resolution in proportion, from 192 x 54 to
            // 128 x 36.
            Assert.Equal("(128.00, 36.00, 0.00, 0.00)", Render().drawnWith.GetVector("_Resolution").ToString());

            // Turning alphaOnStart off restores the original alpha of 0.25. The empty log shows
            // that nothing was reported along the way.
            view.alphaOnStart = false;
            Assert.Equal(0.25f, camera.backgroundColor.a);
            Assert.Empty(EngineHost.Log);
        }

        [Fact]
        public void EachStitchStartsAtItsDefaultScaleAndBadIndexesChangeNothing()
        {
            var view = Camera();
            Frames(1);
            var names = (string[])Field(view, "m_shaderNames");
            var expected = new[]
            {
                ("Sweater stitch", 2.823529f, "(362.00, 102.00, 0.00, 0.00)", "(18.10, 51.00, 0.00, 0.00)"),
                ("Sweater stitch fixed width", 1f, "(20.00, 6.00, 0.00, 0.00)", "(1.00, 3.00, 0.00, 0.00)"),
                ("Cross stitch", 3f, "(192.00, 54.00, 0.00, 0.00)", "(64.00, 54.00, 0.00, 0.00)"),
            };
            // The stitch that is already selected is visited last, so every entry is reached
            // through an actual index change. The default scales are 2.823529, 1 and 3.
            foreach (var (name, scale, resolution, items) in expected.Where(e => Array.IndexOf(names, e.Item1) != view.currentShaderIndex)
                         .Concat(expected.Where(e => Array.IndexOf(names, e.Item1) == view.currentShaderIndex)))
            {
                view.currentShaderIndex = Array.IndexOf(names, name);
                Assert.Equal(scale, view.scale);
                var material = Render().drawnWith;
                Assert.Equal(resolution, material.GetVector("_Resolution").ToString());
                Assert.Equal(items, material.GetVector("_ItemsAmount").ToString());
            }

            var index = view.currentShaderIndex;
            // A custom scale survives re-selecting the same index. The out-of-range index 3
            // changes neither the index nor the scale.
            view.scale = 5;
            view.currentShaderIndex = index;
            view.currentShaderIndex = 3;
            Assert.Equal((index, 5f), (view.currentShaderIndex, view.scale));
        }

        [Fact]
        public void AMissingShaderOrTextureLeavesItsStitchOutAndFramesPassUnchanged()
        {
            // Without shaders, no stitch is listed and each missing shader is logged. A selected
            // index then leaves frames drawn with no material, straight from the full-size frame.
            var view = Camera(shaders: false);
            Frames(1);
            Assert.Empty((string[])Field(view, "m_shaderNames"));
            Assert.Contains("Shader 'Beltetor/CrossOutput-android' not found.", EngineHost.Log);
            Assert.Contains("Shader 'Beltetor/StitchOutput-android' not found.", EngineHost.Log);
            view.currentShaderIndex = 1;
            var drawn = Render();
            Assert.Equal((1920, 1080), (drawn.drawnFrom.width, drawn.drawnFrom.height));
            Assert.Null(drawn.drawnWith);

            // Reset clears the host so the second camera starts fresh. Without the stitch texture
            // only "Cross stitch" remains, and the missing texture is logged twice.
            EngineHost.Reset();
            view = Camera(stitchTexture: false);
            Assert.Equal(new[] { "Cross stitch" }, (string[])Field(view, "m_shaderNames"));
            Assert.Equal(2, EngineHost.Log.Count(l => l == "Texture 'Textures/__StitchView_StitchesImage' not found."));
            Assert.NotNull(Render().drawnWith);
        }

        [Fact]
        public void TheGridCellTakesItsShareOfTheGameViewWidthAndKeepsItsRatio()
        {
            var grid = Create<ScaleGrid>(s =>
            {
                s.gameObject.AddComponent<GridLayoutGroup>().cellSize = new Vector2(100, 50);
                // widthPercentage is private and set through reflection. 0.3333 of the 1920-wide
                // view is 639.94, and the cell is asserted at 640 x 320, keeping the 2:1 ratio of
                // 100 x 50.
                typeof(ScaleGrid).GetField("widthPercentage", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(s, 0.3333f);
            }).GetComponent<GridLayoutGroup>();
            Frames(1);
            Assert.Equal(new Vector2(640, 320), grid.cellSize);
            Assert.True(grid.enabled);
        }
    }
}
