/*
 * Draws the game's procedural pixel art: slash and shockwave effects, loot drops and boss figures,
 * all built from a few primitive fills that share one Brush whose colour is set just before each
 * fill. Shade and Blend derive lit, shaded and mixed tones, and Shade pulls brightened colours
 * toward KeyLight and darkened ones toward Ambient. DrawBoss builds a palette from the area and
 * the hit flash, and works out the attack's rear and lunge phases. It then sets a transform for
 * position, death fall and scale, and draws a shadow, an attack aura, two flat offset rim passes
 * and finally the figure itself. Every body goes through Kind, which picks a per-kind routine such
 * as Hollow; these draw back to front, so later fills cover earlier ones.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ClickerSouls
{
    internal static partial class Art
    {
        // ---- Combat VFX ---------------------------------------------------

        public static void DrawSlash(Graphics g, float x, float y, float ang, float radius, float life, float spread, Color c)
        {
            // Life works as the fraction of the effect left: at 1 the arc has its base size, and
            // as life falls the arc grows, widens and fades; near-zero life draws nothing.
            if (life <= 0.01f) return;
            // The translate and rotate below must apply only to this slash, so the state is saved
            // here and restored at the end.
            GraphicsState gs = g.Save();
            g.TranslateTransform(x, y);
            g.RotateTransform(ang);
            // Growth in radius, e.g. life 1 gives 1.0 and life 0.5 gives 1.21.
            float grow = 1f + 0.42f * (1f - life);
            float r = radius * grow;
            // Half is the full angular span despite its name, and a0 and a1 are plus and minus
            // half of it; e.g. spread 90 at life 1 gives 77.4, so the arc runs from -38.7 to 38.7.
            float half = spread * (0.86f + 0.3f * (1f - life));
            float a0 = -half / 2f, a1 = half / 2f;
            // Thickness scales with the base radius, not the grown one, so the band thins relative
            // to the arc as it expands.
            float th = radius * (0.3f + 0.16f * (1f - life));
            // Four layered bands: each later one gets a thinner radial band, a smaller share of
            // the angle span, a higher alpha factor and a whiter colour, building a bright core
            // inside a soft outer glow.
            Wedge(g, Af(0.20 * life, c), r - th * 1.5f, r + th * 0.35f, a0, a1);
            Wedge(g, Af(0.55 * life, c), r - th, r + th * 0.1f, a0 * 0.94f, a1 * 0.94f);
            Wedge(g, Af(0.85 * life, Blend(c, Color.White, 0.55)), r - th * 0.34f, r + th * 0.04f, a0 * 0.86f, a1 * 0.86f);
            Wedge(g, Af(0.95 * life, Color.White), r - th * 0.13f, r - th * 0.02f, a0 * 0.74f, a1 * 0.74f);
            // Edge sparks
            for (int side = 0; side < 2; side++)
            {
                // Sg mirrors the spark run onto the two opposite ends of the arc.
                float sg = side == 0 ? -1f : 1f;
                for (int i = 0; i < 4; i++)
                {
                    // F runs 0, 1/3, 2/3, 1 across the four sparks: each later spark sits a little
                    // past the arc end (0.9 to 1.24 of the half-span), up to 10% further in,
                    // shrinks from 2.2 to 0.7 px and fades to 30% of its start alpha.
                    float f = i / 3f;
                    // Converts the spark's angle from degrees to radians for Math.Cos and
                    // Math.Sin.
                    double an = sg * (half / 2f * (0.9f + f * 0.34f)) * Math.PI / 180.0;
                    float rr = r * (1f - f * 0.1f);
                    float s = 2.2f - f * 1.5f;
                    // Coordinates are relative to the translated and rotated origin, so the sparks
                    // follow the slash angle.
                    R(g, Af(0.75 * life * (1f - f * 0.7f), Blend(c, Color.White, 0.4)), (float)Math.Cos(an) * rr, (float)Math.Sin(an) * rr, s, s);
                }
            }
            g.Restore(gs);
        }

        public static void DrawShock(Graphics g, float x, float y, float life, Color c)
        {
            // T is progress, so the ring radius grows from 8 at life 1 to 70 at life 0.
            float t = 1f - life;
            float r = 8f + t * 62f;
            // Alpha falls with the square of life, e.g. life 0.5 gives 47; below about life 0.072
            // it truncates to 0 and nothing is drawn.
            int alpha = (int)(190f * life * life);
            if (alpha <= 0) return;
            int n = 30;
            for (int i = 0; i < n; i++)
            {
                double ang = (double)i / n * Math.PI * 2.0;
                // Scaling y by 0.34 flattens the ring of dots into an ellipse lying on the ground.
                float px = x + (float)Math.Cos(ang) * r, py = y + (float)Math.Sin(ang) * r * 0.34f;
                float s = 3f - t * 1.6f;
                // Dots keep a size of at least 1.
                if (s < 1f) s = 1f;
                R(g, Color.FromArgb(alpha, c), px, py, s, s);
            }
            // A faint fill over the ring's bounding box, at one third of the dot alpha.
            R(g, Color.FromArgb(alpha / 3, c), x - r, y - r * 0.34f, r * 2f, r * 0.68f);
        }

        public static void DrawDrop(Graphics g, Item it, float x, float y, float t, float pop)
        {
            // Pop lifts the gem along a half sine arc, e.g. pop 0.5 gives 16 px up; it is clamped
            // at 1, where the sine is back near zero, so the gem comes to rest.
            float dy = pop > 0 ? -16f * (float)Math.Sin(Math.Min(1f, pop) * Math.PI) : 0f;
            // Pulse swings between 0.2 and 1.0 and scales every glow alpha below.
            float pulse = 0.6f + 0.4f * (float)Math.Sin(t * 5f);
            Color c = it.Col;
            // Glow halo
            R(g, Color.FromArgb((int)(60 * pulse), c), x - 8, y - 8 + dy, 16, 16);
            R(g, Color.FromArgb((int)(90 * pulse), c), x - 5, y - 5 + dy, 10, 10);
            // Diamond gem
            Diamond(g, x, y + dy, 7f, Shade(c, 0.5));
            Diamond(g, x, y + dy, 5f, c);
            R(g, Color.FromArgb(220, 255, 255, 255), x - 1, y - 3 + dy, 2, 2);
            // Ground shadow + upward glow beam
            R(g, Color.FromArgb(95, 0, 0, 0), x - 6, y + 8, 12, 2);
            // Sixteen small rectangles stacked 2 px apart upward, with alpha falling linearly
            // from 46 times pulse toward zero at the top.
            for (int i = 0; i < 16; i++) R(g, Color.FromArgb((int)(46 * pulse * (1f - (float)i / 16)), c), x - 1, y - 10 - i * 2 + dy, 3, 2);
        }

        public static void Plate(Graphics g, Color c, float x, float y, float w, float h)
        {
            if (w <= 0 || h <= 0) return;
            // Vertical gradient from a lit top to a shaded bottom.
            Color top = Shade(c, 1.20), bot = Shade(c, 0.70);
            // Band count follows height but stays within 3 to 10, e.g. h 10 gives 4 bands and h 40
            // gives 10.
            int bands = Math.Max(3, Math.Min(10, (int)(h / 2.5f)));
            for (int i = 0; i < bands; i++)
            {
                // F runs from 0 at the first band to exactly 1 at the last, so the gradient
                // reaches both end colours.
                float f = i / (float)Math.Max(1, bands - 1);
                // The extra 0.6 px overlaps each band with the next, so rounding never leaves a
                // gap between them.
                R(g, Blend(top, bot, f), x, y + h * i / bands, w, h / bands + 0.6f);
            }
            // Highlight on top and left edges, shadow on right and bottom edges.
            R(g, Shade(c, 1.62), x, y, w, 0.5f);
            R(g, Shade(c, 1.34), x, y, 0.5f, h);
            R(g, Shade(c, 0.48), x + w - 0.5f, y, 0.5f, h);
            R(g, Shade(c, 0.40), x, y + h - 0.5f, w, 0.5f);
        }

        public static void Sheen(Graphics g, Color c, float x, float y, float w, float h)
        {
            // Four horizontal strips with alpha 30, 23, 16 and 9, a faint shine fading from top to
            // bottom.
            for (int i = 0; i < 4; i++) R(g, Color.FromArgb(30 - i * 7, c), x, y + i * h / 4, w, h / 4 + 0.5f);
        }

        public static void R(Graphics g, Color c, float x, float y, float w, float h)
        {
            // Zero or negative sizes and fully transparent colours are skipped before any fill.
            if (w <= 0 || h <= 0 || c.A == 0) return;
            // Brush is shared by all the fill helpers, so its colour is set right before every
            // fill.
            Brush.Color = c;
            g.FillRectangle(Brush, x, y, w, h);
        }

        public static void Ell(Graphics g, Color c, float x, float y, float w, float h)
        {
            if (w <= 0 || h <= 0 || c.A == 0) return;
            Brush.Color = c;
            g.FillEllipse(Brush, x, y, w, h);
        }

        /// <summary>
        /// Unlike R and Ell, Tri and Poly fill without checking size or alpha.
        /// </summary>
        public static void Tri(Graphics g, Color c, float x1, float y1, float x2, float y2, float x3, float y3)
        {
            Brush.Color = c;
            g.FillPolygon(Brush, new[] { new PointF(x1, y1), new PointF(x2, y2), new PointF(x3, y3) });
        }

        public static void Poly(Graphics g, Color c, params PointF[] pts)
        {
            Brush.Color = c;
            g.FillPolygon(Brush, pts);
        }

        public static void Diamond(Graphics g, float x, float y, float r, Color c)
        {
            Poly(g, c, new[] { new PointF(x, y - r), new PointF(x + r, y), new PointF(x, y + r), new PointF(x - r, y) });
        }

        public static void Seg(Graphics g, Color c, float x1, float y1, float x2, float y2, float w)
        {
            float dx = x2 - x1, dy = y2 - y1;
            // One step per pixel along the longer axis, with at least 2; e.g. from (0,0) to (10,4)
            // gives 10 steps and 11 squares.
            int steps = (int)Math.Max(2f, Math.Max(Math.Abs(dx), Math.Abs(dy)));
            for (int i = 0; i <= steps; i++)
            {
                float f = i / (float)steps;
                // Each square is w wide, centred on the line and rounded to whole pixels, which
                // gives the stepped pixel-art look.
                R(g, c, (float)Math.Round(x1 + dx * f - w / 2f), (float)Math.Round(y1 + dy * f - w / 2f), w, w);
            }
        }

        public static void Limb(Graphics g, Color c, float x1, float y1, float x2, float y2, float w)
        {
            // Three passes: a darker copy 1 px lower as shadow, the base colour, then a lighter
            // highlight raised by 28% of the width and a third as wide (at least 1 px).
            Seg(g, Shade(c, 0.72), x1, y1 + 1, x2, y2 + 1, w);
            Seg(g, c, x1, y1, x2, y2, w);
            Seg(g, Shade(c, 1.28), x1, y1 - w * 0.28f, x2, y2 - w * 0.28f, Math.Max(1f, w * 0.34f));
        }

        public static void Claw(Graphics g, Color c, float x, float y, float dir)
        {
            // Three talons fan out from one point, and dir of 1 or -1 mirrors the fan.
            Seg(g, c, x, y, x + dir * 7f, y + 9f, 2f);
            Seg(g, c, x, y, x + dir * 2f, y + 11f, 2f);
            Seg(g, c, x, y, x - dir * 4f, y + 9f, 2f);
        }

        public static Color Shade(Color c, double f)
        {
            // Scales each channel by f; e.g. f 1.2 also pulls 7.2% toward KeyLight, and f 0.7
            // pulls 13.2% toward Ambient, capped at 44% and 38%.
            double r = c.R * f, gr = c.G * f, b = c.B * f;
            if (f > 1)
            {
                double k = Math.Min(0.44, (f - 1) * 0.36);
                r += (KeyLight.R - r) * k;
                gr += (KeyLight.G - gr) * k;
                b += (KeyLight.B - b) * k;
            }
            else if (f < 1)
            {
                double k = Math.Min(0.38, (1 - f) * 0.44);
                r += (Ambient.R - r) * k;
                gr += (Ambient.G - gr) * k;
                b += (Ambient.B - b) * k;
            }
            // Alpha is kept unchanged and channels are clamped to 0 to 255.
            return Color.FromArgb(c.A, Cl(r), Cl(gr), Cl(b));
        }

        public static Color Blend(Color a, Color b, double t)
        {
            // Linear mix of all four channels, alpha included: t 0 gives a, t 1 gives b, and any
            // channel that overshoots is clamped.
            return Color.FromArgb(Cl(a.A + (b.A - a.A) * t), Cl(a.R + (b.R - a.R) * t), Cl(a.G + (b.G - a.G) * t), Cl(a.B + (b.B - a.B) * t));
        }

        static int Cl(double v)
        {
            // Clamps to the byte range and truncates toward zero, e.g. 254.9 gives 254.
            if (v < 0) return 0;
            if (v > 255) return 255;
            return (int)v;
        }

        // ---- Boss figure -------------------

        internal static float Lerp(float a, float b, float t) { return a + (b - a) * t; }
        /// <summary>
        /// Smoothstep: maps 0, 0.5 and 1 to themselves with zero slope at both ends.
        /// </summary>
        internal static float Ease(float t) { return t * t * (3f - 2f * t); }

        static Pal MakePal(Area a, float hit)
        {
            Pal p;
            // The hit flash blends toward a warm off-white and is capped at 62%, so the body
            // colour always shows through.
            double hf = Math.Min(0.62, hit);
            Color body = Shade(a.Body, 0.80);
            p.Body = hit > 0 ? Blend(body, Color.FromArgb(255, 236, 210), hf) : body;
            // Dark and Darker come from the possibly flashed body, so the whole figure lightens
            // together on a hit.
            p.Dark = Shade(p.Body, 0.58);
            p.Darker = Shade(p.Body, 0.36);
            p.Bone = Shade(Blend(p.Body, Color.FromArgb(216, 210, 192), 0.55), 0.92);
            // Robe, Metal and Wood start from the area colours or fixed tones rather than the
            // flashed body, so they get their own whitening below.
            p.Robe = Blend(a.Body, a.Hill, 0.38);
            p.Metal = Blend(body, Color.FromArgb(74, 80, 94), 0.5);
            p.Wood = Blend(body, Color.FromArgb(62, 44, 28), 0.6);
            if (hit > 0)
            {
                p.Robe = Blend(p.Robe, Color.White, hf * 0.7);
                p.Metal = Blend(p.Metal, Color.White, hf * 0.7);
                p.Wood = Blend(p.Wood, Color.White, hf * 0.7);
            }
            p.Eye = Blend(a.Accent, Color.FromArgb(255, 246, 226), 0.4);
            return p;
        }

        public static void DrawBoss(Graphics g, Area a, BossKind kind, float x, float y, float t, float hit, float death, bool elite, float scale, float atk)
        {
            Pal p = MakePal(a, hit);
            // After death reaches 0.4 the eyes dim toward a dull grey, e.g. death 0.7 gives a 50%
            // blend.
            if (death > 0.4f) p.Eye = Blend(p.Eye, Color.FromArgb(44, 36, 36), (death - 0.4f) / 0.6f);
            float rear = 0f, lunge = 0f;
            // Attack phases: up to 0.45 the rear eases in to 1; from 0.45 to 0.62 rear hands
            // linearly over to lunge; after 0.62 the lunge eases back to 0. E.g. atk 0.535 gives
            // lunge 0.5 and rear 0.5.
            if (atk > 0f)
            {
                if (atk < 0.45f) rear = Ease(atk / 0.45f);
                else if (atk < 0.62f) { lunge = (atk - 0.45f) / 0.17f; rear = 1f - lunge; }
                else lunge = 1f - Ease((atk - .62f) / .38f);
            }
            // Rearing shifts the figure 6 px toward +x and lunging up to 16 px toward -x.
            float dx = rear * 6f - lunge * 16f;
            GraphicsState gs = g.Save();
            // A hit adds a 4 px shove, and the x position snaps to the nearest half pixel to limit
            // shimmer.
            g.TranslateTransform((float)Math.Round((x + hit * 4 + dx) * 2) / 2f, y);
            if (death > 0)
            {
                float fall = Ease(death);
                // The death fall turns the figure up to -84 degrees about the translated origin
                // and slides it back 8 px.
                g.RotateTransform(-84f * fall);
                g.TranslateTransform(-8f * fall, 0);
            }
            // Scaling comes last, so body routines draw in unscaled figure units.
            g.ScaleTransform(scale * FigScale, scale * FigScale);
            if (death <= 0)
            {
                bool taper = kind == BossKind.Wraith;
                float sw = SilhouetteWidth(kind);
                // Wraiths get a fixed, narrower and fainter shadow; the others get a width-matched
                // ellipse.
                Ell(g, Color.FromArgb(taper ? 45 : 120, 0, 0, 0), taper ? -16f : -sw / 2f, -5, taper ? 32f : sw, taper ? 7 : 11);
            }
            if (rear > 0.25f && death <= 0)
            {
                // Aura alpha rises from 0 at rear 0.25 to 70 at rear 1, and each of the four rings
                // is larger and 14 alpha fainter.
                int al = (int)(70 * (rear - 0.25f) / 0.75f);
                float sw = SilhouetteWidth(kind);
                for (int i = 0; i < 4; i++)
                    Ell(g, Color.FromArgb(Math.Max(0, al - i * 14), a.Accent), -sw / 2 - 6 - i * 5, -108 - i * 6, sw + 12 + i * 10, 116 + i * 12);
            }
            // Two flat-coloured rim passes, offset, drawn behind the body.
            if (death <= 0)
            {
                // The rim passes come first, so the real body covers them and only their offset
                // edges show as tinted outlines.
                RimPass(g, kind, FlatPal(Blend(a.Accent, Color.FromArgb(198, 216, 244), 0.55)), t, rear, lunge, elite, 1.5f, 0.5f);
                RimPass(g, kind, FlatPal(Color.FromArgb(255, 244, 214)), t, rear, lunge, elite, -1.2f, -1.2f);
            }
            Kind(g, kind, p, t, rear, lunge, elite);
            g.Restore(gs);
        }

        static void RimPass(Graphics g, BossKind kind, Pal flat, float t, float rear, float lunge, bool elite, float dx, float dy)
        {
            // Smoothing is off for hard pixel edges during the rim pass, and the earlier mode is
            // written back afterwards.
            SmoothingMode ms = g.SmoothingMode;
            GraphicsState gs = g.Save();
            g.SmoothingMode = SmoothingMode.None;
            g.TranslateTransform(dx, dy);
            Kind(g, kind, flat, t, rear, lunge, elite);
            g.Restore(gs);
            g.SmoothingMode = ms;
        }

        static Pal FlatPal(Color c)
        {
            Pal p;
            // Every palette slot gets the same colour, so the rim pass draws a solid silhouette.
            p.Wood = p.Metal = p.Eye = p.Robe = p.Bone = p.Darker = p.Dark = p.Body = c;
            return p;
        }

        static void Kind(Graphics g, BossKind kind, Pal p, float t, float rear, float lunge, bool elite)
        {
            switch (kind)
            {
                case BossKind.Revenant: Revenant(g, p, t, rear, lunge, elite); break;
                case BossKind.Beast: Beast(g, p, t, rear, lunge, elite); break;
                case BossKind.Wraith: Wraith(g, p, t, rear, lunge, elite); break;
                case BossKind.Golem: Golem(g, p, t, rear, lunge, elite); break;
                case BossKind.Serpent: Serpent(g, p, t, rear, lunge, elite); break;
                case BossKind.Executioner: Executioner(g, p, t, rear, lunge, elite); break;
                case BossKind.Brood: Brood(g, p, t, rear, lunge, elite); break;
                case BossKind.Drake: Drake(g, p, t, rear, lunge, elite); break;
                case BossKind.Treant: Treant(g, p, t, rear, lunge, elite); break;
                // Kinds not listed, Hollow included, draw the robed Hollow body.
                default: Hollow(g, p, t, rear, lunge, elite); break;
            }
        }

        /// <summary>
        /// Width used for the ground shadow and the attack aura; kinds not listed use 52.
        /// </summary>
        static float SilhouetteWidth(BossKind k)
        {
            switch (k)
            {
                case BossKind.Golem: return 66f;
                case BossKind.Beast: return 76f;
                case BossKind.Serpent: return 72f;
                case BossKind.Brood: return 82f;
                case BossKind.Drake: return 80f;
                case BossKind.Treant: return 60f;
                case BossKind.Executioner: return 56f;
                default: return 52f;
            }
        }

        // ---- Constructs: one hand-drawn body per boss kind ----

        // Robed, horned figure holding a skull.
        static void Hollow(Graphics g, Pal p, float t, float rear, float lunge, bool elite)
        {
            // Sway and hover are idle waves at different rates, so the torso drift and the rib
            // bob stay out of step.
            float sway = (float)Math.Sin(t * 1.5f) * 1.6f, hover = (float)Math.Sin(t * 2.2f);
            float hxA = -21f + sway;
            // ArmA combines forward lunge and backward rear into one arm swing.
            float armA = lunge * 30f - rear * 10f;
            // Legs (far, then near).
            Color near = p.Dark, far = Tone(p.Body, -1);
            // Side 0 draws in Darker as the far limb, then side 1 draws on top in the near colour.
            for (int side = 0; side < 2; side++)
            {
                float s = side == 0 ? 1f : -1f;
                Color bone = side == 0 ? p.Darker : near;
                float outer = side == 0 ? 7f : -8f, knee = side == 0 ? 15f : -16f, ankle = side == 0 ? 8f : -9f;
                Limb(g, bone, outer, -54, knee, -28, 7);
                Ell(g, Tone(bone, 1), knee - 4, -31, 8, 7);
                Limb(g, bone, knee, -28, ankle, -5, 6);
                R(g, Tone(bone, -2), ankle - 8, -5, 17, 5);
                R(g, Tone(bone, 1), ankle - 8, -5, 17, 0.5f);
                // Three toes spaced 5 px apart, with s flipping their run for each side.
                for (int f = 0; f < 3; f++) Tri(g, Tone(p.Bone, 0), ankle - 7 + f * 5 * s, -1, ankle - 5 + f * 5 * s, -1, ankle - 6 + f * 5 * s, 2);
                Seg(g, Tone(bone, 1), outer, -52, knee, -30, 0.5f);
            }
            // Torso.
            PointF[] torso = { new PointF(-13, -58), new PointF(13, -58), new PointF(9 + sway, -106), new PointF(hxA, -101) };
            // The outline shape is filled three times: darkest first, then Shrink-ed and Shift-ed
            // copies on top in base and lighter tones.
            Poly(g, Tone(near, -3), torso);
            Poly(g, near, Shrink(torso, 0.5f));
            Poly(g, Tone(near, 1), Shift(Shrink(torso, 2f), -1.4f, -1));
            Poly(g, Tone(near, -4), new[] { new PointF(4f, -58), new PointF(13, -58), new PointF(9 + sway, -106), new PointF(2 + sway, -103) });
            R(g, Tone(p.Bone, -1), 3 + sway, -102, 4, 42);
            R(g, Tone(p.Bone, 2), 3 + sway, -102, 0.5f, 42);
            // Five ribs, each 2 px narrower than the one above, bobbing half as much as hover.
            for (int i = 0; i < 5; i++)
            {
                float y = -98 + i * 8 + hover * 0.5f, wid = 18 - i * 2;
                Seg(g, Tone(p.Darker, -1), 3 + sway, y, 3 + sway - wid, y + 3, 3);
                Seg(g, Tone(p.Bone, 0), 3 + sway, y - 0.6f, 3 + sway - wid, y + 2.4f, 1.4f);
                Seg(g, Tone(p.Bone, 3), 3 + sway, y - 1, 3 + sway - wid * 0.7f, y + 1.2f, 0.5f);
            }
            Ell(g, Tone(near, -3), -10 + sway, -76, 14, 16);
            Barrel(g, Tone(near, 0), -25 + sway, -115, 38, 11);
            R(g, Tone(p.Bone, 1), -25 + sway, -115, 38, 0.5f);
            R(g, Tone(near, -4), -25 + sway, -105, 38, 1.4f);
            Ell(g, Tone(near, 1), -26 + sway, -116, 12, 11);
            Ell(g, Tone(near, -1), 4 + sway, -116, 11, 10);
            R(g, Tone(p.Bone, -2), -6 + sway, -104, 0.5f, 12);
            R(g, Tone(p.Bone, -2), 2 + sway, -104, 0.5f, 12);
            Gem(g, p.Eye, -2 + sway, -90, 4.6f);
            // Elite bosses add two horns mirrored by e = -1 and 1.
            if (elite)
                for (int e = -1; e <= 1; e += 2)
                {
                    Seg(g, Tone(p.Bone, -1), e * 20, -113, e * 30, -134, 3.4f);
                    Seg(g, Tone(p.Bone, 2), e * 20, -114, e * 28, -131, 1.2f);
                }
            // Near arm.
            Limb(g, p.Darker, 9, -109, 22, -78, 5.4f);
            Ell(g, Tone(p.Darker, 1), 19, -81, 7, 6);
            Limb(g, p.Darker, 22, -78, 16, -46, 4.4f);
            Claw(g, Tone(p.Darker, 1), 16, -46, 1);
            // Far arm.
            float raise = (float)Math.Sin(t * 1.7f + 1) * 2.5f + armA;
            // The far arm's elbow follows the idle wave plus armA, and lunging lifts it by up to
            // 12 px.
            float wx = -35f - raise, wy = -80 - lunge * 12;
            Limb(g, far, -21f + sway, -111, wx, wy, 6.4f);
            Seg(g, Tone(far, 2), -21f + sway, -113, wx, wy - 2, 1.2f);
            Ell(g, Tone(far, 1), wx - 4, wy - 3.4f, 8, 7);
            float clawx = -33f - raise - lunge * 8, clawy = -47f - lunge * 22;
            Limb(g, Tone(p.Bone, -1), wx, wy, clawx, clawy, 5);
            Seg(g, Tone(p.Bone, 2), wx, wy - 1.6f, clawx, clawy - 1.6f, 0.5f);
            Claw(g, Tone(p.Bone, 1), clawx, clawy, -1);
            // Neck and skull
            float hx = -21f + sway - lunge * 4, hy = -122;
            Limb(g, near, -14 + sway, -110, hx + 6, hy + 5, 8);
            for (int i = 0; i < 3; i++) R(g, Tone(near, -3), -16 + sway + i * 3, -114 + i, 1.4f, 7);
            Skull(g, p, hx, hy, 26, 18);
            // Tattered hem.
            PointF[] hem = { new PointF(12 + sway, -114), new PointF(20, -76), new PointF(16, -44), new PointF(11, -60), new PointF(7, -38), new PointF(3, -64), new PointF(1, -101) };
            Poly(g, Tone(p.Robe, -3), hem);
            Poly(g, p.Robe, Shrink(hem, 0.5f));
            for (int i = 0; i < 5; i++) Seg(g, Tone(p.Robe, i % 2 == 0 ? 1 : -3), 10 + sway + i * 1.6f, -110 + i * 2, 6 + i * 2.4f, -50 + i * 3, 1.2f);
            R(g, Tone(p.Robe, 2), 9 + sway, -114, 10, 1.6f);
            Fur(g, Tone(p.Robe, -2), 6, -40, 14, 6, 4f, t * .8f);
        }

        /// <summary>
        /// Every part is placed as a fraction of w and h around (hx, hy), so the skull scales with
        /// the size passed in.
        /// </summary>
        static void Skull(Graphics g, Pal p, float hx, float hy, float w, float h)
        {
            Color bone = p.Bone;
            Ell(g, Tone(bone, -3), hx - w * .52f, hy - h * .92f, w * 1.04f, h * 1.15f);
            Ell(g, bone, hx - w * .48f, hy - h * .88f, w * .96f, h * 1.05f);
            Ell(g, Tone(bone, 2), hx - w * .34f, hy - h * .80f, w * .42f, h * .42f);
            R(g, Tone(bone, 3), hx - w * .30f, hy - h * .86f, w * .44f, .5f);
            Barrel(g, Tone(bone, -1), hx - w * .50f, hy - h * .52f, w, h * .18f);
            R(g, Tone(bone, 2), hx - w * .50f, hy - h * .52f, w, .5f);
            for (int i = 0; i < 2; i++)
            {
                float ex = i == 0 ? hx - w * .42f : hx + w * .08f;
                // Each eye socket is a shaded ellipse with a near-black inset.
                Ell(g, Tone(bone, -4), ex, hy - h * .44f, w * .34f, h * .36f);
                Ell(g, Color.FromArgb(240, 8, 6, 10), ex + w * .02f, hy - h * .41f, w * .30f, h * .30f);
            }
            Ell(g, bone, hx - w * .54f, hy - h * .16f, w * .30f, h * .34f);
            Ell(g, Tone(bone, -1), hx + w * .26f, hy - h * .16f, w * .30f, h * .34f);
            Tri(g, Color.FromArgb(230, 10, 8, 12), hx - 1, hy - h * .16f, hx - 4, hy + h * .10f, hx + 3, hy + h * .10f);
            Barrel(g, Tone(bone, -1), hx - w * .40f, hy + h * .12f, w * .80f, h * .20f);
            Barrel(g, bone, hx - w * .34f, hy + h * .28f, w * .68f, h * .24f);
            R(g, Color.FromArgb(200, 10, 8, 12), hx - w * .30f, hy + h * .29f, w * .6f, h * .1f);
            // Six teeth spread evenly across the dark mouth strip.
            for (int i = 0; i < 6; i++) R(g, Tone(bone, 2), hx - w * .28f + i * (w * .104f), hy + h * .29f, w * .055f, h * .15f);
            Wear(g, bone, hx - w * .4f, hy - h * .8f, w * .8f, h * .5f, 33, 4);
            // The left and right eye glows share one height.
            float leftEyeX = hx - w * .26f, rightEyeX = hx + w * .22f; float eyeY = hy - h * .3f;
            // The soft glows come before the solid eye squares and their pale highlights, so the
            // squares sit on top.
            Glow(g, p.Eye, leftEyeX + 1, eyeY + 1, 7, 7, 130);
            Glow(g, p.Eye, rightEyeX + 1, eyeY + 1, 7, 7, 130);
            R(g, p.Eye, leftEyeX - 1, eyeY, 4, 4);
            R(g, p.Eye, rightEyeX - 1, eyeY, 4, 4);
            R(g, Color.FromArgb(235, 255, 250, 236), leftEyeX, eyeY + 1, 1.6f, 1.6f);
            R(g, Color.FromArgb(235, 255, 250, 236), rightEyeX, eyeY + 1, 1.6f, 1.6f);
        }
    }
}
