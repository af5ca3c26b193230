/*
 * Builds the character's colour kit and paints its cape. MakeKit derives every shade from the worn
 * armour and cloak dyes, then lets the equipped weapon's element and the active aura pull the
 * highlights toward their glow colours. DrawCape takes that kit (cape, cape trim and ember
 * colours) with a pose and timing values, and picks one of eight cape shapes by the item's tier.
 * Both methods are helpers of the partial Art class and share its shading and drawing primitives.
 */
using System;
using System.Drawing;

namespace ClickerSouls
{
    internal static partial class Art
    {
        /// <summary>
        /// Order matters here: the blade colour is settled before its highlight and shadow are
        /// derived, and the aura blends run last so they tint shades already computed from the
        /// dyes.
        /// </summary>
        private static Kit MakeKit(GameState st)
        {
            Dye am = st.Armor, cp = st.Cloak;
            Kit k = new Kit();
            k.Plate = am.Main; k.PlateHi = Shade(am.Main, 1.34); k.PlateLo = Shade(am.Main, 0.58);
            k.Trim = am.Trim; k.TrimHi = Shade(am.Trim, 1.4);
            k.Leather = Color.FromArgb(112, 84, 56); k.LeatherHi = Color.FromArgb(150, 116, 78);
            k.Cape = cp.Main; k.CapeLo = Shade(cp.Main, 0.6); k.CapeTrim = cp.Trim;
            k.Grip = Color.FromArgb(64, 42, 30); k.Ember = Color.FromArgb(255, 168, 72);
            // Slot 0 is read as the weapon; when it is empty the blade stays plain steel grey and
            // the element is None, so Charged is false.
            Item w = st.Equipped[0];
            k.Blade = w == null ? Color.FromArgb(196, 202, 214) : Blend(Color.FromArgb(212, 218, 230), w.Col, 0.38);
            k.Element = w == null ? Essence.None : w.Element;
            k.Charged = k.Element != Essence.None;
            if (k.Charged)
            {
                Ess e = Essences.Of(k.Element);
                k.Blade = Blend(k.Blade, e.Glow, 0.26);
                // The element's core colour replaces the default ember, which the top cape tier
                // later uses for its glowing edge and sparks.
                k.Ember = e.Core;
            }
            // Derived only after the element blend, so the blade's highlight and shadow carry the
            // element tint too.
            k.BladeHi = Shade(k.Blade, 1.35); k.BladeLo = Shade(k.Blade, 0.58);
            Essence a = st.Aura;
            // With no aura, Rim is set to alpha 0, so anything drawn in it leaves no mark.
            if (a != Essence.None)
            {
                Color gl = Essences.Glow(a);
                k.Rim = Essences.Core(a);
                k.PlateHi = Blend(k.PlateHi, gl, 0.42);
                k.TrimHi = Blend(k.TrimHi, gl, 0.30);
                k.LeatherHi = Blend(k.LeatherHi, gl, 0.30);
                k.PlateLo = Blend(k.PlateLo, Essences.Of(a).Deep, 0.30);
                // The aura reaches the blade highlight only when the weapon has no element of its
                // own, so a charged blade keeps its element colour.
                if (!k.Charged) k.BladeHi = Blend(k.BladeHi, gl, 0.35);
            }
            else k.Rim = Color.FromArgb(0, 0, 0, 0);
            return k;
        }

        /// <summary>
        /// Each tier draws a dark back silhouette first and then lighter panels and trim over it,
        /// so later calls sit on top. Positive flap pushes the hem points further toward negative
        /// x.
        /// </summary>
        private static void DrawCape(Graphics g, Kit k, Item it, Pose q, bool walking, float walkPhase, float t)
        {
            int tier = TierOf(it);
            Color cape = Tint(it, k.Cape), dark = Tone(cape, -2), trim = k.CapeTrim;
            // Walking sway follows one sine cycle per walk phase: at walkPhase 0.25 it adds
            // sin(π/2)·3.4 = 3.4. Pose drift and the pose's cape term are added whether walking or
            // not.
            float flap = walking ? (float)Math.Sin(walkPhase * Math.PI * 2) * 3.4f : 0f; flap += q.Dx * 0.7f + q.Cape * 8f;
            // This idle ripple of ±1 is always added, so the cape moves even when the character
            // stands still.
            flap += (float)Math.Sin(t * 1.25f) * 1.0f;
            // Of all the tiers, only tier 2 uses foldY, where it shifts the cloth panel's phase.
            float foldY = (float)Math.Sin(t * 0.9f) * 1.4f + q.Cape * 3f;
            float sh = NeckY;

            // Any tier value that is not 0 to 6 falls through to the default shape.
            switch (tier)
            {
                case 0:
                    Poly(g, dark, new PointF(-12, sh), new PointF(4, sh), new PointF(0, -34), new PointF(-13 - flap, -18), new PointF(-23 - flap, -22), new PointF(-17 - flap * 0.6f, -46));
                    ClothPanel(g, cape, -12, sh, 11, 22, 3, t * 0.8f);
                    // Six alternating strips make a ragged hem; their lengths repeat 6, 10.5 and
                    // 15.
                    for (int i = 0; i < 6; i++) { R(g, i % 2 == 0 ? cape : dark, -22 - flap + i * 3.4f, -21 + (i % 2) * 3, 3, 6 + (i % 3) * 4.5f); }
                    R(g, Tone(cape, 2), -12, sh - 0.6f, 16, 1.2f);
                    break;
                case 1:
                    Poly(g, dark, new PointF(-13, sh - 1), new PointF(7, sh - 1), new PointF(3, -44), new PointF(-14 - flap * 0.6f, -34), new PointF(-19 - flap * 0.6f, -48));
                    ClothPanel(g, cape, -13, sh - 1, 14, 20, 4, t * 0.7f);
                    Fur(g, Tone(cape, 1), -14, -44, 22, 8, 2.4f, t * 0.9f);
                    R(g, Tone(cape, 2), -14, sh - 3, 22, 3);
                    R(g, Tone(cape, 3), -14, sh - 3, 22, 0.5f);
                    break;
                case 2:
                    Poly(g, dark, new PointF(-11, sh), new PointF(4, sh), new PointF(0, -26), new PointF(-12 - flap, -5), new PointF(-22 - flap, -9), new PointF(-16 - flap * 0.6f, -36));
                    ClothPanel(g, cape, -11, sh, 13, 34, 4, t * 0.6f + foldY * 0.2f);
                    Poly(g, Tone(cape, -3), new PointF(-11, sh), new PointF(-16 - flap * 0.6f, -36), new PointF(-22 - flap, -9), new PointF(-15, -26));
                    Trim(g, trim, -11, sh - 1, 16, 1.6f);
                    R(g, Tone(trim, 0), -22 - flap, -9, 10, 1.6f);
                    break;
                case 3:
                    Poly(g, dark, new PointF(-11, sh), new PointF(4, sh), new PointF(0, -24), new PointF(-13 - flap, -4), new PointF(-23 - flap, -8), new PointF(-17 - flap * 0.6f, -36));
                    ClothPanel(g, cape, -11, sh, 13, 36, 4, t * 0.6f);
                    // Nine tufts are spaced 3.4 apart, from x -17 to 10.2, and odd ones sit one
                    // unit higher.
                    for (int i = 0; i < 9; i++)
                    {
                        float fx = -17 + i * 3.4f;
                        Ell(g, Tone(trim, 1), fx, sh - 5 - (i % 2), 7, 7);
                        Ell(g, Tone(trim, -2), fx + 1.4f, sh - 2, 4, 3.4f);
                        Ell(g, Tone(trim, 3), fx + 1f, sh - 4, 2.4f, 2);
                    }
                    break;
                case 4:
                    // The rear layer swings 1.3 times as far as the front one, so the two layers
                    // separate while moving.
                    Poly(g, Tone(cape, -3), new PointF(-14, sh), new PointF(-5, sh), new PointF(-11, -32), new PointF(-19 - flap * 1.3f, -6), new PointF(-25 - flap * 1.3f, -11), new PointF(-19, -38));
                    ClothPanel(g, dark, -14, sh, 10, 32, 3, t * 0.5f);
                    Poly(g, dark, new PointF(-11, sh), new PointF(2, sh), new PointF(-2, -30), new PointF(-9 - flap, -2), new PointF(-15 - flap, -5), new PointF(-13, -32));
                    ClothPanel(g, cape, -11, sh, 12, 30, 3, t * 0.62f);
                    Trim(g, trim, -14, sh - 1, 17, 1.6f);
                    R(g, Tone(trim, 0), -15 - flap, -6, 7, 1.6f);
                    R(g, Tone(trim, 0), -25 - flap * 1.3f, -12, 7, 1.6f);
                    break;
                case 5:
                    // Three layers are drawn back to front, and each swings further: s is 1, 1.55
                    // and 2.1. Only the middle layer takes the light cape colour.
                    for (int layer = 0; layer < 3; layer++)
                    {
                        float s = 1 + layer * 0.55f;
                        Color c = (layer == 1) ? cape : dark;
                        Poly(g, c, new PointF(-10 - layer * 2, sh + layer * 3), new PointF(-2 - layer * 2, sh + layer * 3), new PointF(-11 - flap * s, -26 - layer * 4), new PointF(-22 - flap * s - layer * 6, -8 - layer * 7), new PointF(-18 - flap * s * 0.7f, -34 - layer * 3));
                        R(g, Tone(cape, 2), -10 - layer * 2, sh + layer * 3, 8, 0.5f);
                    }
                    for (int i = 0; i < 6; i++) R(g, dark, -24 - flap - i * 2.4f, -16 - i * 3.4f, 3.4f, 7);
                    Trim(g, trim, -12, sh - 1, 16, 1.6f);
                    break;
                case 6:
                    Poly(g, dark, new PointF(-13, sh - 2), new PointF(5, sh - 2), new PointF(1, -28), new PointF(-13 - flap, -7), new PointF(-24 - flap, -12), new PointF(-18 - flap * 0.6f, -38));
                    ClothPanel(g, cape, -13, sh - 2, 15, 34, 4, t * 0.55f);
                    Barrel(g, Tone(cape, 1), -16, sh - 4, 23, 4);
                    // Twelve tassels fade across the hem, their alpha falling from 180 to 36.
                    for (int i = 0; i < 12; i++) { float fl = i / 11f; R(g, Color.FromArgb((int)(180 * (1f - fl * 0.8f)), cape), -24 - flap + i * 2.1f, -9 - (i % 4) * 2.6f, 2.2f, 3.4f); }
                    Trim(g, trim, -16, sh - 4.6f, 23, 1.2f);
                    break;
                default:
                    Poly(g, dark, new PointF(-13, sh - 2), new PointF(5, sh - 2), new PointF(1, -26), new PointF(-13 - flap, -4), new PointF(-25 - flap, -9), new PointF(-19 - flap * 0.6f, -38));
                    ClothPanel(g, cape, -13, sh - 2, 15, 36, 4, t * 0.6f);
                    Poly(g, Tone(cape, -3), new PointF(-13, sh - 2), new PointF(-19 - flap * 0.6f, -38), new PointF(-25 - flap, -9), new PointF(-16, -26));
                    Trim(g, trim, -15, sh - 4, 22, 2.4f);
                    Seg(g, Color.FromArgb(220, trim), -25 - flap, -9, -13 - flap, -4, 1.4f);
                    Seg(g, Color.FromArgb(170, k.Ember), -19 - flap * 0.6f, -38, -25 - flap, -9, 1.2f);
                    // Seven sparks fade from alpha 200 to 56, stepping further left and up each
                    // time, and each bobs on its own sine phase over time.
                    for (int i = 0; i < 7; i++) R(g, Color.FromArgb(200 - i * 24, k.Ember), -26 - flap - i * 1.8f, -13 - i * 5 + (float)Math.Sin(t * 3 + i) * 2.2f, 2f, 2f);
                    break;
            }
        }
    }
}
