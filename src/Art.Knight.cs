/*
 * Draws the player's knight figure with GDI+. DrawKnight builds a Pose from the attack animation,
 * then adjusts it in order: attack ease-in and ease-out, idle breath and weight shift, stance, and
 * block. It then moves the Graphics origin to the figure's feet and paints each armour piece from
 * back to front. The later draw calls paint over the earlier ones, so their order sets what
 * overlaps what. The remaining methods draw single parts: the sword's streak, a bell-shaped plate
 * path with its rim strokes, a two-bone knee solve, the legs, the waist taces and the neck guard.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ClickerSouls
{
    internal static partial class Art
    {
        #region Trails — one sweeping blade streak, in the class cool tones

        /// <summary>
        /// Nothing is drawn for amt at or below 0.02. The sweep is |swept| × 2.2, clamped to 26–150
        /// degrees and scaled by amt (capped at 1). For example, swept = 40 and amt = 1 give 88
        /// degrees, or 101.2 when charged. Every wedge spans from -angle to 0, so the streak trails
        /// behind the blade's current direction at the origin.
        /// </summary>
        private static void BladeTrail(Graphics g, int tier, Color blade, float amt, bool charged, float swept)
        {
            if (amt <= 0.02f) return;
            float len = BladeReach(tier);
            float sweep = Math.Min(150f, Math.Max(26f, Math.Abs(swept) * 2.2f)) * Math.Min(1f, amt);
            if (charged) sweep *= 1.15f;
            Color head = charged ? Blend(blade, Color.White, 0.45) : blade;
            // a swept tapering arc: wide and faint near the base, narrowing toward the tip
            const int N = 4;
            // Bands are drawn from i = 4 (f = 1) down to i = 0, so the widest band lands on top.
            // At f = 0 a band spans radii 8 to 1.02·len over 0.22·sweep at strength 0.30·amt. At f
            // = 1 it spans 0.34·len to 0.66·len over the full sweep at 0.084·amt.
            for (int i = N; i >= 0; i--)
            {
                float f = i / (float)N;                                    // 0 = widest/base-inner, 1 = thin, at the tip
                float iR = Lerp(8f, len * 0.34f, f), oR = Lerp(len * 1.02f, len * 0.66f, f);
                float a0 = sweep * (0.22f + f * 0.78f);
                double ma = 0.30 * amt * (1.0 - f * 0.72);
                Wedge(g, Af(ma, blade), iR, oR, -a0, 0);
            }
            // The body and core wedges cover only the leading 16% and 5.5% of the sweep, so the
            // brightest part stays close to the blade.
            Wedge(g, Af(0.55 * amt, head), len * 0.30f, len * 1.02f, -sweep * 0.16f, 0f);   // body
            Wedge(g, Af(0.85 * amt, Blend(head, Color.White, 0.6)), len * 0.52f, len * 1.00f, -sweep * 0.055f, 0f); // bright core near the tip
            for (int i = 0; i < 4; i++)                                                      // trailing sparks, further back
            {
                // The sparks sit at p = 0.2, 0.4, 0.6 and 0.8, placed at angle -0.9·sweep·p and
                // radius 0.92–1.04·len, and they fade by (1 − p). With sweep 88, the first spark
                // is at -15.84 degrees, 0.952·len out.
                float p = (i + 1) / 5f;
                double ang = -sweep * p * 0.9 * Math.PI / 180.0;
                float r = len * (0.92f + p * 0.16f);
                R(g, Af(0.7 * amt * (1 - p), head), (float)Math.Cos(ang) * r, (float)Math.Sin(ang) * r, 1.6f, 1.6f);
            }
        }

        /// <summary>
        /// Gives the streak's radius for an equipment tier. Any tier outside 0–6, negatives
        /// included, falls through to the default of 68.
        /// </summary>
        private static float BladeReach(int tier)
        {
            switch (tier)
            {
                case 0: return 27f;
                case 1: return 35f;
                case 2: return 45f;
                case 3: return 48f;
                case 4: return 55f;
                case 5: return 57f;
                case 6: return 46f;
                default: return 68f;
            }
        }

        #endregion

        /// <summary>
        /// Forwards with stance 0 and stanceT 0, so no stance pose is applied.
        /// </summary>
        public static void DrawKnight(Graphics g, GameState st, float x, float y, Style style, float p, bool attacking, float walkPhase, bool walking, float guard, float t)
        { DrawKnight(g, st, x, y, style, p, attacking, walkPhase, walking, guard, t, 0, 0f); }

        // the knight (stance 0 = normal, 1 = point, 2 = guard; stanceT eases into the stance)
        public static void DrawKnight(Graphics g, GameState st, float x, float y, Style style,
            float p, bool attacking, float walkPhase, bool walking, float guard, float t, int stance, float stanceT)
        {
            // Slots 0–4 are read as weapon, helm, armour, shield and cape, so Equipped must hold
            // at least five entries.
            Item weapon = st.Equipped[0], helm = st.Equipped[1], armor = st.Equipped[2], shield = st.Equipped[3], cape = st.Equipped[4];
            Kit kit = MakeKit(st);
            // The pose is rebuilt every frame and then changed by each step below. Reordering
            // these steps changes which offsets win.
            Pose pose = PoseFor(style, p, attacking);
            // During an attack, the first 12% of p eases from the rest pose into the animation and
            // the last 12% eases back out, including the blade angle. The middle 76% uses the
            // animation with the arm fully forward. For example, p = 0.06 blends at Ease(0.5).
            if (attacking) { // hand-off between the eased "ready" pose and the animation
                if (p < 0.12f) { float k = Ease(p / 0.12f); pose.ArmFwd = k; pose.WepDx = Lerp(RestDx, pose.WepDx, k); pose.WepDy = Lerp(RestDy, pose.WepDy, k); }
                else if (p > 0.88f) { float k = Ease((p - 0.88f) / 0.12f); pose.ArmFwd = 1f - k; pose.WepDx = Lerp(pose.WepDx, RestDx, k); pose.WepDy = Lerp(pose.WepDy, RestDy, k); pose.WepAng = Lerp(pose.WepAng, RestAng, k); }
                else pose.ArmFwd = 1f;
            }
            // the arm's swept progress — this frame's blade angle minus a slightly earlier one
            if (attacking) pose.Sweep = pose.WepAng - PoseFor(style, Math.Max(0f, p - GhostStep), attacking).WepAng;
            // idle motion: a slow steady breath, plus an occasional eased weight shift
            float breath = 0f, shift = 0f;
            // Breathing and the weight shift apply only when the figure is neither attacking nor
            // walking. Otherwise breath and shift stay 0, and breath also reaches DrawTorso.
            if (!attacking && !walking)
            {
                breath = (float)Math.Sin(t * 1.55f);                  // the steady in/out rise and fall
                pose.Dy += breath * 0.35f;
                pose.Lean += breath * 0.5f;                            // the body lifts on the inhale, settling back on the exhale
                pose.WepAng += breath * 3.2f;                          // the blade tip floats a hair with the breath
                pose.ShieldDy += (float)Math.Sin(t * 1.55f + 0.9f) * 0.6f; // the off-hand sways a hair after
                // one slow, unhurried weight shift per cycle
                float q = (t * 0.17f) % 1f;
                // q repeats every 1/0.17 ≈ 5.9 units of t, and the shift fills only the window
                // from 0.58 to 0.80 of each cycle.
                if (q > 0.58f && q < 0.80f)
                {
                    // This is a half sine across the window, rising from 0 to 1 at q = 0.69 and
                    // back to 0, so the shift begins and ends without a jump. At the peak, shift =
                    // -2.6, lean drops by 1.8 and the blade rises 7 degrees.
                    float eased = (float)Math.Sin((q - 0.58f) / 0.22f * Math.PI);
                    shift = -eased * 2.6f;
                    pose.Lean -= eased * 1.8f;                         // weight yields a hair onto the front leg
                    pose.Dx -= eased * 1.2f;
                    pose.WepAng += eased * 7f;                         // the blade tip settles with the weight
                    pose.ShieldDx -= eased * 1.6f;                     // the off-hand opens a hair
                }
            }
            // every stance eases (no snap) into its pose over the first frames
            if (stance == 1) // blade ready and up, off-hand a touch low
            {
                // k reaches 1 once stanceT ≥ 0.3125. gate is never clamped, so the small tremor
                // keeps going as long as the stance is held.
                float k = Math.Min(1f, stanceT * 3.2f);
                float gate = (float)Math.Sin(stanceT * 4.2f);
                // This assigns WepAng outright, which replaces the breathing and attack angles set
                // above. Only the angle uses Ease(k); the other offsets follow k linearly.
                pose.WepAng = Lerp(RestAng, -98f, Ease(k)) + gate * 3f;   // tip high, with a whisper of held tremor
                pose.WepDy = -7f * k;
                pose.Lean += 3f * k;                                   // squared up and striking
                pose.Dy -= 1.6f * k + gate * 0.6f;
                pose.ShieldDy -= 3f * k;                               // the off-hand a touch lower
                pose.Cape = Math.Max(pose.Cape, 0.5f * k);
                shift = -1.5f * k;
            }
            else if (stance == 2) // sword guards low, off-hand covers
            {
                // The guard stance is complete at stanceT = 0.5, and its blade angle moves
                // linearly rather than eased.
                float k = Math.Min(1f, stanceT * 2f);
                pose.WepAng = Lerp(RestAng, 26f, k);                  // tip drops down-forward
                pose.Lean -= 2.5f * k;                                 // braced
                pose.Crouch += 0.35f * k;
                pose.ShieldDy += 2f * k;
                shift = 1.2f * k;
            }
            // Block offsets grow linearly with guard; zero or negative guard leaves the pose
            // unchanged. For example, guard = 0.5 moves the body back 2, the shield forward 4 and
            // up 2.5, and reduces the lean by 1.
            pose.Dx -= guard > 0 ? 4f * guard : 0f;                  // compressed back under the block
            pose.ShieldDx += guard > 0 ? 8f * guard : 0f;            // shield raised to cover the block
            pose.ShieldDy -= guard > 0 ? 5f * guard : 0f;
            pose.Lean -= guard > 0 ? 2f * guard : 0f;
            // The bob runs at twice the stride rate (4π per phase unit) and is rounded to -1, 0 or
            // 1 whole units.
            float bob = walking ? (float)Math.Round(Math.Sin(walkPhase * Math.PI * 4) * 1.0) : 0;
            // The saved state is restored at the end, so none of these transforms carry over to
            // the caller's later drawing.
            GraphicsState s = g.Save();
            // The screen position snaps to half-pixel steps, so x = 10.3 becomes 10.5.
            g.TranslateTransform((float)Math.Round(x * 2) / 2f, (float)Math.Round(y * 2) / 2f);
            // From here on, every coordinate is in figure units scaled by FigScale, with the
            // origin at the feet and negative y pointing up.
            g.ScaleTransform(FigScale, FigScale);
            g.TranslateTransform(pose.Dx, pose.Dy + bob + pose.Crouch * 2f);
            // ground shadow — softens as the figure rises, a cheap depth cue
            float rise = Math.Max(0f, -pose.Dy);
            // Only upward movement (negative Dy) counts as rise. Shadow alpha falls from 122 by
            // 2.2 per unit, down to at least 18, and width falls from 34 to at least 12. For
            // example, a rise of 20 gives alpha 78 and width 27.
            int shAlpha = Math.Max(18, (int)(122f - rise * 2.2f)); float shW = Math.Max(12f, 34f - rise * 0.35f);
            Ell(g, Color.FromArgb(shAlpha, 0, 0, 0), -shW / 2f, -4f, shW, 9f);
            // some postures whip the torso around its centre
            if (pose.Spin != 0f) { g.TranslateTransform(0f, -36f); g.RotateTransform(pose.Spin); g.TranslateTransform(0f, 36f); }

            // The helm's material uses at least tier 1, so a tier-0 helm still gets the tier-1
            // material.
            int armTier = TierOf(armor), helmTier = TierOf(helm);
            Color plate = Tint(armor, Material(kit, armTier));
            Color visor = Tint(helm, Material(kit, Math.Max(1, helmTier)));

            // Drawing runs back to front: cape, shield arm, shield, legs, taces, torso, back
            // pauldron, gorget, helm, front pauldron and finally the sword arm.
            DrawCape(g, kit, cape, pose, walking, walkPhase, t);
            DrawShieldArm(g, kit, plate, armTier, pose);   // the off-hand arm + gauntlet goes down first, …
            DrawShield(g, kit, shield, pose, guard);       // … then the shield overlaps it
            DrawLegs(g, kit, plate, armTier, walkPhase, walking, pose.Crouch, pose.Weight);
            DrawFauld(g, kit, plate, armTier, pose.Lean + pose.Twist * 0.4f); // waist taces, under the cuirass
            DrawTorso(g, kit, armor, plate, pose.Lean, breath, pose.Twist);
            DrawPauldron(g, kit, armor, plate, pose.Lean, false, pose.Twist); // back pauldron — before the head
            DrawGorget(g, kit, plate, armTier, pose.Lean + pose.Twist * 0.5f); // neck plate under the helm
            DrawHelm(g, kit, helm, visor, pose.Lean, shift - pose.Twist * 0.22f);
            DrawPauldron(g, kit, armor, plate, pose.Lean, true, pose.Twist);  // front pauldron
            DrawSwordArm(g, kit, weapon, plate, armTier, pose, style, p, attacking); // the sword arm goes last — over the pauldron
            g.Restore(s);
        }

        #region Plate anatomy — cuirass form, rim glint, knee solve, tiered legs

        // the cuirass outline as one bell, closed into a path: top edge -> outer dome down to the tip -> the lower edge
        // -> back up the other side. top = shoulder top; bot = tip height; fore scales the bell's reach.
        private static GraphicsPath CuirassForm(float lx, float top, float bot, float bw, float fore)
        {
            // The path is symmetric about lx. Its top edge is at top − 3.5 and its bottom edge at
            // bot + 5, with the flanks bulging out to outE before narrowing to the tip points. The
            // caller owns the returned path and has to dispose it.
            float ty = top - 3.5f, ty2 = bot + 5f;
            float outS = (11.4f + bw) * fore, outE = (13.2f + bw) * fore;   // bell width at shoulder / elbow
            float tipOut = 8.4f * fore, tipDn = 11.2f * fore;               // the tip's reach, out and down
            float ctrY = top + 3.5f, tipY = bot;
            GraphicsPath gp = new GraphicsPath();
            gp.AddLine(lx - outS, ty, lx + outS, ty);
            gp.AddBezier(lx + outS, ty, lx + outE, ctrY - 1f, lx + outE, ctrY + 3f, lx + tipOut, tipY);
            gp.AddBezier(lx + tipOut, tipY, lx + tipOut + 1.4f, tipY + 1.6f, lx + tipDn, ty2 - 2.2f, lx + tipDn, ty2);
            gp.AddLine(lx + tipDn, ty2, lx - tipDn, ty2);
            gp.AddBezier(lx - tipDn, ty2, lx - tipDn, ty2 - 2.2f, lx - tipOut - 1.4f, tipY + 1.6f, lx - tipOut, tipY);
            gp.AddBezier(lx - tipOut, tipY, lx - outE, ctrY + 3f, lx - outE, ctrY - 1f, lx - outS, ty);
            gp.CloseFigure();
            return gp;
        }

        // rim glints traced along the two outer arcs of the bell path, each its own open stroke.
        // Variables mirror CuirassForm.
        private static void RimForm(Graphics g, Color c, float lx, float top, float bot, float bw, float fore)
        {
            // These measurements repeat CuirassForm's exactly, so the strokes sit on that path's
            // flanks. They start 0.4 below the top edge and stop 0.4 above the bottom edge, which
            // keeps the horizontal edges unstroked.
            float ty = top - 3.5f, ty2 = bot + 5f;
            float outS = (11.4f + bw) * fore, outE = (13.2f + bw) * fore;
            float tipOut = 8.4f * fore, tipDn = 11.2f * fore;
            float ctrY = top + 3.5f, tipY = bot;
            using (GraphicsPath gp = new GraphicsPath()) // left arc, shoulder -> tip
            {
                gp.AddBezier(lx - outS, ty + 0.4f, lx - outE, ctrY - 1f, lx - outE, ctrY + 3f, lx - tipOut, tipY);
                gp.AddBezier(lx - tipOut, tipY, lx - tipOut - 1.4f, tipY + 1.6f, lx - tipDn, ty2 - 2.2f, lx - tipDn, ty2 - 0.4f);
                // The left flank gets two lit strokes, while the right flank below gets a shaded
                // stroke plus a cool rim line.
                using (Pen p = new Pen(Af(0.60, Tone(c, 4)), 1.1f)) g.DrawPath(p, gp);
                using (Pen p = new Pen(Af(0.85, Tone(c, 6)), 0.5f)) g.DrawPath(p, gp);
            }
            using (GraphicsPath gp = new GraphicsPath()) // right arc, shoulder -> tip
            {
                gp.AddBezier(lx + outS, ty + 0.4f, lx + outE, ctrY - 1f, lx + outE, ctrY + 3f, lx + tipOut, tipY);
                gp.AddBezier(lx + tipOut, tipY, lx + tipOut + 1.4f, tipY + 1.6f, lx + tipDn, ty2 - 2.2f, lx + tipDn, ty2 - 0.4f);
                using (Pen p = new Pen(Af(0.55, Shade(c, 0.32)), 1.4f)) g.DrawPath(p, gp);
                using (Pen p = new Pen(Af(0.45, RimCool), 0.6f)) g.DrawPath(p, gp);
            }
        }

        // Two-bone knee solve: a 15px thigh and a 14.8px shin. The reach is capped just short of the full
        // leg length, so the knee always bows a little instead of locking straight.
        // Writes into kx/ky; hx,hy = hip; ax,ay = the foot target.
        private static void Knee(float hx, float hy, float ax, float ay, out float kx, out float ky)
        {
            // d is the distance from hip to foot. When the foot sits on the hip, the knee is
            // placed 1 unit to the side and ThighLen below, which avoids dividing by zero.
            float ex = ax - hx, ey = ay - hy, d = (float)Math.Sqrt(ex * ex + ey * ey);
            if (d < 0.01f) { kx = hx + 1f; ky = hy + ThighLen; return; }
            const float full = 29.5f;                                  // max hip->foot reach
            // The reach is clamped between 0.5 (|15 − 14.8| + 0.3) and 29.5. A target beyond 29.5
            // therefore gets a knee solved as if the foot were 29.5 away, in the same direction.
            float denom = Math.Min(d, full); denom = Math.Max(denom, Math.Abs(ThighLen - ShinLen) + 0.3f);
            // By the law of cosines, a is the distance from the hip along the hip-to-foot line and
            // h is the knee's offset perpendicular to it. For example, d = 20 gives a ≈ 10.15 and
            // h ≈ 11.05. At the 29.5 cap, h is still about 2.1, which is the built-in bow.
            float a = (denom * denom + ThighLen * ThighLen - ShinLen * ShinLen) / (2f * denom), h = (float)Math.Sqrt(Math.Max(0f, ThighLen * ThighLen - a * a));
            // The perpendicular (uy, −ux) decides the bend side: for a foot straight below the
            // hip, the knee moves toward +x.
            float ux = ex / d, uy = ey / d; kx = hx + ux * a + uy * h; ky = hy + uy * a - ux * h; // the h term bows the knee
        }

        // the skirt and both legs; tier 1 wears chainmail, tiers 2+ plate
        private static void DrawLegs(Graphics g, Kit k, Color plate, int tier, float walkPhase, bool walking, float crouch, float weight)
        {
            // Tier-1 plate is darkened to 0.9 under the mail. Boots use kit leather up to tier 1
            // and darkened plate from tier 2.
            Color sg = tier == 1 ? Shade(plate, 0.9) : plate, dk = tier <= 1 ? k.Leather : Shade(plate, 0.74);
            // the mail skirt over the hips, drawn before the legs
            R(g, Af(0.96, Color.FromArgb(24, 20, 24)), -7.6f, -38.5f, 15.2f, 13f);
            Chain(g, Shade(plate, 0.50), -7f, -38f, 14f, 11.5f);
            R(g, Af(0.4, Color.Black), -7.6f, -28f, 15.2f, 2.5f);
            // One full stride takes one unit of walkPhase. When the figure is not walking, both p
            // and fwd are 0, so the feet stand still.
            float p = walking ? (float)Math.Sin(walkPhase * Math.PI * 2.0) : 0f;
            float fwd = walking ? (float)Math.Cos(walkPhase * Math.PI * 2.0) : 0f;
            // A positive weight sets chest and a negative one sets aft, so only one of the two is
            // ever nonzero.
            float chest = Math.Max(0f, weight), aft = Math.Max(0f, -weight);
            float footY = -5.8f - crouch * 2f;
            // The legs swing in opposite directions by ±6.6. For example, walking at phase 0.25
            // gives p = 1, which puts the near foot at 12 and the far foot at −9.8. Because fwd =
            // 0 there, neither foot lifts.
            float nearX  =  5.4f + p * 6.6f + chest * 3.4f - aft * 1.4f;  // the front leg, swinging forward
            float farX   = -3.2f - p * 6.6f - aft * 3.4f + chest * 1.4f;  // the rear leg, the same arc out of step
            // The far foot lifts while cos < 0 and the near foot while cos > 0, up to 2.6 each.
            float farLift  = walking ? Math.Max(0f, -fwd) * 2.6f : 0f;   // each foot lifts during its own half of the stride
            float nearLift = walking ? Math.Max(0f,  fwd) * 2.6f : 0f;
            // footY is the feet's target height (ay). The far leg is drawn first and darker, so the
            // near leg overlaps it.
            Leg(g, k, Shade(sg, 0.46), Shade(dk, 0.52), tier, -3.4f, farX,  footY - farLift,  false); // trailing leg, darker
            Leg(g, k, sg, dk, tier, 3.4f, nearX,  footY - nearLift, true);   // nearest leg
        }

        private static void Leg(Graphics g, Kit k, Color c, Color boot, int tier, float hx, float ax, float ay, bool near)
        {
            // Tier 2 and above draw plate lines and a knee cop, tier 1 draws mail, and tier 0
            // draws only the limbs and a plain knee pad.
            bool mid = tier >= 2;     // every leg starts at the hip, HipY, under the skirt's hem
            // the bones first, then the plate details on top of them
            float kneeX, kneeY; Knee(hx, HipY, ax, ay, out kneeX, out kneeY);
            // Each limb is drawn twice, first wider and darker, then narrower in the base colour,
            // which leaves a dark outline.
            Limb(g, Tone(c, -2), hx, HipY, kneeX, kneeY, 6.6f); Limb(g, c, hx, HipY, kneeX, kneeY, 5.7f);       // the thigh
            if (mid) { Seg(g, Tone(c, 3), hx - 1.6f, HipY + 1.5f, kneeX - 1.6f, kneeY - 1f, 0.8f); Seg(g, Af(0.3, Color.Black), hx + 1.9f, HipY + 1.5f, kneeX + 1.9f, kneeY - 1f, 1.1f); Rivet(g, c, Lerp(hx, kneeX, 0.45f) - 1.8f, Lerp(HipY, kneeY, 0.45f)); }
            else if (tier == 1) Chain(g, c, Math.Min(hx, kneeX) - 3f, HipY, 6.5f, kneeY - HipY); // mail down to the knee
            Limb(g, Tone(c, -2), kneeX, kneeY, ax, ay, 5.4f); Limb(g, c, kneeX, kneeY, ax, ay, 4.6f);           // the shin
            // The greave covers the shin from 18% to 62% of the way from knee to foot.
            Limb(g, Tone(c, 0), Lerp(kneeX, ax, 0.18f) - 0.6f, Lerp(kneeY, ay, 0.18f), Lerp(kneeX, ax, 0.62f) - 0.6f, Lerp(kneeY, ay, 0.62f), 5.4f); // the greave
            if (mid) { Seg(g, Tone(c, 3), kneeX - 1.4f, kneeY + 1f, ax - 1.2f, ay - 1.5f, 0.75f); Seg(g, Af(0.28, Color.Black), kneeX + 1.6f, kneeY + 1f, ax + 1.4f, ay - 1.5f, 1f); }
            else if (tier == 1) Chain(g, c, Math.Min(kneeX, ax) - 2.6f, kneeY, 5.6f, ay - kneeY); // … and down to the ankle
            if (mid) {
                // the articulated knee cop: rim, dish, glint, a side wing and its shadow
                Ell(g, Tone(c, -4), kneeX - 3.5f, kneeY - 3.2f, 7f, 6.4f);
                Ell(g, Tone(c, 1), kneeX - 3f, kneeY - 2.8f, 6f, 5.6f);
                Ell(g, Tone(c, 4), kneeX - 2f, kneeY - 2f, 2.6f, 1.9f);
                Tri(g, Tone(c, -1), kneeX - 4.4f, kneeY + 0.4f, kneeX - 6.6f, kneeY + 2.6f, kneeX - 3f, kneeY + 3.2f);
                R(g, Af(0.3, Color.Black), kneeX - 3.6f, kneeY + 2.9f, 7.2f, 0.9f);
            }
            else Ell(g, Tone(boot, 0), kneeX - 3.4f, kneeY - 2.6f, 6.8f, 5.4f);  // a plain knee pad
            // the boot: a dark sole shape, its lit upper and a lit hem
            Color bootLit = Tone(boot, 0);
            // The sole sits 3.6 below the foot target, and the toe reaches 9.6 toward +x, the
            // facing side.
            float soleY = ay + 3.6f;
            Poly(g, Tone(boot, -3), new[] { new PointF(ax - 3.4f, ay - 1.6f), new PointF(ax + 2.6f, ay - 1.8f), new PointF(ax + 8.8f, soleY - 1.6f), new PointF(ax + 9.6f, soleY), new PointF(ax - 3.9f, soleY) });
            Poly(g, bootLit, new[] { new PointF(ax - 3f, ay - 1.2f), new PointF(ax + 2.2f, ay - 1.4f), new PointF(ax + 8f, soleY - 2f), new PointF(ax - 3.5f, soleY - 0.6f) });
            R(g, Tone(boot, 3), ax - 3f, ay - 1.4f, 5.4f, 0.5f);
            if (mid) for (int j = 0; j < 3; j++) Seg(g, Tone(boot, j % 2 == 0 ? -3 : 2), ax - 1.6f + j * 2f, ay - 0.6f, ax - 0.2f + j * 2f, soleY - 1.6f, 0.5f); // overlapping toe plate seams
            R(g, Af(0.32, Color.Black), ax - 3.9f, soleY - 1f, 13f, 1f);          // the boot's cast shadow
            Barrel(g, Tone(c, 0), ax - 2.8f, ay - 2.6f, 5.6f, 2.6f);              // the greave's cuff over the foot
            R(g, Tone(c, 3), ax - 2.8f, ay - 2.6f, 5.6f, 0.5f);
            // Gold inlay appears only from tier 6.
            if (tier >= 6) { Trim(g, k.Trim, kneeX - 3.4f, kneeY + 4.2f, 6.8f, 1.2f); Trim(g, k.Trim, ax - 2.8f, ay - 3.4f, 5.6f, 1f); } // gold inlay seams
            // Highlights and rim light go only on the near leg, which keeps the far leg flatter.
            if (near) {
                Seg(g, Af(0.4, Tone(c, 5)), hx - 2.6f, HipY + 2f, kneeX - 2.8f, kneeY - 1f, 0.7f);      // highlight down the thigh
                Seg(g, Af(0.38, Tone(c, 5)), kneeX - 2.3f, kneeY + 1f, ax - 2f, ay - 1.5f, 0.7f);       // …and the shin
                Seg(g, Af(0.32, RimCool), hx + 2.9f, HipY + 2f, kneeX + 2.9f, kneeY - 1f, 0.6f);        // rim light on the other side
                Seg(g, Af(0.3, RimCool), kneeX + 2.4f, kneeY + 1f, ax + 2.2f, ay - 1.5f, 0.6f);
            }
        }

        // the waist taces: tier 0 wears a cloth fauld with a belt; the others stack three plate rows,
        // two side plates and a belt with buckle. Drawn before the cuirass.
        private static void DrawFauld(Graphics g, Kit k, Color plate, int tier, float lean)
        {
            // The taces shift 0.28 units per unit of lean, less than the gorget's 0.42, so the
            // neck tilts further than the waist.
            float lx = lean * 0.28f;
            // Tier 0 returns here, so it never draws plate rows, side plates or the plate belt.
            if (tier == 0) { // cloth fauld: fabric, belt, and buckle
                ClothPanel(g, plate, -11.5f + lx, -46f, 23f, 12f, 5, 0f);
                Leather(g, k.Leather, -8.8f + lx, -47.6f, 17.6f, 3.4f);
                R(g, Tone(k.Leather, 2), -8.8f + lx, -47.6f, 17.6f, 0.5f);
                R(g, k.Trim, -2.6f + lx, -48f, 5.2f, 4.2f);
                return;
            }
            // three overlapping rows, each a little wider than the one above
            for (int r = 0; r < 3; r++)
            {
                // The rows are 3.3 apart but 4.3 tall, so each overlaps the next by 1. Their
                // widths are 17.2, 19.7 and 22.2.
                float y = -46.6f + r * 3.3f;
                float half = 17.2f + r * 2.5f;
                Barrel(g, plate, -half / 2f + lx, y, half, 4.3f);
                R(g, Tone(plate, 4), -half / 2f + lx + 1f, y, half - 2f, 0.5f);
                R(g, Tone(plate, -4), -half / 2f + lx, y + 3.7f, half, 0.5f);
                R(g, Af(0.1, Color.Black), -half / 2f + lx, y + 3.1f, half, 1.2f);  // the row's overlap shadow
                RivetRow(g, plate, -half / 2f + lx + 2f, y + 1.1f, half - 4f, 4, false);
                R(g, Af(0.11, Tone(plate, 6)), -half / 2f + lx + half * 0.22f, y + 0.6f, half * 0.13f, 3f);   // a soft highlight on the left
                R(g, Af(0.13, Color.Black), lx + half * 0.34f, y + 0.6f, half * 0.16f, 3f);      // a soft shade on the right
            }
            // one side plate per side, the far one a shade darker
            for (int si = 0; si < 2; si++)
            {
                // si = 0 is the left plate (sg = −1) in full plate colour, and si = 1 is the right
                // plate shaded to 0.82.
                float sg = si == 0 ? -1f : 1f, edge = lx + sg * 2.2f, armp = lx + sg * 11.4f;
                Color c = si == 0 ? plate : Shade(plate, 0.82);
                PolyPlate(g, c, new[] { new PointF(edge, -38.4f), new PointF(armp, -37.4f), new PointF(armp - sg * 1.6f, -28.6f), new PointF(edge + sg * 0.6f, -29.8f) });
                R(g, Tone(c, -3), Math.Min(edge, armp), -33.6f, Math.Abs(armp - edge), 0.5f); // hairline seam
                Rivet(g, c, lx + sg * 6.6f, -36f);
                R(g, Af(0.14, Color.Black), lx + sg * 8.4f, -37.8f, 3f, 9f);         // shade down the outer side
                if (tier >= 5) Trim(g, k.Trim, Math.Min(edge, armp), -30.4f, Math.Abs(armp - edge), 1.1f);
            }
            // belt + buckle
            Leather(g, k.Leather, -9f + lx, -49.4f, 18f, 3.5f);
            R(g, Tone(k.Leather, 2), -9f + lx, -49.4f, 18f, 0.5f);
            R(g, Af(0.22, Color.Black), -9f + lx, -46.5f, 18f, 0.9f);
            R(g, Tone(k.Trim, 0), -2.8f + lx, -50f, 5.6f, 4.6f);
            R(g, Tone(k.Trim, 3), -2.8f + lx, -50f, 5.6f, 0.5f);
            R(g, Tone(k.Trim, -3), -1.5f + lx, -48.4f, 3f, 1.4f);
        }

        // the neck guard: a leather collar at tier 0, a two-layer plate collar above it,
        // gold-seamed from tier 5
        private static void DrawGorget(Graphics g, Kit k, Color plate, int tier, float lean)
        {
            // At tier 0 only a leather collar is drawn, and the method returns early.
            float lx = lean * 0.42f;
            if (tier == 0) { Leather(g, k.Leather, -5f + lx, -67f, 10f, 4f); return; }
            Barrel(g, Tone(plate, 1), -7f + lx, -68f, 14f, 5f); // the collar proper
            R(g, Tone(plate, 3), -7f + lx, -68f, 14f, 0.5f);   // thin lit lip
            R(g, Tone(plate, -4), -7f + lx, -63.6f, 14f, 0.5f);
            // The smaller front lip sits over the lower part of the collar and is drawn after it.
            Barrel(g, plate, -5.5f + lx, -64.5f, 11f, 3.5f);    // the front lip
            if (tier >= 5) Trim(g, k.Trim, -7f + lx, -68.6f, 14f, 1.2f); // the collar's gold seam
        }

        #endregion
    }
}
