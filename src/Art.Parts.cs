/*
 * Holds the shared pieces the rest of the art leans on: the boss palette Pal, the one fill brush,
 * the light colours Shade pulls toward, the Tone ladder, the lamp positions, each style's impact
 * marks, the backdrop cache markers, and the small surface helpers (Shrink, Shift, Wear,
 * PolyPlate, Masonry, Fur) that the boss and knight bodies draw their inner passes with.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ClickerSouls
{
    // A boss's colours for one frame: MakePal fills it from the area and the hit flash, FlatPal
    // paints every slot one colour for the rim passes.
    internal struct Pal { public Color Body, Dark, Darker, Bone, Robe, Metal, Wood, Eye; }

    internal static partial class Art
    {
        /// <summary>
        /// The one brush every fill helper shares; each fill sets its Color just before filling,
        /// so no brush is made per shape.
        /// </summary>
        static readonly SolidBrush Brush = new SolidBrush(Color.Black);

        // Warm key light from above-left and a cool, dark ambient: Shade pulls brightened tones
        // toward the first and darkened ones toward the second, so light and shadow differ in hue.
        static readonly Color KeyLight = Color.FromArgb(255, 238, 206), Ambient = Color.FromArgb(26, 22, 40);
        // The cool rim light on far edges, the gold of inlays, and the near-black of visor slits.
        static readonly Color RimCool = Color.FromArgb(164, 202, 255), Gold = Color.FromArgb(212, 170, 82), Dark = Color.FromArgb(12, 10, 14);

        /// <summary>
        /// Shade factors for Tone steps -4..+4, darkest first; the middle entry leaves a colour as
        /// it is.
        /// </summary>
        static readonly double[] ToneF = { 0.44, 0.56, 0.70, 0.85, 1.0, 1.14, 1.28, 1.44, 1.62 };

        /// <summary>
        /// Lamp x positions in a 1440-wide tile, clear of where the knight and boss stand while
        /// the scroll rests at 0.
        /// </summary>
        static readonly int[] LightX = { 44, 640, 1010, 1330 };

        // Normalised-time marks where each style's damage lands, each inside the strike phase
        // PoseFor gives that style: the blade's sweep, Flurry's three jab peaks, Leap's landing,
        // Bolt's missile arriving and Nova's release.
        static readonly float[] ImpSlash = { 0.38f }, ImpChop = { 0.48f }, ImpThrust = { 0.42f };
        static readonly float[] ImpSpin = { 0.38f, 0.58f }, ImpUpper = { 0.40f }, ImpSmash = { 0.58f };
        static readonly float[] ImpFlurry = { 0.17f, 0.50f, 0.83f }, ImpBash = { 0.42f }, ImpLeap = { 0.58f };
        static readonly float[] ImpBolt = { 0.62f }, ImpNova = { 0.76f };

        // Which area the layers and the composed frame were built for, and at what scroll.
        static int _layerArea = -1, _composedArea = -1;
        static float _composedAt = float.NaN;
        // The sky's light source, stored by MakeSky for DrawAmbient's rays and elite glow.
        static float _moonX, _moonY, _moonR;
        static bool _hasMoon;
        static readonly Dictionary<int, Bitmap> _glowCache = new Dictionary<int, Bitmap>();

        /// <summary>
        /// Each point pulled toward the polygon's centre by amount, never past it.
        /// </summary>
        static PointF[] Shrink(PointF[] pts, float amount)
        {
            float cx = 0, cy = 0;
            foreach (PointF p in pts) { cx += p.X; cy += p.Y; }
            cx /= pts.Length; cy /= pts.Length;
            var r = new PointF[pts.Length];
            for (int i = 0; i < pts.Length; i++)
            {
                float dx = cx - pts[i].X, dy = cy - pts[i].Y;
                float d = (float)Math.Sqrt(dx * dx + dy * dy);
                float k = d > 0 ? Math.Min(1f, amount / d) : 0f;
                r[i] = new PointF(pts[i].X + dx * k, pts[i].Y + dy * k);
            }
            return r;
        }

        static PointF[] Shift(PointF[] pts, float dx, float dy)
        {
            var r = new PointF[pts.Length];
            for (int i = 0; i < pts.Length; i++) r[i] = new PointF(pts[i].X + dx, pts[i].Y + dy);
            return r;
        }

        /// <summary>
        /// n short scratches inside the box, each a dark groove with a lit lip under it; the seed
        /// fixes where they fall, so a piece keeps its scuffs from frame to frame.
        /// </summary>
        static void Wear(Graphics g, Color c, float x, float y, float w, float h, int seed, int n)
        {
            for (int i = 0; i < n; i++)
            {
                float sx = x + Hash(seed * 131 + i * 17) * w, sy = y + Hash(seed * 131 + i * 17 + 5) * h;
                float len = 1.5f + Hash(seed * 131 + i * 17 + 9) * 3f, drop = (Hash(seed * 131 + i * 17 + 13) - 0.5f) * 2f;
                float ex = Math.Min(x + w, sx + len);
                Seg(g, Af(0.55, Tone(c, -3)), sx, sy, ex, sy + drop, 0.5f);
                Seg(g, Af(0.40, Tone(c, 3)), sx, sy + 0.5f, ex, sy + drop + 0.5f, 0.5f);
            }
        }

        /// <summary>
        /// A plate in four passes: a dark outline, the body just inside it, a lit inner face
        /// moved toward the key light, and a bright top edge.
        /// </summary>
        static void PolyPlate(Graphics g, Color c, PointF[] pts)
        {
            Poly(g, Tone(c, -4), pts);
            Poly(g, c, Shrink(pts, 0.5f));
            Poly(g, Af(0.55, Tone(c, 1)), Shift(Shrink(pts, 2f), -0.8f, -0.8f));
            Seg(g, Tone(c, 3), pts[0].X, pts[0].Y + 0.4f, pts[1].X, pts[1].Y + 0.4f, 0.5f);
        }

        /// <summary>
        /// A block face of courses n units tall; each course's joints are set half a stone over
        /// from the one below, and each stone takes its own slight tone.
        /// </summary>
        static void Masonry(Graphics g, Color c, float x, float y, float w, float h, float n)
        {
            R(g, c, x, y, w, h);
            float stone = n * 1.8f;
            int row = 0;
            for (float cy = y; cy < y + h - 0.5f; cy += n, row++)
            {
                float ch = Math.Min(n, y + h - cy);
                float start = x - (row % 2 == 0 ? 0f : stone / 2f);
                int col = 0;
                for (float sx = start; sx < x + w; sx += stone, col++)
                {
                    float l = Math.Max(x, sx), r = Math.Min(x + w, sx + stone);
                    R(g, Tone(c, Hash(row * 37 + col * 11) < 0.5f ? 0 : -1), l, cy, r - l, ch);
                    R(g, Tone(c, 1), l, cy, r - l, 0.5f);
                    if (sx > x) R(g, Tone(c, -3), sx, cy, 0.5f, ch);
                }
                if (cy > y) R(g, Tone(c, -3), x, cy, w, 0.5f);
            }
        }

        /// <summary>
        /// n tufts hanging len below the line from x to x + w, each tip swaying with phase.
        /// </summary>
        static void Fur(Graphics g, Color c, float x, float y, float w, int n, float len, float phase)
        {
            float step = w / n;
            for (int i = 0; i < n; i++)
            {
                float fx = x + (i + 0.5f) * step;
                float sway = (float)Math.Sin(phase + i * 1.3f) * len * 0.3f;
                float tip = len * (0.75f + Hash(i * 23 + 7) * 0.5f);
                Tri(g, Tone(c, i % 2 == 0 ? 0 : -1), fx - step * 0.6f, y, fx + step * 0.6f, y, fx + sway, y + tip);
            }
        }
    }
}
