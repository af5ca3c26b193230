/*
 * Paints the game's effects entirely from stacked translucent primitives on the Graphics passed
 * in, and none of these methods writes any field between calls. Motion comes from a time value t
 * or from a life value clamped to 0..1, and Hash turns integer seeds into repeatable pseudo-random
 * numbers, so the same arguments reproduce the same frame. Most shapes are painted three times,
 * from a wide faint Deep or Glow layer to a narrow bright Core layer, so each later call must come
 * after the earlier one. Aura routines take a back flag: the back pass draws more particles plus
 * backdrop shapes, and the front pass draws a few.
 */
using System;
using System.Drawing;

namespace ClickerSouls
{
    internal static partial class Art
    {
        /// <summary>A layered flame: a soft outer halo, a deep body, a glow layer
        /// and a bright core.</summary>
        private static void Flame(Graphics g, Ess p, float fx, float baseY,
                                  float len, float wide, float phase, int a, float amp, float drift)
        {
            // Flames shorter than 4 px are skipped entirely rather than drawn as specks.
            if (len < 4f) return;
            // The half-width scales with amp but is capped at 1.35x, so a strong aura makes flames
            // taller without ballooning sideways; e.g. wide 20, amp 2 gives b = 10 * 1.35 = 13.5.
            float b = wide * 0.5f * Math.Min(1.35f, amp);
            // Layers go from largest and faintest to smallest and brightest. With len 40 and b 10,
            // the halo is 41.6 long and 15.5 wide at 20% of a, and the core is 20 long and 3.4
            // wide at full a.
            FlamePoly(g, p.Glow, fx, baseY, len * 1.04f, b * 1.55f, phase, drift, a * 0.2);
            FlamePoly(g, p.Deep, fx, baseY, len, b, phase, drift, a * 0.82);
            FlamePoly(g, p.Glow, fx, baseY, len * 0.8f, b * 0.66f, phase, drift, a * 0.92);
            FlamePoly(g, p.Core, fx, baseY, len * 0.5f, b * 0.34f, phase, drift, a);
        }

        // ===== Aura particle choreography ============================
        private static void Bubbles(Graphics g, Ess p, float x, float y, float hw, float hh,
                                    float t, float amp, bool back)
        {
            // The back pass carries more bubbles (12) than the front pass (5), so most of the
            // effect sits behind the character.
            int n = back ? 12 : 5;
            for (int b = 0; b < n; b++)
            {
                float ph = b * 2.3f;
                // ri is each bubble's rise fraction, cycling 0..1; the b * 0.37 offset staggers
                // bubbles so they don't rise in lockstep.
                float ri = (t * 0.55f + b * 0.37f) % 1f;
                float bx = x + (float)Math.Sin(ph + t * 0.5f) * (hw + 18);
                float by = y - 4 - ri * (hh + 10f + 6);
                // Bubbles swell as they rise (up to +2.5 px at the top), and amp's effect on size
                // is capped at 1.3.
                float r = (2f + (float)Math.Sin(ph) * 1.4f + ri * 2.5f) * Math.Min(1.3f, amp);
                // Alpha fades to a quarter over the climb; with amp 1 and ri 0.5 it is 210 * 0.625
                // = 131.
                int a = (int)(210f * amp * (1f - ri * 0.75f));
                // Skipping here keeps faint or sub-pixel bubbles from costing three draws each.
                if (a <= 0 || r < 1) continue;
                Ell(g, Al(a / 3, p.Deep), bx - r, by - r, r * 3, r * 3);
                Ell(g, Al(a, p.Glow), bx - r / 2, by - r / 2, r, r);
                R(g, Al(Math.Min(255, a + 40), p.Core), bx - r / 4, by - r / 3, 1, 1);
            }
            // Behind the character, five offset ellipses form a low glowing pool at its feet; the
            // k % 2 term jitters them by one pixel vertically.
            if (back)
            {
                for (int k = 0; k < 5; k++)
                    Ell(g, Al((int)(34f * amp), p.Glow),
                        x - hw - 10f + k * 5, y - 4 + (k % 2), hw + 12 - k * 3, 5);
            }
        }

        private static void Wisps(Graphics g, Ess p, float x, float y, float hw, float hh,
                                  float t, float amp, bool back)
        {
            // Each wisp circles the character while rising; ri is its rise fraction and ang its
            // orbit angle, both driven by the same pr.
            int n = back ? 7 : 3;
            for (int b = 0; b < n; b++)
            {
                float pr = t * 0.9f + b * 0.9f;
                float ri = (pr * 0.42f) % 1f;
                float ang = pr * 2.1f;
                // The orbit tightens by up to 35% as the wisp climbs, drawing it in toward the
                // head.
                float wr = (hw + 22) * (1 - ri * 0.35f);
                float wx = x + (float)Math.Cos(ang) * wr;
                float wy = y - 6 - ri * (hh + 22);
                // Alpha falls with the square of (1 - ri), so a wisp fades quickly near the top;
                // at ri 0.5 and amp 1 it is 50.
                int a = (int)(200f * amp * (1 - ri) * (1 - ri));
                if (a <= 2) continue;
                // Each wisp is a five-dot tail trailing behind its orbit direction and sagging 2.4
                // px per dot; the first two dots use the Core color and the rest Glow.
                for (int s = 0; s < 5; s++)
                {
                    float si = s / 4f;
                    float px = wx - (float)Math.Cos(ang - si * 0.8f) * (wr * 0.12f * s);
                    float py = wy + s * 2.4f;
                    R(g, Color.FromArgb((int)(a * (1 - si * 0.8f)), s < 2 ? p.Core : p.Glow),
                      px, py, 2 - si, 2 - si * 0.5f);
                }
            }
        }

        private static void Shards(Graphics g, Ess p, float x, float y, float hw, float hh,
                                   float t, float amp, bool back)
        {
            // Behind the character, nine crystal spikes fan across a span 48 px wider than the
            // body, with the outer spikes shorter, thinner and leaning outward.
            if (back)
            {
                for (int b = 0; b < 9; b++)
                {
                    float u = b / 8f;
                    float spx = x - hw - 24 + u * (hw * 2 + 48);
                    // off is 0 at the centre spike and 1 at either end, so height drops from 30 to
                    // 14 (before the ±5 sine sway) and width from 4 to 2.5.
                    float off = Math.Abs(u - 0.5f) * 2;
                    float ht = (30 - off * 16 + (float)Math.Sin(b * 2.1f + t * 1.4f) * 5) * amp;
                    float w = 4 - off * 1.5f;
                    // lean runs from -4 to +4 px, so each tip tilts away from the middle.
                    float lean = (u - 0.5f) * 8;
                    Tri(g, Al((int)(120f * amp), p.Deep),
                        spx - w * 1.6f, y - 2, spx + w * 1.6f, y - 2, spx + lean, y - 2 - ht * 1.1f);
                    Tri(g, Al((int)(220f * amp), p.Glow),
                        spx - w, y - 2, spx + w, y - 2, spx + lean, y - 2 - ht);
                    Tri(g, Al((int)(200f * amp), p.Core),
                        spx - w * 0.4f, y - 2, spx + w * 0.35f, y - 2, spx + lean * 0.7f, y - 2 - ht * 0.62f);
                }
                // Five stacked ellipses growing up and outward form a faint halo behind the
                // spikes.
                for (int k = 0; k < 5; k++)
                    Ell(g, Al((int)(34f * amp), p.Glow), x - hw - 18 - k * 6, y - 12 - k * 4,
                        hw * 2 + 36 + k * 12, 12 + k * 3);
            }
            int n = back ? 6 : 3;
            for (int b = 0; b < n; b++)
            {
                // Orbiting shards are spaced evenly by 2π/n and rotate together; bob adds a ±4 px
                // vertical float per shard.
                float ang = t * 0.7f + b * (6.283f / n);
                float bob = (float)Math.Sin(t * 1.6f + b) * 4;
                float rx = hw + 24;
                float sx = x + (float)Math.Cos(ang) * rx;
                float sy = y - hh * 0.55f - 8 + bob;
                float z = (3.4f + (float)Math.Sin(b * 1.7f) * 1.2f) * Math.Min(1.3f, amp);
                int a = (int)(225f * amp);
                // Each shard is three nested diamonds: a faint wide halo at a quarter alpha, a
                // Glow body and a small Core centre.
                Diamond(g, sx, sy, z * 1.9f, Al(a / 4, p.Glow));
                Diamond(g, sx, sy, z, Al(a, p.Glow));
                Diamond(g, sx, sy, z * 0.45f, Al(a, p.Core));
            }
        }

        private static void Arcs(Graphics g, Ess p, float x, float y, float hw, float hh,
                                 float t, float amp, bool back)
        {
            int n = back ? 5 : 2;
            for (int b = 0; b < n; b++)
            {
                // The seed only changes when t * 9 crosses an integer, so each arc holds its shape
                // for a moment and then jumps, giving a flicker rather than smooth motion.
                int seed = (int)(t * 9) + b * 31;
                // Hash returns 0..1, so the x factors span -1..1 (either side of the body) and the
                // y factors span 0..1 (from the feet upward).
                float ax1 = Hash(seed) * 2 - 1, ay1 = Hash(seed + 7);
                float ax2 = Hash(seed + 13) * 2 - 1, ay2 = Hash(seed + 19);
                float x1 = x + ax1 * (hw + 20), y1 = y - 6 - ay1 * (hh + 10f);
                float x2 = x + ax2 * (hw + 26), y2 = y - 6 - ay2 * (hh + 16);
                int a = (int)(210f * amp);
                // All three passes share the same seed and endpoints, so Bolt produces the
                // identical zigzag and the thin Core line lies exactly inside the wider ones.
                Bolt(g, x1, y1, x2, y2, 4, seed, Al(a / 3, p.Deep), 3);
                Bolt(g, x1, y1, x2, y2, 4, seed, Al(a, p.Glow), 1.6f);
                Bolt(g, x1, y1, x2, y2, 4, seed, Al(a, p.Core), 1f);
            }
            if (back)
            {
                // Four faint ellipses are drawn from largest to smallest, building a soft charged
                // haze around the whole figure.
                for (int k = 3; k >= 0; k--)
                    Ell(g, Al((int)(16f * amp), p.Glow),
                        x - hw - 10f - k * 4, y - hh - 8 - k * 5, hw * 2 + 20 + k * 8, hh + 18 + k * 8);
            }
        }

        private static void VoidRings(Graphics g, Ess p, float x, float y, float hw, float hh,
                                      float t, float amp, bool back)
        {
            if (back)
            {
                // cy is the centre that every back-pass element of the void effect orbits.
                float cy = y - hh * 0.55f;
                // Nine nested ellipses are painted from largest (i = 8) to smallest, with alpha
                // rising inward from 8*amp to 72*amp; the three innermost use a fixed near-black
                // colour for a dark core.
                for (int i = 8; i >= 0; i--)
                {
                    Color c = i < 3 ? Color.FromArgb(6, 3, 10) : p.Deep;
                    int a = (int)((8 + (8 - i) * 8) * amp);
                    Ell(g, Color.FromArgb(a, c.R, c.G, c.B),
                        x - hw - 10f - i * 4, cy - hh * 0.46f - i * 4, hw * 2 + 20 + i * 8, hh * 0.92f + i * 8);
                }
                for (int k = 0; k < 4; k++)
                {
                    // Rings contract as ph goes 0..1 while alpha grows with ph, so they brighten
                    // as they shrink toward the centre; four rings are staggered a quarter cycle
                    // apart.
                    float ph = (t * 0.45f + k * 0.25f) % 1f;
                    float rr = (1 - ph) * (hw + 40);
                    int a = (int)(230f * amp * ph);
                    // Rings with a radius under 3 px are skipped, as are those with no alpha.
                    if (a <= 0 || rr < 3) continue;
                    Ring(g, x, cy, rr, rr * 0.62f, Al(Math.Min(210, a), p.Glow), 24);
                    Ring(g, x, cy, rr * 0.94f, rr * 0.58f, Al(Math.Min(150, a / 2), p.Core), 20);
                }
                // Six radial spokes slowly rotate around the core, each drawn as a thick Deep line
                // under a thin Glow line; their outer end pulses by ±7 px.
                for (int s = 0; s < 6; s++)
                {
                    double ang = s * 1.05 + t * 0.22;
                    float ir = hw + 6, or2 = hw + 26 + (float)Math.Sin(t * 1.7f + s) * 7;
                    Seg(g, Al((int)(150f * amp), p.Deep),
                        x + (float)Math.Cos(ang) * ir, cy + (float)Math.Sin(ang) * ir * 0.7f,
                        x + (float)Math.Cos(ang) * or2, cy + (float)Math.Sin(ang) * or2 * 0.7f, 3);
                    Seg(g, Al((int)(200f * amp), p.Glow),
                        x + (float)Math.Cos(ang) * ir, cy + (float)Math.Sin(ang) * ir * 0.7f,
                        x + (float)Math.Cos(ang) * or2, cy + (float)Math.Sin(ang) * or2 * 0.7f, 1);
                }
            }
            int n = back ? 10 : 4;
            for (int i = 0; i < n; i++)
            {
                float ph = t * 0.8f + i * 0.63f;
                // % and * share precedence, so this is 1 - ((ph * 0.5) % 1): ri falls from 1
                // toward 0 and then wraps, so each mote spirals inward and then respawns at the
                // outer edge.
                float ri = 1 - ph * 0.5f % 1f;
                float ang = i * 2.4f + t * 0.3f;
                float px = x + (float)Math.Cos(ang) * (hw + 44) * ri;
                float py = y - hh * 0.5f + (float)Math.Sin(ang) * (hh * 0.55f + 18) * ri;
                // Motes brighten as they near the centre, from 60% of full alpha at ri 1 to nearly
                // full alpha near ri 0.
                int a = (int)(220f * amp * (1 - ri * 0.4f));
                R(g, Al(a, p.Glow), px, py, 2, 2);
                R(g, Al(a / 2, p.Core), px, py - 1, 1, 1);
            }
        }

        private static void Pillars(Graphics g, Ess p, float x, float y, float hw, float hh,
                                    float t, float amp, bool back)
        {
            if (back)
            {
                // Six light columns are spaced evenly across a span 44 px wider than the body, and
                // their heights pulse out of phase via the b * 1.1 offset.
                for (int b = 0; b < 6; b++)
                {
                    float u = b / 5f;
                    float spx = x - hw - 22 + u * (hw * 2 + 44);
                    float ph = t * 1.3f + b * 1.1f;
                    float ht = (hh + 30) * (0.55f + 0.45f * (float)Math.Sin(ph)) * amp;
                    // Each column is seven stacked slices that narrow by up to 2 px and fade
                    // toward the top; each slice is ht/7 + 1 tall so neighbours overlap without
                    // gaps.
                    for (int k = 0; k < 7; k++)
                    {
                        float si = k / 7f;
                        int a = (int)(70f * amp * (1 - si));
                        R(g, Al(a, p.Glow), spx - 2 + si, y - 4 - si * ht, 4 - si * 2, ht / 7 + 1);
                    }
                }
                // A two-layer halo ring floats 12 px above the head: a bright 17 by 6 Core ring
                // inside a fainter 20 by 7 Glow ring.
                float rcy = y - hh - 12;
                Ring(g, x, rcy, 17, 6, Al((int)(200f * amp), p.Core), 22);
                Ring(g, x, rcy, 20, 7, Al((int)(90f * amp), p.Glow), 24);
            }
            int n = back ? 8 : 4;
            for (int b = 0; b < n; b++)
            {
                // Motes rise from the feet over one cycle of ph and fade linearly, sweeping side
                // to side across the body width.
                float ph = (t * 0.6f + b * 0.41f) % 1f;
                float sx = x + (float)Math.Sin(b * 2.7f + t * 0.4f) * (hw + 22);
                float sy = y - 4 - ph * (hh + 24);
                int a = (int)(230f * amp * (1 - ph));
                if (a <= 2) continue;
                R(g, Al(a, p.Core), sx, sy, 2, 2);
                R(g, Al(a / 3, p.Glow), sx - 1, sy - 1, 4, 4);
            }
        }

        /// <summary>
        /// Integer hash: the same n always gives the same value. Multiplication wraps silently on
        /// overflow in C#'s default unchecked context, and the mask clears the sign bit, so the
        /// result is in 0..1.
        /// </summary>
        private static float Hash(int n)
        {
            n = (n << 13) ^ n;
            return ((n * (n * n * 15731 + 789221) + 1376312589) & 0x7fffffff) / 2147483647f;
        }

        /// <summary>
        /// Draws a jagged line of segs pieces from (x1,y1) to (x2,y2); the jitter for each joint
        /// comes from Hash(seed + k*...), so the same seed always gives the same shape.
        /// </summary>
        private static void Bolt(Graphics g, float x1, float y1, float x2, float y2,
                                 int segs, int seed, Color c, float w)
        {
            float ax = x1, ay = y1;
            for (int k = 1; k <= segs; k++)
            {
                float u = k / (float)segs;
                // The tent factor 1 - |u - 0.5| * 2 is zero at both ends and 1 in the middle, so
                // the last joint lands exactly on (x2,y2) and the offset peaks at ±4.5 px
                // mid-bolt.
                float j = (Hash(seed + k * 17) - 0.5f) * 9 * (1 - Math.Abs(u - 0.5f) * 2);
                float jy = (Hash(seed + k * 29) - 0.5f) * 9 * (1 - Math.Abs(u - 0.5f) * 2);
                float bx = x1 + (x2 - x1) * u + j, by = y1 + (y2 - y1) * u + jy;
                Seg(g, c, ax, ay, bx, by, w);
                // Each piece starts where the previous one ended, keeping the bolt continuous.
                ax = bx; ay = by;
            }
        }

        /// <summary>
        /// An ellipse outline built as steps separate dots evenly spaced by angle rather than as a
        /// continuous stroke; fewer steps give a sparser, sparklier ring.
        /// </summary>
        private static void Ring(Graphics g, float cx, float cy, float rx, float ry, Color c, int steps)
        {
            for (int i = 0; i < steps; i++)
            {
                double a = (double)i / steps * Math.PI * 2;
                R(g, c, cx + (float)Math.Cos(a) * rx, cy + (float)Math.Sin(a) * ry, 2, 2);
            }
        }

        // ================== HIT IMPACTS ==============================
        public static void DrawImpact(Graphics g, float x, float y, Style s, Essence e, float life, bool crit, float scale)
        {
            // Without an essence, the impact uses neutral colours (warm white on a crit, cool
            // white otherwise) in place of the palette's Core and Glow.
            Ess p = Essences.Of(e);
            Color hot = crit ? Color.FromArgb(255, 240, 190) : Color.FromArgb(236, 240, 250);
            Color body = e == Essence.None ? hot : p.Core;
            Color col = e == Essence.None ? Color.FromArgb(190, 200, 220) : p.Glow;
            // k is the clamped life: at k = 1 the flash is small and bright, and as k falls it
            // expands and fades. Most alphas use k*k, so the fade speeds up toward the end.
            float k = Math.Max(0, Math.Min(1, life));

            // Uppercut hits are centred lower (34 px above y) than every other style (52 px).
            float hy = y - (s == Style.Uppercut ? 34 : 52);
            // The shock ring grows from 7 px at k = 1 to 41 px at k = 0; at k = 0.5 it is 24 px
            // across at 12.5% opacity.
            float ring = (1 - k) * 34 + 7;
            Ring(g, x, hy, ring * scale, ring * scale * 0.62f, Af(0.5 * k * k, hot), 22);
            Glow(g, body, x, hy, 20 * scale * (0.5f + k * k), 20 * scale * (0.5f + k * k), (int)(150 * k * k));
            // The white core and the hot ring both shrink with k*k, so the centre flash collapses
            // to nothing as the impact ends.
            Ell(g, Af(0.95 * k * k, Color.White), x - 5.5f * scale * k * k, hy - 5.5f * scale * k * k,
                11 * scale * k * k, 11 * scale * k * k);
            Ell(g, Af(0.75 * k * k, hot), x - 9 * scale * k * k, hy - 9 * scale * k * k,
                18 * scale * k * k, 18 * scale * k * k);

            // Each style adds its own shape on top of the shared flash. Chop and Smash share
            // Cleave, and Flurry reuses Pierce at 70% scale; the glow colour is passed first and
            // the core colour second.
            switch (s)
            {
                case Style.Chop:
                case Style.Smash:
                    Cleave(g, x, y, k, scale, col, body); break;
                case Style.Thrust:
                    Pierce(g, x, y, k, scale, col, body); break;
                case Style.Flurry:
                    Pierce(g, x, y, k, scale * 0.7f, col, body); break;
                case Style.Spin:
                    Ripple(g, x, y - 30, k, scale * 1.3f, col, body); break;
                case Style.Uppercut:
                    Rise(g, x, y, k, scale, col, body); break;
                case Style.Bash:
                    Spokes(g, x, y, k, scale, col, body); break;
                default:
                    Ripple(g, x, y - 26, k, scale * 0.8f, col, body); break;
            }

            // Only essence-bearing hits get an elemental flourish, centred 26 px above y.
            if (e != Essence.None)
                Flourish(g, x, y - 26, e, p, k, crit, scale);
        }

        /// <summary>
        /// Within these style shapes, the first colour paints the wide outer passes and the second
        /// the narrow bright inner pass.
        /// </summary>
        private static void Cleave(Graphics g, float x, float y, float k, float sc, Color body, Color hot)
        {
            // The slash lengthens as the hit fades, from 34*sc at k = 1 to 56*sc at k = 0, and
            // starts 62 px above y.
            float len = (34 + (1 - k) * 22) * sc;
            int a = (int)(215 * k);
            // Nine bands taper from 7*sc down to 1.5*sc half-width along the slash, each painted
            // wide-faint, then medium, then a thin bright centre.
            for (int i = 0; i < 9; i++)
            {
                float u = i / 8f;
                float w = (7 - u * 5.5f) * sc;
                float py = y - 62 + u * len;
                R(g, Al(a / 3, body), x - w, py, w * 2, 4);
                R(g, Al(a, body), x - w / 2, py, w, 3);
                R(g, Al(a, hot), x - w / 4, py, Math.Max(1, w / 2), 2);
            }
            // Five pairs of ground sparks spread symmetrically left and right as k falls, each
            // pair further out by 9*sc; i % 2 staggers them by one pixel vertically.
            for (int i = 0; i < 5; i++)
            {
                float r = (1 - k) * (16 + i * 9) * sc;
                int aa = (int)(150 * k);
                R(g, Al(aa, body), x - r, y - 3 + (i % 2), 3, 2);
                R(g, Al(aa, body), x + r, y - 3 + (i % 2), 3, 2);
            }
        }

        private static void Pierce(Graphics g, float x, float y, float k, float sc, Color body, Color hot)
        {
            // The thrust streak runs horizontally at y - 74, starting 35% of its length behind x,
            // and grows from 26*sc to 52*sc as k falls.
            float len = (26 + (1 - k) * 26) * sc;
            int a = (int)(230 * k);
            float py = y - 74;
            for (int i = 0; i < 10; i++)
            {
                float u = i / 9f;
                float w = (7 - u * 6) * sc;
                float x0 = x - len * 0.35f + u * len;
                R(g, Al(a / 3, body), x0, py - w, 4, w * 2);
                R(g, Al(a, body), x0, py - w / 2, 3, Math.Max(1, w));
                R(g, Al(a, hot), x0, py - 1, 3, 2);
            }
            // Six sparks fan over angles -0.9..0.9 rad, and subtracting the cosine throws them
            // backward, to the left of the hit point.
            for (int i = 0; i < 6; i++)
            {
                double ang = -0.9 + i * 0.36;
                float r = (1 - k) * 26 * sc;
                R(g, Al((int)(180 * k), hot), x - (float)Math.Cos(ang) * r, py + (float)Math.Sin(ang) * r, 2, 2);
            }
        }

        private static void Ripple(Graphics g, float x, float y, float k, float sc, Color body, Color hot)
        {
            // Two dotted ellipses expand as k falls; the second is 12 px further out and 40%
            // fainter. At k = 1 the inner ring has radius 0 and is skipped.
            for (int s = 0; s < 2; s++)
            {
                float r = (((1 - k) * 40) + s * 12) * sc;
                int a = (int)(200 * k * (1 - s * 0.4f));
                if (a <= 0 || r <= 1) continue;
                const int steps = 26;
                for (int i = 0; i < steps; i++)
                {
                    double ang = (double)i / steps * Math.PI * 2;
                    // The vertical radius is squashed to 72% so the ripple reads as lying on the
                    // ground.
                    float px = x + (float)Math.Cos(ang) * r, py = y + (float)Math.Sin(ang) * r * 0.72f;
                    R(g, Al(a / 2, body), px - 1, py - 1, 4, 4);
                    R(g, Al(a, hot), px, py, 2, 2);
                }
            }
        }

        private static void Rise(Graphics g, float x, float y, float k, float sc, Color body, Color hot)
        {
            int a = (int)(220 * k);
            for (int i = 0; i < 6; i++)
            {
                // Six spikes span 44*sc, and the sine term makes the middle ones tallest (about
                // 48*sc before growth versus 18*sc at the ends).
                float u = i / 5f;
                float cx = x - 22 * sc + u * 44 * sc;
                // The growth factor runs from 0.5 at k = 1 to 1.4 at k = 0, so the spikes shoot up
                // as the hit fades.
                float h = (18 + (float)Math.Sin(u * 3.14f) * 30) * sc * (0.5f + (1 - k) * 0.9f);
                Tri(g, Al(a / 3, body), cx - 5, y - 6, cx + 5, y - 6, cx, y - 6 - h * 1.15f);
                Tri(g, Al(a, body), cx - 3, y - 6, cx + 3, y - 6, cx, y - 6 - h);
                Tri(g, Al(a, hot), cx - 1.2f, y - 6, cx + 1.2f, y - 6, cx, y - 6 - h * 0.6f);
            }
        }

        private static void Spokes(Graphics g, float x, float y, float k, float sc, Color body, Color hot)
        {
            float cy = y - 60;
            int a = (int)(225 * k);
            for (int i = 0; i < 9; i++)
            {
                // Nine rays cover angles -1.4..1.4 rad, all with positive cosine, so the burst
                // fans to the right around a centre 60 px above y.
                double ang = -1.4 + i * 0.35;
                // The inner radius moves outward as k falls, pushing the whole fan away from the
                // centre; each ray's length varies by ±7*sc via sin(i*1.7).
                float r1 = 6 * sc + (1 - k) * 10 * sc;
                float r2 = r1 + (16 + (float)Math.Sin(i * 1.7f) * 7) * sc;
                float x1 = x + (float)Math.Cos(ang) * r1, y1 = cy + (float)Math.Sin(ang) * r1;
                float x2 = x + (float)Math.Cos(ang) * r2, y2 = cy + (float)Math.Sin(ang) * r2;
                Seg(g, Al(a / 3, body), x1, y1, x2, y2, 5);
                Seg(g, Al(a, body), x1, y1, x2, y2, 3);
                Seg(g, Al(a, hot), x1, y1, x2, y2, 1);
            }
        }

        private static void Flourish(Graphics g, float x, float y, Essence e, Ess p, float k, bool crit, float sc)
        {
            int a = (int)(235 * k);
            // The seed steps with k in increments of about 1/97, so hash-based patterns re-roll as
            // the impact ages, and a crit shifts the seed to give a different pattern.
            int seed = (int)(k * 97) + (crit ? 11 : 0);
            switch (e)
            {
                case Essence.Flame:
                    // Nine small flame columns span 40*sc, tallest in the middle; each is five
                    // stacked slices blending from Glow at the base toward Core at the top.
                    for (int i = 0; i < 9; i++)
                    {
                        float u = i / 8f;
                        float px = x - 20 * sc + u * 40 * sc;
                        float h = (10 + (float)Math.Sin(u * 3.14f) * 20) * sc * (0.6f + (1 - k));
                        for (int s = 0; s < 5; s++)
                        {
                            float si = s / 5f;
                            R(g, Color.FromArgb((int)(a * (1 - si * 0.6f)), Blend(p.Glow, p.Core, si)),
                              px - 2 + si, y + 8 - si * h, 4 - si * 2, h / 5 + 1);
                        }
                    }
                    break;
                case Essence.Frost:
                    // Seven crystals fly outward from radius 10*sc to 40*sc while shrinking with
                    // k; the constant terms keep a minimum size so they never vanish before alpha
                    // does.
                    for (int i = 0; i < 7; i++)
                    {
                        double ang = i * 0.9 + 0.3;
                        float fr = (10 + (1 - k) * 30) * sc;
                        float ox = x + (float)Math.Cos(ang) * fr;
                        float oy = y + (float)Math.Sin(ang) * fr * 0.8f;
                        Diamond(g, ox, oy, 6 * sc * k + 1.5f, Al(a / 3, p.Glow));
                        Diamond(g, ox, oy, 3.4f * sc * k + 1f, Al(a, p.Glow));
                        Diamond(g, ox, oy, 1.4f, Al(a, p.Core));
                    }
                    break;
                case Essence.Storm:
                    // Four bolts rotate as k changes (the k * 2 term); both layers of a bolt share
                    // its seed, so they overlap exactly.
                    for (int i = 0; i < 4; i++)
                    {
                        double ang = i * 1.6 + k * 2;
                        float bolt2 = 34 * sc;
                        Bolt(g, x, y, x + (float)Math.Cos(ang) * bolt2, y + (float)Math.Sin(ang) * bolt2,
                             4, seed + i * 23, Al(a / 2, p.Glow), 3);
                        Bolt(g, x, y, x + (float)Math.Cos(ang) * bolt2, y + (float)Math.Sin(ang) * bolt2,
                             4, seed + i * 23, Al(a, p.Core), 1.2f);
                    }
                    break;
                case Essence.Void:
                    {
                        // A dark void ellipse grows from nothing as k falls, circled by a dotted
                        // Glow ring 6 px beyond it and eight orbiting Core motes.
                        float r = (1 - k) * 30 * sc;
                        Ell(g, Color.FromArgb((int)(200 * k), 8, 4, 12), x - r * 0.5f, y - r * 0.35f, r, r * 0.7f);
                        Ring(g, x, y, r + 6, (r + 6) * 0.6f, Al(a, p.Glow), 20);
                        for (int i = 0; i < 8; i++)
                        {
                            double ang = i * 0.79 + k * 3;
                            R(g, Al(a, p.Core), x + (float)Math.Cos(ang) * (r + 12),
                              y + (float)Math.Sin(ang) * (r + 8), 2, 2);
                        }
                    }
                    break;
                case Essence.Blood:
                    for (int i = 0; i < 14; i++)
                    {
                        float h = Hash(seed + i * 13);
                        // Angles span -π..0, which points upward on screen, so droplets spray up
                        // before the (1-k)^2 * 26 term pulls them back down like gravity.
                        double ang = -3.14 + h * 3.14;
                        float dist = (1 - k) * (14 + h * 34) * sc;
                        float px = x + (float)Math.Cos(ang) * dist;
                        float py = y + (float)Math.Sin(ang) * dist * 0.7f + (1 - k) * (1 - k) * 26;
                        R(g, Al(a, p.Glow), px, py, 2 + i % 2, 2);
                        R(g, Al(a / 2, p.Deep), px - 1, py + 2, 2, 3);
                    }
                    break;
                case Essence.Holy:
                    // Four vertical light columns of increasing height (46*sc to 64*sc) rise from
                    // 14 px below the centre; their alpha and the ring's vertical radius are both
                    // scaled by 0.55.
                    for (int i = 0; i < 4; i++)
                    {
                        float h = (46 + i * 6) * sc;
                        float px0 = x - 18 * sc + i * 12 * sc;
                        for (int s = 0; s < 6; s++)
                        {
                            float si = s / 6f;
                            R(g, Al((int)(a * 0.55f * (1 - si)), p.Core), px0 - 2 + si * 1.5f, y + 14 - si * h,
                              4 - si * 2, h / 6 + 1);
                        }
                    }
                    Ring(g, x, y, (1 - k) * 26 * sc + 6, ((1 - k) * 26 * sc + 6) * 0.55f, Al(a, p.Core), 20);
                    break;
                case Essence.Toxic:
                    for (int i = 0; i < 10; i++)
                    {
                        float h = Hash(seed + i * 19);
                        // Bubbles sit at fixed angles i*0.62, while Hash varies each bubble's
                        // travel distance and radius (2..5 px).
                        double ang = i * 0.62;
                        float dist = (1 - k) * (12 + h * 30) * sc;
                        float px = x + (float)Math.Cos(ang) * dist;
                        float py = y + (float)Math.Sin(ang) * dist * 0.7f;
                        float rr = 2 + h * 3;
                        Ell(g, Al(a / 3, p.Deep), px - rr, py - rr, rr * 2.6f, rr * 2.6f);
                        Ell(g, Al(a, p.Glow), px - rr / 2, py - rr / 2, rr, rr);
                    }
                    break;
                default:
                    // The generic flourish is seven short four-dot streaks spinning with k,
                    // drifting outward and upward as the hit fades.
                    for (int i = 0; i < 7; i++)
                    {
                        double ang = i * 0.9 + k * 4;
                        float dist = (1 - k) * 32 * sc;
                        float px = x + (float)Math.Cos(ang) * dist;
                        float py = y + (float)Math.Sin(ang) * dist * 0.7f - (1 - k) * 14;
                        for (int s = 0; s < 4; s++)
                            R(g, Color.FromArgb((int)(a * (1 - s * 0.25f)), s < 2 ? p.Core : p.Glow),
                              px - (float)Math.Cos(ang) * s * 3, py - (float)Math.Sin(ang) * s * 2 + s * 2, 2, 2);
                    }
                    break;
            }
        }

        // ================== BOSS SIGNATURE BLOWS =====================
        public static void DrawBossBlow(Graphics g, float x, float y, BossKind k, Essence e, float life)
        {
            Ess p = Essences.Of(e);
            // t is life clamped to 0..1 and plays the role k does in DrawImpact: at t = 1 the blow
            // is bright and compact, and lower values spread it out and fade it.
            float t = Math.Max(0, Math.Min(1, life));
            int a = (int)(210 * t);
            switch (k)
            {
                // Ground-pounding bosses share a large ripple (scale 1.5) plus eight debris pairs
                // that spread sideways and rise as t falls.
                case BossKind.Golem:
                case BossKind.Executioner:
                case BossKind.Treant:
                    Ripple(g, x, y - 4, t, 1.5f, p.Glow, p.Core);
                    for (int i = 0; i < 8; i++)
                    {
                        float r = (1 - t) * (18 + i * 6);
                        R(g, Al(a, p.Deep), x - r, y - 8 - (1 - t) * 20 + i, 3, 3);
                        R(g, Al(a, p.Deep), x + r, y - 8 - (1 - t) * 18 + i, 3, 3);
                    }
                    break;
                case BossKind.Serpent:
                case BossKind.Brood:
                    for (int i = 0; i < 12; i++)
                    {
                        // (int)(t * 20) makes the spray pattern re-roll 20 times over the blow's
                        // life; angles -2.6..-0.4 rad aim the globules upward from a point 40 px
                        // above y.
                        float h = Hash(i * 7 + (int)(t * 20));
                        float r = (1 - t) * (10 + h * 40);
                        double ang = -2.6 + h * 2.2;
                        float px = x + (float)Math.Cos(ang) * r, py = y - 40 + (float)Math.Sin(ang) * r;
                        Ell(g, Al(a, p.Glow), px, py, 3, 3);
                        Ell(g, Al(a / 3, p.Deep), px - 2, py - 2, 7, 7);
                    }
                    break;
                case BossKind.Wraith:
                    for (int i = 0; i < 6; i++)
                    {
                        // Six sparks rise 40 px over one phase cycle, staggered by 0.16, and
                        // brighten as they climb; the ring at y - 46 widens from 4 px to 26 px as
                        // t falls.
                        float ph = (t + i * 0.16f) % 1f;
                        R(g, Al((int)(a * ph), p.Core), x + (float)Math.Sin(i * 2) * 8, y - 30 - ph * 40, 2, 4);
                    }
                    Ring(g, x, y - 46, (1 - t) * 22 + 4, ((1 - t) * 22 + 4) * 0.6f, Al(a, p.Glow), 16);
                    break;
                case BossKind.Drake:
                    // Ten puffs stack upward and drift left by up to 10 px, growing from 5 to 14
                    // px; their inner colour blends from Glow at the bottom to Core at the top.
                    for (int i = 0; i < 10; i++)
                    {
                        float u = i / 9f;
                        float py = y - 30 - u * 26, w = 5 + u * 9;
                        Ell(g, Al((int)(a * (1 - u * 0.6f)), p.Deep), x - w / 2 - u * 10, py, w, w);
                        Ell(g, Color.FromArgb(a, Blend(p.Glow, p.Core, u)), x - w / 4 - u * 10, py + 2, w / 2, w / 2);
                    }
                    break;
                default:
                    // Any other boss uses the impact spoke fan, shifted 20 px down so its centre
                    // sits 40 px above y.
                    Spokes(g, x, y + 20, t, 1.2f, p.Glow, p.Core);
                    break;
            }
        }

        // ============== CHAPTER ATMOSPHERE ===========================
        public static void GodRays(Graphics g, float sx, float sy, Color c, int count, float spread, float len, float t, float strength)
        {
            // count <= 0 draws nothing. With a single ray, u is fixed at 0.5 to avoid dividing by
            // zero, and that ray points straight along the base angle.
            for (int i = 0; i < count; i++)
            {
                float u = count == 1 ? 0.5f : i / (float)(count - 1);
                // Rays fan symmetrically around 1.05 rad, which points down and to the right
                // because screen y grows downward; spread is the total fan angle in radians.
                float ang = 1.05f + (u - 0.5f) * spread;
                // Each ray sways by ±0.035 rad on its own phase, and its base width varies from 0
                // to 10 px by index.
                float sway = (float)Math.Sin(t * 0.35f + i * 1.3f) * 0.035f;
                float width = 5 + 5 * (float)Math.Sin(i * 2.1f);
                const int steps = 16;
                for (int s = 0; s < steps; s++)
                {
                    float si = s / (float)steps;
                    float r = si * len;
                    float px = sx + (float)Math.Cos(ang + sway) * r;
                    float py = sy + (float)Math.Sin(ang + sway) * r;
                    // Rays widen with distance, from 0.4x to about 1.4x their base width.
                    float w = width * (0.4f + si * 1.1f);
                    // Alpha falls with the square of distance along the ray; strength 20 gives 100
                    // at the source, and nothing is drawn once it rounds to 0.
                    int a = (int)(strength * 5 * (1 - si) * (1 - si));
                    if (a <= 0) continue;
                    // Alternate slices drop to 55% opacity, and adding i to the parity offsets the
                    // bands between neighbouring rays, giving a shimmering, broken beam.
                    if (((s + i) & 1) == 0) a = (int)(a * 0.55f);
                    if (a <= 0) continue;
                    // Each slice is len/16 + 1.5 tall, so consecutive slices overlap slightly and
                    // leave no seams.
                    R(g, Al(a, c), px - w / 2, py, w, len / steps + 1.5f);
                }
            }
        }

        // ================== PROJECTILES ==============================
        public static void DrawMissile(Graphics g, Essence e, float x0, float y0, float x1, float y1, float u, int seed, float t)
        {
            // u is the flight fraction from (x0,y0) to (x1,y1); at 0 or below nothing is drawn.
            if (u <= 0) return;
            Ess p = Essences.Of(e);
            // A per-seed phase keeps missiles launched together from wobbling in sync.
            float ph = Hash(seed * 17 + 3) * 6.283f;
            float x = Lerp(x0, x1, u);
            // The path arcs up to 16 px above the straight line at mid-flight (sin(u·π)), plus a
            // fast ±1.4 px wobble on the head only.
            float y = Lerp(y0, y1, u) - (float)Math.Sin(u * 3.14159f) * 16 + (float)Math.Sin(t * 26 + ph) * 1.4f;
            // Nine ghost points sample the arc behind the head in steps of 0.035 of the path and
            // stop once they would fall before the launch point. Radii shrink from 2.88 px to 0.32
            // px, and only the first three get a bright core.
            for (int i = 1; i <= 9; i++)
            {
                float su = u - i * 0.035f;
                if (su <= 0) break;
                float sx = Lerp(x0, x1, su), sy = Lerp(y0, y1, su) - (float)Math.Sin(su * 3.14159f) * 16;
                float r = 3.2f * (1 - i / 10f);
                Ell(g, Af(0.3 * (1 - i / 10.0), p.Glow), sx - r, sy - r, r * 2, r * 2);
                if (i < 4)
                    Ell(g, Af(0.55 * (1 - i * 0.22), p.Core), sx - r * 0.4f, sy - r * 0.4f, r * 0.8f, r * 0.8f);
            }
            for (int i = 0; i < 4; i++)
            {
                // Four sparks lag the head by up to 0.16 of the path (chosen by Hash), sink 46 px
                // per unit of lag and fade with it; the largest lag still keeps 14% of 0.7
                // opacity.
                float pu = u - Hash(seed * 31 + i * 7) * 0.16f;
                if (pu <= 0) continue;
                float px = Lerp(x0, x1, pu) + (float)Math.Sin(t * 9f + i * 2.4f) * 3;
                float py = Lerp(y0, y1, pu) - (float)Math.Sin(pu * 3.14159f) * 16 + (u - pu) * 46;
                R(g, Af(0.7 * (1 - (u - pu) * 5), p.Core), px, py, 1.4f, 1.4f);
            }
            // The head is painted last so it sits on top of its trail, from a soft glow out to a
            // near-white centre blended 65% toward white.
            Glow(g, p.Glow, x, y, 16, 16, 70);
            Ell(g, Af(0.5, p.Glow), x - 5.5f, y - 5.5f, 11, 11);
            Ell(g, Af(0.95, p.Core), x - 3, y - 3, 6, 6);
            Ell(g, Af(0.95, Blend(p.Core, Color.White, 0.65)), x - 1.4f, y - 1.4f, 2.8f, 2.8f);
        }
    }
}
