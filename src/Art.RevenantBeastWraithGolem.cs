/*
 * Paints four enemy kinds into a GDI+ Graphics in local coordinates. Each kind is a private static
 * method that takes a palette, a time t, two pose weights (rear and lunge) and an elite flag. Each
 * method builds its figure back to front: every later call draws over earlier ones, so the far
 * limb comes before the near one and highlights come after the fill they sit on. Time only feeds
 * sine terms for breathing, sway and smoke, while rear and lunge scale offsets, rotations and
 * scale factors linearly. All colours come from the Pal passed in, shifted through Tone and Blend,
 * so one method serves every palette. The two methods that change the transform save the Graphics
 * state first and restore it before they return.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ClickerSouls {

    // Every enemy is built from hand-placed shapes, so each kind stays readable at a glance.
    internal static partial class Art {

        // The armoured knight: two plated arms, a cuirass over cloth, a barrel helm with a lit
        // eye slit, pauldrons, and a blade swung from the hand.
        private static void Revenant(Graphics
            g, Pal
            p, float t, float rear, float lunge, bool elite) {
            // A shallow breathing bob.
            float breathe = (float)Math.Sin(t * 1.3f) * 1.2f;

            // Every plate below is drawn in dull or a Tone of it, so p.Metal alone sets the whole
            // armour's colour.
            Color dull = p.Metal;
            // A deeper shade for the weapon arm.
            Color shade = Tone(dull, -3);

            int k;
            // Two passes, far one first: k == 0 is the far limb, so the near limb drawn in the
            // second pass overlaps it.
            for (k = 0; k < 2; k++) {
                bool far = k == 0;
                // The far arm is set back, the near one forward.

                float fore = far ? -15 : 3;
                // The far arm is drawn darker, so it reads as receding.

                Color dim = far ? Tone(dull, -2) : dull;
                // Upper arm.

                Barrel(g, dim, fore, -48f,
                    10f, 16f);
                Barrel(g, Tone(dim, 1),
                    fore - 1, -33f,       12f, 6f);
                // Elbow point.

                Tri(g, Tone(dim, 2), fore - 1,
                    -28, fore + 4, -28, fore + 1.5f, -25);
                // The lower segment starts at -28, where the point above sits, and runs down to
                // just above the foot plate at -8.
                Barrel(g, dim, fore + 0.5f, -28, 9, 21);
                // Plate riveting.
                RivetRow(g, dim,
                    fore + 7.5f, -26, 16, 3, true);

                // The foot plate.
                R(g, Tone(dim, -2),
                    fore - 3, -8,         17, 6);
                // A half-unit strip along the plate's top edge, drawn after the plate so the
                // lighter tone shows on top of it.
                R(g, Tone(dim, 1),
                    fore - 3, -8,     17, 0.5f);
                // The wedge starts at fore + 14, which is the plate's right edge (fore - 3 + 17),
                // and reaches 5 beyond it.
                Tri(g, Tone(dim, -1),
                    fore + 14, -8, fore + 14, -2, fore + 19, -2);
            }

            // The chest.
            PointF[] chest = new[] {
                new PointF(-13, -70), new PointF(13, -70),
                new PointF(11 , -22), new PointF(0 , -28),
                new PointF(-11, -20)
            };
            // Two layers: the full outline in a darker robe tone, then the Shrink(chest, 0.5f)
            // polygon in the base robe colour over it, so whatever the second leaves uncovered
            // shows as a darker edge.
            Poly(g, Tone(p.Robe, -3), chest);
            Poly(g, p.Robe, Shrink(chest, 0.5f));

            // Cloth folds running down the chest, alternating light and dark.

            int j;
            // j % 2 alternates the tone offset between 1 and -3. Each fold is 5.4 further right
            // and 2 shorter, so j = 3 sits at x 6.2 with a height of 38.
            for (j = 0; j < 4; j++) {
                R(g, Tone(p.Robe, j % 2 == 0 ? 1 : -3),
                    -10 + j * 5.4f, -68, 1.8f, 44 - j * 2);
            }

            // A trim line across the top of the chest.

            Trim(g, Tone(p.Bone, -1), -13, -71, 26, 2);

            // ---------------------------------------------------------------- head

            // The upper body, drawn over the chest.
            PointF[] breastplate = new[] {
                new PointF(-17 + breathe, -110), new PointF(17 + breathe, -110),
                new PointF(13, -66f),           new PointF(-13, -66f)
            };
            // The top corners move with breathe and the bottom corners at -66 do not, so the
            // upper body leans with the breath instead of sliding as a whole.
            PolyPlate(g, dull, breastplate);
            // A centre ridge, then a half-unit highlight drawn over its left edge.
            R(g, Tone(dull, 3), -2 + breathe, -108, 4, 42);
            R(g, Tone(dull, 4), -2 + breathe, -108, 0.5f,
                42);

            // Two engravings on the breastplate.
            Engrave(g, dull, -10 + breathe, -100, 8, 1.2f);
            Engrave(g, dull, 3 + breathe, -100, 8,
                1.2f);

            // Three riveted lames at the waist.

            int n;
            // Each lame sits 5 below the last (-66, -61, -56) and ignores breathe, so the waist
            // stays still while the upper body moves.
            for (n = 0; n < 3; n++) {
                Barrel(g, dull, -14, -66 + n * 5,
                    28, 5.4f);
                R(g, Tone(dull, 3), -14, -66 + n * 5,
                    28, 0.5f);
                RivetRow(g, dull, -11,
                    -64.4f + n * 5, 22, 5, false);
            }

            // Wear across the breastplate.
            Wear(g, dull, -13 + breathe, -106, 26, 34, 71, 8);

            // Pauldrons, each with three stacked lames; the elite carries spikes on them.

            int r;
            float sign, sx;
            int m, o;

            for (r = 0; r < 2; r++) {
                // r == 0 gives sign -1 and a pauldron at sx = -18 + breathe; r == 1 mirrors it to
                // +18.
                sign = r == 0 ? -1f : 1f;

                sx = sign * 18 + breathe;

                Ell(g, Tone(dull, -4),   sx -
                    10f, -116, 20, 14);

                // m counts down, so the lowest and narrowest lame (m == 2, at y -107.2) is drawn
                // first and the top lame (m == 0, width 18) ends up over it. Each step narrows the
                // lame by 1.6 and shifts it 0.8, which keeps every lame centred on sx.
                for (m = 2; m >= 0; m--) {
                    Barrel(g, m ==
                        0 ?
                        Tone(dull, 1) : dull,
                            sx - 9 + m * 0.8f,
                        -114 +
                            m * 3.4f,
                            18 - m * 1.6f, 5);
                    // The highlight is 1.2 narrower than its lame and inset 0.6 on each side, so
                    // it stays within the lame.
                    R(g,
                        Tone(dull, 3),
                        sx - 8.4f + m * 0.8f,
                        -114 + m * 3.4f,
                        16.8f - m * 1.6f, 0.5f);
                }

                Ell(g,
                    Tone(dull, 1),
                        sx - 7, -117,
                        14, 7);

                // Three spikes per side, mirrored by sign. For o = 2 the base runs from sx+8 to
                // sx+11 at y -116 and the tip reaches sx+15 at y -134, so each later spike is
                // taller and leans further out.
                if (elite) {
                    for (o = 0; o < 3; o++) {
                        Tri(g, Tone(p.Bone, 0),
                            sx + sign * (2 + o * 3),
                            -114 - o, sx + sign * (5 + o * 3),
                            -114 - o, sx + sign * (5 + o * 5), -126 - o * 4);
                    }
                }
            }

            // Head: a gorget plate under a barrel helm.
            float hx = -3 + breathe;

            PolyPlate(g, dull, new[] {new PointF(hx - 11,
                -114), new PointF(hx + 10f, -116),
                    new PointF(hx + 11, -114),
                    new PointF(hx
                    + 10f, -112), new PointF(hx + 10f, -114)});
            // The helm is 22 wide from hx - 11, so it is centred on hx. The lighter band drawn
            // next covers its first 7 units.
            Barrel(g, dull, hx - 11, -136, 22, 22);
            Barrel(g,
                Tone(dull, 1), hx - 11, -136, 22,
                7); // top plate
            R(g,
                Tone(dull, 4),
                hx - 10f, -136,
                20, 0.5f);
            // The dark band at -115 lines up with the helm's lower edge (-136 + 22 = -114).
            R(g, Tone(dull, -4), hx - 11, -115, 22, 1.4f);
            // The eye slit, with the eyes lit through it.

            R(g,
                Color.FromArgb(240, 10, 8, 12), hx - 9,
                -128, 18, 5);
            // The order is slit, then glow, then eye bars: the glow tints the dark slit, and the
            // bars stay at full colour on top.
            Glow(g,
                p.Eye, hx,
                -125.5f, 16, 9, 150);
            R(g, p.Eye, hx - 7, -127, 5, 2.4f);
            R(g, p.Eye,
            hx + 2, -127, 5,
                    2.4f);
            // The crest ridge spans hx - 1 to hx + 2 and crosses the slit in the gap between the
            // two eye bars, which end at hx - 2 and start at hx + 2.
            R(g, Tone(dull, 3), hx - 1, -138, 3, 24);
            // Five holes 3 apart, from hx - 6 to hx + 6.
            for (var v = 0; v < 5; v++) {
                // Breathing holes below the slit.
                R(g, Color.FromArgb(230, 10, 8, 12), hx - 6 + v * 3, -120, 1.4f, 2.4f);
            }
            Trim(g, Tone(p.Robe, 1), hx - 4, -142, 8, 5);

            // Weapon arm.
            Barrel(g, shade, 17, -108, 9, 28);
            // The weapon arm takes no breathe offset; it sits at fixed x 17 to 37.
            PolyPlate(g, dull, new[] {new PointF(19, -100), new PointF(37, -100), new PointF(37, -76), new PointF(28, -62), new PointF(19, -76)});
            R(g, Tone(dull, 3), 20, -100, 16, 0.5f);
            RivetRow(g, dull, 22, -97, 12, 4, false);

            // The blade, rotated about the hand as it rears back and lunges.
            GraphicsState a = g.Save();
            // From here on, drawing is in a frame whose origin is the hand at (-21 + breathe,
            // -98), and the rotation that follows turns its x axis. The blade shapes are therefore
            // written as if horizontal, pointing along +x.
            g.TranslateTransform(-21f +
                breathe, -98);
            // RotateTransform takes degrees. At rest the angle is -30; rear = 1 swings it to -100;
            // lunge = 1 with rear = 0 carries it to 120, a 220 degree arc between the two
            // extremes.
            g.RotateTransform(-30 - rear * 70 +
                    lunge * 150);
            // The grip lies behind the pivot, from x -10 to 2, with the pommel at -13 and the
            // cross-guard bar at x 2.
            Wrap(g, Color.FromArgb(52, 36,
                26), -10, -2.4f,
                12, 5);
            Ell(g, Tone(Gold, -1), -13, -3, 4, 6);
            R(g, Tone(Gold, 0), 2, -8, 3, 16);
            // The darker blade is slightly larger than the lighter one drawn over it (point at 48
            // against 46.6, base half-width 3.6 against 3), so it shows as an edge.
            Poly(g, Tone(p.Bone, -3), new
                PointF[] {new PointF(
                    5, -3.6f), new PointF(40, -3),
                    new PointF(48, -1),
                    new PointF(40, 3),
                    new PointF(5, 3.6f)});
            Poly(g, p.Bone,
                new[] {new PointF(5, -3),
                    new PointF(39,
                -2.4f), new PointF(46.6f, -1),
                new PointF(39, 2.4f), new PointF(5,
                3)});
            R(g, Tone(p.Bone, 3), 5, -3, 34, 0.5f);
            R(g,
                Tone(p.Bone, -4),
                    24, -3.4f, 5, 3);
            Wear(g, p.Bone, 8, -2.4f, 30,
                    5, 19, 5);
            // Restore is needed: without it the translation and rotation would carry over to
            // whatever the caller draws next.
            g.Restore(a);
        }

        // ------------------------------------------------------------ beast

        // A low beast in profile: haunches, a ridged back, two forelegs, a horned head with
        // teeth and a lit eye, and a swaying tail.
        private static void Beast(Graphics g,
            Pal p, float t, float rear, float lunge, bool elite) {
            // bob stays within -1.5 to 1.5 and is used only at the rump's top corner in the body
            // polygon.
            float bob = (float)Math.Sin(t * 2.6f) * 1.5f;   // a gait bob
            // heft runs from 0 to 8 as rear goes from 0 to 1. It is added to y on everything tied
            // to the hindquarters: haunches, upper legs, rump, ribs, spines and tail root.
            float heft = rear * 8;                       // how far the hindquarters ride
            // haunch is the single offset shared by the shoulders, near foreleg, neck and head, so
            // the front of the body moves as one piece.
            float haunch = lunge * 10f;                 // how far the body drives forward

            // The hind legs, far one first so the nearer stands in front of it.

            Color fur = p.Body;

            int m;
            Color dimmer;
            float lift;
            int n;
            for (m = 0; m < 2; m++) {
                // m == 0 is the far leg, in p.Darker and shifted 8 in x; m == 1 is the near leg in
                // p.Dark, drawn second so it covers the far one.
                dimmer = m == 0 ? p.Darker : p.Dark;
                lift = m == 0 ? 8 : 0;
                // Haunch, thigh, hock and foot.

                Ell(g, Tone(dimmer, 0), 10f + lift, -60 + heft, 22, 20);
                Ell(g, Tone(dimmer, 1), 14 + lift,
                    -58 + heft, 11, 9);
                // Only the haunch end of the thigh follows heft. The hock at y -26 and the foot
                // stay fixed, so rearing stretches the thigh rather than lifting the feet.
                Limb(g,
                    dimmer, 20 + lift, -50f
                    + heft, 28 + lift,
                        -26, 9);

                Ell(g,
                    Tone(dimmer, 1),
                        24 + lift, -30,
                        9, 8);
                Limb(g, dimmer, 28 + lift, -26,
                        20 + lift, -5, 7);

                // The foot, with three claws.
                R(g, Tone(dimmer, -2), 13 +
                    lift, -6, 17, 6);
                // Three claws, stepped 5 apart along the foot.
                for (n = 0; n < 3; n++) {
                    Tri(g, Tone(p.Bone, 0), 13 + lift + n * 5, -1,
                        15f + lift + n * 5, -1, 12 + lift + n * 5, 3);
                }
            }

            // The body: rump high at the back, the back line dropping forward to the shoulders.
            PointF[] body =
                new[]{
                new PointF(26, -46 + heft), new PointF(28, -76 + heft - bob),
                    new PointF(-6, -86 - haunch *
                        0.3f),
                    new PointF(-22, -74 -
                        haunch * 0.3f),
                    new PointF(-20, -50f), new PointF(4, -44)
                };
            // The same two-layer rim as the knight's chest: the darker full polygon first, then
            // the shrunk copy in the base fur colour.
            Poly(g,
                Tone(fur,
                        -3),
                        body);
            Poly(g, fur, Shrink(body, 0.5f));
            // A third, smaller layer offset by -1.4 in x and -2 in y, so the mid tone shows more
            // along the opposite edges.
            Poly(g, Tone(fur, 1), Shift(Shrink(body, 3), -1.4f, -2)); // top light from overhead

            // Ribs along the flank.

            int o;
            float topx;

            // Ribs start at x 4 and step 5.4 up to 25.6. Each slants 2 in x between -66 and
            // -50, and both ends take heft so the ribs move with the rump.
            for (o = 0; o < 5; o++) {
                topx = 4 + o * 5.4f;
                Seg(g, Tone(fur, -3), topx, -66f + heft, topx - 2,
                    -50f + heft,
                    2.4f);
                // The thin light stroke runs 0.8 left of each rib.
                Seg(g, Tone(fur, 2),
                    topx - 0.8f,
                    -66f + heft,
                        topx - 2.8f,
                            -50f + heft,
                    0.5f);
            }

            // A row of bone spines along the back, shrinking toward the shoulders.

            int q;
            float px, py;

            // Spines step 6.6 forward and 1.4 in -y from x 22. The tip height is 14 - q, so q = 0
            // rises 14 and q = 6, at x -17.6, rises only 8.
            for (q = 0; q < 7; q++) {
                px = 22 - q * 6.6f;
                py = -78 + heft - q * 1.4f;
                Tri(g, Tone(p.Bone, -2),
                    px + 3, py,
                        px - 3,
                    py, px, py - 14 + q);
                Tri(g, Tone(p.Bone, 1), px + 1.6f,
                    py, px - 1.6f, py, px - 0.4f, py - 11 + q);
            }

            // Shaggy fur along the belly.

            Fur(g, Tone(fur, -3), -18, -44, 40, 12, 5, t * 1.4f);

            // -------------------------------------------------------- legs

            // The two forelegs - shoulder, knee, paw - the near one in the stronger shade and
            // pushed further forward on the lunge.

            int r;
            bool near;
            Color skin;
            float push, hx, hy, kneeX, kneeY, pawX, pawY;
            for (r = 0; r < 2; r++) {
                // r == 1 is the near leg, drawn second so it covers the far one. Only the near
                // leg's joints move with the lunge; the far leg's knee and paw are fixed. With
                // haunch = 10 the near shoulder is at y -77, the knee at (-36, -60) and the paw at
                // (-43, -12).
                near = r == 1;
                skin = near ? p.Dark : p.Darker;
                push = near ? haunch : haunch * 0.4f;
                hx = near ? -14 : -8;
                hy = near ? -74 - haunch * 0.3f : -70;
                kneeX = near ? -26 - push : -18;
                kneeY = near ? -44 - push * 1.6f : -42;
                pawX = near ? -30 - push * 1.3f : -20;
                pawY = near ? -8 - push * 0.4f : -8;

                Ell(g, Tone(skin, 0), hx - 8, hy - 4, 17, 16);
                Limb(g, skin, hx, hy, kneeX, kneeY, 8);
                Ell(g,
                    Tone(skin, 1), kneeX - 4, kneeY - 4, 9,
                        8);
                Limb(g, skin, kneeX, kneeY, pawX, pawY, 7);

                // Claws, drawn after the leg.
                Claw(g, Tone(p.Bone, near ? 1 : -1), pawX, pawY, -1);
            }

            // The neck and head, thrust forward on the lunge.
            float headX = -30 - haunch * 1.2f;
            // headX and headY anchor the head: every skull, jaw, tooth, horn and eye coordinate
            // below is an offset from them. With haunch = 10 the anchor moves from (-30, -84) to
            // (-42, -89).
            float headY = -84 - haunch * 0.5f;
            // The neck runs from the shoulder, which takes the same 0.3 × haunch lift as the
            // body's front corners, to just behind the head anchor.
            Limb(g,
                p.Dark, -16, -78 - haunch *
                    0.3f, headX + 8, headY +
                        4, 11);
            int r0;
            // Four mane spikes, each 2 further right and 1 higher than the last.
            for (r0 = 0; r0 < 4; r0++) {
                Tri(g,
                    Tone(fur, -2), -18 + r0 *
                        2, -84 - r0, -14 + r0 *
                            2, -82 - r0,
                        -22 + r0 * 3, -96 - r0 * 2);
            }
            // The skull, the jaw and the mouth with its teeth.

            Ell(g, Tone(p.Bone, -3), headX - 12,
                headY - 10f, 26, 17);
            Ell(g, p.Bone,            headX - 11, headY - 9, 24,
                15f);
            Ell(g, Tone(p.Bone,           2), headX - 6,   headY - 8, 11, 6);
            Poly(g, Tone(p.Bone,          -1), new[] {
                new PointF(headX - 10f, headY + 1),
                new PointF(headX -         26, headY + 5), new PointF(headX - 26,
                        headY + 11),
                    new PointF(headX - 8, headY +
                        10f)
            });
            R(g, Tone(p.Bone, 2), headX - 24, headY + 5,
                15f, 0.5f);
            R(g,
                Color.FromArgb(230, 10, 8, 10),
                    headX - 25, headY + 8.6f,
                        17, 3);
            int s;
            // Two rows of seven teeth at 2.6 spacing, both starting at the mouth line. One row's
            // tips reach headY + 14, the other's reach headY + 4.
            for (s = 0; s < 7; s++) {
                Tri(g, Tone(p.Bone, 1), headX - 25 + s * 2.6f, headY + 9,
                    headX - 23.4f + s * 2.6f,
                    headY + 9,
                    headX - 24 +
                    s * 2.6f,
                    headY + 14);
                Tri(g,
                    Tone(p.Bone, -1), headX -
                        25 + s * 2.6f,
                            headY + 8,
                        headX - 23.4f + s * 2.6f,
                        headY + 8,
                        headX - 24 + s * 2.6f, headY + 4);
            }

            // Two horns sweeping up and back; the elite's curl forward again at the tips.

            int u;
            // u == 1 is the second horn, set 8 back at the base and 12 at the tip. Each horn is
            // three strokes narrowing from 5 to 1.2 wide, getting lighter toward the top.
            for (u = 0; u < 2; u++) {
                Seg(g, Tone(p.Bone, -2), headX + 4 - u * 8,
                    headY - 8,
                    headX + 16 - u * 12,
                        headY - 24,
                        5);
                Seg(g, Tone(p.Bone, 0), headX + 4 - u * 8, headY - 9, headX +
                    15f - u * 12, headY - 23, 3.4f);
                Seg(g, Tone(p.Bone, 2), headX + 4 - u *
                    8, headY - 10f, headX +
                        13 - u * 12,
                        headY - 21, 1.2f);
                // The elite extension starts at the thick stroke's end and runs 8 back in x and 12
                // further in -y.
                if (elite) {
                    Seg(g, Tone(p.Bone, 0), headX + 16 - u * 12,
                        headY - 24, headX + 8 - u * 12, headY - 36, 3);
                }
            }

            // The eye: a dark socket with the lit eye and a glint in it.

            Glow(g, p.Eye, headX - 6, headY - 1,
                12, 10f, 150);
            // The socket is drawn after the glow and the eye after the socket, so the socket
            // covers the glow's centre and the eye sits on top of both.
            R(g, Color.FromArgb(230,
                    10, 8, 10), headX - 9,
                headY - 4, 9, 6);
            R(g, p.Eye, headX - 7, headY - 2, 4.4f, 3.4f);
            R(g, Color.FromArgb(230, 255, 250,
                    240), headX - 6, headY - 1.4f, 1.4f, 1.4f);

            // The tail, swaying out behind the rump, with spines at its tip.
            float tx = 28, ty = -60 + heft;
            // Seven chained segments. Each starts where the last ended and ends on a sine wave
            // that travels along the tail with t, so the tail stays joined as it sways. At k = 6,
            // along = 1, x reaches 58 and the width has tapered from 6 to 2.
            for (int k = 0; k < 7; k++) {
                float along = k / 6f;
                float nx = 28 + along * 30, ny = -60 + heft + (float)Math.Sin(along * 3 +
                    t * 1.6f) * 12 + along * 6;
                Limb(g, k % 2 == 0 ? p.Dark : p.Darker, tx, ty, nx, ny, 6 - along * 4);
                // Carrying the end point forward is what links the segments. After the loop, tx
                // and ty hold the tip, which the spines use.
                tx = nx;
                ty = ny;
            }
            // Four spines stacked 2 apart in -y from the tip, each 4 wide and 6 tall.
            for (int k = 0; k < 4; k++) {
                Tri(g, Tone(p.Bone, 0), tx - 2, ty -
                    k * 2, tx + 2, ty - k * 2, tx, ty - 6 - k * 2);
            }
        }

        // ----------------------------------------------------------- wraith

        // A hooded wraith that swells as it rears back and reaches out on the lunge.
        // Everything below the robe dissolves into smoke.
        private static void Wraith(Graphics g, Pal p, float t, float rear, float lunge, bool elite) {
            // sway stays within -5 to 5, blow runs from 1 to 1.12 as rear goes from 0 to 1, and
            // hand runs from 0 to 22 with lunge.
            float sway = (float)Math.Sin(t * 1.25f) * 5;
            float blow = 1 + rear * 0.12f;
            float hand = lunge * 22;

            GraphicsState a = g.Save();
            // ScaleTransform prepends to this translation by default, so the figure scales about
            // (0, -18 + sway). Points near that origin move least, and the hood around y -120
            // moves about 14 at full rear.
            g.TranslateTransform(0, -18 + sway);
            g.ScaleTransform(blow, blow);

            // The smoke under the robe - thirty wavering bands, denser toward the robe.
            int m;
            float y, half;
            int tone;
            // Band m sits 1.4 above the last, from y -14 to -54.6. Its width grows by 1.5 per band
            // and wavers by up to 2.4, and its alpha of 26 + 8m rises toward the robe.
            for (m = 0; m < 30; m++) {
                y = -14 - m * 1.4f;
                half = 6 + m * 1.5f + (float)Math.Sin(t * 2 + m * 0.4f) * 2.4f;
                tone = 26 + m * 8;
                // Math.Min caps the alpha at 240. From m = 27 (242) onward this also keeps it
                // within the 0 to 255 range Color.FromArgb accepts; m = 29 would give 258. The x
                // term centres the band on 0 and drifts it by up to 3.4.
                R(g, Color.FromArgb(Math.Min(240, tone), p.Robe),
                    -half / 2 + (float)Math.Sin(t * 1.6f + m * 0.3f) * 3.4f, y, half, 2);
                // Every fourth band (m = 0, 4, ... 28) gets a highlight half its width, with alpha
                // capped at 160 (m = 28 would give 250). It uses the same drift term, so it stays
                // on its band.
                if (m % 4 == 0) {
                    R(g, Color.FromArgb(Math.Min(160,
                        tone), Tone(p.Robe, 2)),
                            -half / 4 + (float)Math.Sin(t * 1.6f + m * 0.3f) * 3.4f, y, half / 2,
                            0.5f);
                }
            }

            // Wisps of smoke drifting off below.

            int n;
            // Alpha falls 70, 60, ... 20 as n goes from 0 to 5, so it never goes negative. Each
            // wisp sits 5 further in -y and is fainter than the last.
            for (n = 0; n < 6; n++) {
                R(g, Color.FromArgb(70 - n * 10,
                    p.Robe), -4 + (float)Math.Sin(t *
                        3 + n) * 6,
                    -6 - n * 5, 3, 3);
            }

            // The robe.
            PointF[] robe = new[]{
                new PointF(-21f, -50f),      new PointF(21, -50f),
                new PointF(17, -96),        new PointF(-17, -96)
            };
            Poly(g, Tone(p.Robe, -3), robe);
            Poly(g, p.Robe, Shrink(robe, 0.5f));

            // The robe's folds, alternating light and dark, with a shadow down one side.

            int o;
            float k;
            for (o = 0; o < 5; o++) {
                // Five folds 7.4 apart, from x -15 to 14.6, each 45 long from y -95.
                k = -15 + o * 7.4f;
                R(g, Tone(p.Robe, o % 2 == 0 ? 1 : -3),
                    k, -95, 2.4f, 45);
            }
            // The side shadow spans x 6 to 21 and is drawn after the folds, so it darkens the
            // folds that fall inside it.
            Poly(g,
                Tone(p.Robe, -4), new[] {
                    new PointF(6,
                        -50f), new PointF(21,
                        -50f), new PointF(17, -96),
                    new PointF(8, -96)
                });

            // The hood and shoulders.

            PointF[] upper = new[] {
                new PointF(-21f, -92), new PointF(-15, -124),
                new PointF(4, -130), new PointF(21, -117),
                new PointF(21, -92)
            };
            Poly(g, Tone(p.Robe, -1), upper);
            Poly(g, Tone(p.Robe, 1), Shift(Shrink(upper, 1.4f), -1, -1)); // shoulders, shadowed to one side

            // The hood's rim and the dark opening under it.

            R(g, Tone(p.Robe, 3), -14, -123, 16, 1.4f);
            // The near-black opening is drawn after the hood so it cuts into it; the eyes that
            // follow are painted on top.
            Poly(g, Color.FromArgb(248, 6, 4, 10), new[] {
                new PointF(-15, -96), new PointF(-11, -119),
                new PointF(6, -121), new PointF(13, -100)
            });

            // The eyes glowing in the dark of the hood, each with a white glint.
            Glow(g, p.Eye, -3, -109, 22,
                15f, 130);
            R(g, p.Eye, -10, -111, 6, 4.4f);
            R(g, p.Eye, 2, -112, 6, 4.4f);
            // Each glint sits 1.4 inside its eye bar's left end: the left bar starts at -10, the
            // right at 2.
            R(g,
                Color.FromArgb(235, 255, 255,
                    255), -8.6f, -110, 2,
                    2);
            R(g,
                Color.FromArgb(235, 255, 255,
                    255), 3.4f, -111, 2,
                        2);
            Trim(g, Tone(p.Robe, 2), -21f, -93, 42, 2);

            // The elite wears two blades rising over the shoulders.
            if (elite) {
                int w;
                // w takes -1 and then 1, mirroring each blade across x = 0. The larger, brighter
                // Tri goes first and the smaller one over it.
                for (w = -1; w <= 1; w += 2) {
                    Tri(g, Tone(p.Robe, 3), w * 18, -116,
                            w * 10, -120,
                            w * 24, -142);
                    Tri(g, Tone(p.Robe, 1), w * 16, -114,
                            w * 11, -117,
                            w *
                            20, -134);
                }
            }

            // The arms: upper arm, elbow, forearm and claw, tinted toward the eye colour. The
            // raised arm reaches further on the lunge and its claw glows.

            int q;
            bool raised;
            float side, back, gy, gx, tgx, tgy;
            Color skin;
            for (q = 0; q < 2; q++) {
                // q == 0 is the lowered arm on the +x side. q == 1 is the raised arm on the -x
                // side; it is the only one that takes hand, so only it reaches on the lunge.
                raised = q == 1;
                side   = raised ? -1 : 1;
                back   = raised ? hand : 0;
                // The raised arm uses larger Blend weights toward p.Eye (0.22 for the upper arm,
                // 0.42 for the forearm) than the other arm (0.1 and 0.24).
                skin = Blend(p.Robe, p.Eye, raised ?
                    0.22 :
                    0.1);
                Color d = Blend(p.Robe, p.Eye, raised ?
                    0.42 :
                    0.24);

                // With lunge = 1, hand is 22, so the raised elbow moves from x -20 to -42 and its
                // claw from (-24, -52) to (-54.8, -60.8).
                gx = side * (20 + back);
                gy = -78;

                Limb(g, skin, side * 20, -98, gx, gy, 6.4f);
                Ell(g, Tone(skin, 1), gx - 3.4f, gy - 3.4f, 7, 7);

                tgx = side * (24 + back * 1.4f);
                tgy = -52 - back * 0.4f;
                Limb(g, d, gx, gy, tgx, tgy, 4.4f);
                // The last argument is -side, so the two claws are mirrored like the arms.
                Claw(g,
                    Blend(p.Robe, p.Eye,
                            0.62), tgx,
                    tgy, -side);
                if (raised) {
                    Glow(g, p.Eye, tgx, tgy + 4, 14, 14, 90);
                }
            }

            // Undoes the translation and scale so that the caller's later drawing is neither
            // shifted nor scaled.
            g.Restore(a);
        }

        // ------------------------------------------------------------ golem

        // A masonry golem: stone legs and body overgrown with moss, glowing cracks, a small
        // helm with a lit slit, and a stone fist that rises and slams down on the lunge.

        private static void Golem(Graphics g,
            Pal p, float t, float rear, float lunge,
            bool elite) {
            float breathe = (float)Math.Sin(t * 1.1f) * 1.2f;
            Color dull = p.Metal;
            Color lamp = p.Eye;
            // moss is the metal tone blended 0.4 toward a fixed green, so it still follows the
            // palette.
            Color moss = Blend(dull, Color.FromArgb(70, 110, 60), 0.4);

            // Legs - two masonry columns, far one first, each standing on a jointed stone foot.

            int u;
            float fx;
            Color face;
            int bond;
            for (u = 0; u < 2; u++) {
                // u == 0 is the far leg at x -26 in a darker tone; u == 1 at x 8 is drawn second,
                // over it.
                fx   = u == 0 ? -26 : 8;
                face = u == 0 ? Tone(dull, -2) : dull;
                Masonry(g, face, fx, -52, 19, 47, 9);
                R(g, Tone(face, 2), fx, -52, 3, 47);
                R(g, Tone(face, -4), fx + 16, -52, 3, 47);
                R(g, Tone(face, -2), fx - 4, -8, 27, 8);
                R(g, Tone(face, 1), fx - 4, -8, 27, 0.5f);
                // Three dark joints at fx - 2, fx + 6 and fx + 14 fall within the foot plate's 27
                // width, which starts at fx - 4.
                for (bond = 0; bond < 3; bond++) {
                    R(g, Tone(face, -4), fx - 2 + bond * 8, -8, 1.4f, 8);
                }
            }

            // The body - a single block widening toward the shoulders.
            PointF[] tabard = new []{
                new PointF(-30, -58), new PointF(30, -58),
                new PointF(36 + breathe, -114), new PointF(-36 + breathe, -114)
            };
            // The bottom corners at y -58 are fixed and the top corners at -114 follow breathe.
            // The masonry, edge strips and wear drawn next take the same offset so they stay on
            // the block.
            Poly(g, Tone(dull, -4), tabard);
            Poly(g, dull, Shrink(tabard, 0.5f));
            Masonry(g, dull, -33 + breathe, -112, 66, 52, 11);
            R(g, Tone(dull, 3), -36 + breathe, -114, 72, 2);
            R(g, Tone(dull, 2), -34 + breathe, -112, 3, 52);
            R(g, Tone(dull, -4), 31 + breathe, -112, 3, 52);

            Wear(g, dull, -30 +
                breathe, -108, 60, 44, 53, 12);


            // ---------------------------------------------------- face

            // Moss along the shoulder line.
            int v;
            // Nine clumps 8 apart. v % 3 staggers them 0, 3 and 6 in y, and v % 2 alternates their
            // shade.
            for (v = 0; v < 9; v++) {
                Ell(g, Tone(moss, v % 2 == 0 ? 0 : -2), -32 + breathe +
                    v * 8, -114 + v % 3 *
                    3, 9, 5);

            }
            // Glowing cracks across the body, with white highlights.
            Glow(g, lamp, -6 + breathe, -88, 34, 34, 70);
            // The first two strokes share the point (-6, -86), forming one bent crack; the third
            // is separate, on the other side.
            Seg(g, Color.FromArgb(230, lamp), -16, -106, -6, -86, 2.4f);
            Seg(g, Color.FromArgb(230, lamp), -6, -86, -18, -66f, 2.4f);
            Seg(g, Color.FromArgb(180, lamp), 12, -100, 22, -78, 2);

            // Each white line runs just inside its crack, about 1 to 2 units short at each end.
            Seg(g,
                Color.FromArgb(255, 255, 255,
                    255), -15, -104, -7, -88,
                0.5f);
            Seg(g, Color.FromArgb(255, 255,
                255, 255), 13, -98, 20,
                -80, 0.5f);

            // The helm, with a lit eye slit, a nose ridge and a row of vents below.

            float hx2 = 1 + breathe;
            Masonry(g, dull, hx2 - 12, -132, 24, 20, 8);
            R(g, Tone(dull, 3), hx2 - 12, -132, 24, 2);
            R(g, Tone(dull, -4), hx2 - 12, -114, 24, 1.4f);
            // The same order as the knight's helm: dark slit, then glow, then the two lit bars on
            // top.
            R(g, Color.FromArgb(240, 10, 8, 10), hx2 - 9, -126, 19, 6);
            Glow(g, lamp, hx2, -123, 18, 12, 150);
            R(g, lamp, hx2 - 7, -125, 6, 3);
            R(g, lamp, hx2 + 2, -125, 6, 3);
            Tri(g, Tone(dull, -3), hx2 - 2, -120, hx2 + 3, -120, hx2, -116);
            int r;
            // Five vents 4 apart, from hx2 - 8 to hx2 + 8.
            for (r = 0; r < 5; r++) {
                R(g, Tone(dull, -4), hx2 - 8 + r * 4, -117, 2.4f, 2);
            }

            // The elite wears two horns, one either side of the helm.
            if (elite) {
                int s;
                // s takes -1 and then 1, mirroring the horns about hx2. The smaller, lighter Tri
                // is drawn inside the larger one.
                for (s = -1; s <= 1; s += 2) {
                    Tri(g, Tone(dull, 1), hx2 + s * 12, -130, hx2 + s * 4, -130,
                            hx2 + s * 16, -150);
                    Tri(g, Tone(dull, 3), hx2 + s * 11, -130, hx2 + s * 7, -130,
                            hx2 + s * 13, -144);
                }
            }

            // Far arm - hanging at the side.
            Masonry(g, Tone(dull, -2), 32, -110, 14, 36, 10f);
            // The far arm is two fixed blocks on the +x side and does not respond to rear, lunge
            // or breathe.
            Masonry(g, Tone(dull, -2), 34, -78, 18, 22, 10f);

            // The near arm. The fist lifts as the golem rears back and is driven down and
            // forward on the lunge.

            float guardX = -36 - lunge * 12;
            // rear = 1 lifts the fist to y -106. lunge = 1 with rear = 0 drives it down to -46 and
            // 12 out to x -48. Both act together when both are set.
            float guardY = -80 + rear * -26 + lunge * 34;

            // The arm runs from the shoulder to the fist and is drawn before the fist block, so
            // the block covers the arm's end.
            Limb(g, dull, -34 + breathe, -106, guardX,
                guardY + 6, 14);
            Masonry(g, dull, guardX - 13, guardY - 7,
                    26, 24, 9);
            R(g, Tone(dull, 3), guardX - 13, guardY - 7, 26, 2);
            R(g, Tone(dull, -4), guardX - 13, guardY + 14, 26, 2.4f);
            int w;
            // Three grooves 8 apart across the 26-wide fist.
            for (w = 0; w < 3; w++) {
                R(g, Tone(dull, -4), guardX - 9 + w * 8, guardY - 5, 1.4f, 20);
            }
            // A glowing crack across the fist.
            Seg(g, Color.FromArgb(190, lamp), guardX -
                    9f, guardY + 3f,
                guardX + 9f, guardY + 5f,
                1.6f);
        }
    }
}
