/*
 * Drives the scenery motion components through frames of the engine loop and reads their
 * transforms, texture offsets and scales. Components are made with Create and a setup action, then
 * Frames advances time, and Sweep samples a value after every frame to find the bounds it swings
 * between. Rockers, wings and pulses are checked by those bounds, movers and spinners by where one
 * second of frames leaves them, and pausing by Time.timeScale 0, which is set back to 1 before the
 * pulse check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Animation;
using Game.Helpers;
using Levels.Helpers.Global;
using Levels.Helpers.Motion;
using Levels.Helpers.Position;
using Levels.Helpers.Textures;
using Motion.Game_Motion;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>Job 27: scenery motion components, set going by the frame loop and their messages.</summary>
    public class SceneryMotionTests : EngineTest
    {
        private static MinMax Range(float min, float max) => new MinMax { Minimum = min, Maximum = max };

        private static void Near(float expected, float actual, float tolerance = 0.001f) =>
            Assert.InRange(actual, expected - tolerance, expected + tolerance);

        /// <summary>Runs frames and gives the lowest and highest value read after each.</summary>
        private static (float low, float high) Sweep(int frames, Func<float> read)
        {
            var seen = new List<float>();
            for (var i = 0; i < frames; i++)
            {
                Frames(1);
                seen.Add(read());
            }
            return (seen.Min(), seen.Max());
        }

        /// <summary>
        /// Maps Euler angles of 0 to 360 to signed ones so bounds compare directly: a tilt read as
        /// 340 becomes -20.
        /// </summary>
        private static float Signed(float angle) => angle > 180 ? angle - 360 : angle;

        [Fact]
        public void SceneryMovesTurnsAndScrollsAsItsSceneSetsItGoing()
        {
            // Speed 2 along (3, 0, 4), whose unit direction is (0.6, 0, 0.8), over the 50 frames
            // of 0.02 s gives (1.2, 0, 1.6).
            var mover = Create<MoveObject>(m => { m.Speed = 2; m.Vector = new Vector3(3, 0, 4); });
            var spinner = Create<RotateObject>(r => r.RotateSpeed = 90);
            var spinner3D = Create<RotateObject3D>(r => r.RotateZSpeed = 45);
            var wheel = Create<RotateAnimation>(r => r.CW = false);
            var random = Create<RandomRotation>(r => { r.RandomX = Range(10, 20); r.RandomY = Range(30, 40); r.RandomZ = Range(50, 60); });
            var scrolling = Create<TextureScrolling>(t => { t.gameObject.AddComponent<MeshRenderer>(); t.YAxisScrollSpeed = 0.25f; });
            var layers = Create<ScrollingUVs_Layers>(s =>
            {
                s.gameObject.AddComponent<MeshRenderer>().sharedMaterial = new Material((Shader)null);
                s.textureName = "_DetailTex";
            });
            var dragged = Create<UserRotate>();
            var hover = new GameObject("Rocket").transform;
            EngineHost.Build(() => Child(Child(Child(hover.gameObject, "Spine"), "Feet"), "Board").AddComponent<HoverBoard>());

            // The drag is sent before the first frame with the Mouse X axis at 4. The final 350 is
            // 10 degrees back from 0.
            EngineHost.SetAxis("Mouse X", 4);
            EngineHost.Send(dragged.gameObject, "OnMouseDrag");
            Frames(1);
            // The random angles are read after the first frame and compared again after the other
            // 49, which shows they are drawn once and then held.
            var randomAngles = random.transform.rotation.eulerAngles;
            Frames(49);

            Assert.Equal("(1.20, 0.00, 1.60)", mover.transform.position.ToString());
            // At 90 and 45 degrees per second, one second of frames gives 90 and 45. With CW false
            // the wheel turns the other way, so it reads 315.
            Near(90, spinner.transform.rotation.eulerAngles.y, 0.01f);
            Near(45, spinner3D.transform.rotation.eulerAngles.z, 0.01f);
            Near(360 - 45, wheel.transform.rotation.eulerAngles.z, 0.01f);
            Assert.InRange(randomAngles.x, 10, 20);
            Assert.InRange(randomAngles.y, 30, 40);
            Assert.InRange(randomAngles.z, 50, 60);
            Assert.Equal(randomAngles, random.transform.rotation.eulerAngles);
            // The Y offset of 0.25 is the Y scroll speed times one second.
            Assert.Equal("(0.50, 0.25)", scrolling.GetComponent<Renderer>().material.mainTextureOffset.ToString());
            Assert.Equal("(1.00, 0.00)", layers.GetComponent<Renderer>().sharedMaterial.GetTextureOffset("_DetailTex").ToString());
            Near(350, dragged.transform.rotation.eulerAngles.y, 0.01f);
            // HoverBoard sits three levels below the Rocket root, and the root's height is what
            // gets checked.
            Near(0.5f, hover.position.y);
        }

        [Fact]
        public void MoversWaitForTheirDelayThenStopAtTheirMaximum()
        {
            var mover = Create<AssetPositionMover>(m =>
            {
                m.DelayTimer = 0.5f;
                m.MoveOnYAxisActive = true; m.NegativeYDirection = true; m.YPositionMaxMove = 1; m.YMovementSpeed = 2;
            });
            var bodies = new[] { false, true }.Select(negative => Create<AssetPositionMoveVelocity>(m =>
            {
                m.gameObject.AddComponent<Rigidbody>().useGravity = false;
                m.DelayTimer = 0.5f;
                m.MoveOnXAxisActive = true; m.NegativeXDirection = negative; m.XPositionMaxMove = 1; m.XMovementSpeed = 2;
            })).ToArray();

            // A delay of 0.5 s is 25 frames, so after 24 frames nothing has moved.
            Frames(24);
            Assert.Equal(Vector3.zero, mover.transform.position);
            Assert.All(bodies, b => Assert.Equal(Vector3.zero, b.transform.position));

            Frames(50);
            // At speed 2, a move of 1 takes 25 frames. The 50 run here leave each mover stopped at
            // its maximum, the ranges allow one 0.04 step short of it, and the rigidbodies'
            // velocity is back at zero.
            Assert.InRange(mover.transform.position.y, -1, -0.96f);
            Assert.InRange(bodies[0].transform.position.x, 1, 1.04f);
            Assert.InRange(bodies[1].transform.position.x, -1.04f, -1);
            Assert.All(bodies, b => Assert.Equal(Vector3.zero, b.GetComponent<Rigidbody>().velocity));
        }

        [Fact]
        public void RockersAndPulsesTurnBackAtTheirBounds()
        {
            var rocker = Create<AssetPositionRocker>(r => { r.MoveOnXAxisActive = true; r.XPositionMinAndMax = Range(-1, 1); r.XMovementSpeed = 0.5f; });
            var trembler = Create<AssetPositionRocker>(r => { r.MoveOnXAxisActive = true; r.XPositionMinAndMax = Range(0, 1); r.XMovementSpeed = 0.5f; });
            var tilter = Create<AssetRocker>(r => { r.RotateZActive = true; r.ZAngleMinAndMax = Range(-20, 20); r.ZRotationSpeed = 0.5f; });
            var wing = Create<WingRocker>(w => { w.RotateYActive = true; w.YRotateForwardFirst = false; w.YAngleMinAndMax = Range(-30, 10); w.YRotationSpeed = 100; });
            var flap = Create<RotateWingsAnimation>(w => { w.MinMax = Range(-9, 9); w.Speed = 90; });
            var image = Create<GrowAndShrinkImage>();
            var wheel = Create<RotateAnimation>();
            var text = Create<GrowAndShrinkTextAnimation>(t => t.gameObject.AddComponent<Text>().text = "Tap");
            var pulsed = new GameObject("Value").transform;

            // Values are rounded to two places so the float steps land exactly on the bounds and
            // the tuples compare equal.
            Assert.Equal((-1f, 1f), Sweep(60, () => (float)Math.Round(rocker.transform.position.x, 2)));
            // A rocker whose minimum is its start rocks within its range.
            Assert.Equal((0f, 1f), Sweep(60, () => (float)Math.Round(trembler.transform.position.x, 2)));
            Assert.Equal((-20f, 20f), Sweep(60, () => (float)Math.Round(Signed(tilter.transform.rotation.eulerAngles.z), 2)));
            Assert.Equal((-30f, 10f), Sweep(60, () => (float)Math.Round(Signed(wing.transform.rotation.eulerAngles.y), 2)));
            // The counter takes the old step and the wing the reversed one: it swings from a step past -9 to a step short of 9.
            Assert.Equal((-10.8f, 7.2f), Sweep(60, () => (float)Math.Round(Signed(flap.transform.rotation.eulerAngles.y), 2)));
            // Within 30 frames the image pulses between 0.8 and 1. Within 150 frames the text
            // scales between 0.5 and 2 while its string stays "Tap".
            Assert.Equal((0.8f, 1f), Sweep(30, () => (float)Math.Round(image.transform.localScale.x, 4)));
            Assert.Equal((0.5f, 2f), Sweep(150, () => (float)Math.Round(text.transform.localScale.x, 4)));
            Assert.Equal("Tap", text.GetComponent<Text>().text);

            // Paused, the frame-timed animations stand still.
            Time.timeScale = 0;
            var held = (wing.transform.rotation, flap.transform.rotation, wheel.transform.rotation, image.transform.localScale);
            Frames(5);
            Assert.Equal(held, (wing.transform.rotation, flap.transform.rotation, wheel.transform.rotation, image.transform.localScale));
            Time.timeScale = 1;

            // DoPulse changes the scale over 100 frames: it dips below 1 and peaks above 1.02 but
            // no higher than 1.05, and on the 100th frame it is exactly Vector3.one again.
            PulseAnimation.DoPulse(pulsed.gameObject);
            var (low, high) = Sweep(99, () => pulsed.localScale.y);
            Assert.True(low < 1 && high > 1.02f && high <= 1.05f, $"{low} {high}");
            Frames(1);
            Assert.Equal(Vector3.one, pulsed.localScale);
        }
    }
}
