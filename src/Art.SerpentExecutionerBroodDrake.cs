/*
 * Draws four enemy monsters into a Graphics in local coordinates, where negative y is higher on
 * screen and ground level sits near y = 0. Each method takes the same inputs: a palette, a clock t
 * for looping idle motion, rear and lunge amounts that scale fixed offsets and angles, and an
 * elite flag that adds extra horns or eye bumps. Shapes are painted back to front, so a later call
 * covers an earlier one, and most shapes are drawn as a darker pass followed by a shrunken lighter
 * pass on top. No state is shared between the methods beyond the Graphics they draw into.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ClickerSouls
{
    internal static partial class Art
    {
        /// <summary>
        /// Paints the coiled body first, then chains the neck upward from it, then places the head,
        /// jaw and fangs at the neck's last point, so the head and jaw always follow the neck's
        /// motion.
        /// </summary>
        private static void Serpent(Graphics g, Pal p, float t, float rear, float lunge, bool elite)
        {
            // Ranges from -1 to 1 and only drives the vertical flick of the fang tips.
            float sway = (float)Math.Sin(t * 1.6f);
            // With rear = 1 the neck top rises an extra 14 units; with lunge = 1 the neck end
            // reaches 21 units further left and drops about 10.
            float rAng = rear * 14f, lAng = lunge * 30f;

            int segs = 12;
            // Runs from the last coil down to the first, so coil 0 at x = 32 is painted last and
            // overlaps its neighbours; coil 11 sits near x = -27.
            for (int i = segs - 1; i >= 0; i--)
            {
                // Normalised position from 0 to 1 along the coil, used to grow each coil's radius
                // toward the far end.
                float f = (float)i / (segs - 1);
                float x = 32 - i * 5.4f + (float)Math.Sin(t * 1.4f + i * 0.5f) * 2;
                float y = -8 - (float)Math.Sin(f * 2.4f) * 10f;
                float ry = 10f + f * 5;
                Ell(g, Tone(p.Dark, -3), x - ry, y - ry * 0.72f, ry * 2, ry * 1.44f);
                Ell(g, i % 2 == 0 ? p.Body : Tone(p.Body, -2), x - ry + 1, y - ry * 0.7f, ry * 2 - 3, ry * 1.15f);
                R(g, Tone(p.Body, 2), x - ry + 3, y - ry * 0.62f, ry, 1.4f);
                for (int k = 0; k < 3; k++) R(g, Tone(p.Bone, -1), x - ry * 0.6f + k * ry * 0.5f, y + ry * 0.3f, ry * 0.4f, 1.6f);
            }

            // Each pass joins the previous point (px, py) to a new one, so the links form one
            // continuous neck that starts at (-6, -26).
            int nk = 13;
            float px = -6, py = -26;
            for (int i = 0; i < nk; i++)
            {
                float f = (float)i / (nk - 1);
                // The sine wave travels along the neck with time and its amplitude falls from 7 to
                // 4.2 toward the head; for example, at f = 0.5 the wiggle is at most 5.6 units.
                float x = -6 - f * (16 + lAng * 0.7f) + (float)Math.Sin(f * 3.4f + t * 2.2f) * (7 * (1 - f * 0.4f));
                float y = -26 - f * (74 + rAng) + lAng * 0.35f * f;
                // Thickness tapers from 21 at the base to 12 at the head.
                float r = 21 - f * 9;
                Color c = i % 2 == 0 ? Blend(p.Body, p.Dark, 0.12 + f * 0.2) : Blend(p.Dark, p.Darker, 0.32);
                // A slightly wider, darker stroke goes down first so the fill leaves an outline at
                // the edge of each link.
                Limb(g, Tone(c, -3), px, py, x, y, r + 1.4f);
                Limb(g, c, px, py, x, y, r);
                R(g, Tone(c, 2), x - r * 0.46f, y - r * 0.4f, r * 0.44f, 1.6f);
                R(g, Tone(p.Bone, -1), x - r * 0.18f, y - r * 0.1f, r * 0.36f, 1.4f);
                R(g, Tone(c, -4), x + r * 0.22f, y - r * 0.3f, r * 0.24f, r * 0.6f);
                // Carries the end point forward as the start of the next link; after the loop it
                // holds the head position.
                px = x; py = y;
            }

            float hx = px, hy = py;
            PointF[] head = { new PointF(hx + 5, hy + 9), new PointF(hx + 24, hy - 6), new PointF(hx + 19, hy - 24),
                              new PointF(hx, hy - 17), new PointF(hx - 20, hy - 26), new PointF(hx - 26, hy - 6), new PointF(hx - 7, hy + 9) };
            Poly(g, Tone(p.Dark, -3), head);
            Poly(g, Tone(p.Dark, 0), Shrink(head, 0.5f));
            // Fans five crest spines over angles from -0.8 to 0.8 radians, each drawn as a dark
            // stroke with a thin highlight offset one unit up.
            for (int i = 0; i < 5; i++)
            {
                float a = -0.8f + i * 0.4f;
                Seg(g, Tone(p.Dark, -3), hx, hy, hx + (float)Math.Sin(a) * 22, hy - 20, 2.4f);
                Seg(g, Tone(p.Dark, 2), hx, hy - 1, hx + (float)Math.Sin(a) * 20, hy - 19, 0.5f);
            }
            Ell(g, Tone(p.Eye, 0), hx - 4, hy - 20, 9, 6);
            Ell(g, Tone(p.Eye, 2), hx - 2, hy - 19, 4, 3);

            Color bone = p.Bone;
            // The jaw outline is defined around the head point and is drawn in three passes: dark,
            // shrunken base, then a smaller one shifted up-left as a highlight.
            PointF[] jaw = { new PointF(hx + 11, hy - 6), new PointF(hx - 2, hy - 17), new PointF(hx - 21, hy - 15), new PointF(hx - 33, hy - 2), new PointF(hx - 23, hy + 10), new PointF(hx + 9, hy + 8) };
            Poly(g, Tone(bone, -4), jaw);
            Poly(g, bone, Shrink(jaw, 0.5f));
            Poly(g, Tone(bone, 1), Shift(Shrink(jaw, 2.4f), -1.2f, -1.2f));
            R(g, Tone(bone, 3), hx - 19, hy - 13, 16, 1.4f);
            Poly(g, Tone(bone, -2), new PointF(hx - 6, hy - 12), new PointF(hx - 21, hy - 10), new PointF(hx - 21, hy - 5), new PointF(hx - 6, hy - 7));
            Ell(g, Color.FromArgb(240, 8, 6, 10), hx - 20, hy - 8, 12, 8);
            Glow(g, p.Eye, hx - 14, hy - 4, 15, 13, 160);
            R(g, p.Eye, hx - 18, hy - 5, 5.4f, 4);
            R(g, Color.FromArgb(235, 255, 250, 236), hx - 17, hy - 4, 1.6f, 1.6f);
            R(g, Tone(bone, -4), hx - 30, hy - 1, 4, 2.4f);
            R(g, Color.FromArgb(220, 10, 8, 12), hx - 31, hy + 2, 28, 3.4f);
            R(g, Tone(bone, 1), hx - 29, hy + 5, 26, 1.6f);
            // Two larger fangs, the second 3 units shorter, hang below the row of six small teeth
            // drawn next.
            for (int i = 0; i < 2; i++)
            {
                float x = hx - 28 + i * 13;
                Tri(g, Tone(bone, 2), x, hy + 5, x + 4, hy + 5, x + 2, hy + 18 - i * 3);
                Tri(g, Tone(bone, -1), x + 2.4f, hy + 5, x + 4, hy + 5, x + 2.4f, hy + 15 - i * 3);
            }
            for (int i = 0; i < 6; i++) Tri(g, bone, hx - 24 + i * 3.4f, hy + 5, hx - 22.4f + i * 3.4f, hy + 5, hx - 23 + i * 3.4f, hy + 10);
            // The forked tongue extends up to 9 units further left at full lunge, and its three
            // strokes share one tip point so the fork stays joined.
            float fangL = hx - 34 - lAng * 0.3f;
            Seg(g, Color.FromArgb(225, 186, 52, 70), hx - 29, hy + 7, fangL, hy + 5 + sway * 3, 2.4f);
            Seg(g, Color.FromArgb(225, 186, 52, 70), fangL, hy + 5 + sway * 3, fangL - 7, hy + sway * 3, 1.2f);
            Seg(g, Color.FromArgb(225, 186, 52, 70), fangL, hy + 5 + sway * 3, fangL - 7, hy + 10 + sway * 3, 1.2f);

            if (elite)
                for (int s = -1; s <= 1; s += 2)
                {
                    Seg(g, Tone(bone, -1), hx - 10 + s * 8, hy - 14, hx - 6 + s * 14, hy - 34, 4.4f);
                    Seg(g, Tone(bone, 2), hx - 10 + s * 8, hy - 15, hx - 7 + s * 13, hy - 31, 1.4f);
                }
        }

        /// <summary>
        /// Draws the legs and torso first, then the hood and eyes, then the near arm, and paints
        /// the axe arm last under a rotated transform so it sweeps over everything else.
        /// </summary>
        private static void Executioner(Graphics g, Pal p, float t, float rear, float lunge, bool elite)
        {
            // Moves horizontally within ±1.4 units; it shifts only the top of the tunic and the
            // hood, so the figure leans while the legs stay planted.
            float bob = (float)Math.Sin(t * 1.4f) * 1.4f;
            Color cloak = Tone(p.Robe, -2);
            // A fixed skin tone is mixed into the palette body colour so every palette gives a
            // similar flesh shade.
            Color flesh = Blend(p.Body, Color.FromArgb(198, 168, 144), 0.5);

            // Pass 0 is the far leg at x = -21 in the darkest colour, and pass 1 is the near leg
            // at x = 6 painted over it.
            for (int side = 0; side < 2; side++)
            {
                float bx = side == 0 ? -21 : 6;
                Color b = side == 0 ? p.Darker : p.Dark;
                Barrel(g, b, bx, -52, 16, 46);
                Leather(g, Tone(p.Wood, 1), bx, -30, 16, 4);
                Leather(g, Tone(p.Wood, 1), bx, -18, 16, 4);
                R(g, Tone(b, -3), bx - 4, -7, 24, 7);
                R(g, Tone(b, 1), bx - 4, -7, 24, 0.5f);
            }

            PointF[] tunic = { new PointF(-21f, -52), new PointF(21, -52), new PointF(25 + bob, -102), new PointF(-23 + bob, -102) };
            Poly(g, Tone(flesh, -3), tunic);
            Poly(g, flesh, Shrink(tunic, 0.5f));

            Ell(g, Tone(flesh, -2), -19, -74, 40, 28);
            Ell(g, Tone(flesh, 1), -14, -96, 16, 13);
            Ell(g, Tone(flesh, 0), 2, -96, 16, 13);
            R(g, Tone(flesh, 2), -20, -102, 42, 1.6f);
            R(g, Tone(flesh, -4), 15f, -102, 9, 50);
            // Three slanted stitch lines, each crossed by six short ticks that step down 0.6 units
            // per tick.
            for (int i = 0; i < 3; i++)
            {
                float y = -94 + i * 13;
                Seg(g, Tone(flesh, -4), -15, y, 13, y + 3, 2.4f);
                for (int j = 0; j < 6; j++) R(g, Tone(flesh, -4), -13 + j * 5, y - 2 + j * 0.6f, 0.5f, 6);
            }

            PointF[] apron = { new PointF(-20, -78), new PointF(20, -78), new PointF(18, -30), new PointF(0, -36), new PointF(-18, -28) };
            Poly(g, Tone(p.Wood, -3), apron);
            Poly(g, Tone(p.Wood, -1), Shrink(apron, 0.5f));
            for (int i = 0; i < 4; i++) R(g, Tone(p.Wood, i % 2 == 0 ? 0 : -3), -16 + i * 9, -76, 2.4f, 44);

            R(g, Color.FromArgb(170, 112, 16, 24), -13, -64, 10, 16);
            R(g, Color.FromArgb(140, 112, 16, 24), 4, -52, 8, 11);
            // Seven studs on each side step inward 6 units and down 3.4 units per step, forming
            // two diagonal rows that meet near the middle.
            for (int i = 0; i < 7; i++)
            {
                R(g, Tone(p.Metal, 0), -21 + i * 6, -98 + i * 3.4f, 3.4f, 3.4f);
                R(g, Tone(p.Metal, 2), -21 + i * 6, -98 + i * 3.4f, 1.4f, 1.4f);
                R(g, Tone(p.Metal, -2), 19 - i * 6, -98 + i * 3.4f, 3.4f, 3.4f);
            }
            PointF[] hood = { new PointF(-17 + bob, -102), new PointF(-15 + bob, -127), new PointF(-2 + bob, -135),
                              new PointF(13 + bob, -128), new PointF(15 + bob, -102) };
            Poly(g, Tone(cloak, -3), hood);
            Poly(g, cloak, Shrink(hood, 0.5f));
            Poly(g, Tone(cloak, 1), Shift(Shrink(hood, 3), -1.4f, -1.4f));
            // The near-black face opening is drawn before the glow and the two eye marks so that
            // they show on top of it.
            Poly(g, Color.FromArgb(248, 8, 6, 10), new PointF(-12 + bob, -105), new PointF(-10 + bob, -124), new PointF(7 + bob, -124), new PointF(9 + bob, -105));
            Glow(g, p.Eye, -1 + bob, -116, 18, 12, 130);
            R(g, p.Eye, -8 + bob, -117, 5, 3.4f);
            R(g, p.Eye, 2 + bob, -117, 5, 3.4f);
            Trim(g, Tone(cloak, 2), -18 + bob, -128, 14, 3);
            R(g, Tone(cloak, -4), -17 + bob, -104, 33, 2.4f);
            // Mirrors two horns about the hood centre (-1 + bob), drawn with the same s = -1 and 1
            // pattern as the serpent.
            if (elite)
                for (int s = -1; s <= 1; s += 2)
                {
                    Tri(g, Tone(p.Bone, -1), -1 + bob + s * 14, -124, -1 + bob + s * 7, -128, -1 + bob + s * 20, -148);
                    Tri(g, Tone(p.Bone, 2), -1 + bob + s * 13, -124, -1 + bob + s * 9, -126, -1 + bob + s * 17, -142);
                }

            Limb(g, Tone(flesh, -2), 21, -98, 32, -66, 10);
            Ell(g, Tone(flesh, -1), 27, -70, 11, 10);
            Limb(g, Tone(flesh, -2), 32, -66, 30, -36, 9);
            Ell(g, Tone(flesh, -2), 26, -40, 10, 9);

            // Arm angle in degrees: -20 at rest, -98 at full rear, and 148 at full lunge; with
            // both rear and lunge at 1 it is 70.
            float swing = -20 - rear * 78 + lunge * 168;
            // The saved state is restored after the axe so that the translate and rotate do not
            // affect drawing that follows this method.
            GraphicsState state = g.Save();
            // Moves the origin to the shoulder, so the rotation pivots the whole arm and axe
            // around it.
            g.TranslateTransform(-23, -94);
            g.RotateTransform(swing);
            Limb(g, flesh, 0, 0, 6, 24, 11);
            Ell(g, Tone(flesh, 1), 1, 8, 11, 11);
            Wrap(g, Tone(p.Wood, -1), -7, 20, 8, 30);
            R(g, p.Wood, -7, 44, 8, 32);
            R(g, Tone(p.Wood, 2), -7, 44, 0.5f, 32);
            R(g, Tone(p.Metal, 0), -8, 64, 10, 5);

            // The blade is defined in arm-local coordinates and drawn in layers: a dark base, a
            // shrunken fill, a bright edge facet, a shaded inner facet, and a back spike.
            PointF[] blade = { new PointF(-7, 22), new PointF(-33, 31), new PointF(-38, 48), new PointF(-15, 55), new PointF(-1, 46) };
            Poly(g, Tone(p.Metal, -4), blade);
            Poly(g, p.Metal, Shrink(blade, 0.5f));
            Poly(g, Tone(p.Metal, 2), new PointF(-33, 31), new PointF(-38, 48), new PointF(-33, 48), new PointF(-29, 33));
            Poly(g, Tone(p.Metal, -3), new PointF(-7, 22), new PointF(-1, 46), new PointF(-9, 46), new PointF(-11, 26));
            Tri(g, p.Metal, 1, 22, 1, 36, 13, 27);
            R(g, Color.FromArgb(180, 128, 18, 26), -37, 36, 2.4f, 11);
            Wear(g, p.Metal, -30, 32, 22, 18, 83, 6);
            g.Restore(state);
        }

        /// <summary>
        /// Paints four legs behind the body, then the abdomen, thorax and head, so the legs seem to
        /// pass under the body; rear lifts the whole body while the feet stay on the ground line.
        /// </summary>
        private static void Brood(Graphics g, Pal p, float t, float rear, float lunge, bool elite)
        {
            float bob = (float)Math.Sin(t * 2.1f) * 1.6f;
            float rAng = rear * 16f, lAng = lunge * 12f;
            Color sk = Tone(p.Dark, 1);
            // Body centre height: with rear = 1 and bob = 0 it is -56, 16 units above the -40 rest
            // height.
            float cy = -40f - rAng + bob;

            for (int i = 0; i < 4; i++)
            {
                // Each leg gets a phase offset of 1.3 radians, so the knees rise and fall out of
                // step.
                float ph = t * 1.5f + i * 1.3f;
                float fy = (float)Math.Sin(ph) * 2.5f;
                // Spreads the leg direction from -1 to 1.16. For example, leg 0 (ox = -8) puts its
                // knee at x = 22 and its foot at x = 46, while leg 3 (ox = 10) puts its knee near
                // -24.8 and its foot near -52.6, so the legs fan out to both sides.
                float bx = -1f + i * 0.72f;
                float ox = -8 + i * 6;
                float kx = ox - bx * 30, ky = cy - 42 - i * 3 + fy;
                // Feet stay fixed at y = -3 whatever the body height, so rearing stretches the
                // legs rather than lifting them.
                float ex = ox - bx * 54, ey = -3;
                // These first two strokes form a darker copy of the leg shifted 12 right and 9
                // down, painted before the near leg so it reads as a far leg.
                Limb(g, Tone(sk, -3), ox + 6, cy - 4, kx + 12, ky + 9, 4.4f);
                Limb(g, Tone(sk, -3), kx + 12, ky + 9, ex + 16, ey, 3.4f);
                Limb(g, Tone(sk, -1), ox, cy - 2, kx, ky, 5.4f);
                Seg(g, Tone(sk, 2), ox, cy - 4, kx, ky - 2, 0.5f);
                Ell(g, Tone(sk, 1), kx - 3.4f, ky - 3, 7.4f, 6.4f);
                Limb(g, sk, kx, ky, ex, ey, 4.4f);
                Seg(g, Tone(sk, 2), kx, ky - 2, ex, ey - 2, 0.5f);
                // Puts four bristles at 1/5, 2/5, 3/5 and 4/5 of the way from knee to foot.
                for (int t2 = 0; t2 < 4; t2++)
                {
                    float f = (t2 + 1) / 5f;
                    float tx = kx + (ex - kx) * f, ty = ky + (ey - ky) * f;
                    Seg(g, Tone(sk, -3), tx, ty, tx - 3.4f, ty - 3.4f, 0.5f);
                }
                R(g, Tone(p.Bone, 0), ex - 1, -6, 2, 6);
            }

            Ell(g, Tone(sk, -4), 8, cy - 23, 52, 46);
            Ell(g, sk, 10, cy - 21, 48, 42);
            Ell(g, Tone(sk, 2), 18, cy - 17, 21, 14);
            for (int i = 0; i < 4; i++) Seg(g, Tone(sk, -3), 14 + i * 10, cy - 20, 12 + i * 10, cy + 18, 1.4f);
            Tri(g, Tone(p.Bone, 0), 27, cy - 13, 42, cy - 13, 34, cy - 2);
            Tri(g, Tone(p.Bone, 0), 27, cy + 11, 42, cy + 11, 34, cy);
            Tri(g, Tone(p.Bone, 2), 29, cy - 12, 38, cy - 12, 34, cy - 5);
            // Eight ridge strokes whose vertical offset grows with i squared (0.28·i²), so they
            // curve downward toward the rear of the abdomen.
            for (int i = 0; i < 8; i++) Seg(g, Tone(sk, -3), 14 + i * 6, cy - 21 + i * i * 0.28f, 11 + i * 6, cy - 32 + i * i * 0.28f, 1.2f);
            R(g, Tone(sk, -3), 2, cy - 6, 10, 12);

            Ell(g, Tone(sk, -3), -23, cy - 17, 34, 32);
            Ell(g, sk, -21f, cy - 15f, 30, 28);
            Ell(g, Tone(sk, 2), -15, cy - 12, 15, 9);
            for (int i = 0; i < 3; i++) Seg(g, Tone(sk, -3), -18 + i * 7, cy - 14, -20 + i * 7, cy + 12, 1.2f);

            // The head moves up to 12 units left at full lunge, and the mandibles below shift by
            // the same lunge amount again, so they reach further out than the head.
            float hx = -24 - lAng, hy = cy - 4;
            Ell(g, Tone(sk, -2), hx - 11, hy - 10, 24, 20);
            Ell(g, Tone(sk, 0), hx - 10, hy - 9, 22, 18);
            R(g, Tone(sk, 2), hx - 5, hy - 8, 10, 1.6f);
            Glow(g, p.Eye, hx - 2, hy - 3, 18, 15, 70);
            // Per-eye offsets and radii: three larger upper eyes and three smaller lower ones,
            // read in parallel by index.
            float[] eyeX = { -7, -2, 3, -6, 0, 4 };
            float[] eyeY = { -5, -6, -5, -1, -2, -1 };
            float[] eyeR = { 2.6f, 3.2f, 2.6f, 2, 2.4f, 2 };
            for (int i = 0; i < 6; i++)
            {
                Ell(g, Tone(p.Eye, -2), hx + eyeX[i] - eyeR[i] * 0.6f, hy + eyeY[i] - eyeR[i] * 0.6f, eyeR[i] * 1.7f, eyeR[i] * 1.7f);
                // Each eye is a darker ring, a coloured disc of diameter eyeR centred on the eye
                // point, and a half-unit glint.
                Ell(g, p.Eye, hx + eyeX[i] - eyeR[i] * 0.5f, hy + eyeY[i] - eyeR[i] * 0.5f, eyeR[i], eyeR[i]);
                R(g, Color.FromArgb(235, 255, 250, 240), hx + eyeX[i], hy + eyeY[i], 0.5f, 0.5f);
            }
            Limb(g, Tone(sk, -3), hx - 5, hy + 5, hx - 13 - lAng, hy + 13, 5.4f);
            Limb(g, Tone(sk, -3), hx + 2, hy + 5, hx - 3 - lAng, hy + 14, 5.4f);
            Tri(g, Tone(p.Bone, 1), hx - 15 - lAng, hy + 12, hx - 10 - lAng, hy + 12, hx - 16 - lAng, hy + 26);
            Tri(g, Tone(p.Bone, 1), hx - 5 - lAng, hy + 13, hx - 0.4f - lAng, hy + 13, hx - 4 - lAng, hy + 27);
            // Four faint strands run from points near the ground up to above the thorax; their
            // upper ends follow cy, so they stretch as the body rears.
            for (int i = 0; i < 4; i++) Seg(g, Color.FromArgb(64, p.Bone), -50 + i * 5, -3, -32 + i * 9, cy - 46 - i * 3, 0.5f);

            if (elite)
                for (int k = 0; k < 5; k++)
                {
                    // Because % and * bind equally and evaluate left to right, this is (k % 2) *
                    // 5, so the five bumps alternate between two heights 5 units apart.
                    float x = 20 + k * 9, y = cy - 27 - k % 2 * 5;
                    Ell(g, Tone(p.Bone, -1), x, y, 8, 8);
                    Ell(g, Color.FromArgb(170, p.Eye), x + 1.6f, y + 1.6f, 4, 4);
                }
        }

        /// <summary>
        /// Paints forelegs and tail behind the chest, then the mane, chest, scales and dorsal
        /// spikes, then the wing, and finally the neck and head with optional glow and breath
        /// effects on top.
        /// </summary>
        private static void Drake(Graphics g, Pal p, float t, float rear, float lunge, bool elite)
        {
            float sway = (float)Math.Sin(t * 1.35f);
            // At full rear the head and chest top rise 16 units and lower chest points rise by
            // fractions of that; at full lunge the head moves 22 units left.
            float rAng = rear * 16f, lAng = lunge * 22f;
            Color body = p.Body;
            Color mane = Blend(p.Dark, p.Eye, 0.2);

            // Pass 0 draws the far leg offset 8 units right in a shaded body colour; pass 1 draws
            // the near leg in the dark colour over it.
            for (int s = 0; s < 2; s++)
            {
                Color fore = s == 0 ? Tone(body, -3) : p.Dark;
                float x = s == 0 ? 8 : 0;
                Ell(g, fore, 12 + x, -58 - rAng * 0.4f, 22, 20);
                Limb(g, fore, 20 + x, -50 - rAng * 0.4f, 30 + x, -26, 10);
                Ell(g, Tone(fore, 1), 26 + x, -30, 9, 8);
                Limb(g, fore, 30 + x, -26, 20 + x, -6, 8);
                Claw(g, Tone(p.Bone, 0), 20 + x, -6, 1);
            }

            float px = 26, py = -46;
            // Ten tail links run from (26, -46) to x = 70; a travelling sine wave of amplitude 15
            // animates them, thickness tapers from 10 to 2, and spikes are added only from the
            // fourth link on.
            for (int i = 0; i < 10; i++)
            {
                float f = i / 9f;
                float x = 26 + f * 44;
                float y = -46 + (float)Math.Sin(f * 3 + t * 1.8f) * 15 - f * 6;
                Limb(g, i % 2 == 0 ? Tone(body, -2) : p.Dark, px, py, x, y, 10 - f * 8);
                if (i > 2) Tri(g, Tone(p.Bone, 0), x, y - 4, x + 4, y - 4, x + 2, y - 12);
                px = x; py = y;
            }

            Poly(g, Tone(mane, -3), new PointF(8, -88 - rAng), new PointF(36, -120 - rAng - sway * 8), new PointF(56, -94 - rAng), new PointF(32, -78 - rAng), new PointF(12, -74 - rAng));

            // Points near the neck take the full rise and lower points take 0.4 to 0.9 of it or
            // none, so rearing tilts the chest up instead of lifting it evenly.
            PointF[] chest = { new PointF(24, -44 - rAng * 0.4f), new PointF(26, -78 - rAng * 0.7f), new PointF(-4, -94 - rAng), new PointF(-22, -80 - rAng * 0.9f), new PointF(-20, -52), new PointF(6, -42) };
            Poly(g, Tone(body, -4), chest);
            Poly(g, body, Shrink(chest, 0.5f));
            Poly(g, Tone(body, 1), Shift(Shrink(chest, 3), -1.4f, -2));

            // Four rows of six scales, where odd rows shift 3 units right and use a lighter tone
            // to stagger the pattern.
            for (int j = 0; j < 4; j++)
                for (int i = 0; i < 6; i++)
                {
                    float x = -16 + i * 6.4f + j % 2 * 3, y = -84 - rAng + j * 6;
                    Ell(g, Tone(body, j % 2 == 0 ? -2 : -1), x, y, 6, 4.4f);
                    R(g, Tone(body, 2), x + 1, y, 3, 0.5f);
                }
            for (int i = 0; i < 6; i++)
            {
                R(g, Tone(p.Bone, -1), -18 + i * 8, -54 + i % 2, 8, 5);
                R(g, Tone(p.Bone, 1), -18 + i * 8, -54 + i % 2, 8, 0.5f);
            }
            for (int r = 0; r < 8; r++)
            {
                float x = 22 - r * 6, y = -80 - rAng * 0.8f - r;
                Tri(g, Tone(p.Bone, -2), x + 3, y, x - 3, y, x, y - 15f + r);
                Tri(g, Tone(p.Bone, 2), x + 1.4f, y, x - 1.4f, y, x - 0.4f, y - 12 + r);
            }

            // Wing tip offset in the range ±20 units; the outermost tip gets only 0.6 of it, so
            // the wing flaps around its root at (2, -86).
            float flap = -20 * sway;
            PointF[] wing = { new PointF(2, -86 - rAng), new PointF(-18, -132 - rAng + flap), new PointF(14, -126 - rAng + flap),
                              new PointF(42, -102 - rAng + flap * 0.6f), new PointF(26, -76 - rAng), new PointF(6, -72 - rAng) };
            Poly(g, Tone(mane, -2), wing);
            Poly(g, mane, Shrink(wing, 0.5f));
            Poly(g, Tone(mane, 1), new PointF(2, -86 - rAng), new PointF(-18, -132 - rAng + flap), new PointF(-8, -129 - rAng + flap));
            // The wing struts reuse the wing's outer vertices, so the struts and the membrane stay
            // aligned while the wing flaps.
            PointF[] ribs = { new PointF(-18, -132 - rAng + flap), new PointF(14, -126 - rAng + flap), new PointF(42, -102 - rAng + flap * 0.6f), new PointF(26, -76 - rAng) };
            for (int i = 0; i < 4; i++)
            {
                Seg(g, Tone(body, -3), 2, -86 - rAng, ribs[i].X, ribs[i].Y, 3.4f);
                Seg(g, Tone(body, 2), 2, -87 - rAng, ribs[i].X, ribs[i].Y - 1, 1.2f);
                // Only the first three strut ends get a claw; the fourth ends at the wing's lower
                // edge.
                if (i < 3) Tri(g, Tone(p.Bone, 1), ribs[i].X, ribs[i].Y, ribs[i].X + 4, ribs[i].Y + 2, ribs[i].X - 6, ribs[i].Y - 9);
            }

            float hx = -36 - lAng, hy = -98 - rAng;
            // The neck bends through a midpoint that moves half as far as the head when lunging,
            // which keeps the curve smooth.
            Limb(g, Tone(body, -1), -14, -88 - rAng, -25 - lAng * 0.5f, -102 - rAng, 14);
            Limb(g, body, -25 - lAng * 0.5f, -102 - rAng, hx, hy, 11);
            for (int i = 0; i < 4; i++) Tri(g, Tone(p.Bone, 0), -18 - i * 5 - lAng * 0.3f, -104 - rAng - i, -14 - i * 5 - lAng * 0.3f, -102 - rAng - i, -17 - i * 5 - lAng * 0.3f, -112 - rAng - i);
            PointF[] head = { new PointF(hx + 9, hy - 9), new PointF(hx - 13, hy - 11), new PointF(hx - 28, hy - 1), new PointF(hx - 24, hy + 9), new PointF(hx + 7, hy + 8) };
            Poly(g, Tone(body, -4), head);
            Poly(g, body, Shrink(head, 0.5f));
            Poly(g, Tone(body, 1), Shift(Shrink(head, 2.4f), -1.2f, -1.2f));
            R(g, Tone(body, 3), hx - 11, hy - 10, 17, 1.4f);
            R(g, Color.FromArgb(220, 10, 8, 10), hx - 26, hy + 3, 24, 4.4f);
            // Seven lower teeth point down from the mouth line and seven upper teeth point up into
            // it.
            for (int i = 0; i < 7; i++)
            {
                Tri(g, Tone(p.Bone, 1), hx - 24 + i * 3.4f, hy + 6, hx - 22.4f + i * 3.4f, hy + 6, hx - 23 + i * 3.4f, hy + 12);
                Tri(g, Tone(p.Bone, -1), hx - 24 + i * 3.4f, hy + 4, hx - 22.4f + i * 3.4f, hy + 4, hx - 23 + i * 3.4f, hy - 1);
            }
            Glow(g, p.Eye, hx - 13, hy - 2, 15, 12, 150);
            R(g, Color.FromArgb(230, 10, 8, 10), hx - 17, hy - 6, 9, 6);
            R(g, p.Eye, hx - 15, hy - 4, 5, 3.4f);
            R(g, Color.FromArgb(235, 255, 250, 240), hx - 14, hy - 3, 1.6f, 1.6f);
            // Two swept horns: the first ends 12 units to the right of the head, and the second
            // ends 3 units to the left and 2 units higher.
            for (int i = 0; i < 2; i++)
            {
                float x = i == 0 ? 12 : -3;
                float y = -10 - 16 - i * 2;
                Seg(g, Tone(p.Bone, -2), hx - 4 - i * 8, hy - 10, hx + x, hy + y, 5);
                Seg(g, Tone(p.Bone, 0), hx - 4 - i * 8, hy - 11, hx + x, hy + y - 1, 3.4f);
                Seg(g, Tone(p.Bone, 2), hx - 4 - i * 8, hy - 12, hx + x * 0.8f, hy + y * 0.85f, 1.2f);
            }

            if (elite) Seg(g, Tone(p.Bone, 0), hx + 12, hy - 26, hx + 4, hy - 42, 3.4f);

            // The mouth glow appears only above rear = 0.2, and its alpha grows with rear; for
            // example, at rear 0.5 the glow gets 95 and the hot core gets 110.
            if (rear > 0.2f)
            {
                Glow(g, p.Eye, hx - 20, hy + 3, 22, 18, (int)(190 * rear));
                Ell(g, Color.FromArgb((int)(220 * rear), 255, 240, 190), hx - 22, hy + 1, 7, 6);
            }
            // The breath cone reaches 58·lunge units left of the mouth; at lunge 1 the first puff
            // has alpha 230 and size 5, and the last has alpha 69 and size 15.
            if (lunge > 0.05f)
                for (int i = 0; i < 14; i++)
                {
                    float f = i / 13f;
                    // The fast sine (t·20) gives each puff a flicker whose amplitude grows from 2
                    // to 9 toward the end of the cone.
                    float x = hx - 26 - f * 58 * lunge, y = hy + 4 + (float)Math.Sin(t * 20 + i) * (2 + f * 7);
                    int a = (int)(230 * lunge * (1 - f * 0.7f));
                    float sz = 5 + f * 10;
                    Glow(g, Color.FromArgb(240, 120, 40), x, y, sz, sz, a / 2);
                    Ell(g, Color.FromArgb(a, Blend(p.Eye, Color.FromArgb(255, 246, 210), 1 - f)), x - sz / 4, y - sz / 4, sz / 2, sz / 2);
                }
        }
    }
}
