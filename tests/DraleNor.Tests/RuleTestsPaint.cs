/*
 * Checks Drawing's brush strokes on two-colour 200 x 120 textures, and the values a UIFixedWrench
 * reports as a pointer is dragged round its pivot. Tex builds a texture whose left and right
 * halves differ, and Pixels splits its pixels back by column, so each paint test can assert on one
 * half. The wrench helpers boot the game, build a knob at a fixed pivot, run one frame, then press
 * and grab at angle 0 before any drag. Every OnValueChanged value goes into a list, and Done ends
 * the drag and destroys the object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace DraleNor.Tests
{
    /// <summary>Drawing's strokes and the wrench knob.</summary>
    public class RuleTestsPaint
    {
        /// <summary>The game's brush width at 720 px.</summary>
        private const float Rad = 60;
        private static readonly Color White = new Color(1, 1, 1, 1);

        /// <summary>200 x 120, the left half (x below 100) one colour, the right half another.</summary>
        private static Texture2D Tex(Color left, Color right)
        {
            var tex = new Texture2D(200, 120);
            // Column is i % 200, so columns 0 to 99 get the left colour and the rest get the
            // right, row after row.
            tex.SetPixels(0, 0, 200, 120, Enumerable.Range(0, 200 * 120).Select(i => i % 200 < 100 ? left : right).ToArray());
            return tex;
        }

        /// <summary>
        /// The split uses i % 200, which matches only textures 200 px wide such as those made by
        /// Tex.
        /// </summary>
        private static Color[] Pixels(Texture2D tex, bool left) =>
            tex.GetPixels(0, 0, tex.width, tex.height).Where((c, i) => i % 200 < 100 == left).ToArray();

        /// <summary>
        /// Compares each component exactly, so an untouched pixel must keep its precise value.
        /// </summary>
        private static bool Same(Color a, Color b) => a.r == b.r && a.g == b.g && a.b == b.b && a.a == b.a;

        [Fact]
        public void Drawing_PaintsOnlyPixelsThatHaveAlpha()
        {
            var clear = new Color(1, 1, 1, 0);
            var tex = Tex(clear, White);
            // The stroke runs from x 180 to x 20 along row 60 and crosses both halves, but only
            // the opaque right half may change.
            Drawing.PaintLine(0, new Vector2(180, 60), new Vector2(20, 60), Rad, Color.red, 1, tex);

            Assert.All(Pixels(tex, true), c => Assert.True(Same(clear, c)));
            // The right half starts white, so any green below 1 means red was painted there.
            Assert.Contains(Pixels(tex, false), c => c.g < 1);
        }

        [Fact]
        public void Drawing_StickerPaintsTheStickersOwnColourWhereItHasAlpha()
        {
            var blue = new Color(0, 0, 1, 1);
            var tex = Tex(White, White);
            var sticker = Tex(new Color(0, 0, 1, 0), blue);
            // The sticker has alpha 0 on the left and is blue on the right, so the target must
            // take blue only on its right half.
            Drawing.PaintLineStiker(0, new Vector2(180, 60), new Vector2(20, 60), Rad, Color.red, 1, tex, sticker);

            Assert.All(Pixels(tex, true), c => Assert.True(Same(White, c)));
            Assert.Contains(Pixels(tex, false), c => Same(blue, c));
            Assert.All(Pixels(tex, false), c => Assert.Equal(1, c.b)); // no red from col
        }

        [Fact]
        public void Drawing_ALargerRadiusLaterPaintsWithABrushOfItsOwnSize()
        {
            var tex = Tex(White, White);
            // The first and third calls paint on throwaway textures and surround the 1.5x radius
            // call; only tex, from the larger radius, is checked.
            Drawing.PaintLine(0, new Vector2(180, 60), new Vector2(20, 60), Rad, Color.red, 1, Tex(White, White));
            Drawing.PaintLine(0, new Vector2(180, 60), new Vector2(20, 60), Rad * 1.5f, Color.red, 1, tex);
            Drawing.PaintLine(0, new Vector2(180, 60), new Vector2(20, 60), Rad, Color.red, 1, Tex(White, White)); // the game's width again

            Assert.Contains(Pixels(tex, true), c => c.g < 1);
        }

        /// <summary>
        /// A drag of 16 segments of rad/8 each (every one shorter than rad/2): a stamp every rad/2 of
        /// the whole drag (4 rad/2 in all: 3 or 4 stamps), so every 4th segment paints, whatever
        /// distance (below rad/2) an earlier stroke left.
        /// </summary>
        [Fact]
        public void Drawing_ShortSegmentsCarryTheirLengthAndKeepEvenSpacing()
        {
            // With Rad 60 the step is 7.5 px, so 16 segments cover 120 px, which is four spans of
            // rad/2 (30 px).
            float step = Rad / 8;
            var painted = new List<int>();
            for (int i = 0; i < 16; i++)
            {
                var tex = Tex(White, White);
                // Each segment starts where the previous one ended, from 40 + 7.5i to 40 + 7.5(i +
                // 1), and gets a fresh texture so that any paint can be traced to it.
                Drawing.PaintLine(0, new Vector2(40 + step * (i + 1), 60), new Vector2(40 + step * i, 60), Rad, Color.red, 1, tex);
                if (Pixels(tex, true).Concat(Pixels(tex, false)).Any(c => c.g < 1)) painted.Add(i);
            }

            // Whether there are 3 or 4 stamps depends on where the first stamp falls along the
            // drag.
            Assert.True(painted.Count == 3 || painted.Count == 4, "segments that painted: " + string.Join(",", painted));
            // Four segments of 7.5 px make 30 px, so painting segments must be exactly 4 apart.
            Assert.All(painted.Skip(1).Zip(painted, (b, a) => b - a), gap => Assert.Equal(4, gap));
        }

        private static readonly Vector2 Pivot = new Vector2(640, 360);

        /// <summary>The pointer 100 px from the pivot at this angle (degrees, counter-clockwise from +x).</summary>
        private static PointerEventData At(double degrees) => new PointerEventData
        {
            position = Pivot + new Vector2((float)(100 * Math.Cos(degrees * Math.PI / 180)), (float)(100 * Math.Sin(degrees * Math.PI / 180)))
        };

        /// <summary>A clockwise wrench, started by a frame, pressed and grabbed at angle 0; its values go to the list.</summary>
        private static UIFixedWrench Wrench(int loops, float maxValue, List<float> values)
        {
            Booted.Game();
            var wrench = new GameObject("Wrench").AddComponent<UIFixedWrench>();
            wrench.transform.position = Pivot;
            wrench.loops = loops;
            wrench.maxValue = maxValue;
            // Creates the event if it is still null, so the listener can be added.
            if (wrench.OnValueChanged == null) wrench.OnValueChanged = new KnobFloatValueEvent();
            wrench.OnValueChanged.AddListener(values.Add);
            Engine.RunFrame();
            // Pressing and grabbing at angle 0 makes later drag angles count from +x.
            wrench.OnPointerDown(At(0));
            wrench.OnBeginDrag(At(0));
            return wrench;
        }

        private static void Drag(UIFixedWrench wrench, params double[] angles)
        {
            foreach (var a in angles) wrench.OnDrag(At(a));
        }

        private static void Done(UIFixedWrench wrench)
        {
            wrench.OnEndDrag(At(0));
            UnityEngine.Object.Destroy(wrench.gameObject);
        }

        [Fact]
        public void Wrench_ValueFollowsTheClockwiseAngleAndStopsAtBothEnds()
        {
            var values = new List<float>();
            var wrench = Wrench(1, 0, values);
            // Example with loops 1: -45 is an eighth of a clockwise turn, giving 0.125, and each
            // further 90 degrees adds 0.25. The last move would reach 1.125 but stops at 1.
            Drag(wrench, -45, -135, 135, 45, -45);
            Assert.Equal(new[] { 0.125, 0.375, 0.625, 0.875, 1 }, values.Select(v => Math.Round(v, 3)));
            Assert.Equal(1, wrench.knobValue);
            Done(wrench);

            values.Clear();
            wrench = Wrench(1, 0, values);
            // A counter-clockwise move from the start stays clamped at 0.
            Drag(wrench, 45);
            Assert.Equal(new[] { 0f }, values);
            Done(wrench);
        }

        [Fact]
        public void Wrench_WrapsIntoLoopsAndClampsAtMaxValue()
        {
            var values = new List<float>();
            var wrench = Wrench(2, 0, values);
            Drag(wrench, -45, -135, 135, 45, -45);
            // With loops 2, the same turn and a further eighth reaches 1.125, past one full loop.
            Assert.Equal(1.125, values.Last(), 3);
            Drag(wrench, 45);
            // Turning back to 45 takes off a quarter, giving 0.875.
            Assert.Equal(0.875, values.Last(), 3);
            Done(wrench);

            values.Clear();
            wrench = Wrench(1, 0.5f, values);
            Drag(wrench, -45, -135, 135);
            // With maxValue 0.5, the third reading is clamped from 0.625 to 0.5.
            Assert.Equal(new[] { 0.125, 0.375, 0.5 }, values.Select(v => Math.Round(v, 3)));
            Assert.Equal(0.5f, wrench.knobValue);
            // At 0.5 of a single loop, the knob sits at a half turn, 180 degrees on z.
            Assert.Equal(180, wrench.transform.localEulerAngles.z, 1);
            Done(wrench);
        }
    }
}
