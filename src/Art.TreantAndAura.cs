/*
 * Draws the wooden tree enemy and the player's essence aura entirely with GDI+ calls, and keeps a
 * cache of pre-rendered radial glow bitmaps. Treant builds the enemy from back to front: tendrils,
 * arms, trunk, surface details, head, crown and finally the swinging hand, all offset by one
 * shared sway value. The aura is split into AuraBack, drawn before the player's body, and
 * AuraFront, drawn after it. Both passes pick an essence palette and dispatch to per-essence
 * effect routines. Glow quantises alpha to a level and stamps a cached bitmap from GlowTex, so
 * each colour and level is rendered only once.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace ClickerSouls
{
    // ============================================================
    //  ART — every creature in the game is drawn here, in code.
    //  Each specimen is built from chunky little primitives
    //  (rectangles, quads, ellipses) laid out on a small logical
    //  grid, with beveled shading and a 1px dark outline. Motion
    //  is simply recomputing joint positions each frame.
    // ============================================================
    internal static partial class Art
    {
        // ---------------- wooden Harbinger (the enemy) -------------
        private static void Treant(Graphics g, Pal p, float t, float rear, float lunge, bool elite)
        {
            // Sway swings between -1.8 and +1.8 as t advances; the trunk top, the head, the grain
            // lines and the shoulders all add it so the upper body leans as one piece.
            float sway = (float)Math.Sin(t * 0.9f) * 1.8f;
            Color wood = p.Wood;
            // This colour comes from mixing the wood colour with the eye colour at weight 0.28;
            // only the bark patches use it.
            Color woodDark = Blend(wood, p.Eye, 0.28);
            // -- REACH MAW: a half-circle of whip-thin, curling tendrils, three on
            //    each side of the waist, each tip reaching out to menace the player.
            for (int i = 0; i < 6; i++)
            {
                // With six steps of 0.52 rad, the angle runs from -1.3 (i=0) to 1.3 (i=5), so
                // three tendrils fall on each side of centre.
                float ang = -1.3f + i * 0.52f;                           // -1.3 .. 1.3 rad
                // Example: i=0 gives sin(-1.3)*34 ≈ -32.8 and i=2 gives sin(-0.26)*34 ≈ -8.8, so
                // the outer tendrils reach farthest sideways.
                float reach = (float)Math.Sin(ang) * 34f;                // ±34, widest at the ends
                Color shade = (i % 2 == 0) ? Tone(wood, -3) : Tone(wood, -1);   // alternating depth
                // Thickness is 4.5 at i=0 and i=5 and 6.5 at i=2 and i=3, tapering symmetrically
                // around 2.5.
                float thick = 7f - (float)Math.Abs(i - 2.5f);            // thicker near the middle

                // Each tendril starts at 30% of its reach near the waist at y=-34 and ends at full
                // reach near y=-4. The tip block and catch-light on the next lines reuse those
                // endpoints.
                Limb(g, shade, reach * 0.3f, -34f, reach, -4f, thick);   // main coil
                R(g, Tone(shade, -2), reach - 5f, -6f, 11f, 6f);               // gnarled curling tip
                Seg(g, Tone(shade, 1), reach * 0.3f, -36f, reach, -6f, 0.5f);  // inner catch-light
            }
            // arms at the waist
            Limb(g, wood, -9f, -54f, -11f, -30f, 16f);
            // Both waist arms are drawn after the tendrils, so they overlap the tendrils' roots.
            Limb(g, wood, 9f, -54f, 12f, -30f, 16f);
            // tapered trunk + grain + inner light line
            PointF[] trunk = { new PointF(-19f, -38f), new PointF(19f, -38f), new PointF(22f + sway, -108f), new PointF(-21f + sway, -108f) };
            // The trunk's bottom corners are fixed and its top corners carry sway, so only the top
            // leans. It is painted as an outline fill, a slightly shrunk body fill and a shifted
            // inner highlight, in that order.
            Poly(g, Tone(wood, -4), trunk);
            Poly(g, wood, Shrink(trunk, .5f));
            Poly(g, Tone(wood, 1), Shift(Shrink(trunk, 4f), -2f, -1f));
            // This strip covers the right side of the trunk from x=8 to the edge and follows the
            // same swaying top edge, shading one flank.
            Poly(g, Tone(wood, -3), new PointF[] { new PointF(8f, -38f), new PointF(19f, -38f), new PointF(22f + sway, -108f), new PointF(11f + sway, -108f) });
            for (int i = 0; i < 8; i++)
            {
                // Despite its name, this value is the horizontal position of each grain line. It
                // runs from -15 to about 15.8 in steps of 4.4, and each line's top end shifts by
                // 60% of sway.
                float y = -15f + i * 4.4f;
                // Every third line uses a different tone step, so the grain does not look uniform.
                Seg(g, Tone(wood, i % 3 == 0 ? -3 : -2), y, -42f, y + sway * 0.6f, -102f, 1.4f);
                Seg(g, Tone(wood, 1), y + 1f, -42f, y + 1f + sway * 0.6f, -102f, 0.5f);
            }
            // knot holes
            for (int i = 0; i < 3; i++)
            {
                // The first value here is passed as the horizontal position and the second as the
                // vertical one. The three knots sit at x -11, -2 and 7, with y alternating between
                // -78 and -58.
                float ky = -11 + i * 9, kx = -78 + (i % 2) * 20;
                Ell(g, Tone(wood, -3), ky, kx, 10f, 8f);
                // The inner hole is offset 2 units right and down from the outer ring, and a thin
                // highlight sits along its top.
                Ell(g, Tone(wood, -4), ky + 2f, kx + 2f, 6f, 4.4f);
                Ell(g, Tone(wood, 1), ky + 1f, kx, 8f, 2f);
            }
            // darker bark patches
            for (int i = 0; i < 10; i++)
            {
                // The modulo wraps the positions. For example, i=6 gives 36%36=0 and repeats
                // x=-18, so the ten patches spread over x -18..12 and y -46..-99 without a random
                // source.
                float x = -18 + (i * 6 % 36), y = -46 - (i * 11 % 54);
                Ell(g, Tone(woodDark, i % 2 == 0 ? 0 : -2), x, y, 9f, 5f);
                Ell(g, Tone(woodDark, 2), x + 1f, y, 5f, 2f);
            }
            // skin-gnawing worms, mostly hidden under the bark
            for (int i = 0; i < 5; i++)
            {
                // Five worms are spaced 11 units apart, with their rows alternating between y=-62
                // and y=-82.
                float x = -20 + i * 11, y = -62 - (i % 2) * 20;
                Ell(g, Tone(p.Bone, -1), x - 4f, y - 4f, 12f, 6f);
                // A semi-transparent eye-coloured body sits over the bone-coloured base, and the
                // small rectangle on the next line is drawn on top of it.
                Ell(g, Color.FromArgb(210, p.Eye), x - 3f, y - 3f, 9f, 3.4f);
                R(g, Tone(p.Bone, -2), x, y, 3f, 5f);
            }
            // carved head: dark maw, glowing eyes and a row of teeth
            float hx = sway, hy = -116;
            // The head anchor follows sway horizontally at height -116. These five points form a
            // lopsided pentagon whose peak is just right of centre.
            PointF[] head = { new PointF(hx - 20f, hy + 9f), new PointF(hx - 15f, hy - 15f), new PointF(hx + 2f, hy - 22f), new PointF(hx + 20f, hy - 11f), new PointF(hx + 20f, hy + 9f) };
            Poly(g, Tone(wood, -1), head);
            Poly(g, Tone(wood, 1), Shift(Shrink(head, 2f), -1f, -1f));
            // The near-black, almost opaque quad is the maw. It is drawn before the eye glow so
            // the glow lights it.
            Poly(g, Color.FromArgb(248, 10, 8, 8), new PointF[] { new PointF(hx - 13f, hy + 5f), new PointF(hx - 10f, hy - 11f), new PointF(hx + 9f, hy - 13f), new PointF(hx + 13f, hy + 3f) });
            // The eye glow is alpha 120. When GlowLevels is 16, Glow maps this to level
            // (120*16+255)/256 = 8.
            Glow(g, p.Eye, hx, hy - 4f, 26f, 18f, 120);
            Tri(g, p.Eye, hx - 10f, hy - 7f, hx - 2f, hy - 7f, hx - 6f, hy - 1f);
            Tri(g, p.Eye, hx + 2f, hy - 8f, hx + 10f, hy - 8f, hx + 7f, hy - 2f);
            R(g, Color.FromArgb(230, 255, 250, 230), hx - 7f, hy - 6f, 1.6f, 1.6f);
            // Seven teeth sit 3.6 units apart from hx-11. Each is a small triangle pointing upward
            // from the maw's lower edge.
            for (int i = 0; i < 7; i++)
            {
                Tri(g, Tone(wood, 2), hx - 11f + i * 3.6f, hy + 5f, hx - 8f + i * 3.6f, hy + 5f, hx - 10f + i * 3.6f, hy - 2f);
            }
            // CROWN BRANCHES -- fanning up from the top of the head,
            // each forking in two at its tip
            for (int i = 0; i < 6; i++)
            {
                // The angles run from -2.45 to -0.05 rad. Their sines are negative, so every
                // branch fans upward from the top of the head.
                float a = -2.45f + i * 0.48f;
                // The branch ends lie on an ellipse 32 wide and 24 tall, centred 14 units above
                // the head anchor.
                float ex = hx + (float)Math.Cos(a) * 32f, ey = hy - 14f + (float)Math.Sin(a) * 24f;
                Limb(g, Tone(wood, -2), hx + sway * 0.4f, hy - 12f, ex, ey, 4.4f);
                Seg(g, Tone(wood, 1), hx + sway * 0.4f, hy - 13f, ex, ey - 1f, 0.5f);
                // The longer fork turns 0.45 rad one way for 15 units, and the shorter fork on the
                // next branch line turns 0.6 rad the other way for 11.
                float fx = ex + (float)Math.Cos(a - 0.45f) * 15f;
                float fy = ey + (float)Math.Sin(a - 0.45f) * 15f;
                Limb(g, Tone(wood, -3), ex, ey, fx, fy, 2.4f);
                Limb(g, Tone(wood, -3), ex, ey, ex + (float)Math.Cos(a + 0.6f) * 11f, ey + (float)Math.Sin(a + 0.6f) * 11f, 2.4f);
                // Only elite enemies get a glow and a bright dot at the tip of each long fork.
                if (elite)
                {
                    Glow(g, p.Eye, fx, fy, 9f, 9f, 150);
                    R(g, Tone(p.Eye, 2), fx - 1f, fy - 1f, 2f, 2f);
                }
            }
            // -- swinging hand: pivots at the shoulder, drawn back by rear and thrown by lunge
            float handAng = -50f - rear * 60f + lunge * 150f;
            // The hand angle is in degrees. At rest it is -50; rear=1 pulls it to -110 and lunge=1
            // throws it to +100. The state is saved because the translate and rotate calls below
            // must not leak into later drawing.
            GraphicsState s = g.Save();
            // Translating to the shoulder before rotating makes the arm pivot there; reversing the
            // two calls would rotate around the figure's origin instead.
            g.TranslateTransform(-18f + sway, -96f);
            g.RotateTransform(handAng);
            Limb(g, wood, 0, 0, -8, 28, 12);
            Ell(g, Tone(wood, 1), -8, 22, 13f, 11f);
            Limb(g, wood, -8, 28, -15, 54, 10f);
            Seg(g, Tone(wood, 1), -1, 2, -13, 52, 0.5f);
            // Five fingers spread from x -24 to 0 around the wrist at (-15, 54). Their tips
            // alternate between depth 70 and 76.
            for (int k = 0; k < 5; k++)    // bent fingers curling inward, wider to grab
                Limb(g, Tone(wood, -2), -15, 54, -24 + k * 6, 70 + (k % 2) * 6, 4);
            // Restore must match the Save above. The far arm after this line is drawn in plain
            // coordinates and does not swing.
            g.Restore(s);
            // The far arm's shoulder follows sway, but its elbow, wrist and fingers are fixed, so
            // only the upper segment stretches.
            Limb(g, Tone(wood, -3), 18 + sway, -96f, 32, -72, 10f);
            Ell(g, Tone(wood, -2), 27, -76, 11f, 10f);
            Limb(g, Tone(wood, -3), 32, -72, 37, -44, 8f);
            for (int k = 0; k < 4; k++)
                Limb(g, Tone(wood, -3), 37, -44, 43 + k * 4, -32 + k * 5, 3.4f);
        }
        // colour with an absolute alpha 0..255 (clamped)
        private static Color Al(double a, Color c)
        {
            // Out-of-range alpha is clamped and fractions are truncated. For example, Al(300, c)
            // gives 255, Al(-5, c) gives 0 and Al(12.9, c) gives 12.
            int alpha = a < 0 ? 0 : a > 255 ? 255 : (int)a;
            // The colour's own alpha is discarded; only its RGB is kept.
            return Color.FromArgb(alpha, c.R, c.G, c.B);
        }
        // colour with a fractional alpha 0..1
        private static Color Af(double a, Color c)
        {
            // The fraction is scaled to 0..255 and clamped by Al. For example, 0.5 becomes 127.5
            // and truncates to 127.
            return Al(a * 255, c);
        }
        // 16-level radial glow, pre-rendered once per colour and level and cached.
        // Premultiplied pixels, quadratic falloff from the centre to the rim.
        private static Bitmap GlowTex(Color c, int lvl)
        {
            // The key packs the colour's RGB into the low 24 bits and the level into the top byte.
            // Colours that differ only in alpha therefore share one texture.
            int key = (c.ToArgb() & 0xFFFFFF) | (lvl << 24);
            Bitmap bmp;
            // A cached hit returns the shared bitmap instance stored in _glowCache, so callers
            // draw with it but do not own it.
            if (_glowCache.TryGetValue(key, out bmp)) return bmp;
            // Peak alpha is 16 per level, clamped at 255. Level 8 gives 128, and level 16 gives
            // 256, which clamps to 255.
            float peak = Math.Min(255f, lvl * 16f);
            int[] px = new int[GlowN * GlowN];
            float half = GlowN / 2f;
            for (int py = 0; py < GlowN; py++)
            {
                for (int pxx = 0; pxx < GlowN; pxx++)
                {
                    // Adding 0.5 samples each pixel at its centre and normalises by half the size,
                    // so the rim of the inscribed circle sits at distance 1.
                    float dx = (pxx - half + 0.5f) / half;
                    float dy = (py - half + 0.5f) / half;
                    double d = Math.Sqrt(dx * dx + dy * dy);
                    // Pixels at or beyond distance 1 stay zero, which is fully transparent, so the
                    // square bitmap draws as a disc.
                    if (d >= 1) continue;
                    // Falloff is quadratic. With peak 128, a pixel at d=0.5 gets 128*0.25 = 32.
                    int al = (int)(peak * (1 - d) * (1 - d));
                    if (al <= 0) continue;
                    // Each channel is premultiplied by alpha with rounding (+127 before dividing
                    // by 255), as the PArgb format below requires.
                    int r = (c.R * al + 127) / 255;
                    int gr = (c.G * al + 127) / 255;
                    int b = (c.B * al + 127) / 255;
                    px[py * GlowN + pxx] = (al << 24) | (r << 16) | (gr << 8) | b;
                }
            }
            // The bitmap's premultiplied pixel format must match how the pixels above were packed.
            bmp = new Bitmap(GlowN, GlowN, PixelFormat.Format32bppPArgb);
            BitmapData data = bmp.LockBits(new Rectangle(0, 0, GlowN, GlowN), ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb);
            try
            {
                for (int row = 0; row < GlowN; row++)
                    Marshal.Copy(px, row * GlowN, new IntPtr(data.Scan0.ToInt64() + row * data.Stride), GlowN);
            }
            finally
            {
                // UnlockBits runs in finally, so the bitmap is unlocked even if a copy throws.
                bmp.UnlockBits(data);
            }
            _glowCache[key] = bmp;
            return bmp;
        }
        // Soft radial glow centred on (cx, cy); alpha is quantised to the cached levels.
        public static void Glow(Graphics g, Color c, float cx, float cy, float rx, float ry, int alpha)
        {
            // Nothing is drawn for zero or negative alpha, or when either radius is 0.5 or less.
            if (alpha <= 0 || rx <= 0.5f || ry <= 0.5f) return;
            // This rounds alpha up to the nearest level. When GlowLevels is 16, alpha 120 gives
            // (1920+255)/256 = 8 and alpha 255 gives 16. The clamps below keep any input within
            // 1..GlowLevels.
            int lvl = (alpha * GlowLevels + 255) / 256;
            if (lvl < 1) lvl = 1;
            if (lvl > GlowLevels) lvl = GlowLevels;
            // The texture is stretched to a 2rx by 2ry box centred on (cx, cy), so one cached
            // bitmap serves every size and ellipse shape.
            g.DrawImage(GlowTex(c, lvl), cx - rx, cy - ry, rx * 2f, ry * 2f);
        }
        // ---------------- essence auras (cast light around the player) -------
        // Two passes so the body passes through the light: AuraBack draws the
        // glow, ground and effects BEFORE the creature (it reads as surrounding
        // it), AuraFront draws a faint haze over the front from in FRONT of it.
        public static void AuraBack(Graphics g, Essence e, float x, float y, float hw, float hh, float t, float amp)
        {
            // No essence, or an amplitude of 0.02 or less, draws nothing. Amplitudes above 1 are
            // clamped.
            if (e == Essence.None || amp <= 0.02f) return;
            if (amp > 1f) amp = 1f;
            Ess p = Essences.Of(e);
            // This full-alpha value is passed to the flame tongues only; the other effects scale
            // by amp themselves.
            int a = (int)(255f * amp);
            // These three oscillators use unrelated frequencies so the glows do not pulse in step.
            // Breathe ranges over 0.6..1.0, pulse over 0.52..1.0 and flicker over 0.68..1.0.
            float breathe = 0.8f + 0.2f * (float)Math.Sin(t * 1.31f + 2.1f);
            float pulse = 0.76f + 0.24f * (float)Math.Sin(t * 2.37f);
            float flicker = 0.84f + 0.16f * (float)Math.Sin(t * 11.7f) * (float)Math.Sin(t * 5.3f + 0.7f);
            // The ground pool is drawn first so every later layer sits over it.
            AuraGround(g, p, e, x, y, hw, t, amp);
            // There are three stacked glows: a wide body halo, a tighter core glow and a flat band
            // of light at foot level.
            Glow(g, p.Glow, x, y - hh * 0.48f, (hw + 62f) * breathe, (hh * 0.8f + 40f) * breathe, (int)(74f * amp));
            Glow(g, p.Core, x, y - hh * 0.4f, (hw + 26f) * pulse, (hh * 0.46f + 16f) * pulse, (int)(58f * amp * flicker));
            Glow(g, p.Glow, x, y - 3f, hw + 58f, 26f, (int)(112f * amp * pulse));
            // The burst ring comes before the essence effect so the flames, bubbles and similar
            // effects overlap it.
            AuraBurst(g, p, x, y, hw, hh, t, amp, BurstPeriod(e));
            switch (e)
            {
                case Essence.Flame: Tongues(g, p, x, y, hw, hh, t, amp, a, 1f, 6); break;
                case Essence.Blood: Tongues(g, p, x, y, hw, hh, t, amp, a, 0.7f, 5); break;
                case Essence.Toxic: Bubbles(g, p, x, y, hw, hh, t, amp, true); break;
                case Essence.Soul: Wisps(g, p, x, y, hw, hh, t, amp, true); break;
                case Essence.Frost: Shards(g, p, x, y, hw, hh, t, amp, true); break;
                case Essence.Storm: Arcs(g, p, x, y, hw, hh, t, amp, true); break;
                case Essence.Void: VoidRings(g, p, x, y, hw, hh, t, amp, true); break;
                // Every essence not named above falls through to Pillars.
                default: Pillars(g, p, x, y, hw, hh, t, amp, true); break;
            }
            // Passing true draws only the motes on the far half of each orbit ring; AuraFront
            // passes false for the near half.
            AuraOrbits(g, p, e, x, y, hw, hh, t, amp, true);
            AuraTendrils(g, p, e, x, y, hw, hh, t, amp, 7);
            AuraMotes(g, p, e, x, y, hw, hh, t, amp, 18);
            AuraSparks(g, p, x, y, hw, hh, t, amp, SparkRate(e));
            AuraGlyphs(g, p, e, x, y, hw, hh, t, amp, GlyphCount(e));
        }
        /// <summary>
        /// This pass must be drawn after the player's body. It reuses the effects at reduced size
        /// or strength and with shifted time offsets, so it does not retrace the back layer.
        /// </summary>
        public static void AuraFront(Graphics g, Essence e, float x, float y, float hw, float hh, float t, float amp)
        {
            if (e == Essence.None || amp <= 0.02f) return;
            if (amp > 1f) amp = 1f;
            Ess p = Essences.Of(e);
            int a = (int)(255f * amp);
            switch (e)
            {
                // The front flames use half width, about a third of the height, half amplitude and
                // three tongues, with time advanced by 3.
                case Essence.Flame: Tongues(g, p, x, y, hw * 0.5f, hh * 0.34f, t + 3f, amp * 0.5f, a, 1f, 3); break;
                case Essence.Blood: Tongues(g, p, x, y, hw * 0.5f, hh * 0.3f, t + 3f, amp * 0.5f, a, 0.7f, 3); break;
                case Essence.Toxic: Bubbles(g, p, x, y, hw, hh, t + 2f, amp * 0.55f, false); break;
                case Essence.Soul: Wisps(g, p, x, y, hw, hh, t + 2f, amp * 0.55f, false); break;
                case Essence.Frost: Shards(g, p, x, y, hw, hh, t + 2f, amp * 0.55f, false); break;
                case Essence.Storm: Arcs(g, p, x, y, hw, hh, t + 2f, amp * 0.55f, false); break;
                case Essence.Void: VoidRings(g, p, x, y, hw, hh, t + 2f, amp * 0.55f, false); break;
                default: Pillars(g, p, x, y, hw, hh, t + 2f, amp * 0.55f, false); break;
            }
            // Orbits take the same t and amp as the back pass. That keeps the far/near split
            // consistent, so each mote appears in exactly one pass.
            AuraOrbits(g, p, e, x, y, hw, hh, t, amp, false);
            AuraTendrils(g, p, e, x, y, hw * 0.6f, hh * 0.7f, t + 5.1f, amp * 0.6f, 4);
            AuraMotes(g, p, e, x, y, hw * 0.7f, hh * 0.8f, t + 4.7f, amp * 0.8f, 9);
            AuraSparks(g, p, x, y, hw * 0.8f, hh * 0.7f, t + 2.3f, amp * 0.85f, SparkRate(e) * 0.7f);
        }
        /// <summary>
        /// Sparks per unit of t. AuraSparks starts a new batch each time t*rate crosses an integer,
        /// so Storm's 26 gives the fastest turnover.
        /// </summary>
        private static float SparkRate(Essence e)
        {
            switch (e)
            {
                case Essence.Storm: return 26;
                case Essence.Blood: return 15;
                case Essence.Flame: return 12;
                case Essence.Holy: return 8;
                case Essence.Frost: return 6;
                case Essence.Void: return 5;
                default: return 7;
            }
        }
        /// <summary>
        /// The number of twinkling glyphs drawn around the body. Zero means essences not listed get
        /// none.
        /// </summary>
        private static int GlyphCount(Essence e)
        {
            switch (e)
            {
                case Essence.Void: return 5;
                case Essence.Holy: return 4;
                case Essence.Soul: return 3;
                case Essence.Storm: return 2;
                default: return 0;
            }
        }
        /// <summary>
        /// The burst ring repeats every period units of t, and AuraBurst shows it only in the first
        /// 42% of each cycle.
        /// </summary>
        private static float BurstPeriod(Essence e)
        {                                            // sparse: big events, not a rhythm
            switch (e)
            {
                case Essence.Blood: return 1.7f;
                case Essence.Storm: return 2.3f;
                case Essence.Soul: return 3.1f;
                case Essence.Void: return 2.6f;
                case Essence.Holy: return 3.7f;
                default: return 4.3f;
            }
        }
        // Even, soft ambient light under the character: ONE pool under the feet,
        // gently breathing, with small embers and a dotted ring of light.
        private static void AuraGround(Graphics g, Ess p, Essence e, float x, float y, float hw, float t, float amp)
        {
            // The pool is hw+34 wide by 11 tall in half-axes. The factor breath shrinks it by up
            // to 20% as it breathes.
            float rx = hw + 34f, ry = 11;
            float breath = 0.9f + 0.1f * (float)Math.Sin(t * 1.7f);                 // gentle 'breathing'
            for (int i = 5; i >= 1; i--)                                        // 5 soft layers
            {
                // The layers go from the outermost (k=1) inward. Alpha grows inward from 0.054*amp
                // at k=1 to 0.126*amp at k=0.2, and the overlap brightens the centre.
                float k = (i / 5f);
                Ell(g, Af((0.12 * amp) * (1.2 - k * 0.75), p.Glow),
                    x - rx * k * breath, y - ry * k * breath * 0.9f, rx * 2 * k * breath, ry * 2 * k * breath);
            }
            // Two fixed inner ellipses add a half-size glow disc and a quarter-size core spot on
            // top of the layers.
            Ell(g, Af(0.30 * amp, p.Glow), x - rx * 0.52f, y - ry * 0.52f, rx * 1.04f, ry * 1.04f);
            Ell(g, Af(0.34 * amp, p.Core), x - rx * 0.26f, y - ry * 0.3f, rx * 0.52f, ry * 0.6f);
            // tiny embers rising from the ground, slowly and steadily, staying under the feet
            for (int i = 0; i < 6; i++)
            {
                // Each ember completes a cycle every 1/0.42 ≈ 2.4 units of t. Staggering by 0.167
                // spreads the six embers about a sixth of a cycle apart.
                float c = ((t * 0.42f + i * 0.167f) % 1f);                      // 0 at the ground, 1 at the top
                // The embers drift outward from 25% to 110% of the pool radius while the swell
                // brightens and then fades them.
                float reach = 0.25f + c * 0.85f;
                float swell = (float)Math.Sin(c * Math.PI);                     // 0 -> 1 -> 0 up
                float a0 = i * 1.05f + t * 0.30f;
                float ex = x + (float)Math.Cos(a0) * rx * reach;
                float ey = y - 1f + (float)Math.Sin(a0) * ry * reach;
                float w = 3.4f + swell * 3.4f;
                R(g, Af(0.34 * amp * swell, p.Glow), ex - w * 0.5f, ey, w, 0.7f);
            }
            for (int i = 0; i < 22; i++)                                        // a dotted ring of light around the pool
            {
                // There are 22 dots evenly spaced on the pool ellipse. The ring turns at 0.5 rad
                // per unit of t, or at -0.9 (the other way, faster) for Void.
                float a = i * 6.283f / 22f + t * (e == Essence.Void ? -0.9f : 0.5f);
                // Each dot's radius and brightness wobble by ±10% with its own phase.
                float s = 1f + 0.1f * (float)Math.Sin(t * 3.1f + i * 1.7f);
                R(g, Af(0.30 * amp * s, p.Core),
                    x + (float)Math.Cos(a) * rx * s, y + (float)Math.Sin(a) * ry * s, 1.3f, 1f);
            }
        }
        // Shared orbit ring: the same depth-test (and therefore the same shading)
        // whether it is drawn behind or in front of the body.
        // ---- ORBITING RINGS (the aura's spinning motes) -----------------
        // Three tilted rings of 5..7 motes each, stacked up the body. Each mote
        // sits at its angle on a flat tilted ellipse (dx across, bank tilting it).
        // On the far half it is smaller and dimmer and drawn in the back pass,
        // on the near half in the front pass. Void spins the other way.
        private static void AuraOrbits(Graphics g, Ess p, Essence e, float x, float y,
            float hw, float hh, float t, float amp, bool back)
        {
            // Void reverses the spin of every ring.
            float dir = (e == Essence.Void) ? -1f : 1f;
            for (int r = 0; r < 3; r++)
            {
                // The rings sit at 22%, 50% and 78% of the body height. Their half-widths are
                // hw+20, hw+27 and hw+34, their half-heights are 7, 10.4 and 13.8, and they hold
                // 5, 6 and 7 motes.
                float cy = y - hh * (0.22f + r * 0.28f);
                float a0 = hw + 20f + r * 7f;
                float b0 = 7f + r * 3.4f;
                // The middle ring banks the opposite way from the other two, so the three rings
                // tilt against each other.
                float bank = (r == 1) ? -0.16f : 0.13f;
                // Higher rings spin slower: 0.85, 0.66 and 0.47 rad per unit of t.
                float spin = dir * (0.85f - r * 0.19f);
                int n = 5 + r;
                for (int i = 0; i < n; i++)
                {
                    float a = i * 6.283f / n + t * spin + r * 1.9f;
                    float cs = (float)Math.Cos(a), sn = (float)Math.Sin(a);
                    // In screen coordinates a negative sine places the mote above the ring's
                    // centre line, which is treated as the far side.
                    bool far = sn < 0f;                // upper half: the far side of the ring
                    if (far != back) continue;
                    // The bank term adds a slope proportional to the horizontal offset, which
                    // tilts the whole ellipse.
                    float dx = cs * a0, dyv = sn * b0 + dx * bank;
                    // Depth is 0.62 at the top of the ring and 1.0 at the bottom, and it scales
                    // both mote size and alpha.
                    float depth = 0.62f + 0.38f * (sn * 0.5f + 0.5f);  // small and dim across the far sweep
                    // The hash index depends only on ring and slot, so each mote keeps a constant
                    // size from frame to frame.
                    float sz = (2f + Hash(r * 61 + i * 17) * 2.1f) * depth;
                    float da = 0.86f * amp * depth;
                    float ox = x + dx, oy = cy + dyv;
                    for (int k = 1; k <= 3; k++)       // 3 trailing dust notes behind the spin
                    {
                        // The trail dots step back along the spin by 0.055*spin per dot, with
                        // alpha falling as 1/k. They are not depth-tested separately and always
                        // follow their mote's pass.
                        float a2 = a - spin * k * 0.055f;
                        float tx = x + (float)Math.Cos(a2) * a0;
                        float ty = cy + (float)Math.Sin(a2) * b0 + (float)Math.Cos(a2) * a0 * bank;
                        Ell(g, Af(da * 0.26 / k, p.Glow), tx - sz * 0.5f, ty - sz * 0.5f, sz, sz);
                    }
                    Mote(g, p, ox, oy, sz, da);
                }
            }
        }
        private static void AuraTendrils(Graphics g, Ess p, Essence e, float x, float y,
            float hw, float hh, float t, float amp, int n)
        {
            // For Void and Blood, rise is negative and limited to 35% of the length, so those
            // tendrils sag downward instead of climbing.
            bool rev = (e == Essence.Void || e == Essence.Blood);  // these drift downward
            for (int i = 0; i < n; i++)
            {
                float seed = Hash(i * 313 + 5);
                // Each tendril has its own speed (0.24..0.46 per unit of t) and phase from its
                // seed. It grows and shrinks through one sine hump per cycle.
                float k = (t * (0.24f + seed * 0.22f) + seed) % 1f;          // free-drifting cycle
                float swell = (float)Math.Sin(k * Math.PI);
                // Nearly invisible tendrils at the start or end of a cycle are skipped.
                if (swell < 0.03f) continue;
                // Even tendrils sit on the left and odd ones on the right. Their anchors spread
                // across 45%..100% of hw and up to half the body height.
                float side = (i % 2 == 0) ? -1f : 1f;
                float ax2 = x + side * (hw * (0.45f + seed * 0.55f));
                float ay2 = y - 4f - Hash(i * 313 + 11) * hh * 0.5f;
                float len = (hh * 0.42f + 14f) * (0.55f + seed * 0.6f);
                float amt = (0.9f + seed * 1.6f) * side;            // how far out it snakes
                float px = ax2, py = ay2;
                // The seven segments chain end to end, with each one starting where the previous
                // ended. The wobble amplitude grows toward the tip.
                for (int j = 1; j <= 7; j++)            // piecewise: 7 segments up the tendril
                {
                    float v = j / 7f;
                    float rise = (rev ? -v * len * 0.35f : v * len);
                    float wob = (float)Math.Sin(v * 3.0f + t * 2.1f + i) * amt * (3f + v * 7f);
                    float tx = ax2 + wob + side * v * 5f;
                    // The vertical extent also scales by k, so a tendril extends as its cycle
                    // advances.
                    float ty = ay2 - rise * k;
                    float w = (1.9f - v * 1.5f) * (0.7f + swell * 0.6f);
                    // Width tapers from about 1.9 at the base but never drops below 0.35.
                    if (w < 0.35f) w = 0.35f;
                    // A wide, faint glow stroke is drawn under the narrow bright core stroke of
                    // the same segment.
                    Seg(g, Af(0.24 * amp * swell * (1 - v * 0.5f), p.Glow), px, py, tx, ty, w * 2.1f);
                    Seg(g, Af(0.78 * amp * swell * (1 - v * 0.65f), p.Core), px, py, tx, ty, w);
                    px = tx; py = ty;
                }
                R(g, Af(0.85 * amp * swell, p.Core), px - 0.7f, py - 0.7f, 1.4f, 1.4f);  // the needle-tip point
            }
        }
        private static void AuraMotes(Graphics g, Ess p, Essence e, float x, float y,
            float hw, float hh, float t, float amp, int n)
        {
            for (int i = 0; i < n; i++)
            {
                int seed = i * 733 + 17;
                float speed = 0.3f + Hash(seed) * 0.45f;
                // Each mote has a lifetime phase from 0 to 1, driven by its own speed and offset.
                // At 1 it has fully faded.
                float kf = (t * speed + Hash(seed + 7)) % 1f;     // 0 = seed, 1 = gone
                // The angle around the body drifts over time, faster (1.1) for Void than for the
                // others (0.35).
                float a0 = Hash(seed + 13) * 6.283f + t * (e == Essence.Void ? 1.1f : 0.35f);
                float cs = (float)Math.Cos(a0), sn = (float)Math.Sin(a0);
                float cx2, cy2;
                switch (e)
                {
                    case Essence.Void:
                        // Void motes start outside the body on an ellipse and spiral inward to its
                        // centre as kf approaches 1.
                        cx2 = x + cs * (hw + 46f) * (1f - kf);
                        cy2 = y - hh * 0.5f + sn * (hh * 0.46f) * (1f - kf);
                        break;
                    case Essence.Blood:                      // drip off the shoulders
                        cx2 = x + cs * (hw + 6f + kf * 30f);
                        // Blood motes arc up by up to 26% of the height mid-life, then the kf²
                        // term pulls them down by up to 26 units.
                        cy2 = y - hh * 0.42f - (float)Math.Sin(kf * 3.14f) * hh * 0.26f + kf * kf * 26f;
                        break;
                    case Essence.Frost:                      // drifts up around the body
                        cx2 = x + cs * (hw + 14f) + (float)Math.Sin(t * 0.8f + i) * 5f;
                        cy2 = y - 8f - kf * (hh * 0.8f + 14f);
                        break;
                    case Essence.Toxic:                      // rises straight up
                        cx2 = x + cs * (hw + 10f);
                        cy2 = y - 4f - kf * (hh + 10f);
                        break;
                    default:                                 // Flame / Holy / Soul: rise
                        cx2 = x + cs * (hw + 10f) * (1f - kf * 0.35f) + (float)Math.Sin(t * 2f + i) * 3f;
                        cy2 = y - 4f - kf * (hh + 30f);
                        break;
                }
                // Alpha falls with (1-kf)(1-0.35kf). For example, kf=0.5 at amp=1 gives
                // 235*0.5*0.825 ≈ 96.
                int a = (int)(235 * amp * (1f - kf) * (1f - kf * 0.35f));
                if (a < 5) continue;
                float s = 1f + Hash(seed + 29) * 1.7f;
                // Mote takes a 0..1 fraction, so the 0..255 value is divided back down.
                Mote(g, p, cx2, cy2, s, a / 255.0);
            }
        }
        // A round mote: dim halo + bright disc + a white tip-dot when large.
        private static void Mote(Graphics g, Ess p, float x, float y, float s, double a)
        {
            // Near-invisible or tiny motes are skipped.
            if (a < 0.02 || s < 0.2f) return;
            // Three layers go from widest and faintest to smallest and brightest: a 4.2x halo, a
            // 2.3x glow and a 1x core disc.
            Ell(g, Af(a * 0.16, p.Glow), x - s * 2.1f, y - s * 2.1f, s * 4.2f, s * 4.2f);
            Ell(g, Af(a * 0.42, p.Glow), x - s * 1.15f, y - s * 1.15f, s * 2.3f, s * 2.3f);
            Ell(g, Af(a * 0.95, p.Core), x - s * 0.5f, y - s * 0.5f, s, s);
            // Only motes larger than 1.3 get the whitened highlight, offset slightly up and left.
            if (s > 1.3f) Ell(g, Af(a, Blend(p.Core, Color.White, 0.6)), x - s * 0.22f, y - s * 0.26f, s * 0.44f, s * 0.44f);
        }
        // Occasional bright four-pointed sparks with a soft halo.
        private static void AuraSparks(Graphics g, Ess p, float x, float y,
            float hw, float hh, float t, float amp, float rate)
        {
            // The integer part of t*rate selects a batch of sparks, so a new batch starts rate
            // times per unit of t.
            float tt = t * rate;
            int seed0 = (int)tt;
            // Frac is 1 at the start of a batch and falls toward 0, so each batch fades out before
            // the next replaces it.
            float frac = 1f - (tt - seed0);
            for (int i = 0; i < 7; i++)
            {
                int seed = seed0 * 31 + i * 97;
                // Of the seven candidate slots, any whose hash exceeds 0.5 is skipped, so the
                // spark count varies from batch to batch.
                if (Hash(seed) > 0.5f) continue;
                // Sparks are placed within hw+24 on either side of x and up to hh+14 above the
                // feet.
                float x0 = x + (Hash(seed + 3) * 2 - 1) * (hw + 24f);
                float y0 = y - 6 - Hash(seed + 9) * (hh + 14f);
                int a = (int)(245 * amp * frac);
                if (a < 8) continue;
                float len = 2.4f + Hash(seed + 15) * 5f;
                for (int k = 0; k < 4; k++)
                {
                    float ddx = (k == 0) ? 1 : (k == 1) ? -1 : 0;          // right, left, down, up
                    float ddy = (k == 2) ? 1 : (k == 3) ? -1 : 0;
                    // The horizontal arms use the full length and the vertical arms 62% of it,
                    // giving a wide four-point star.
                    float ln = len * (k < 2 ? 1 : 0.62f);
                    Seg(g, Af(a / 255.0 * 0.3, p.Glow), x0, y0, x0 + ddx * ln, y0 + ddy * ln, 2.2f);
                    Seg(g, Af(a / 255.0 * 0.85, p.Core), x0, y0, x0 + ddx * ln, y0 + ddy * ln, 0.8f);
                }
                // A faint halo goes under the spark and a whitened centre dot over it.
                Ell(g, Af(a / 255.0 * 0.45, p.Glow), x0 - 2.2f, y0 - 2.2f, 4.4f, 4.4f);
                Ell(g, Af(a / 255.0, Blend(p.Core, Color.White, 0.55)), x0 - 0.8f, y0 - 0.8f, 1.6f, 1.6f);
            }
        }
        // Specks that twinkle in and out (Void, Holy, Soul, Storm): stars, lines, dots.
        private static void AuraGlyphs(Graphics g, Ess p, Essence e,
            float x, float y, float hw, float hh, float t, float amp, int n)
        {
            for (int i = 0; i < n; i++)
            {
                // Each glyph rises 14 units over a cycle of 5 units of t, with the glyphs
                // staggered evenly by index.
                float rise = ((t * 0.2f + i / (float)n) % 1f);
                float ang = i * 6.283f / n + t * 0.42f;
                // The glyphs orbit at about hw+24, with the radius wobbling ±5, on an ellipse
                // centred halfway up the body.
                float dd = hw + 24f + (float)Math.Sin(t * 0.7f + i) * 5f;
                float gx = x + (float)Math.Cos(ang) * dd;
                float gy = y - hh * 0.52f + (float)Math.Sin(ang) * hh * 0.38f - rise * 14f;
                float swell = (float)Math.Sin(rise * Math.PI);
                // Alpha follows one sine hump per rise cycle, so each glyph twinkles in and then
                // out.
                int a = (int)(210 * amp * swell);
                if (a < 8) continue;
                // The same shape is drawn twice: larger with 35% alpha as a halo, then smaller at
                // full alpha.
                Glyph(g, Al(a * 0.35, p.Glow), gx, gy, 4.4f, i);
                Glyph(g, Al(a, p.Core), gx, gy, 3.4f, i);
            }
        }
        // star, cross, slash, backslash, twinkle: different glyph per index, same size
        private static void Glyph(Graphics g, Color c, float x, float y, float r, int kind)
        {
            // The shape is chosen by kind modulo 5. A negative kind gives a negative remainder and
            // falls to the default twinkle.
            switch (kind % 5)
            {
                case 0:                                          // star
                    R(g, c, x - r, y - .5f, r * 2, .5f); R(g, c, x - .5f, y - r, .5f, r * 2);
                    R(g, c, x - r * .6f, y - r * .6f, .5f, .5f); break;
                case 1:                                          // cross
                    R(g, c, x - r, y - r, r * 2, .5f); R(g, c, x - r, y + r, r * 2, .5f);
                    R(g, c, x - .5f, y - r, .5f, r * 2); break;
                case 2:                                          // slash
                    Seg(g, c, x - r, y + r, x, y - r, .5f); Seg(g, c, x, y - r, x + r, y + r, .5f);
                    R(g, c, x - r * .5f, y + r * .2f, r, .5f); break;
                case 3:                                          // backslash
                    R(g, c, x - r, y - r, .5f, r * 2); Seg(g, c, x - r, y - r * .2f, x + r, y - r, .5f);
                    Seg(g, c, x - r, y + r * .2f, x + r, y + r, .5f); break;
                default:                                         // twinkle
                    R(g, c, x - r, y, r * 2, .5f); Seg(g, c, x - r * .7f, y - r * .7f, x + r * .7f, y + r * .7f, .5f);
                    Seg(g, c, x - r * .7f, y + r * .7f, x + r * .7f, y - r * .7f, .5f); break;
            }
        }
        // A slow wisp leaves the ring every so often. Grows outward, dims.
        private static void AuraBurst(Graphics g, Ess p, float x, float y,
            float hw, float hh, float t, float amp, float period)
        {
            // The phase runs 0..1 across each period.
            float k = (t / period) % 1f;                           // beat phase 0..1 (sparser)
            // The ring is visible only for the first 42% of each period. For a 4.3 period that is
            // about 1.8 units of t shown, then 2.5 hidden.
            if (k > 0.42f) return;                                  // long pause, then a visible release
            // The visible window is renormalised to 0..1. The ring's horizontal radius grows from
            // hw+10 to 2*hw+58, and alpha falls quadratically.
            float e = k / 0.42f;
            float rx = hw + 10 + e * (hw + 48f);
            int a = (int)(170 * amp * (1 - e) * (1 - e));
            if (a < 5) return;
            float cy = y - hh * 0.44f;
            // The vertical radius is 70% of the horizontal one. An inner, fainter ring and a soft
            // glow at 35% alpha follow.
            Ring(g, x, cy, rx, rx * .7f, Al(a, p.Core), 28);
            Ring(g, x, cy, rx * .88f, rx * .62f, Al(a * .5, p.Glow), 22);
            Glow(g, p.Glow, x, cy, rx * .5f, rx * .36f, (int)(a * .35));
        }
        // FIRE-TONGUES (Flame / Blood): a row licking up off the head and,
        // around the body, tongues whose flicker speed follows 'lick'.
        private static void Tongues(Graphics g, Ess p, float x, float y, float hw, float hh, float t, float amp, int a, float lick, int n)
        {
            for (int r = 0; r < 3; r++)                            // a row over the head
            {
                // Three tongues sit over the head at x-0.6hw, x and x+0.6hw, with phases 1.9
                // apart.
                float ox = x - hw * 0.6f + r * (hw * 0.6f);
                float ll = t * 3.4f * lick + r * 1.9f;
                // Height is about the full body height ±14 and scales with amp, so the row shrinks
                // as the aura weakens.
                float len = (hh * 1.06f + (float)Math.Sin(ll) * 14) * amp;   // bigger and taller, and now it lifts off the head
                Flame(g, p, ox, y - hh * .16f, len, 8f, ll, a, amp, 0);
            }
            for (int i = 0; i < n; i++)                            // tongues from around the body
            {
                // The body tongues are spaced evenly around the body and rotate slowly at 0.32 rad
                // per unit of t.
                float ang = i / (float)n * 6.283f + t * .32f;
                float cs = (float)Math.Cos(ang), sn = (float)Math.Sin(ang);
                float ox = x + cs * (hw + 12);
                // Tongues at the sides sit at foot level, and those facing front or back are
                // raised by up to 26% of the height.
                float oy = y - 2 - Math.Abs(sn) * hh * .26f;
                float ll = t * 5.2f * lick + i * 1.7f;
                float len = (14 + (float)Math.Sin(ll) * 7 + hh * .3f) * amp;
                // The drift passed here is cs*4, so side tongues lean outward.
                Flame(g, p, ox, oy, len, 6f, ll, a, amp, cs * 4);
            }
            for (int i = 0; i < 6; i++)                            // stray embers rising
            {
                // Each ember rises 28 units over a cycle of about 1.4 units of t, fading linearly
                // from 230*amp to 0.
                float rise = (t * .7f + i * .31f) % 1f;
                float ex = x + (float)Math.Sin(i * 2.3f + t) * (hw + 10f);
                float ey = y - hh - 2 - rise * 28;
                R(g, Al((int)(230 * amp * (1 - rise)), p.Core), ex, ey, 2, 2);
                R(g, Al((int)(70 * amp * (1 - rise)), p.Glow), ex - 1, ey - 1, 4, 4);    // soft halo
            }
        }
        // A tapered, soft, low-poly tongue: fat at the base, pinched and swaying
        // to a point at the tip.
        private static void FlamePoly(Graphics g, Color c, float fx, float baseY, float len, float halfW,
            float phase, float drift, double alpha)
        {
            // Alpha here is on the 0..255 scale; alpha below 2 or length below 2 draws nothing.
            if (alpha < 2 || len < 2f) return;
            // The left-edge points fill slots 0..6 from base to tip, and the right edge fills
            // 13..7 in reverse, so the outline runs up one side and down the other without
            // crossing.
            PointF[] pts = new PointF[14];                 // 7 stations up the flame
            for (int i = 0; i < 7; i++)
            {
                float v = i / 6f;                          // 0 base .. 1 tongue
                // The width tapers quadratically. With halfW 8, it is 8 at the base, about 6.2 at
                // mid-height and 0.64 at the tip.
                float h = halfW * (1 - v * v * .92f);      // taper to a point
                if (h < .3f) h = .3f;
                // Lean is multiplied by v, so the base stays planted while the tip sways and
                // drifts most.
                float lean = (float)Math.Sin(phase + v * 4) * 3.2f * v + drift * v;
                float py = baseY - v * len;
                pts[i] = new PointF(fx - h + lean, py);
                pts[13 - i] = new PointF(fx + h + lean, py);
            }
            Poly(g, Al(alpha, c), pts);
        }
    }
}
