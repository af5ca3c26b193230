/*
 * Draws the hero's shield and weapon as layered flat shapes on a shared Graphics, keyed by item
 * tier. DrawShield moves the drawing origin to the shield's pose offset, rotates and squeezes it
 * about its centre, and draws one of eight outlines. It then calls ShieldCurve to shade the
 * silhouette inside a clip and, while guarding, adds a translucent overlay before restoring the
 * caller's state. DrawWeapon applies no transform of its own, so it draws in whatever space the
 * caller has set up, with the grip at negative x and the blade running along positive x. Wrap
 * supplies the striped grips, and Wedge fills ring sectors around the origin.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ClickerSouls {
    internal static partial class Art {
        // =============== SHIELDS ===============
        private static void DrawShield(Graphics g, Kit k, Item it, Pose q, float guard) {
            // The tier chooses the switch case below and is passed to ShieldCurve, so both pick
            // the same outline for the same tier.
            int tier = TierOf(it);
            // Tiers 0 and 1 start from the kit's leather colour and all higher tiers from plate,
            // and tint is the base colour for nearly every shape below.
            Color tint = Tint(it, tier <= 1 ? k.Leather : k.Plate);
            // Only hi goes through Lit with the kit. The metal colour metal is always taken from
            // k.Plate, so bosses and rivets look like metal even on hide shields.
            Color hi = Lit(k, Tone(tint, 2)), dk = Tone(tint, -3), mid = Tone(tint, -1), trim = k.Trim, metal = Tone(k.Plate, 1);

            // The top-left corner (ax, ay) moves with the pose offsets and drifts back by a fifth
            // of the lean; with ShieldDx 0 and Lean 10, ax is 8 - 2 = 6. The point (cx, cy) is the
            // fixed pivot 11 right and 17 down from that corner.
            float ax = 8f + q.ShieldDx - q.Lean * 0.2f, ay = -58f + q.ShieldDy, cx = ax + 11, cy = ay + 17;
            // Saving here lets the single Restore at the end undo the rotation, the scale and any
            // clip ShieldCurve leaves behind.
            GraphicsState gs = g.Save();
            // Rotation is skipped when the angle is zero. When it runs, the translate pairs keep
            // the turn centred on (cx, cy) rather than the Graphics origin.
            if (q.ShieldAng != 0) { g.TranslateTransform(cx, cy); g.RotateTransform(q.ShieldAng); g.TranslateTransform(-cx, -cy); }
            // GDI+ prepends each of these calls by default, so points are first scaled 0.7 across
            // and 0.97 down about the same pivot and only then rotated.
            g.TranslateTransform(cx, cy); g.ScaleTransform(0.7f, 0.97f); g.TranslateTransform(-cx, -cy);

            // Tiers 0 to 6 have their own cases, and every other value, including anything above 6
            // or below 0, falls to the default shape.
            switch (tier) {
                case 0: {   // ramshead rawhide targe
                    Ell(g, dk, ax + 4, ay + 8, 19f, 19f);
                    Ell(g, tint, ax + 5, ay + 9, 17f, 17f);
                    for (int i = 0; i < 4; i++) R(g, Tone(tint, -3), ax + 6, ay + 12 + i * 3.6f, 15f, 0.5f);
                    Ell(g, Tone(tint, 1), ax + 6, ay + 10, 8, 6);
                    Ell(g, Tone(metal, 0), ax + 10, ay + 14, 7, 7);
                    Ell(g, Tone(metal, 2), ax + 11, ay + 15, 3.4f, 3f);
                    // Six rivets at angle steps of pi/3 (0, 60 ... 300 degrees) sit on a radius-7
                    // ring around (ax+13.5, ay+17.5), the centre of the 19-wide dark disc.
                    for (int i = 0; i < 6; i++) { double o = i * Math.PI / 3; Rivet(g, metal, ax + 13.5f + (float)Math.Cos(o) * 7, ay + 17.5f + (float)Math.Sin(o) * 7); }
                    break; }
                case 1: {   // layered hide jack
                    Ell(g, dk, ax + 2, ay + 5, 23f, 23f);
                    Ell(g, tint, ax + 3, ay + 6, 21f, 21f);
                    R(g, mid, ax + 3, ay + 15, 21f, 2.4f);
                    R(g, mid, ax + 12, ay + 6, 2.4f, 21f);
                    R(g, Tone(tint, 2), ax + 3, ay + 15, 21f, 0.5f);
                    Ell(g, Tone(metal, 0), ax + 9, ay + 12, 9f, 9f);
                    Ell(g, Tone(metal, 2), ax + 10.5f, ay + 13.5f, 4f, 3.4f);
                    // Two rivet rows, one near the top of the disc and one near the bottom, frame
                    // the cross of straps.
                    RivetRow(g, metal, ax + 5, ay + 8, 17f, 5, false);
                    RivetRow(g, metal, ax + 5, ay + 24, 17f, 5, false);
                    break; }
                case 2: {   // pointed buckler with a center strip
                    Poly(g, dk, new PointF(ax + 2, ay + 4), new PointF(ax + 20, ay + 4), new PointF(ax + 21, ay + 20),
                        new PointF(ax + 11, ay + 34), new PointF(ax + 1, ay + 20));
                    Poly(g, tint, new PointF(ax + 3, ay + 5), new PointF(ax + 19, ay + 5), new PointF(ax + 20, ay + 19),
                        new PointF(ax + 11, ay + 32), new PointF(ax + 2, ay + 19));
                    R(g, hi, ax + 3, ay + 5, 16f, 1.2f);
                    R(g, mid, ax + 10, ay + 6, 2.4f, 25f);
                    R(g, Tone(tint, 2), ax + 10, ay + 6, 0.5f, 25f);
                    RivetRow(g, tint, ax + 4, ay + 6, 15f, 4, false);
                    Wear(g, tint, ax + 4, ay + 8, 15f, 18f, 61, 5);
                    break; }
                case 3: {   // kite shield with a cape-colored chevron
                    Poly(g, dk, new PointF(ax + 1, ay + 3), new PointF(ax + 21, ay + 3), new PointF(ax + 20, ay + 18),
                        new PointF(ax + 11, ay + 32), new PointF(ax + 2, ay + 18));
                    Poly(g, tint, new PointF(ax + 2, ay + 4), new PointF(ax + 20, ay + 4), new PointF(ax + 19, ay + 17),
                        new PointF(ax + 11, ay + 30), new PointF(ax + 3, ay + 17));
                    R(g, hi, ax + 2, ay + 4, 18f, 1.2f);
                    Poly(g, Tone(k.Cape, 0), new PointF(ax + 4, ay + 14), new PointF(ax + 11, ay + 6), new PointF(ax + 18, ay + 14),
                        new PointF(ax + 18, ay + 19), new PointF(ax + 11, ay + 11), new PointF(ax + 4, ay + 19));
                    R(g, Tone(k.Cape, 2), ax + 5, ay + 14, 5f, 0.5f);
                    Gem(g, trim, ax + 11, ay + 22, 3);
                    RivetRow(g, tint, ax + 3, ay + 5, 17f, 5, false);
                    break; }
                case 4: {   // banded heater shield with a domed boss
                    Poly(g, dk, new PointF(ax + 1, ay - 1), new PointF(ax + 11, ay - 2.6f), new PointF(ax + 21, ay - 1),
                        new PointF(ax + 22, ay + 17), new PointF(ax + 21, ay + 35), new PointF(ax + 11, ay + 37.4f),
                        new PointF(ax + 1, ay + 35), new PointF(ax, ay + 17));
                    Poly(g, tint, new PointF(ax + 2, ay), new PointF(ax + 11, ay - 1.4f), new PointF(ax + 20, ay),
                        new PointF(ax + 21, ay + 17), new PointF(ax + 20, ay + 34), new PointF(ax + 11, ay + 36),
                        new PointF(ax + 2, ay + 34), new PointF(ax + 1, ay + 17));
                    for (int i = 0; i < 2; i++) {
                        float y = ay + 8 + i * 17;
                        R(g, Tone(tint, -3), ax + 0.6f, y, 21f, 2.8f);
                        R(g, Tone(tint, 3), ax + 0.6f, y, 21f, 0.5f);
                        R(g, Af(0.34, Color.Black), ax + 0.6f, y + 2.4f, 21f, 0.5f);
                        RivetRow(g, tint, ax + 2.5f, y + 1, 17f, 5, false);
                    }
                    R(g, Tone(tint, -2), ax + 9.6f, ay - 1, 3f, 37f);
                    R(g, Tone(tint, 4), ax + 9.6f, ay - 1, 0.5f, 37f);
                    R(g, Af(0.4, Color.Black), ax + 12.2f, ay - 1, 0.5f, 37f);
                    Ell(g, Tone(tint, -4), ax + 5.6f, ay + 12.4f, 11.6f, 11.6f);
                    // The same width and height make this layer of the domed boss a circle.
                    Ell(g, Tone(tint, 1), ax + 6.2f, ay + 13, 10.4f, 10.4f);
                    Ell(g, Tone(tint, 4), ax + 8, ay + 14.6f, 4.4f, 3.6f);
                    Ell(g, Tone(tint, 6), ax + 8.8f, ay + 15.2f, 2, 1.6f);
                    // The boss rivets use a 0.4 radian offset so they do not line up with the band
                    // rivets, and they ring (ax+11.4, ay+18.2) at radius 6.6.
                    for (int i = 0; i < 6; i++) { double o = i * Math.PI / 3 + 0.4; Rivet(g, tint, ax + 11.4f + (float)Math.Cos(o) * 6.6f, ay + 18.2f + (float)Math.Sin(o) * 6.6f); }
                    for (int i = 0; i < 4; i++) {
                        // Even i picks the left edge and i below 2 picks the top, so i = 0, 1, 2,
                        // 3 place the corner plates at top-left, top-right, bottom-left and
                        // bottom-right.
                        float hx = i % 2 == 0 ? ax + 1.4f : ax + 17.4f, hy = i < 2 ? ay + 0.6f : ay + 30.4f;
                        R(g, Tone(tint, -3), hx, hy, 3.4f, 3.4f);
                        R(g, Tone(tint, 3), hx, hy, 3.4f, 0.5f);
                        Rivet(g, tint, hx + 1.4f, hy + 1.4f);
                    }
                    Trim(g, Tone(tint, -1), ax, ay, 22f, 2f);
                    Trim(g, Tone(tint, -1), ax, ay + 34, 22f, 2f);
                    Wear(g, tint, ax + 3, ay + 4, 16f, 28f, 77, 7);
                    break; }
                case 5: {   // narrow cold-steel strap shield: the first real iron
                    R(g, dk, ax + 1, ay - 1, 21f, 36f);
                    Steel(g, tint, ax + 2, ay, 19f, 34f);
                    Poly(g, Tone(tint, 2), new PointF(ax + 8, ay - 1), new PointF(ax + 13, ay - 1), new PointF(ax + 11.5f, ay + 37),
                        new PointF(ax + 9.5f, ay + 37));
                    R(g, Tone(tint, 3), ax + 8.6f, ay - 1, 0.5f, 38f);
                    R(g, Tone(tint, -4), ax + 13, ay - 1, 0.5f, 38f);
                    R(g, Color.FromArgb(210, 10, 8, 12), ax + 7, ay - 3, 8f, 4f);
                    // Six faint horizontal lines are spaced 6.4 apart from ay+2 to ay+34 and cross
                    // the full 22-wide strap face.
                    for (int i = 0; i < 6; i++) R(g, mid, ax, ay + 2 + i * 6.4f, 22f, 0.5f);
                    // These rows pass true as the last argument, unlike every other RivetRow call
                    // here, and run 30 long at the two side straps, ax+2 and ax+19.
                    RivetRow(g, tint, ax + 2, ay + 4, 30f, 5, true);
                    RivetRow(g, tint, ax + 19, ay + 4, 30f, 5, true);
                    break; }
                case 6: {   // cold-steel tower shield in a trimmed frame
                    R(g, dk, ax - 1, ay - 2, 24f, 39f);
                    Steel(g, tint, ax, ay - 1, 22f, 37f);
                    Trim(g, trim, ax, ay - 1, 22f, 2.4f);
                    Trim(g, trim, ax, ay + 33, 22f, 2.4f);
                    Trim(g, trim, ax + 9.5f, ay - 1, 3f, 37f);
                    Trim(g, trim, ax, ay + 15, 22f, 2.4f);
                    // The gem colour is 55 percent of the way from the trim colour toward a fixed
                    // pale blue, so it shifts with the kit's trim.
                    Gem(g, Blend(trim, Color.FromArgb(180, 236, 246), 0.55), ax + 11, ay + 16, 5.4f);
                    // Four rays start at 0.79 radians and step by 1.57 radians, so they are spread
                    // roughly evenly around the gem centre (ax+11, ay+16). They reach 9 across and
                    // 12 down.
                    for (int i = 0; i < 4; i++) { double o = 0.79 + i * 1.57; Seg(g, Tone(trim, 1), ax + 11, ay + 16, ax + 11 + (float)Math.Cos(o) * 9, ay + 16 + (float)Math.Sin(o) * 12, 0.5f); }
                    break; }
                default: {  // sentinel heater: radiating spokes + ember boss
                    Poly(g, dk, new PointF(ax - 2, ay - 3), new PointF(ax + 24, ay - 3), new PointF(ax + 22, ay + 24),
                        new PointF(ax + 11, ay + 39), new PointF(ax, ay + 24));
                    Poly(g, tint, new PointF(ax - 1, ay - 2), new PointF(ax + 23, ay - 2), new PointF(ax + 21, ay + 23),
                        new PointF(ax + 11, ay + 37), new PointF(ax + 1, ay + 23));
                    Trim(g, trim, ax - 1, ay - 2, 24f, 2.4f);
                    // Nine spokes fan about straight up: o = -pi/2 + (i-4)*0.36, so i = 4 points
                    // up and i = 0 and i = 8 lean 1.44 radians to each side. Each spoke is a thick
                    // segment of radius 12 by 15 with a thin brighter segment of radius 9 by 11 on
                    // top.
                    for (int i = 0; i < 9; i++) { double o = -Math.PI / 2 + (i - 4) * 0.36; Seg(g, Tone(trim, 0), ax + 11, ay + 15, ax + 11 + (float)Math.Cos(o) * 12, ay + 15 + (float)Math.Sin(o) * 15, 1.2f); Seg(g, Tone(trim, 2), ax + 11, ay + 15, ax + 11 + (float)Math.Cos(o) * 9, ay + 15 + (float)Math.Sin(o) * 11, 0.5f); }
                    Ell(g, Tone(trim, 1), ax + 5, ay + 9, 13f, 13f);
                    Ell(g, k.Ember, ax + 7, ay + 11, 9f, 9f);
                    // The innermost boss spot is drawn last so it sits on top of the ember disc.
                    Ell(g, Color.FromArgb(255, 255, 250, 224), ax + 9.5f, ay + 13.5f, 4f, 4f);
                    break; }
            }
            // The curve shading runs after the tier shapes so it darkens them, and it is still
            // inside the rotate-and-scale transform.
            ShieldCurve(g, tint, ax, ay, tier);
            // Below a guard of 0.2 no overlay is drawn. Above it the alpha grows linearly, so
            // guard 0.5 gives 32 and guard 1 gives 64. The 28 by 44 box from (ax-3, ay-4) covers
            // even the largest default outline.
            if (guard > 0.2f) R(g, Color.FromArgb((int)(64 * guard), 200, 220, 255), ax - 3, ay - 4, 28f, 44f);
            g.Restore(gs);
        }

        private static void ShieldCurve(Graphics g, Color c, float sx, float sy, int tier) {
            // Tiers 0 and 1 use a 23 by 23 ellipse that matches the tier 1 disc. Other tiers use a
            // box 22 wide, or 24 for tier 6 and up, and 32 tall for tiers 2 to 3 or 38 tall for
            // higher tiers.
            bool round = tier <= 1; float w=round?23:(tier>=6?24:22), h=round?23:(tier<=3?32:38);
            // The ellipse is offset (2, 5) to sit on the disc. The boxes start 2 above ay so the
            // taller outlines fall inside them.
            float x = sx + (round ? 2 : 0), y = sy + (round ? 5 : -2);
            GraphicsState gs = g.Save();
            using (GraphicsPath p = new GraphicsPath()) {
                if (round) p.AddEllipse(x, y, w, h); else p.AddRectangle(new RectangleF(x, y, w, h));
                // Intersect keeps any clip that is already set, and the path can be disposed right
                // away because SetClip has already taken the region.
                g.SetClip(p, CombineMode.Intersect);
            }
            // Five strips are shaded on each side. On the right, i = 0 is the rightmost strip,
            // 0.11w wide at weight 0.035, and i = 4 ends 0.55w from the right at weight 0.125.
            // With w = 22 each strip is 2.42 wide, plus 0.5 of overlap.
            for (int i = 0; i < 5; i++) {
                float u = i / 4f;
                R(g, Af(0.035 + u * 0.09, Color.Black), x + w - (i + 1) * w * 0.11f, y, w * 0.11f + 0.5f, h);
                // The left strips are narrower, at 0.035w or 0.77 when w is 22, and they step
                // inward from x as the weight passed to Af rises from 0.03 to 0.08.
                R(g, Af(0.03 + u * 0.05, Color.Black), x + i * w * 0.035f, y, w * 0.035f + 0.5f, h);
            }
            // Two lighter vertical bands near a quarter of the width and a top band are drawn from
            // the sixth Tone step of the shield colour.
            R(g, Af(0.13, Tone(c, 6)), x + w * 0.26f, y, w * 0.09f, h);
            R(g, Af(0.07, Tone(c, 6)), x + w * 0.18f, y, w * 0.22f, h);
            R(g, Af(0.14, Tone(c, 6)), x, y, w, h * 0.06f + 0.5f);
            R(g, Af(0.20, Color.Black), x, y + h * 0.93f, w, h * 0.07f);
            // This Restore only drops the clip. The outer DrawShield transform stays in force.
            g.Restore(gs);
            // The rim line is drawn after the clip is lifted so it can sit on the right edge
            // itself. It runs from 8 to 92 percent of the height.
            R(g, Af(0.34, RimCool), x + w - 0.7f, y + h * 0.08f, 0.7f, h * 0.84f);
        }

        // =============== WEAPONS ===============
        private static void DrawWeapon(Graphics g, Kit k, Item wep, Pose q) {
            // As with the shield, cases 0 to 6 are explicit and every other tier takes the default
            // greatsword.
            int tier = TierOf(wep);
            Color blade = k.Blade, shade = Tone(blade, -3), hi = Tone(blade, 3), grip = k.Grip, trim = k.Trim;
            // The haft colour is a fixed wood tone and does not come from the kit, so tiers 3 and
            // 6 keep the same wood on every hero.
            Color wood = Color.FromArgb(84, 58, 36);
            // A trail is drawn only when the strength is above 0.05 and the angle is more than 12
            // degrees from level in either direction, with angles at or below -170 excluded. It is
            // drawn before the blade so the blade covers it.
            if (q.Trail > 0.05f && q.WepAng > -170 && Math.Abs(q.WepAng) > 12)
                BladeTrail(g, tier, k.Charged ? Essences.Glow(k.Element) : blade, q.Trail, k.Charged, q.Sweep);

            // The aura is drawn before the weapon shapes so they sit on top of it, and its length
            // comes from BladeReach for the same tier as the sigil below.
            if (k.Charged) {
                Ess e = Essences.Of(k.Element);
                float len = BladeReach(tier);
                // The loop goes from widest to narrowest. At i = 3 the strip is 12.6 tall from y =
                // -6.3 with alpha 18, and at i = 1 it is 6.2 tall from y = -3.1 with alpha 12.
                for (int i = 3; i >= 1; i--) R(g, Color.FromArgb(9 + i * 3, e.Glow), 3, -1.5f - i * 1.6f, len, 3 + i * 3.2f);
            }

            switch (tier) {
                case 0: { // chipped short blade
                    Wrap(g, grip, -7, -2, 9, 4);
                    Ell(g, Tone(trim, -1), -9.5f, -2.6f, 3.4f, 5.2f);
                    Ell(g, Tone(trim, 2), -9f, -2f, 1.6f, 2.2f);
                    R(g, Tone(trim, 0), 2, -4.5f, 2.4f, 9.4f);
                    R(g, Tone(trim, 2), 2, -4.5f, 0.5f, 9.4f);
                    // The blade is drawn from x = 4 to a tip at 29, with its top edge slightly
                    // raised near the point. The later tiers lengthen the tip out to 70.
                    Poly(g, blade, new PointF(4, -3.2f), new PointF(23, -4.4f), new PointF(29, 0), new PointF(23, 3.2f), new PointF(4, 3.2f));
                    R(g, hi, 4, -3.2f, 19, 0.5f); R(g, shade, 4, 2.4f, 19, 0.5f);
                    Engrave(g, blade, 7, -0.6f, 14, 0.5f);
                    R(g, Tone(blade, -3), 12, -3.6f, 2.4f, 1.4f);
                    R(g, Tone(blade, -3), 18, 2.2f, 2, 1);
                    break; }
                case 1: { // bronze dirk
                    Wrap(g, grip, -7, -2, 9, 4);
                    Ell(g, Tone(trim, -1), -10, -2.8f, 4, 5.6f);
                    Ell(g, Tone(trim, 2), -9.4f, -2, 1.8f, 2.4f);
                    R(g, Tone(trim, 0), 2, -5.2f, 2.4f, 10.4f);
                    R(g, Tone(trim, 2), 2, -5.2f, 0.5f, 10.4f);
                    R(g, Tone(trim, -3), 4, -5.2f, 0.5f, 10.4f);
                    Poly(g, blade, new PointF(5, -2.6f), new PointF(30, -2.2f), new PointF(37, 0), new PointF(30, 2.2f), new PointF(5, 2.6f));
                    R(g, hi, 5, -2.6f, 25, 0.5f); R(g, shade, 5, 1.8f, 25, 0.5f);
                    Engrave(g, blade, 7, -0.4f, 21, 0.5f);
                    break; }
                case 2: { // short sword with a spurred crossguard
                    Wrap(g, grip, -11, -2, 13, 4.4f);
                    Ell(g, Tone(trim, -1), -14.4f, -3, 4.6f, 6.2f);
                    Ell(g, Tone(trim, 2), -13.6f, -2, 2, 2.6f);
                    R(g, Tone(trim, 0), 2, -6.6f, 2.6f, 13.2f);
                    R(g, Tone(trim, 2), 2, -6.6f, 0.5f, 13.2f);
                    Tri(g, Tone(trim, 1), 2, -6.6f, 4.6f, -6.6f, 5.6f, -8.6f);
                    Tri(g, Tone(trim, 1), 2, 6.6f, 4.6f, 6.6f, 5.6f, 8.6f);
                    Poly(g, blade, new PointF(5, -2.6f), new PointF(38, -2.2f), new PointF(47, 0), new PointF(38, 2.2f), new PointF(5, 2.6f));
                    R(g, hi, 5, -2.6f, 33, 0.5f); R(g, shade, 5, 1.8f, 33, 0.5f);
                    Engrave(g, blade, 8, -0.5f, 27, 1);
                    Wear(g, blade, 10, -2, 24, 4, 91, 4);
                    break; }
                case 3: { // wooden haft capped with an iron head
                    // The haft runs 52 units from -15 to 37, and the grip colour covers its first
                    // 14.
                    R(g, wood, -15, -2.2f, 52, 4.4f);
                    R(g, Tone(wood, 2), -15, -2.2f, 52, 0.5f); R(g, Tone(wood, -3), -15, 1.6f, 52, 0.5f);
                    R(g, grip, -15, -2.2f, 14, 4.4f);
                    // Three trim rings sit at x = 2, 14 and 26 along the haft.
                    for (int i = 0; i < 3; i++) Trim(g, trim, 2 + i * 12, -3, 2.4f, 6.4f);
                    Poly(g, Tone(blade, -3), new PointF(32, -3.4f), new PointF(33, -19), new PointF(46, -16), new PointF(48, -4), new PointF(41, 2.4f), new PointF(33, 2.4f));
                    Poly(g, blade, new PointF(33, -3.4f), new PointF(34, -18), new PointF(45, -15.2f), new PointF(46.6f, -4.4f), new PointF(40.4f, 1.6f), new PointF(34, 1.6f));
                    Poly(g, Tone(blade, -2), new PointF(35, -3.4f), new PointF(36, -14), new PointF(42, -12), new PointF(43, -5), new PointF(39, 0));
                    R(g, hi, 34, -18, 11, 0.5f);
                    // This polygon hangs below the haft under the head, while the spike drawn next
                    // rises to y = -35.
                    Poly(g, shade, new PointF(32, 3), new PointF(30, 13), new PointF(38, 10), new PointF(38, 3));
                    Poly(g, blade, new PointF(36, -16), new PointF(42, -16), new PointF(39, -35));
                    R(g, hi, 37.4f, -32, 0.5f, 15);
                    Trim(g, trim, 30, -5.4f, 3.4f, 10.8f);
                    break; }
                case 4: { // long sword with a spurred guard and a cloth-wrapped grip
                    Wrap(g, grip, -16, -2.4f, 18, 5);
                    Ell(g, Tone(trim, -1), -20, -3.4f, 5, 7);
                    Ell(g, Tone(trim, 2), -19, -2.2f, 2.2f, 3);
                    R(g, Tone(trim, 0), 2, -9, 3.2f, 18);
                    R(g, Tone(trim, 2), 2, -9, 0.5f, 18);
                    Tri(g, Tone(trim, 1), 2, -9, 5.2f, -9, 7, -12.4f);
                    Tri(g, Tone(trim, 1), 2, 9, 5.2f, 9, 7, 12.4f);
                    Poly(g, blade, new PointF(6, -3.6f), new PointF(46, -3), new PointF(57, 0), new PointF(46, 3), new PointF(6, 3.6f));
                    R(g, hi, 6, -3.6f, 40, 1.2f); R(g, shade, 6, 2.4f, 40, 0.5f);
                    Engrave(g, blade, 10, -0.8f, 33, 1.6f);
                    R(g, Color.FromArgb(140, 220, 236, 255), 6, -4.4f, 40, 0.5f);
                    break; }
                case 5: { // thin thrusting sword with a swept ring guard and a leaf tip
                    Wrap(g, grip, -17, -1.6f, 20, 3.4f);
                    Ell(g, Tone(trim, 0), -20.4f, -2.4f, 4, 5);
                    // Twelve dots sweep from 0.12 pi to 0.835 pi in steps of 0.065 pi on an
                    // ellipse of radius 8 across and 9 down centred at x = 2. Every third dot (i =
                    // 0, 3, 6, 9) uses the brighter tone.
                    for (int i = 0; i < 12; i++) {
                        double o = Math.PI * (0.12 + i * 0.065);
                        R(g, Tone(trim, i % 3 == 0 ? 2 : 0), 2 + (float)Math.Cos(o) * 8, (float)Math.Sin(o) * 9 - 1, 1.6f, 1.6f);
                        // This is the mirror image of the dot above across the blade axis, which
                        // makes the guard symmetric.
                        R(g, Tone(trim, i % 3 == 0 ? 2 : 0), 2 + (float)Math.Cos(o) * 8, -(float)Math.Sin(o) * 9 - 1, 1.6f, 1.6f);
                    }
                    R(g, Tone(trim, 0), 2, -5.4f, 3, 11);
                    Poly(g, blade, new PointF(4, -1.4f), new PointF(43, -1), new PointF(43, 1), new PointF(4, 1.6f));
                    R(g, hi, 4, -1.4f, 39, 0.5f);
                    // The leaf tip starts where the thin blade polygon ends at x = 43 and widens
                    // to 5.4 either side before closing at 59.
                    Poly(g, blade, new PointF(43, -1.4f), new PointF(49, -5.4f), new PointF(59, 0), new PointF(49, 5.4f), new PointF(43, 1.6f));
                    Poly(g, hi, new PointF(43, -1.4f), new PointF(49, -5.4f), new PointF(57, -1));
                    R(g, Color.FromArgb(160, 190, 230, 255), 4, -2.2f, 45, 0.5f);
                    break; }
                case 6: { // wooden haft with a broad lozenge head and a shaped pommel
                    R(g, wood, -19, -3.2f, 48, 6.4f);
                    R(g, Tone(wood, 2), -19, -3.2f, 48, 0.5f); R(g, Tone(wood, -3), -19, 2.6f, 48, 0.5f);
                    R(g, grip, -19, -3.2f, 13, 6.4f);
                    Ell(g, Tone(trim, 0), -22, -3.4f, 4.4f, 6.8f);
                    Trim(g, trim, 6, -4.2f, 3, 8.4f);
                    // The lozenge head is drawn in three nested layers, from dark outline to blade
                    // colour to an inner darker face. Each layer is symmetric about y = 0.
                    Poly(g, Tone(blade, -3), new PointF(23, -4.4f), new PointF(30, -25), new PointF(47, -17), new PointF(49, 0), new PointF(47, 17), new PointF(30, 25), new PointF(23, 4.4f));
                    Poly(g, blade, new PointF(24, -4), new PointF(30.6f, -23.4f), new PointF(45.6f, -16), new PointF(47.4f, 0), new PointF(45.6f, 16), new PointF(30.6f, 23.4f), new PointF(24, 4));
                    Poly(g, Tone(blade, -2), new PointF(26, -3.4f), new PointF(31, -18), new PointF(40, -12), new PointF(41.4f, 0), new PointF(40, 12), new PointF(31, 18), new PointF(26, 3.4f));
                    Poly(g, hi, new PointF(30.6f, -23.4f), new PointF(45.6f, -16), new PointF(43.6f, -12.6f), new PointF(31.6f, -19));
                    R(g, hi, 46, -14, 1.4f, 28);
                    Tri(g, blade, 27, -4.4f, 27, 4.4f, 40, 0);
                    Trim(g, trim, 21, -5.4f, 4, 10.8f);
                    break; }
                default: { // great sword: flared crossguard, ember core, ember tongues
                    Wrap(g, grip, -20, -3, 22, 6);
                    Ell(g, Tone(trim, -1), -24.4f, -4, 5.4f, 8);
                    Ell(g, Tone(trim, 2), -23.2f, -2.6f, 2.4f, 3.4f);
                    // The crossguard polygon bulges back to x = -2 between y = ±8, and the
                    // brighter polygon after it shades only its upper half.
                    Poly(g, Tone(trim, -1), new PointF(0, -12.4f), new PointF(5.4f, -10.4f), new PointF(5.4f, 10.4f), new PointF(0, 12.4f), new PointF(-2, 8), new PointF(-2, -8));
                    Poly(g, Tone(trim, 1), new PointF(0, -11.6f), new PointF(4.4f, -9.8f), new PointF(4.4f, 0), new PointF(0, 0));
                    Tri(g, Tone(trim, 2), 0, -12.4f, 5.4f, -10.4f, 10, -15.4f);
                    Tri(g, Tone(trim, 2), 0, 12.4f, 5.4f, 10.4f, 10, 15.4f);
                    Poly(g, blade, new PointF(6, -5), new PointF(54, -4.4f), new PointF(70, 0), new PointF(54, 4.4f), new PointF(6, 5));
                    R(g, hi, 6, -5, 48, 1.4f); R(g, shade, 6, 3.6f, 48, 0.5f);
                    // The ember core sits in the middle of the blade, from x = 10 to 53, at alpha
                    // 215, with a paler streak drawn over it.
                    R(g, Color.FromArgb(215, k.Ember), 10, -1.6f, 43, 3.4f);
                    R(g, Color.FromArgb(255, 255, 244, 210), 13, -0.5f, 36, 1.2f);
                    // The six tongues step 8 right and 1 up each time, from (15, -8) to (55, -13),
                    // while alpha falls from 160 to 40.
                    for (int i = 0; i < 6; i++) R(g, Color.FromArgb(160 - i * 24, k.Ember), 15 + i * 8, -8 - i, 4, 3); // ember tongues
                    break; }
            }
            // The sigil is drawn after the tier shapes so it stays visible over every blade.
            if (k.Charged) { // running sigil along the blade
                Ess e = Essences.Of(k.Element);
                float len = BladeReach(tier);
                for (int i = 0; i < 6; i++) {
                    float t = i / 5f;
                    // t runs 0, 0.2 ... 1, so the six marks span from x = 6 to 6 + len. The y
                    // offset cycles -4, -6, -8, and alpha drops by 22 each step from 170 to 60.
                    R(g, Color.FromArgb(170 - i * 22, e.Core), 6 + t * len, -4 - (i % 3) * 2, 2, 2);
                }
                R(g, Color.FromArgb(120, e.Core), 5, -1f, len, 0.5f);
            }
        }

        // a wrapped grip: dark band with alternating light and dark stripes
        private static void Wrap(Graphics g, Color c, float x, float y, float w, float h) {
            // The dark base band fills the whole grip before the stripes go on.
            R(g, Tone(c, -2), x, y, w, h);
            for (float i = 0; i < w; i += 1.6f) { R(g, Tone(c, 1), x + i, y, 0.5f, h); R(g, Tone(c, -4), x + i + 0.8f, y, 0.5f, h); }
            R(g, Tone(c, 2), x, y, w, 0.5f); R(g, Tone(c, -4), x, y + h - 0.5f, w, 0.5f);
        }

        // a filled wedge sector between two radii and two angles
        public static void Wedge(Graphics g, Color c, float r0, float r1, float a0, float a1) {
            // A fully transparent colour or an outer radius no greater than the inner one draws
            // nothing.
            if (c.A <= 0 || r1 <= r0) return;
            using (GraphicsPath p = new GraphicsPath()) {
                float sw = a1 - a0;
                // The sector is centred on the current origin. Angles are in degrees, measured by
                // GDI+ clockwise from the positive x axis.
                p.AddArc(-r1, -r1, r1 * 2, r1 * 2, a0, sw);
                // The inner arc runs backward from a1 to a0, so the path follows the outer edge,
                // then the inner edge in reverse, and CloseFigure joins them into a ring segment.
                p.AddArc(-r0, -r0, r0 * 2, r0 * 2, a1, -sw);
                p.CloseFigure();
                using (SolidBrush b = new SolidBrush(c)) g.FillPath(b, p);
            }
        }
    }
}
