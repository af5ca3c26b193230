/*
 * Gives each attack style its duration, impact marks, weight, knockback flag and slash arc, and
 * builds the knight's pose for any moment of an attack. PoseFor splits normalized attack time p
 * into wind-up, strike and recovery phases, each with its own local fraction. In most phases each
 * pose field starts from the value the previous phase ended on, so the figure does not jump at a
 * phase boundary. AirLift calls PoseFor only to read its vertical offset. DrawNovaFx draws either
 * the charge or the release of a Nova cast, chosen by its burst value. Small helpers work out the
 * standoff distance and shade weapons and armour by rarity, rim colour and tier.
 */
using System;
using System.Drawing;

namespace ClickerSouls {
    // Procedural art: the knight is drawn from vector parts.
    static partial class Art {
        // ---- attack styles ---------------------------------------
        public static float StyleDuration(Style s) {
            // Returns the attack length for each style; the marks from StyleImpacts and the p
            // passed to PoseFor are fractions of this length. Slash and any style not listed here
            // take the default 0.38.
            switch (s) {
                case Style.Chop: return 0.46f;
                case Style.Thrust: return 0.34f;
                case Style.Spin: return 0.52f;
                case Style.Uppercut: return 0.42f;
                case Style.Smash: return 0.62f;
                case Style.Flurry: return 0.56f;
                case Style.Bash: return 0.40f;
                case Style.Leap: return 0.58f;
                case Style.Bolt: return 0.34f;
                case Style.Nova: return 0.50f;
                default: return 0.38f;
            }
        }
        // normalized-time marks where damage should land
        public static float[] StyleImpacts(Style s) {
            // Returns one shared array per style, so a caller that writes into the result changes
            // that style's marks for every later call. Slash and any unlisted style get ImpSlash.
            switch (s) {
                case Style.Chop: return ImpChop;
                case Style.Thrust: return ImpThrust;
                case Style.Spin: return ImpSpin;
                case Style.Uppercut: return ImpUpper;
                case Style.Smash: return ImpSmash;
                case Style.Flurry: return ImpFlurry;
                case Style.Bash: return ImpBash;
                case Style.Leap: return ImpLeap;
                case Style.Bolt: return ImpBolt;
                case Style.Nova: return ImpNova;
                default: return ImpSlash;
            }
        }
        public static float StyleWeight(Style s) {          // how hard the strike reads
            // The weights range from 0.6 for Bolt up to 2.0 for Smash, and Slash and any unlisted
            // style read as 1.0.
            switch (s) {
                case Style.Smash: return 2.0f;
                case Style.Leap: return 1.8f;
                case Style.Nova: return 1.35f;
                case Style.Bolt: return 0.6f;
                case Style.Chop: return 1.35f;
                case Style.Spin: return 1.25f;
                case Style.Bash: return 1.2f;
                case Style.Uppercut: return 1.1f;
                case Style.Flurry: return 0.55f;
                case Style.Thrust: return 0.85f;
                default: return 1.0f;                       // Slash
            }
        }
        public static bool StyleShocks(Style s) {           // knockback
            // Only these three styles report knockback; every other style, including both casts,
            // returns false.
            return s == Style.Smash || s == Style.Bash || s == Style.Leap;
        }
        public static bool IsCast(Style s) {
            // Bolt and Nova are the only cast styles. StyleSlashes depends on this test, so adding
            // a new cast style here also takes its blade arc away.
            return s == Style.Bolt || s == Style.Nova;
        }
        public static bool StyleSlashes(Style s) {
            // Because casts return false here, the default angle of 40 that Bolt and Nova fall
            // into in SlashAngle is never needed for a blade arc.
            return !Art.IsCast(s);            // casts draw no blade arc
        }
        public static float SlashAngle(Style s) { // swing center, screen degrees
            // Angles are in screen degrees, with Uppercut negative because it swings upward. Slash
            // and any unlisted style use the default 40. Thrust and Bash both centre on 0.
            switch (s) {
                case Style.Chop: return 90f;
                case Style.Smash: return 96f;
                case Style.Thrust: return 0f;
                case Style.Flurry: return 6f;
                case Style.Spin: return 150f;
                case Style.Uppercut: return -74f;
                case Style.Bash: return 0f;
                case Style.Leap: return 90f;        // crashing down
                default: return 40f;
            }
        }
        public static float SlashSpread(Style s) {
            // Gives the width of the arc around the centre from SlashAngle. Slash, Chop, Uppercut
            // and any unlisted style share the default 84; Spin has the widest arc at 132.
            switch (s) {
                case Style.Thrust: return 34f;
                case Style.Flurry: return 30f;
                case Style.Bash: return 46f;
                case Style.Spin: return 132f;
                case Style.Smash: return 104f;
                case Style.Leap: return 122f;
                default: return 84f;
            }
        }
        // weapon draw scale by tier
        public static float WeaponScale(int tier) {
            // Only tiers 0 through 6 are listed. Any higher tier, and any negative tier, falls to
            // the default 0.64. The scale does not shrink steadily with tier: tier 6 gets 0.82,
            // larger than tiers 2 to 5.
            switch (tier) {
                case 0: return 0.88f;
                case 1: return 0.85f;
                case 2: return 0.78f;
                case 3: return 0.78f;
                case 4: return 0.70f;
                case 5: return 0.70f;
                case 6: return 0.82f;
                default: return 0.64f;
            }
        }
        // vertical lift of the figure during an attack
        public static float AirLift(Style s, float p, bool attacking) {
            // A figure that is not attacking never lifts, so PoseFor is not called.
            if (!attacking) return 0f;
            // Builds the whole pose but keeps only Dy, scaled by FigScale. Dy is negative when the
            // figure rises, so Leap, which reaches Dy = -46, gives the largest lift. Styles that
            // never set Dy give 0.
            return Art.PoseFor(s, p, attacking).Dy * Art.FigScale;
        }
        public static Pose PoseFor(Style s, float p, bool attacking) {
            // Any field that a branch below leaves unset keeps the value new Pose() gave it.
            // Outside the listed steps, the weapon angle always starts at RestAng.
            Pose q = new Pose();
            q.WepAng = RestAng;
            // The idle pose sets only the weapon offset and returns early, so no style math runs
            // when the figure is not attacking.
            if (!attacking) { q.WepDx = RestDx; q.WepDy = RestDy; return q; }
            switch (s) {
                case Style.Slash: {
                        if (p < 0.26f) {         // wind back high-left
                            // Wind-up and recovery phases pass their local fraction through Ease.
                            // The strike phase below uses the raw fraction k, or k*k for some
                            // fields.
                            float k = Ease(p / 0.26f);
                            q.WepAng = Lerp(RestAng, -124f, k);
                            q.WepDx = -8f * k; q.WepDy = -9f * k;
                            q.Dx = -3f * k; q.Lean = -3f * k; q.Crouch = k;
                            q.Twist = -2.6f * k; q.Swing = 0.7f * k;
                            q.Weight = -k;
                            q.ShieldDx = 3f * k; q.ShieldAng = -8f * k;
                        } else if (p < 0.44f) {  // horizontal slash
                            // At p = 0.35 the strike fraction is (0.35 - 0.26) / 0.18 = 0.5. WepDx
                            // uses k*k, so the weapon moves slowly at first and quickly at the end
                            // of the swing.
                            float k = (p - 0.26f) / 0.18f;
                            q.WepAng = Lerp(-124f, 72f, k);
                            q.WepDx = Lerp(-8f, 11f, k * k);
                            q.WepDy = Lerp(-9f, 6f, k);
                            q.Dx = Lerp(-3f, 8f, k); q.Lean = Lerp(-3f, 5f, k);
                            q.Twist = Lerp(-2.6f, 3.4f, k);
                            q.Swing = Lerp(0.7f, -0.9f, k);
                            q.Weight = Lerp(-1f, 1f, k);
                            q.ShieldDx = Lerp(3f, -6f, k);
                            q.ShieldAng = Lerp(-8f, 12f, k);
                            // Trail is full for the whole strike phase and Cape follows k. Both
                            // fade out together during recovery.
                            q.Trail = 1f; q.Cape = k;
                        } else {                 // recover
                            // The recovery takes the last 56% of the attack and ends with every
                            // field back at rest. Each starting value here equals the value the
                            // strike phase ended on.
                            float k = Ease((p - 0.44f) / 0.56f);
                            q.WepAng = Lerp(72f, RestAng, k);
                            q.WepDx = Lerp(11f, 0f, k); q.WepDy = Lerp(6f, 0f, k);
                            q.Dx = Lerp(8f, 0f, k); q.Lean = Lerp(5f, 0f, k);
                            q.Twist = Lerp(3.4f, 0f, k);
                            q.Swing = Lerp(-0.9f, 0f, k);
                            q.Weight = Lerp(1f, 0f, k);
                            q.ShieldDx = Lerp(-6f, 0f, k);
                            q.ShieldAng = Lerp(12f, 0f, k);
                            q.Trail = 1f - k; q.Cape = 1f - k;
                        }
                        break;
                    }
                case Style.Chop: {
                        if (p < 0.36f) {         // raise overheadish
                            float k = Ease(p / 0.36f);
                            // Chop follows the same three-phase pattern as Slash, but it raises
                            // the weapon higher, to WepDy = -12, and adds a small upward body
                            // offset.
                            q.WepAng = Lerp(RestAng, -118f, k);
                            q.WepDx = -5f * k; q.WepDy = -12f * k;
                            q.Dy = -2f * k; q.Lean = -4f * k; q.Crouch = k * 0.6f;
                            q.Twist = -1.4f * k; q.Swing = 0.8f * k;
                            q.Weight = -k;
                            q.ShieldDy = -3f * k;
                        } else if (p < 0.52f) {  // chop down and forward
                            float k = (p - 0.36f) / 0.16f;
                            // The angle and WepDy use k*k, so the weapon speeds up as it comes
                            // down. Body offsets use plain k.
                            q.WepAng = Lerp(-118f, 96f, k * k);
                            q.WepDx = Lerp(-5f, 6f, k);
                            q.WepDy = Lerp(-12f, 9f, k * k);
                            q.Dx = Lerp(0f, 6f, k); q.Dy = Lerp(-2f, 3f, k);
                            q.Lean = Lerp(-4f, 7f, k);
                            // Crouch keeps rising through the chop, from 0.6 to 1.4, and the
                            // recovery starts from 1.4.
                            q.Crouch = 0.6f + k * 0.8f;
                            q.Twist = Lerp(-1.4f, 1.6f, k);
                            q.Swing = Lerp(0.8f, -0.5f, k);
                            q.Weight = Lerp(-1f, 1f, k);
                            q.ShieldDy = Lerp(-3f, 4f, k);
                            q.Trail = 1f; q.Cape = k;
                        } else {
                            float k = Ease((p - 0.52f) / 0.48f);
                            q.WepAng = Lerp(96f, RestAng, k);
                            q.WepDx = Lerp(6f, 0f, k); q.WepDy = Lerp(9f, 0f, k);
                            q.Dx = Lerp(6f, 0f, k); q.Dy = Lerp(3f, 0f, k);
                            q.Lean = Lerp(7f, 0f, k); q.Crouch = Lerp(1.4f, 0f, k);
                            q.Twist = Lerp(1.6f, 0f, k);
                            q.Swing = Lerp(-0.5f, 0f, k);
                            q.Weight = Lerp(1f, 0f, k);
                            q.ShieldDy = Lerp(4f, 0f, k);
                            q.Trail = 1f - k; q.Cape = 1f - k;
                        }
                        break;
                    }
                case Style.Thrust: {
                        if (p < 0.32f) {         // withdraw
                            // The wind-up here uses the raw fraction k without Ease, so the
                            // withdrawal moves at a steady speed.
                            float k = p / 0.32f;
                            q.WepAng = Lerp(RestAng, -6f, k);
                            q.WepDx = -11f * k; q.WepDy = -2f * k;
                            q.Dx = -4f * k; q.Lean = -4f * k; q.Crouch = k * 0.8f;
                            q.Twist = -3.4f * k; q.Swing = 0.9f * k;
                            q.Weight = -k;
                            q.ShieldDx = 4f * k;
                        } else if (p < 0.46f) {  // lunge forward
                            float k = (p - 0.32f) / 0.14f;
                            q.WepAng = Lerp(-6f, 2f, k);
                            // Forward reach grows with k*k, from -11 to 17 for the weapon and from
                            // -4 to 15 for the body. Most of the lunge therefore happens near the
                            // end of the phase.
                            q.WepDx = Lerp(-11f, 17f, k * k);
                            q.WepDy = Lerp(-2f, 1f, k);
                            q.Dx = Lerp(-4f, 15f, k * k); q.Lean = Lerp(-4f, 4f, k);
                            q.Twist = Lerp(-3.4f, 4.6f, k * k);
                            q.Swing = Lerp(0.9f, -1f, k);
                            q.Weight = Lerp(-1f, 1f, k);
                            q.ShieldDx = Lerp(4f, -8f, k);
                            q.Trail = 1f; q.Cape = k;
                        } else {
                            float k = Ease((p - 0.46f) / 0.54f);
                            q.WepAng = Lerp(2f, RestAng, k);
                            q.WepDx = Lerp(17f, 0f, k); q.WepDy = Lerp(1f, 0f, k);
                            q.Dx = Lerp(15f, 0f, k); q.Lean = Lerp(4f, 0f, k);
                            q.Twist = Lerp(4.6f, 0f, k);
                            q.Swing = Lerp(-1f, 0f, k);
                            q.Weight = Lerp(1f, 0f, k);
                            q.ShieldDx = Lerp(-8f, 0f, k);
                            q.Trail = 1f - k; q.Cape = 1f - k;
                        }
                        break;
                    }
                case Style.Spin: {
                        if (p < 0.22f) {         // coil back
                            // Spin has no shield motion. The shield stays where new Pose() placed
                            // it for the whole attack.
                            float k = Ease(p / 0.22f);
                            q.WepAng = Lerp(RestAng, -96f, k);
                            q.WepDx = -7f * k; q.WepDy = -5f * k;
                            q.Dx = -4f * k;
                            q.Crouch = k; q.Twist = -3f * k;
                            q.Swing = 0.6f * k;
                            q.Weight = -k;
                        } else if (p < 0.66f) {  // full two-handed circle
                            float k = (p - 0.22f) / 0.44f;
                            float e = Ease(k);
                            // The weapon angle sweeps 360 degrees, from -96 to 264, while Spin
                            // goes from 0 to 360 on the same eased fraction.
                            q.WepAng = Lerp(-96f, 264f, e);
                            // The sine of k*pi/2 pushes the weapon outward quickly at first and
                            // then slows it as it reaches 12.
                            q.WepDx = Lerp(-7f, 12f, (float)Math.Sin(k * Math.PI * 0.5));
                            q.WepDy = Lerp(-5f, 2f, e);
                            q.Spin = e * 360f;
                            q.Dx = Lerp(-4f, 9f, k);
                            // Lean rises to 5 at the halfway point of the spin and falls back to
                            // 0. Twist completes one full sine cycle, so it also ends at 0.
                            q.Lean = (float)(Math.Sin(k * Math.PI) * 5.0);
                            q.Twist = (float)Math.Sin(k * Math.PI * 2.0) * 3.2f;
                            q.Swing = -(float)Math.Sin(k * Math.PI) * 1.0f;
                            q.Weight = Lerp(-1f, 1f, k);
                            q.Trail = 1f; q.Cape = 1f;
                        } else {
                            float k = Ease((p - 0.66f) / 0.34f);
                            // The recovery carries the weapon on from 264 to 338 degrees instead
                            // of reversing. Spin stays at 360 so the figure does not turn back.
                            q.WepAng = Lerp(264f, 338f, k);
                            q.WepDx = Lerp(12f, 0f, k);
                            q.WepDy = Lerp(2f, 0f, k);
                            q.Spin = 360f;
                            q.Dx = Lerp(9f, 0f, k);
                            q.Weight = Lerp(1f, 0f, k);
                            q.Trail = 1f - k; q.Cape = 1f - k;
                        }
                        break;
                    }
                case Style.Uppercut: {
                        if (p < 0.30f) {         // duck
                            float k = Ease(p / 0.30f);
                            // Uppercut winds down and back. The weapon swings to +104 degrees and
                            // Crouch goes to 1.5, deeper than in the other wind-ups.
                            q.WepAng = Lerp(RestAng, 104f, k);
                            q.WepDx = -4f * k; q.WepDy = 8f * k;
                            q.Dx = -4f * k; q.Crouch = k * 1.5f;
                            q.Lean = -3f * k; q.Twist = -2f * k;
                            q.Swing = 0.5f * k;
                            q.Weight = -k;
                            q.ShieldDy = 4f * k;
                        } else if (p < 0.48f) {  // rip upward
                            float k = (p - 0.30f) / 0.18f;
                            // The rip upward eases the angle, WepDy and Dy, while the other fields
                            // move linearly. Weight ends at only 0.6 instead of 1.
                            q.WepAng = Lerp(104f, -102f, Ease(k));
                            q.WepDx = Lerp(-4f, 8f, k);
                            q.WepDy = Lerp(8f, -11f, Ease(k));
                            q.Dx = Lerp(-4f, 7f, k); q.Dy = Lerp(0f, -7f, Ease(k));
                            q.Crouch = Lerp(1.5f, 0f, k);
                            q.Lean = Lerp(-3f, 5f, k);
                            q.Twist = Lerp(-2f, 2.8f, k);
                            q.Swing = Lerp(0.5f, -0.8f, k);
                            q.Weight = Lerp(-1f, 0.6f, k);
                            q.ShieldDy = Lerp(4f, -5f, k);
                            q.Trail = 1f; q.Cape = 1f;
                        } else {
                            float k = Ease((p - 0.48f) / 0.52f);
                            q.WepAng = Lerp(-102f, RestAng, k);
                            q.WepDx = Lerp(8f, 0f, k); q.WepDy = Lerp(-11f, 0f, k);
                            q.Dx = Lerp(7f, 0f, k); q.Dy = Lerp(-7f, 0f, k);
                            q.Lean = Lerp(5f, 0f, k);
                            q.Twist = Lerp(2.8f, 0f, k);
                            q.Swing = Lerp(-0.8f, 0f, k);
                            q.Weight = Lerp(0.6f, 0f, k);
                            q.ShieldDy = Lerp(-5f, 0f, k);
                            q.Trail = 1f - k; q.Cape = 1f - k;
                        }
                        break;
                    }
                case Style.Smash: {
                        if (p < 0.44f) {         // haul over the back
                            float k = Ease(p / 0.44f);
                            // Smash has the longest wind-up, 44% of the attack, and the widest
                            // back swing, to -156 degrees.
                            q.WepAng = Lerp(RestAng, -156f, k);
                            q.WepDx = -9f * k; q.WepDy = -14f * k;
                            q.Dy = -3f * k; q.Lean = -8f * k; q.Crouch = k * 0.4f;
                            q.Dx = -5f * k; q.Twist = -4f * k;
                            q.Swing = 1f * k;
                            q.Weight = -k;
                            q.ShieldDx = 5f * k; q.ShieldDy = -4f * k;
                        } else if (p < 0.60f) {  // crash down
                            float k = (p - 0.44f) / 0.16f;
                            // The crash uses k*k on the angle, WepDy and Dy, so the weapon and
                            // body speed up into the landing.
                            q.WepAng = Lerp(-156f, 104f, k * k);
                            q.WepDx = Lerp(-9f, 8f, k);
                            q.WepDy = Lerp(-14f, 12f, k * k);
                            q.Dx = Lerp(-5f, 9f, k); q.Dy = Lerp(-3f, 5f, k * k);
                            q.Lean = Lerp(-8f, 10f, k);
                            // Crouch grows from 0.4 to 2.2 during the crash, and the recovery
                            // eases it back from 2.2.
                            q.Crouch = 0.4f + k * 1.8f;
                            q.Twist = Lerp(-4f, 3.6f, k);
                            q.Swing = Lerp(1f, -0.6f, k);
                            q.Weight = Lerp(-1f, 1f, k);
                            q.ShieldDx = Lerp(5f, -7f, k);
                            q.ShieldDy = Lerp(-4f, 6f, k);
                            q.Trail = 1f; q.Cape = 1f;
                        } else {
                            float k = Ease((p - 0.60f) / 0.40f);
                            q.WepAng = Lerp(104f, RestAng, k);
                            q.WepDx = Lerp(8f, 0f, k); q.WepDy = Lerp(12f, 0f, k);
                            q.Dx = Lerp(9f, 0f, k); q.Dy = Lerp(5f, 0f, k);
                            q.Lean = Lerp(10f, 0f, k); q.Crouch = Lerp(2.2f, 0f, k);
                            q.Twist = Lerp(3.6f, 0f, k);
                            q.Swing = Lerp(-0.6f, 0f, k);
                            q.Weight = Lerp(1f, 0f, k);
                            q.ShieldDx = Lerp(-7f, 0f, k);
                            q.ShieldDy = Lerp(6f, 0f, k);
                            q.Trail = 1f - k; q.Cape = 1f - k;
                        }
                        break;
                    }
                case Style.Leap: {
                        if (p < 0.18f) {         // crouch first
                            float k = Ease(p / 0.18f);
                            // The leap sets only Crouch, the weapon angle, WepDy, Lean, Weight,
                            // Swing and Cape. It has no horizontal body offset and no shield
                            // motion.
                            q.Crouch = 2.2f * k;
                            q.WepAng = Lerp(RestAng, -64f, k);
                            q.WepDy = 4f * k;
                            q.Lean = -5f * k; q.Weight = -k;
                            q.Swing = 0.7f * k;
                            q.Cape = 0.3f * k;
                        } else if (p < 0.42f) {  // arc up and over
                            float k = (p - 0.18f) / 0.24f;
                            // Rise follows the sine of k*pi/2. At k = 0.5 it is about 0.71, so Dy
                            // is about -32.5, and at the end of this phase Dy reaches -46.
                            float rise = (float)Math.Sin(k * Math.PI * 0.5);
                            q.Dy = -46f * rise;
                            q.Crouch = Lerp(2.2f, 1.1f, k);
                            q.WepAng = Lerp(-64f, -148f, Ease(k));
                            q.WepDy = Lerp(4f, -10f, k);
                            q.Lean = Lerp(-5f, 9f, k);
                            q.Twist = -2.6f * k;
                            q.Swing = Lerp(0.7f, 1f, k);
                            q.Weight = Lerp(-1f, 0f, k);
                            q.Cape = 1f;
                        } else if (p < 0.58f) {  // slam down
                            float k = (p - 0.42f) / 0.16f;
                            // The fall follows 1 - k*k, so it starts slowly from -46 and speeds
                            // up. At k = 0.5 Dy is -34.5, and Dy reaches 0 when the figure lands
                            // at p = 0.58.
                            q.Dy = -46f * (1f - k * k);
                            q.WepAng = Lerp(-148f, 98f, k * k);
                            q.WepDy = Lerp(-10f, 8f, k);
                            q.Lean = Lerp(9f, 12f, k);
                            q.Crouch = Lerp(1.1f, 0.4f, k);
                            q.Twist = Lerp(-2.6f, 3.4f, k);
                            q.Swing = Lerp(1f, -0.8f, k);
                            // Weight climbs in a straight line from 0 during the slam.
                            q.Weight = k;
                            q.Trail = 1f; q.Cape = 1f;
                        } else {
                            float k = Ease((p - 0.58f) / 0.42f);
                            q.WepAng = Lerp(98f, RestAng, k);
                            q.WepDy = Lerp(8f, 0f, k);
                            q.Crouch = Lerp(0.4f, 0f, k);
                            q.Lean = Lerp(12f, 0f, k);
                            q.Twist = Lerp(3.4f, 0f, k);
                            q.Swing = Lerp(-0.8f, 0f, k);
                            q.Weight = Lerp(1f, 0f, k);
                            q.Trail = 1f - k; q.Cape = 1f - k;
                        }
                        break;
                    }
                case Style.Bolt:
                    if (p < 0.30f) {             // gather: weapon out ahead
                        float k = Ease(p / 0.30f);
                        // Bolt leans into the cast, with positive Lean, Twist and Weight, instead
                        // of winding back the way the melee styles do.
                        q.WepAng = Lerp(RestAng, -2f, k);
                        q.WepDx = 5f * k; q.WepDy = -6f * k;
                        q.Lean = 3f * k; q.Crouch = 0.5f * k;
                        q.Twist = 2.4f * k; q.Swing = -0.6f * k; q.Weight = 0.6f * k;
                        q.ShieldDx = -3f * k;
                    } else if (p < 0.84f) {      // release: recoil out-and-in
                        float k = (p - 0.30f) / 0.54f;
                        // Push is the sine of min(1, 3.2k) times pi, so the recoil peaks near k =
                        // 0.156. It returns to 0 at k = 0.3125, which is p of about 0.469. For the
                        // rest of this phase the clamp holds push at sin(pi), which is about 0, so
                        // the pose stays still.
                        float push = (float)Math.Sin(Math.Min(1f, k * 3.2f) * Math.PI);
                        q.WepAng = -2f + push * -7f;
                        q.WepDx = 5f - push * 3f;
                        q.WepDy = -6f;
                        // Lean, WepDx and WepAng take part in the recoil; Twist, Swing, Weight and
                        // the shield stay fixed at their gathered values.
                        q.Lean = 3f - push * 2f;
                        q.Twist = 2.4f; q.Swing = -0.6f; q.Weight = 0.6f;
                        q.ShieldDx = -3f;
                        q.Cape = push * 0.5f;
                    } else {                       // settle
                        float k = Ease((p - 0.84f) / 0.16f);
                        q.WepAng = Lerp(-2f, RestAng, k);
                        q.WepDx = Lerp(5f, 0f, k); q.WepDy = Lerp(-6f, 0f, k);
                        q.Lean = Lerp(3f, 0f, k);
                        q.Twist = Lerp(2.4f, 0f, k);
                        q.Swing = Lerp(-0.6f, 0f, k);
                        q.Weight = Lerp(0.6f, 0f, k);
                        q.ShieldDx = Lerp(-3f, 0f, k);
                    }
                    break;
                case Style.Nova: {
                        if (p < 0.28f) {         // gather
                            float k = Ease(p / 0.28f);
                            // The gather raises the weapon to -96 degrees and lifts the body
                            // slightly, to Dy = -1.5.
                            q.WepAng = Lerp(RestAng, -96f, k);
                            q.WepDy = -4f * k; q.Dy = -1.5f * k;
                            q.Lean = 2f * k; q.Crouch = 0.3f * k;
                            q.Swing = 0.5f * k;
                            q.Cape = 0.6f * k;
                            q.ShieldDy = -2f * k;
                        } else if (p < 0.72f) {  // hold
                            float k = (p - 0.28f) / 0.44f;
                            // The swell completes one and a half sine cycles and is multiplied by
                            // (1 - k), so the wobble fades to 0 at the end of the hold. The weapon
                            // then starts the release at exactly -96.
                            float swell = (float)Math.Sin(k * Math.PI * 3.0) * (1f - k);
                            q.WepAng = -96f + swell * 2.5f;
                            // WepDy sinks from -4 to -6 during the hold, which is where the
                            // release phase begins.
                            q.WepDy = -4f - k * 2f;
                            q.Dy = -1.5f; q.Lean = 2f;
                            q.Swing = 0.5f;
                            // The cape grows to 1 by the end of the hold, and the release fades it
                            // back to 0.
                            q.Cape = 0.6f + k * 0.4f;
                            q.ShieldDy = -2f;
                        } else {                       // release: outward, settle
                            float k = Ease((p - 0.72f) / 0.28f);
                            q.WepAng = Lerp(-96f, RestAng, k);
                            q.WepDy = Lerp(-6f, 0f, k);
                            q.Dy = Lerp(-1.5f, 0f, k);
                            q.Lean = Lerp(2f, 0f, k);
                            q.Swing = Lerp(0.5f, 0f, k);
                            q.Cape = 1f - k;
                            q.ShieldDy = Lerp(-2f, 0f, k);
                        }
                        break;
                    }
                case Style.Flurry: {
                        // Flurry splits p into three equal jabs. At p = 1, p*3 is 3, and the Min
                        // keeps the segment at 2, so p = 1 does not start a fourth jab. Its
                        // fraction is then min(1, 1) = 1, which puts push at about 0.
                        int seg = (int)Math.Min(2, Math.Floor(p * 3f));
                        float k = Math.Min(1f, p * 3f - seg);
                        // Push rises from 0 to 1 and back to 0 within each jab. At p = 0.5 the
                        // segment is 1, k is 0.5 and push is 1.
                        float push = (float)Math.Sin(k * Math.PI);
                        // The first jab goes straight ahead and the next two swing to opposite
                        // sides. With push = 1 in the second jab, WepAng is -13 * 0.6 = -7.8,
                        // WepDx is 12 and WepDy is -3.25.
                        float side = seg == 0 ? 0f : (seg == 1 ? -13f : 11f);  // alternate
                        // Between jabs push is near 0, so the weapon returns close to RestAng and
                        // WepDx goes to -4, giving a small pull-back before the next jab.
                        q.WepAng = RestAng * (1f - push) + (side * 0.6f) * push;
                        q.WepDx = push * 16f - 4f;
                        q.WepDy = (side * 0.25f) * push - (1f - push) * 3f;
                        q.Dx = push * 8f; q.Lean = push * 4f;
                        q.Twist = push * 3.4f - (1f - push) * 1.6f;
                        q.Swing = -push * 0.8f + (1f - push) * 0.4f;
                        q.Weight = push * 0.9f - (1f - push) * 0.5f;
                        q.ShieldDx = -push * 3f;
                        q.Trail = push; q.Cape = push * 0.6f;
                        break;
                    }
                default: {   // Bash, shield forward
                        // The default branch covers Bash and any style not named above. It moves
                        // the shield instead of the weapon and uses an un-eased wind-up.
                        if (p < 0.30f) {
                            float k = p / 0.30f;
                            q.ShieldDx = -7f * k;
                            q.ShieldAng = -14f * k;
                            q.Dx = -5f * k; q.Crouch = k * 0.9f;
                            q.WepDx = -4f * k; q.WepDy = 3f * k;
                            q.WepAng = Lerp(RestAng, 24f, k);
                            q.Twist = 2.6f * k; q.Swing = -0.4f * k;
                            q.Weight = -k;
                        } else if (p < 0.46f) {
                            float k = (p - 0.30f) / 0.16f;
                            // Shield reach and body offset use k*k, so the bash is fastest just
                            // before p = 0.46. The shield ends 30 units forward.
                            q.ShieldDx = Lerp(-7f, 30f, k * k);
                            q.ShieldAng = Lerp(-14f, 10f, k);
                            q.Dx = Lerp(-5f, 15f, k * k);
                            q.Lean = Lerp(0f, 7f, k);
                            // The weapon stays at the end of its wind-up values for the whole
                            // strike phase.
                            q.WepDx = -4f; q.WepDy = 3f; q.WepAng = 24f;
                            q.Twist = Lerp(2.6f, -3.8f, k * k);
                            q.Swing = Lerp(-0.4f, 0.5f, k);
                            q.Weight = Lerp(-1f, 1f, k);
                            q.Trail = 1f; q.Cape = k;
                        } else {
                            float k = Ease((p - 0.46f) / 0.54f);
                            q.ShieldDx = Lerp(30f, 0f, k);
                            q.ShieldAng = Lerp(10f, 0f, k);
                            q.Dx = Lerp(15f, 0f, k); q.Lean = Lerp(7f, 0f, k);
                            q.WepDx = Lerp(-4f, 0f, k);
                            q.WepDy = Lerp(3f, 0f, k);
                            q.WepAng = Lerp(24f, RestAng, k);
                            q.Twist = Lerp(-3.8f, 0f, k);
                            q.Swing = Lerp(0.5f, 0f, k);
                            q.Weight = Lerp(1f, 0f, k);
                            q.Trail = 1f - k; q.Cape = 1f - k;
                        }
                        break;
                    }
            }
            // A style whose branch writes no field returns the pose new Pose() made, with only
            // WepAng set.
            return q;
        }

        // ---- cast effects ------------------------
        // Nova cast: gathered glyphs tighten and brighten around the caster,
        // then on release a bright ring and rising columns. burst
        // is 1 -> 0 over the release; when 0, charge runs 0 -> 1.
        public static void DrawNovaFx(Graphics g, Essence e, float x, float y, float charge, float burst, float t) {
            // Essences.Of turns the essence into the Glow and Core colours used for every shape
            // below.
            Ess p = Essences.Of(e);
            // Burst at or below 0 selects the charge drawing, and any positive burst selects the
            // release drawing. Charge values above 1 are clamped before easing.
            if (burst <= 0f) {
                float q = Ease(Math.Min(1f, charge));
                // The glyph ring tightens as the charge builds, with its radius going from 64 down
                // to 26.
                float r = Lerp(64f, 26f, q);
                int n = 5;
                for (int i = 0; i < n; i++) {
                    // Five glyphs are spaced evenly around the ring and turn with t. Their
                    // vertical offset is scaled by 0.34, so the ring is drawn as a flat ellipse.
                    float ang = i * 6.283f / n + t * 2.6f;
                    float gx = x + (float)Math.Cos(ang) * r;
                    float gy = y - 2f + (float)Math.Sin(ang) * r * 0.34f;
                    // Each glyph is drawn twice, a larger faint glow under a smaller core. Both
                    // grow more opaque as q rises, and the core reaches full alpha at q = 1.
                    Glyph(g, Af(0.45 * q + 0.30, p.Glow), gx, gy, 6f, i);
                    Glyph(g, Af(0.85 * q + 0.15, p.Core), gx, gy, 4.4f, i);
                }
                // two counter-rotating rings of points
                for (int off = 0; off < 2; off++) {
                    // The outer ring uses radius r with skew -1.4, and the inner ring uses 0.72r
                    // with skew +2.1, so the two turn in opposite directions at different speeds.
                    float rm = r * (off == 0 ? 1f : 0.72f);
                    float skew = off == 0 ? -1.4f : 2.1f;
                    for (int u = 0; u < 30; u++) {
                        float ang = u * 6.283f / 30f + t * skew;
                        float ddx = (float)Math.Cos(ang) * rm, ddy = (float)Math.Sin(ang) * rm * 0.34f;
                        // Each of the 30 points is a small core rectangle with a larger glow
                        // rectangle drawn slightly up and to the left of it.
                        R(g, Af(0.35 + 0.6 * q, p.Core), x + ddx, y - 2f + ddy, 2.2f, 1.8f);
                        R(g, Af(0.16 + 0.26 * q, p.Glow), x + ddx - 1.4f, y - 3.4f + ddy, 5f, 4.4f);
                    }
                }
                // The glow above the caster grows in size and alpha with q, with alpha going from
                // 50 up to 120.
                Glow(g, p.Glow, x, y - 12f, 26f + q * 14f, 30f + q * 24f, (int)(50 + q * 70));
                // Four thin bars 1.7 apart form the wick. Their height is 24 + 34q and their
                // bottom edge stays at y, so they grow upward. Bar 1 is blended 40% toward white.
                for (int part = 0; part < 4; part++)        // the wick, rising
                    R(g, Af(0.16 + q * 0.44, part == 1 ? Blend(p.Core, Color.White, 0.4) : p.Core),
                        x - 3f + part * 1.7f, y - 24f - q * 34f, 1.5f, 24f + q * 34f);
            } else {
                float k = 1f - Ease(Math.Min(1f, burst));   // 1 at the instant of release
                // The ring radius is 26 + 60 * burst. For example, burst = 0.5 gives a radius of
                // 56.
                float radius = 26f + burst * 60f;
                // The 26 ring points are each drawn as a core dot, plus a fainter glow dot at 0.86
                // of the radius with a slightly flatter vertical squash.
                for (int i = 0; i < 26; i++) {              // the ring, bursting outward
                    float ang = i * 6.283f / 26f;
                    R(g, Af(0.75 * k, p.Core),
                        x + (float)Math.Cos(ang) * radius, y - 2f + (float)Math.Sin(ang) * radius * 0.3f, 1.8f, 1.5f);
                    R(g, Af(0.30 * k, p.Glow),      // echo, a beat behind
                        x + (float)Math.Cos(ang) * radius * 0.86f, y - 2f + (float)Math.Sin(ang) * radius * 0.26f, 2.6f, 2.2f);
                }
                for (int l = 0; l < 7; l++) {               // columns: hot core, tapered
                    float fx = x - 36f + l * 12f;           // ends, topped with a pip
                    // Column heights peak at the middle. The term (3 - |l - 3|) * 22 adds 66 at l
                    // = 3 and nothing at the two ends, and the sine term gives each column its own
                    // offset of up to ±16. The whole height is scaled by k.
                    float fy = (48f + (float)Math.Sin(l * 2.2f + 1f) * 16f + (3 - Math.Abs(l - 3)) * 22f) * k;
                    // Columns shorter than 5 are skipped, so short stubs are not drawn.
                    if (fy < 5f) continue;
                    // Width also narrows toward the ends, from 4.4 at the centre to 2.6 at l = 0
                    // and l = 6.
                    float fw = 4.4f - Math.Abs(l - 3) * 0.6f;
                    float topY = y - burst * 20f;
                    // Each column is three nested rectangles sharing one bottom edge: a glow of
                    // width 2fw and full height, a core of 0.8fw and 0.94 height, and a near-white
                    // strip of 0.4fw and 0.66 height.
                    R(g, Af(0.30 * k, p.Glow), fx - fw, topY - fy, fw * 2f, fy);
                    R(g, Af(0.80 * k, p.Core), fx - fw * 0.4f, topY - fy * 0.94f, fw * 0.8f, fy * 0.94f);
                    R(g, Af(0.90 * k, Blend(p.Core, Color.White, 0.55)), fx - fw * 0.2f, topY - fy * 0.66f, fw * 0.4f, fy * 0.66f);
                    // The pip above each column sways sideways by up to 3 with t, and each
                    // column's sway is offset by its index.
                    R(g, Af(0.85 * k, p.Core), fx + (float)Math.Sin(t * 7f + l) * 3f, topY - fy - 5f - burst * 14f, 1.6f, 1.6f);
                }
                // The glow alpha is 140k, so the glow disappears when k reaches 0. Its size never
                // drops below 18 by 14.
                Glow(g, p.Glow, x, y - 26f, 60f * k + 18f, 50f * k + 14f, (int)(140 * k));
                Ell(g, Af(0.6 * k * k, Blend(p.Core, Color.White, 0.6)), x - 14f * k, y - 34f - 10f * k, 28f * k, 26f * k);  // flash bloom at the source
            }
        }

        // ---- presentation helpers --------------------------------------------
        public static float Standoff(int weaponTier) {  // half the body gap between foes
            // Standoff is the blade reach scaled by WeaponScale and 0.72, plus a fixed gap of 46.
            // At tier 4, for example, this is BladeReach(4) * 0.504 + 46.
            return BladeReach(weaponTier) * WeaponScale(weaponTier) * 0.72f + 46f;
        }

        // weapon colour tinted toward its rarity colour
        static Color Tint(Item it, Color baseC) {
            // A null item or a Common item keeps the base colour unchanged.
            if (it == null || it.Rarity == Rarity.Common) return baseC;
            // The blend toward the item's Col grows by 0.055 for each step of Rarity. A rarity
            // whose value is 2 gives 0.14 + 0.11 = 0.25.
            return Blend(baseC, it.Col, 0.14 + 0.055 * (int)it.Rarity);
        }
        /// <summary>
        /// A missing item counts as tier 0.
        /// </summary>
        static int TierOf(Item it) { return it == null ? 0 : it.Tier; }
        // highlight tinted with the kit's rim colour, if it has one
        static Color Lit(Kit k, Color hi) {
            // A rim with zero alpha counts as no rim, and the highlight comes back unchanged. Any
            // other rim is blended in at 30%.
            return k.Rim.A == 0 ? hi : Blend(hi, k.Rim, 0.30);
        }
        // plate colour by armour tier
        static Color Material(Kit k, int tier) {
            // Tier 0 blends the plate 72% toward a fixed colour, and tier 1 passes the plate
            // through Shade at 0.72. Every other tier, including negative ones, uses the plate
            // colour as it is.
            if (tier == 0) return Blend(k.Plate, Color.FromArgb(126, 106, 82), 0.72);
            if (tier == 1) return Shade(k.Plate, 0.72);
            return k.Plate;
        }
    }
}
