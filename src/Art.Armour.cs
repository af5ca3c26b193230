/*
 * Paints the hero's armour into a Graphics whose transform the caller has already set, in small
 * fixed coordinates where the torso spans roughly y -64 to -47 and y grows downward. The value
 * from TierOf picks a plate style in DrawTorso and DrawPauldron and a build-up in ArmourArm and
 * Gauntlet. The methods that change the transform or clip bracket that change with Save and
 * Restore, so the caller's state comes back unchanged. Both arms start at shoulder height -62 and
 * get their elbow from Elbow. DrawSwordArm paints afterimages, then the weapon, then the gauntlet,
 * in that order. Every surface ends in the Tone ramp and the public shading helpers at the bottom.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ClickerSouls
{
    internal static partial class Art
    {
        // ---------------------- Torso: one outline ----------------------
        // The cuirass is ONE clip path (CuirassForm) that is filled, shaded and
        // decorated in turn. The rim is drawn OUTSIDE the clip, on the same outline.
        private static void DrawTorso(Graphics g, Kit k, Item it, Color c,
                                      float lean, float breath, float twist)
        {
            // TierOf's result picks the switch case below; any value that cases 0 to 6 don't name,
            // including anything above 7, falls to the default celestial branch.
            int tier = TierOf(it);

            // cx is the one horizontal offset added to every piece of plate, so the whole cuirass
            // shifts with lean and twist together.
            float cx = lean * 0.32f + twist * 0.55f;
            // gap narrows the torso as it twists: twist 2 gives 1 - 0.07 = 0.93, and from |twist|
            // of about 4.57 upward the 0.16 cap holds it at 0.84.
            float gap = 1f - Math.Min(0.16f, Math.Abs(twist) * 0.035f);
            float swell = 0.5f * breath;
            float top = -64f - swell * 0.4f;
            float botInner = -47f;
            // With breath 0 the plate runs from -64 to -47, so h is 17; each unit of breath adds
            // 0.5 to swell, lifts top by 0.2 and adds 0.2 to h.
            float h = botInner - top;
            Color trim = k.Trim;

            // The same outline arguments go to RimForm after the plate, so the clip and the rim
            // follow one shape; the using block disposes the path once the plate is drawn.
            using (var outline = CuirassForm(cx, top, botInner,
                                             swell * gap, gap))
            {
                // Restoring this state after the shading bands removes both the clip and the
                // horizontal scale before the rim; without it both would carry into the rim and
                // into everything painted after the torso.
                GraphicsState st = g.Save();
                // The clip is set before ScaleTransform, so it stays in unscaled space while the
                // plate art drawn after it is widened by 1.16 * gap; anything spilling past the
                // outline is cut off.
                g.SetClip(outline, CombineMode.Intersect);
                // The plate is drawn in a horizontally scaled space.
                g.ScaleTransform(1.16f * gap, 1f);

                // ---- plate ----
                switch (tier)
                {
                case 0: // quilted: a gambeson, no metal at all
                    // The backing runs one unit past h, and the cloth is widened by swell on each
                    // side so breathing swells it.
                    R(g, Tone(c, -4), -11.5f + cx, top, 23f, h + 1f);
                    ClothPanel(g, c, -11f + cx - swell, top,
                               22f + swell * 2f, h, 6, 0.3f);
                    // Four quilting seams 3.4 apart, at top + 3.4 through top + 13.6, all inside
                    // the 17-unit plate at breath 0.
                    for (int q = 0; q < 4; q++)
                        R(g, Tone(c, -3), -11f + cx - swell, top + 3.4f + q * 3.4f,
                          22f + swell * 2f, 0.5f);
                    // a fur-trimmed hem
                    Leather(g, k.Leather, -12f + cx, -53f, 24f, 3f);
                    // A trim-tone square over the hem strap, slightly above and taller than it:
                    // the strap covers -53 to -50, the square -53.6 to -49.4.
                    R(g, Tone(trim, 0), 4f + cx, -53.6f, 4f, 4.2f);
                    Fur(g, Art.Shade(c, 0.8), -11f + cx, botInner, 22f, 9, 1.6f, 1.1f);
                    break;

                case 1: // leather: an armoured vest with chain showing at the fold
                    // Mail is laid first and the narrower 16-wide leather vest over it, so the
                    // mail shows only along the sides.
                    R(g, Tone(c, -4), -12f + cx, top, 24f, h + 3f);
                    Chain(g, c, -11.5f + cx - swell, top,
                          23f + swell * 2f, h + 2f);
                    Leather(g, Art.Shade(k.Leather, 0.9), -8f + cx, top + 2f,
                            16f, h - 5f);
                    // A dark centre seam down the vest; the rivet rows at -6 and +5 flank it, each
                    // spreading 4 rivets over h - 9 from top + 4 downward.
                    R(g, Tone(k.Leather, -3), -1f + cx, top + 2f, 0.5f, h - 5f);
                    RivetRow(g, k.Leather, -6f + cx, top + 4f,
                             h - 9f, 4, true);
                    RivetRow(g, k.Leather, 5f + cx, top + 4f,
                             h - 9f, 4, true);
                    Leather(g, k.Leather, -12f + cx, -52f, 24f, 3.2f);
                    break;

                case 2: // iron: three sculpted plates around a fluted centre strip
                    // A steel panel widened by swell on each side; the three strips after it make
                    // the fluted centre: a lit 2.4-wide ridge, a brighter left edge and a dark
                    // right edge.
                    Steel(g, c, -11f + cx - swell, top, 22f + swell * 2f, h);
                    R(g, Tone(c, 2), -1.2f + cx, top + 1f, 2.4f, h - 2f);
                    R(g, Tone(c, 3), -1.2f + cx, top + 1f, 0.5f, h - 2f);
                    R(g, Tone(c, -3), 1.2f + cx, top + 1f, 0.5f, h - 2f);
                    // A belt band from -54 to -47 with a lit top line and four rivets across its
                    // middle 14 units.
                    Barrel(g, Tone(c, -1), -9f + cx, -54f, 18f, 7f);
                    R(g, Tone(c, 2), -9f + cx, -54f, 18f, 0.5f);
                    RivetRow(g, c, -7f + cx, -52.5f, 14f, 4, false);
                    Wear(g, c, -9f + cx, top + 2f, 18f, h - 6f, 41, 5);
                    break;

                case 3: // scale: overlapping rows, alternately shaded
                    // A dark backing one unit taller than h, so the gaps between scales read dark.
                    R(g, Tone(c, -4), -11.5f + cx, top, 23f, h + 1f);
                    // Six rows of seven 3.2-wide scales; odd rows shift by half a scale (1.6) so
                    // the rows interlock, and rows step 2.9 while each scale is 4 tall, so each
                    // later row covers the points of the row above.
                    for (int row = 0; row < 6; row++)
                    {
                        for (int e = 0; e < 7; e++)
                        {
                            float ex = -11f + cx + e * 3.2f + (row % 2) * 1.6f;
                            float ey = top + row * 2.9f;
                            // A scale whose left edge lies beyond 10 + cx is skipped; the
                            // rest of its row still draws.
                            if (ex > 10f + cx) continue;
                            // Even rows use the plate colour and odd rows a 0.86 shade, giving the
                            // alternating bands.
                            Color sh = (row % 2 == 0) ? c : Shade(c, 0.86);
                            // A dark pentagon first, then a lighter one inset 0.5 at the sides and
                            // ending 0.5 short at the point, which leaves a dark edge around each
                            // scale.
                            Poly(g, Tone(sh, -3), new PointF[] {
                                new PointF(ex, ey), new PointF(ex + 3.2f, ey),
                                new PointF(ex + 3.2f, ey + 2.4f), new PointF(ex + 1.6f, ey + 4f),
                                new PointF(ex, ey + 2.4f) });
                            Poly(g, sh, new PointF[] {
                                new PointF(ex + 0.5f, ey), new PointF(ex + 3f, ey),
                                new PointF(ex + 3f, ey + 2.2f), new PointF(ex + 1.6f, ey + 3.5f),
                                new PointF(ex + 0.5f, ey + 2.2f) });
                            // the lit band above each scale's rim
                            R(g, Tone(sh, 3), ex + 0.5f, ey, 2.4f, 0.5f);
                            R(g, Tone(sh, 2), ex + 1.2f, ey + 0.8f, 0.5f, 0.5f);
                        }
                    }
                    // A belt at -55 with a 6 by 5 buckle sitting 0.8 above it.
                    Leather(g, k.Leather, -12f + cx, -55f, 24f, 3.4f);
                    // a trim-coloured buckle over the belt
                    R(g, Tone(trim, 0), -3f + cx, -55.8f, 6, 5);
                    R(g, Tone(trim, 3), -3f + cx, -55.8f, 6, 0.5f);
                    break;

                case 4: // lamellar: riveted lames behind which a darker layer reads
                                        PolyPlate(g, c, new PointF[] {
                        new PointF(-12f + cx, top), new PointF(12f + cx, top),
                        new PointF(10f + cx, botInner), new PointF(-10f + cx, botInner) });
                    R(g, Tone(c, 3), -1.4f + cx, top + 1f, 2.8f, h - 2f);
                    // Three chevron pairs 3.6 apart from top + 5: each dark line runs from ±8 in
                    // to the centre 3 units lower, with a thin lit line one unit below it.
                    for (int row = 0; row < 3; row++)
                    {
                        float ey = top + 5f + row * 3.6f;
                        Seg(g, Tone(c, -4), -8f + cx, ey, 0f + cx, ey + 3f, 1.2f);
                        Seg(g, Tone(c, -4), 8f + cx, ey, 0f + cx, ey + 3f, 1.2f);
                        Seg(g, Tone(c, 2), -8f + cx, ey + 1f, 0f + cx, ey + 4f, 0.5f);
                        Seg(g, Tone(c, 2), 8f + cx, ey + 1f, 0f + cx, ey + 4f, 0.5f);
                    }
                    // A belt from -53 with five rivets across its middle 14 units.
                    Barrel(g, Tone(c, -1), -9f + cx, -53f, 18f, 6f);
                    RivetRow(g, c, -7f + cx, -51.8f, 14f, 5, false);
                    break;

                case 5: // vambrace: a steel face under a dark travelling layer
                    // A dark base at a 0.78 shade, so the gaps between the lames read as a deeper
                    // layer.
                    PolyPlate(g, Shade(c, 0.78), new PointF[] {
                        new PointF(-12f + cx, top), new PointF(12f + cx, top),
                        new PointF(10f + cx, botInner), new PointF(-10f + cx, botInner) });
                    // The centre strip goes down first: each row's left barrel ends at -1.6 and
                    // its right barrel starts at 1.6, leaving this 3.2-wide strip visible between
                    // them.
                    R(g, Tone(c, 3), -1.6f + cx, top, 3.2f, h);
                    for (int r = 0; r < 5; r++)
                    {
                        float ey = top + 2f + r * 3.2f;
                        // shift is each row's half-width and drops 0.9 per row, giving 9.5, 8.6,
                        // 7.7, 6.8 and 5.9, so the lower rows narrow toward the waist.
                        float shift = 9.5f - r * 0.9f;
                        Barrel(g, Tone(c, 1), -1.6f + cx - shift, ey, shift, 2.2f);
                        Barrel(g, Tone(c, 0),  1.6f + cx,          ey, shift, 2.2f);
                        R(g, Tone(c, 3), -1.6f + cx - shift, ey, shift, 0.5f);
                        R(g, Tone(c, 3),  1.6f + cx,          ey, shift, 0.5f);
                    }
                    // Six small squares stepping 0.9 right and 1.7 down from (-13, -46),
                    // alternating tones +2 and -2.
                    for (int q = 0; q < 6; q++)
                        R(g, Tone(c, (q % 2 == 0) ? 2 : -2),
                          -13f + cx + q * 0.9f, -46f + q * 1.7f, 1.4f, 1.4f);
                    Trim(g, Shade(trim, 0.85), -12f + cx, top - 1, 24, 1.4f);
                    break;

                case 6: // gilded: trimmed edge, vine fretting, a centre jewel
                    PolyPlate(g, c, new PointF[] {   // the plate tapers toward the hem
                        new PointF(-12f + cx, top), new PointF(12f + cx, top),
                        new PointF(11f + cx, botInner), new PointF(-11f + cx, botInner) });
                    // Trim along the top and just above the hem; the hem band is one unit
                    // narrower, matching the taper.
                    Trim(g, trim, -12f + cx, top, 24, 2);
                    Trim(g, trim, -12f + cx, botInner - 2, 23, 2);
                    R(g, Tone(c, 3), -1.6f + cx, top + 2, 3.2f, h - 4f);
                    // For s = -1 and +1, four vine lines start near the centre (cx ± 2, y -56 to
                    // -54.2) and fan out to cx ± 7 through cx ± 11.2, at y -60 to -52.2.
                    for (int s = -1; s <= 1; s += 2)
                        for (int v = 0; v < 4; v++)
                            Seg(g, Tone(trim, 1), cx + s * 2f, -56f + v * 0.6f,
                                cx + s * (7f + v * 1.4f), -60f + v * 2.6f, 0.5f);
                    // A gem at (cx, -56), its colour passed through Blend of the trim and the
                    // fixed pale colour at 0.5.
                    Gem(g, Blend(trim, Color.FromArgb(255, 244, 190), 0.5), cx, -56, 4.2f);
                    // Three bands 2.4 apart from -52; the last one ends at -44.4, below botInner,
                    // so the clip trims it.
                    for (int t = 0; t < 3; t++)
                    {
                        Barrel(g, c, -11f + cx, -52f + t * 2.4f, 22, 2.8f);
                        Trim(g, trim, -11f + cx, -52f + t * 2.4f, 22, 0.9f);
                    }
                    break;

                default: // 7 celestial: ember-lit bands, an ember core
                    R(g, Tone(c, -4), -13f + cx, top - 1, 26, h + 2);
                    // Four bands 4.4 apart, each 0.8 narrower than the last (25, 24.2, 23.4, 22.6)
                    // and centred on cx; the two ember strips, alpha 190 and 70, sit at each
                    // band's lower edge, and five rivets are inset 2 from each end.
                    for (int band = 0; band < 4; band++)
                    {
                        float ey = top + band * 4.4f;
                        float span = 25f - band * 0.8f;
                        Barrel(g, c, -span / 2f + cx, ey, span, 4.6f);
                        R(g, Tone(c, 3), -span / 2f + cx, ey, span, 0.5f);
                        R(g, Color.FromArgb(190, k.Ember), -span / 2f + cx, ey + 4.1f, span, 0.5f);
                        R(g, Color.FromArgb(70, k.Ember), -span / 2f + cx, ey + 3.4f, span, 1.2f);
                        RivetRow(g, c, -span / 2f + cx + 2f, ey + 1.2f, span - 4f, 5, false);
                    }
                    R(g, Tone(c, 3), -1.8f + cx, top, 3.6f, h);
                    Gem(g, k.Ember, cx, -56, 5);
                    // Ember seams run from (cx ± 3, -56) out to x = cx ± 10 at y -62.
                    for (int s = -1; s <= 1; s += 2)  // ember seams from the core
                        Seg(g, Color.FromArgb(200, k.Ember), cx + s * 3f, -56f,
                            cx + s * 10f, -62f, 0.5f);
                    Trim(g, trim, -13f + cx, top - 1.4f, 26, 1.6f);
                    break;
                }

                // ---- the curve that makes the torso read as round ----
                // Four compressing bands along the hem and down one side.
                for (int i = 0; i < 4; i++)
                {
                    // u runs 0, 1/3, 2/3, 1 and ramps the side strips' value.
                    float u = i / 3f;
                    // The hem strips abut and cover -52 to -46 with a fixed 0.09 to Af; the side
                    // strips step 1.6 right from cx + 6 with the value rising from 0.05 to 0.10
                    // toward the outer edge.
                    R(g, Af(0.09, Color.Black), cx - 13.5f, botInner - 5f + i * 1.5f, 27f, 1.5f);
                    R(g, Af(0.05 + u * 0.05, Color.Black), cx + 6f + i * 1.6f, top, 1.6f, h);
                }
                g.Restore(st);
            }

            // The rim: unclipped, drawn after the plate.
            RimForm(g, c, cx, top, botInner, swell * gap, gap);
        }

        /// <summary>
        /// Draws one shoulder piece at y -68. s is -1 for the near side and +1 for the far side, so
        /// every outward offset mirrors by multiplying with s. Tiers 0 and 1 draw a soft form and
        /// return; higher tiers build a dome over lames and add tier-specific ornaments.
        /// </summary>
        private static void DrawPauldron(Graphics g, Kit k, Item it, Color c,
                                         float lean, bool near, float twist)
        {
            int tier = TierOf(it);
            // Twisting toward the weapon narrows the pauldron on one side.
            float pcx = lean * (near ? 0.36f : 0.22f) + twist * (near ? 1.25f : 0.55f);
            float s = near ? -1f : 1f;
            // The multiplier is 0 when near matches twist > 0, so that shoulder keeps gap 1, and
            // the other narrows by min(0.22, |twist| * 0.05): near with twist -3 gives 0.85, near
            // with twist 3 gives 1.
            float gap = 1f - Math.Min(0.22f, Math.Abs(twist) * 0.05f)
                       * (near == (twist > 0f) ? 0f : 1f);
            // sx is the piece's centre, pushed 10.6 * gap outward along s.
            float sx = pcx + s * 10.6f * gap;
            // The far pauldron is shaded to 0.76 so it reads as behind the body.
            Color pc = near ? c : Shade(c, 0.76);
            Color trim = k.Trim;
            const float py = -68f;

            if (tier == 0) // a padded leather mass over the shoulder
            {
                // px is the left edge: the near piece starts 8.6 left of sx and the far piece 1.4
                // left, so the 10-wide mass sits outboard of sx on either side.
                float px = sx + (s < 0f ? -8.6f : -1.4f);
                Ell(g, Tone(pc, -3), px, py + 1.4f, 10f, 9.2f);
                Ell(g, Tone(pc,  0), px + 0.5f, py + 1.9f, 9f, 7.6f);
                Ell(g, Tone(pc,  3), px + (s < 0f ? 1f : 3.6f), py + 2.4f, 4.4f, 3.2f);
                Leather(g, k.Leather, px, py + 6.4f, 10f, 1.8f);
                return;
            }

            if (tier == 1) // rounded leather over chain
            {
                // The same placement for tier 1 with a larger mass, its backing 11.6 wide.
                float px = sx + (s < 0f ? -9.4f : -1.4f);
                Ell(g, Tone(pc, -4), px - 0.5f, py + 0.6f, 11.6f, 11f);
                Chain(g, pc, px, py + 1.4f, 10.6f, 8.6f);
                R(g, Tone(pc, 3), px + 0.6f, py + 1.4f, 9.4f, 0.5f);
                return;
            }

            // plated tiers: a dome over stacked lames
            int rows = tier >= 4 ? 3 : 2;
            // The lame reach is 9.4 for tiers 2 and 3, 10.6 for tiers 4 and 5 and 11.6 for tiers 6
            // and up, all times gap; tiers 4 and up get three rows instead of two.
            float span = (tier >= 6 ? 11.6f : tier >= 4 ? 10.6f : 9.4f) * gap;
            // inner sits 1.2 inside sx and outer lies span outward; because s flips, outer can be
            // left of inner, which is why the shadow, trim and ember bounds use Min and Abs.
            float inner = sx - 1.2f * s, outer = sx + s * span;
            Ell(g, Af(0.30, Color.Black), Math.Min(inner, outer) - 0.5f, py + 5.5f,
                Math.Abs(outer - inner) + 1f, 5.5f);

            // one oval plate over a slightly larger shadow plate
            float r = 8.6f + (tier >= 6 ? 1.6f : 0f);
            // The dome is 8.6 wide, or 10.2 from tier 6; domeX centres it on sx and then nudges it
            // 1.4 outward.
            float domeX = sx - r * 0.5f + s * 1.4f;
            // Four nested ellipses from shadow to glint, each smaller and brighter, offset toward
            // the upper left of the dome.
            Ell(g, Tone(pc, -4), domeX - 0.7f, py - 1.8f, r + 1.4f, 9f);
            Ell(g, Tone(pc, 1),  domeX,         py - 1.3f, r, 7.8f);
            Ell(g, Tone(pc, 3),  domeX + r * 0.14f, py - 0.7f, r * 0.42f, 2.6f);
            Ell(g, Tone(pc, 5),  domeX + r * 0.2f,  py - 0.4f, r * 0.17f, 1.2f);
            Seg(g, Af(0.28, RimCool), domeX + r * 0.88f, py + 0.6f,
                domeX + r * 0.74f, py + 4.4f, 0.7f);

            // Lames draw from the bottom row up, so each higher row, with row 0 last, overlaps the
            // one below.
            for (int row = rows - 1; row >= 0; row--)
            {
                float fr = (float)row / rows;
                float ey = py + 2.4f + row * 3.1f;
                // The outer tip hangs below the inner edge by 2.6 - fr * 1.2, and tipx pulls in by
                // fr * 1.6; for tier 4, row 2 gives fr 0.667, ey -59.4, tipY -57.6, a tip 1.07
                // inside outer.
                float tipY = ey + 2.6f - fr * 1.2f;
                float tipx = outer - s * fr * 1.6f;
                // Row 0 keeps the base tone and deeper rows darken: row 1 takes -2, row 2 takes
                // -3.
                Color pp = row == 0 ? Tone(pc, 0) : Tone(pc, -1 - row);
                PolyPlate(g, pp, new PointF[] {
                    new PointF(inner, ey), new PointF(tipx, tipY),
                    new PointF(tipx - s * 0.8f, tipY + 4.2f), new PointF(inner, ey + 4.4f) });
                Seg(g, Tone(pp, 4), inner + s * 0.6f, ey + 0.5f, tipx - s * 0.8f, tipY + 0.5f, 0.5f);
                Seg(g, Af(0.42, Color.Black), inner, ey + 4.2f,
                    tipx - s * 0.8f, tipY + 4.2f, 0.8f);
                // Tier 3 and up add one rivet near each lame's tip.
                if (tier >= 3)
                    Rivet(g, pp, tipx - s * 2.2f, tipY + 2f);
            }

            if (tier == 4 || tier == 5) // a raised point with a notch at its edge
            {
                Tri(g, Tone(pc, 1), outer - s * 3.2f, py + 1.2f,
                    outer + s * 0.6f, py + 2.4f, outer - s * 0.4f, py - 3.4f);
                Tri(g, Tone(pc, -3), outer - s * 3.2f, py + 1.2f,
                    outer - s * 1.6f, py + 1.8f, outer - s * 1.4f, py - 2.6f);
            }

            if (tier == 6) // gilded pinnacles on a trim base
            {
                // Four pinnacles, each base stepping 2.2 outward and 0.8 higher, with apexes
                // spreading 3.2 apart and rising 2.4 more each step.
                for (int p = 0; p < 4; p++)
                    Tri(g, Tone(trim, p % 2 == 0 ? 1 : -1),
                        sx + s * (2f + p * 2.2f), py - 0.4f - p * 0.8f,
                        sx + s * (4.6f + p * 2.2f), py + 1.6f - p * 0.8f,
                        sx + s * (6f + p * 3.2f), py - 7.4f - p * 2.4f);
                // The trim runs under the lames at py + 9.6, from inner to outer.
                Trim(g, trim, Math.Min(inner, outer), py + 9.6f,
                     Math.Abs(outer - inner), 1.3f);
            }

            if (tier == 7) // rising blades over an ember line
            {
                // Three blades, each base 3.2 further out and 1 higher, with apexes spreading 4.4
                // apart and rising 3.2 each step.
                for (int lv = 0; lv < 3; lv++)
                    Tri(g, Tone(trim, 1),
                        sx + s * (2f + lv * 3.2f), py + 1.4f - lv,
                        sx + s * (5.6f + lv * 3.2f), py + 2.4f - lv,
                        sx + s * (4.6f + lv * 4.4f), py - 8.4f - lv * 3.2f);
                // The ember line at py + 8.6 spans inner to outer.
                R(g, Af(0.75, k.Ember), Math.Min(inner, outer), py + 8.6f,
                  Math.Abs(outer - inner), 0.5f);
            }
        }

        // ---------------- Arms & weapons, on the two-bone solve ----------------
        // upper arm 11.4px, forearm 10.4px.

        // Two-bone IK with the elbow hung below-outboard. Every pose knob still
        // lands on the hand - this only moves the elbow.
        private static void Elbow(float sx, float sy, float ex, float ey, bool near,
                                  out float mx, out float my)
        {
            // The shoulder is (sx, sy), the hand (ex, ey), and the bone lengths are fixed at 11.4
            // and 10.4; only the elbow (mx, my) is produced.
            float dx = ex - sx, dy = ey - sy;
            float d = (float)Math.Sqrt(dx * dx + dy * dy);
            // With the hand on the shoulder there is no direction, so the elbow goes 11.4 straight
            // along +x, and the method returns before dividing by d.
            if (d < 0.01f) { mx = sx + Upper; my = sy; return; }
            // a is d clamped to 1.35..21.45, 0.35 inside the reachable range, so the triangle
            // always closes; past 21.45 the hand is not moved, so the forearm drawn to it is
            // longer than 10.4.
            float a = Math.Min(d, Upper + Fore - 0.35f);
            a = Math.Max(a, Math.Abs(Fore - Upper) + 0.35f);
            float ux = dx / d, uy = dy / d;
            // along is the law-of-cosines distance from the shoulder to the foot of the elbow's
            // perpendicular, and perp is the elbow's offset from that line; with the hand 20 to
            // the right, along ≈ 10.55 and perp ≈ 4.33.
            float along = (a * a + Upper * Upper - Fore * Fore) / (2f * a);
            float perp = (float)Math.Sqrt(Math.Max(0f, Upper * Upper - along * along));
            // (-uy, ux) is the direction turned a right angle; side flips it, so in that example
            // the near elbow lands at (10.55, 4.33) and the far one at (10.55, -4.33).
            float side = near ? 1f : -1f;
            mx = sx + ux * along - uy * perp * side;
            my = sy + uy * along + ux * perp * side;
        }

        private static void ArmourArm(Graphics g, Kit k, Color c, int tier,
                                      float sx, float sy, float ex, float ey,
                                      float w, bool near, bool cap = true)
        {
            float mx, my;
            // The elbow is solved first, and every part below is placed on the shoulder-elbow-hand
            // chain.
            Elbow(sx, sy, ex, ey, near, out mx, out my);
            // The far arm is shaded to 0.62 so it reads as behind the body.
            Color pc = near ? c : Shade(c, 0.62);
            if (tier <= 1)
            {
                // cloth and leather sleeves: two plain limbs, chain over the
                // upper arm for leather, a soft shadow at the elbow
                Limb(g, Shade(pc, 0.86), sx, sy, mx, my, w);
                Limb(g, Shade(pc, 0.78), mx, my, ex, ey, w * 0.84f);
                // The mail covers the upper arm's bounding box, padded by w across and 0.8w down,
                // so it fits whichever way the arm points.
                if (tier == 1)
                    Chain(g, pc, Math.Min(sx, mx) - w * 0.45f, Math.Min(sy, my) - w * 0.2f,
                          Math.Abs(mx - sx) + w, Math.Abs(my - sy) + w * 0.8f);
                Ell(g, Af(0.28, Color.Black), mx - w * 0.5f, my - w * 0.4f, w, w * 0.8f);
                return;
            }

            // upper arm plate with a lit top edge and a shadowed underside
            Limb(g, Tone(pc, -2), sx, sy, mx, my, w);
            Limb(g, pc, sx, sy, mx, my, w * 0.86f);
            Seg (g, Tone(pc, 3), sx, sy - w * 0.30f, mx, my - w * 0.30f, Math.Max(0.5f, w * 0.24f));
            Seg (g, Af(0.26, Color.Black), sx, sy + w * 0.32f, mx, my + w * 0.32f, Math.Max(0.5f, w * 0.22f));
            // DrawSwordArm turns the shoulder cap off while that arm is drawn back.
            if (cap)
            {
                Ell(g, Tone(pc, -3), sx - w * 0.62f, sy - w * 0.58f, w * 1.24f, w * 1.16f);
                Ell(g, Tone(pc,  1), sx - w * 0.52f, sy - w * 0.48f, w * 1.04f, w * 0.96f);
                Ell(g, Tone(pc,  4), sx - w * 0.32f, sy - w * 0.34f, w * 0.42f, w * 0.32f);
                R(g, Af(0.28, Color.Black), sx - w * 0.54f, sy + w * 0.34f, w * 1.08f, w * 0.2f);
            }

            // ang is the upper arm's direction, and (nx, ny) is the unit normal to it, used to set
            // the elbow lame across the arm.
            float ang = (float)Math.Atan2(my - sy, mx - sx);
            float nx = -(float)Math.Sin(ang), ny = (float)Math.Cos(ang);
            // The lame's corners sit 0.2w to one side of the elbow, 1.15w to the other, and 0.55w
            // out then 0.9w back toward the shoulder.
            if (tier >= 3)
            {
                // a pointed lame over the elbow
                Tri(g, Tone(pc, -2), mx - nx * w * 0.2f, my - ny * w * 0.2f,
                    mx + nx * w * 1.15f, my + ny * w * 1.15f, mx + nx * w * 0.55f -
                    (float)Math.Cos(ang) * w * 0.9f, my + ny * w * 0.55f -
                    (float)Math.Sin(ang) * w * 0.9f);
            }
            // the elbow cap
            Ell(g, Tone(pc, -3), mx - w * 0.7f, my - w * 0.62f, w * 1.4f, w * 1.24f);
            Ell(g, Tone(pc,  1), mx - w * 0.58f, my - w * 0.52f, w * 1.16f, w * 1.04f);
            Ell(g, Tone(pc,  4), mx - w * 0.34f, my - w * 0.36f, w * 0.46f, w * 0.36f);
            if (tier >= 4)
                Rivet(g, pc, mx + w * 0.28f, my + w * 0.16f);

            // The forearm draws after the elbow cap and overlaps it; at 0.92w and 0.78w it is
            // slimmer than the upper arm.
            Limb(g, Tone(pc, -2), mx, my, ex, ey, w * 0.92f);
            Limb(g, pc, mx, my, ex, ey, w * 0.78f);
            Seg(g, Tone(pc, 3), mx, my - w * 0.26f, ex, ey - w * 0.26f, Math.Max(0.5f, w * 0.2f));
            Seg(g, Af(0.24, Color.Black), mx, my + w * 0.28f, ex, ey + w * 0.28f, Math.Max(0.5f, w * 0.2f));
            // From tier 5, a shadow line runs from 35% to 85% of the way from elbow to hand.
            if (tier >= 5)
            {
                // a thin diagonal self-shadow along the forearm
                Seg(g, Tone(pc, -3), Lerp(mx, ex, 0.35f), Lerp(my, ey, 0.35f),
                    Lerp(mx, ex, 0.85f), Lerp(my, ey, 0.85f), 0.5f);
            }
            // From tier 6, the band starts 55% of the way along the forearm and ends at the
            // hand, lowered by 0.2w and 0.18w.
            if (tier >= 6)
            {
                // a trim band along the forearm
                Seg(g, Tone(k.Trim, 0), Lerp(mx, ex, 0.55f), Lerp(my, ey, 0.55f) + w * 0.2f,
                    ex, ey + w * 0.18f, 0.8f);
            }
            // round the wrist end of the forearm against the gauntlet
            Ell(g, Tone(pc, 0), ex - w * 0.46f, ey - w * 0.42f, w * 0.92f, w * 0.84f);
            // The highlight sits up and left of the wrist ellipse's centre.
            Ell(g, Tone(pc, 3), ex - w * 0.34f, ey - w * 0.36f, w * 0.44f, w * 0.3f);
        }

        // A leather glove for the low tiers; a plated cuff, palm, fingers and
        // thumb for the rest.
        private static void Gauntlet(Graphics g, Kit k, Color c, int tier, float x, float y, float ang)
        {
            // Translate then rotate by ang degrees, so every shape below is in hand-local
            // coordinates around (0, 0); the Restore at the end puts the caller's transform back.
            GraphicsState st = g.Save();
            g.TranslateTransform(x, y);
            g.RotateTransform(ang);
            if (tier <= 1) // quilted glove / leather glove
            {
                // a plain cuff up the wrist
                Leather(g, k.Leather, -2.8f, -2.8f, 6f, 5.8f);
                R(g, Tone(k.Leather, 2), -2.8f, -2.8f, 6f, 0.5f);
                for (int ki = 0; ki < 3; ki++)
                    R(g, Tone(k.Leather, -3), 0.2f, -2.4f + ki * 1.8f, 2.8f, 0.5f);
            }
            else
            {
                // a dark cuff behind the plated back edge
                Poly(g, Tone(c, -3), new PointF[] {
                    new PointF(-3.9f, -3.3f), new PointF(-2f, -2.9f),
                    new PointF(-2f, 2.9f), new PointF(-3.9f, 3.5f) });
                // A lit line along the top of the dark cuff.
                R(g, Tone(c, 3), -3.9f, -3.3f, 1.9f, 0.5f);
                // the palm: a tall gauntlet barrel with its own steel curve
                Barrel(g, Tone(c, 1), -1.9f, -3.5f, 4.6f, 7.0f);
                R(g, Tone(c, 4), -1.9f, -3.5f, 4.6f, 0.5f);
                R(g, Tone(c, -4), -1.9f, 3f, 4.6f, 0.5f);
                // four long fingers, tapering toward the tips
                for (int fi = 0; fi < 4; fi++)
                {
                    // |fi - 1.5| is 1.5, 0.5, 0.5, 1.5, so the lengths are 1.9, 2.1, 2.1, 1.9 and
                    // the middle fingers reach furthest; fingers sit 1.65 apart from -3.1, each
                    // 1.45 tall, the first one tone brighter.
                    float fh = 2.2f - Math.Abs(fi - 1.5f) * 0.2f;
                    Barrel(g, Tone(c, fi == 0 ? 2 : 0), 0.9f, -3.1f + fi * 1.65f,
                           fh, 1.45f);
                    R(g, Tone(c, 4), 0.9f, -3.1f + fi * 1.65f, fh, 0.5f);
                    R(g, Af(0.34, Color.Black), 0.9f, -3.1f + fi * 1.65f + 1.35f, fh, 0.5f);
                }
                // thumb over the front of the grip
                Poly(g, Tone(c, 2), new PointF[] {
                    new PointF(-1.2f, -3.3f), new PointF(1.6f, -2.5f),
                    new PointF(2.4f, -1f), new PointF(-0.2f, -1.7f) });
                R(g, Af(0.30, Color.Black), -0.6f, -1.4f, 2.8f, 0.5f);   // thumb crease
                                R(g, Af(0.40, Color.Black), -2.4f, -2f, 0.55f, 4f); // knuckle shadow
                R(g, Af(0.40, Color.Black), 2.75f, -2f, 0.55f, 4f); // thumb shadow
                // Trim across the cuff's top from tier 5, and one rivet on the palm from tier 7.
                if (tier >= 5) Trim(g, k.Trim, -3.9f, -3.9f, 3.6f, 1f);
                if (tier >= 7) Rivet(g, c, 0.2f, 0.4f);
            }
            g.Restore(st);
        }

        private static void DrawShieldArm(Graphics g, Kit k, Color plate, int tier, Pose q)
        {
            // Shoulder and hand move opposite ways with twist (-0.9 against +0.5), so twisting
            // stretches or shortens the reach that Elbow bends around.
            float sx = 9.4f + q.Lean * 0.20f - q.Twist * 0.9f;
            float wx = 17f + q.ShieldDx * 0.9f + q.Twist * 0.5f;
            // the shield rides -45 + shieldDy, so a guard raise lifts it
            // relative to the torso and the sword arm
            float wy = -45f + q.ShieldDy;
            // Same shoulder height as the sword arm but narrower (4.8 against 5.2); near false
            // gives the far shade and bends the elbow to the other side.
            ArmourArm(g, k, plate, tier, sx, -62f, wx, wy, 4.8f, false, true);
            // The gauntlet is turned -14 degrees plus ShieldAng.
            Gauntlet(g, k, plate, tier, wx, wy, -14f + q.ShieldAng);
        }

        private static void DrawSwordArm(Graphics g, Kit k, Item wep, Color plate,
                                         int tier, Pose q, Style style, float p,
                                         bool attacking)
        {
            // The shoulder slides from -9.8 to 9.8 as ArmFwd goes from 0 to 1, so 0.5 puts it at 0
            // before lean and twist.
            float sx = Lerp(-9.8f, 9.8f, q.ArmFwd) + q.Lean * 0.32f + q.Twist * 1.3f;
            float wx = 10f + q.WepDx;
            // The afterimage loop repeats this hand formula, so each ghost sits where the hand was
            // at its own time.
            float wy = Art.HandY + q.WepDy + q.Lean * 0.2f;   // the weapon's own line

            // The shoulder cap only appears once ArmFwd passes 0.35.
            ArmourArm(g, k, plate, tier, sx, -62f, wx, wy, 5.2f, true, q.ArmFwd > 0.35f);

            // Afterimages are drawn only while attacking and when |Sweep| exceeds 9.
            if (attacking && Math.Abs(q.Sweep) > 9f)
            {
                // ghost afterimages: the arc carries off the blade instead of
                // ending in it
                Kit ghostKit = GhostKit(k);
                // gi counts down so the oldest ghost draws first and the newest on top, all before
                // the real weapon; gi 4 uses time p - 0.8 * GhostStep, and each step is GhostStep
                // / 5 later.
                for (int gi = 4; gi >= 1; gi--)
                {
                    float pa = p - Art.GhostStep * gi / 5f;
                    // Ghost times before 0 are skipped, so early in the attack fewer than four
                    // appear.
                    if (pa < 0f) continue;
                    Pose qa = Art.PoseFor(style, pa, true);
                    // Trail is zeroed on the ghost pose before DrawWeapon sees it.
                    qa.Trail = 0f;
                    float gx = 10f + qa.WepDx;
                    float gy = Art.HandY + qa.WepDy + qa.Lean * 0.2f;
                    // The ghost transform copies the real weapon's: move to that pose's hand,
                    // rotate by its WepAng degrees, scale evenly by WeaponScale for the tier, then
                    // Restore.
                    GraphicsState a2 = g.Save();
                    g.TranslateTransform(gx, gy);
                    g.RotateTransform(qa.WepAng);
                    float gs = Art.WeaponScale(Art.TierOf(wep));
                    g.ScaleTransform(gs, gs);
                    DrawWeapon(g, ghostKit, wep, qa);
                    g.Restore(a2);
                }
            }

            GraphicsState st = g.Save();
            g.TranslateTransform(wx, wy);
            g.RotateTransform(q.WepAng);
            // The same uniform scale as the ghosts, so ghosts and blade match in size.
            float sc = WeaponScale(TierOf(wep));
            g.ScaleTransform(sc, sc);
            DrawWeapon(g, k, wep, q);   // weapons first, then the gauntlet over the
            g.Restore(st);              // grip
            // The gauntlet draws after Restore in the arm's coordinates, rotated by the same
            // WepAng, so it covers the grip.
            Gauntlet(g, k, plate, tier, wx, wy, q.WepAng);
        }

        // The trailing afterimage is the same weapon in ghost colours:
        // fill and accent swap to low-alpha cyan, the rim goes transparent.
        private static Kit GhostKit(Kit k)
        {
            // gA, alpha 30, takes the main and highlight slots and ember; gB, alpha 20, takes the
            // low slots, leather and grip.
            Color gA = Color.FromArgb(30, 226, 236, 255), gB = Color.FromArgb(20, 190, 206, 236);
            k.Blade = k.BladeHi = gA; k.BladeLo = gB;
            k.Plate = k.PlateHi = gA; k.PlateLo = gB;
            k.Trim = k.TrimHi = gA; k.Leather = k.LeatherHi = gB; k.Grip = gB; k.Ember = gA;
            k.Charged = false; k.Rim = Color.FromArgb(0, 0, 0, 0);
            // The adjusted k is returned; the caller passes it to DrawWeapon for every ghost.
            return k;
        }

        // ---------------- Tone & surface helpers ----------------
        // Tone steps run from -4 (darkest) to +4 (brightest) through ToneF.
        public static Color Tone(Color c, int step)
        {
            // The step shifts to an index 0..8 and is clamped, so steps beyond ±4 act as ±4: step
            // 6 gives idx 10, which becomes 8.
            int idx = step + 4;
            if (idx < 0) idx = 0;
            if (idx > 8) idx = 8;
            return Shade(c, ToneF[idx]);
        }

        // A vertical steel ramp with a highlight streak and edged borders.
        public static void Steel(Graphics g, Color c, float x, float y, float w, float h)
        {
            // A width or height of zero or less draws nothing.
            if (w <= 0f || h <= 0f) return;
            // One band per 2.2 of height, clamped to 3..10, so h 17 gives 7; at least 3 bands
            // keeps bands - 1 from being zero.
            int bands = Math.Max(3, Math.Min(10, (int)(h / 2.2f)));
            for (int b = 0; b < bands; b++)
            {
                float t = (float)b / (bands - 1);
                // f falls from 1.1 at the top to 0.38 at the bottom, faster lower down because of
                // t squared; each band overlaps the next by 0.6 so no seam shows.
                double f = 1.1 - 0.56 * t * t - 0.16 * t;
                R(g, Shade(c, f), x, y + h * b / bands, w, h / bands + 0.6f);
            }
            // The highlight streak is only drawn on panels wider than 3.
            if (w > 3f)
                R(g, Tone(c, 2), x + w * 0.17f, y + h * 0.12f, Math.Max(0.5f, w * 0.11f), h * 0.66f);
            // Edges: lit top, lighter left, dark right, darkest bottom.
            R(g, Tone(c, 2), x, y, w, 0.5f);
            R(g, Tone(c, 1), x, y, 0.5f, h);
            R(g, Tone(c, -3), x + w - 0.5f, y, 0.5f, h);
            R(g, Tone(c, -4), x, y + h - 0.5f, w, 0.5f);
        }

        // A horizontal ramp, bright on the left, so a slab reads as a curved barrel.
        public static void Barrel(Graphics g, Color c, float x, float y, float w, float h)
        {
            if (w <= 0f || h <= 0f) return;
            // One band per 1.8 of width, clamped to 3..9, so w 18 gives 10, clamped to 9.
            int bands = Math.Max(3, Math.Min(9, (int)(w / 1.8f)));
            for (int b = 0; b < bands; b++)
            {
                float t = (float)b / (bands - 1);
                // f falls from 1.18 at the left to 0.14 at the right, faster toward the right;
                // bands overlap by 0.6.
                double f = 1.18 - 0.96 * t * t - 0.08 * t;
                R(g, Shade(c, f), x + w * b / bands, y, w / bands + 0.6f, h);
            }
            R(g, Tone(c, 3), x, y, w, 0.5f);
            R(g, Tone(c, -4), x, y + h - 0.5f, w, 0.5f);
        }

        public static void Rivet(Graphics g, Color c, float x, float y)
        {
            // A 1 by 1 dark square with a lit 0.5 corner in its top left.
            R(g, Tone(c, -3), x, y, 1f, 1f);
            R(g, Tone(c, 3), x, y, 0.5f, 0.5f);
        }

        // n rivets spread evenly over len; a single rivet sits in the middle.
        public static void RivetRow(Graphics g, Color c, float x, float y, float len, int n, bool vertical)
        {
            // n below 1 draws nothing; otherwise both ends are included, so len 14 with n 4 puts
            // rivets at 0, 4.67, 9.33 and 14.
            if (n < 1) return;
            for (int i = 0; i < n; i++)
            {
                float t = n == 1 ? 0.5f : (float)i / (n - 1);
                if (vertical)
                    Rivet(g, c, x, y + len * t);
                else
                    Rivet(g, c, x + len * t, y);
            }
        }

        public static void Trim(Graphics g, Color c, float x, float y, float w, float h)
        {
            // A dark base, a lighter upper 40% at least 0.5 tall, then a lit top line and a dark
            // bottom line.
            R(g, Tone(c, -2), x, y, w, h);
            R(g, Tone(c, 1), x, y, w, Math.Max(0.5f, h * 0.4f));
            R(g, Tone(c, 3), x, y, w, 0.5f);
            R(g, Tone(c, -4), x, y + h - 0.5f, w, 0.5f);
        }

        // A cut line with a lit lower lip.
        public static void Engrave(Graphics g, Color c, float x, float y, float w, float h)
        {
            R(g, Tone(c, -3), x, y, w, h);
            // The lip sits at y + h, just outside the box, so the mark is 0.5 taller than h.
            R(g, Tone(c, 1), x, y + h, w, 0.5f);
        }

        // A faceted gem: dark setting, body, core, a lit facet and a glint.
        public static void Gem(Graphics g, Color c, float x, float y, float r)
        {
            // Three nested diamonds at r + 1, r and 0.62r, drawn large to small so each sits on
            // the last; the facet and glint sit up and left.
            Diamond(g, x, y, r + 1f, Tone(c, -4));
            Diamond(g, x, y, r, Tone(c, -1));
            Diamond(g, x, y, r * 0.62f, c);
            Tri(g, Tone(c, 3), x - r * 0.34f, y - r * 0.2f, x, y - r * 0.62f, x + r * 0.16f, y - r * 0.18f);
            R(g, Color.FromArgb(230, 255, 255, 255), x - r * 0.2f, y - r * 0.32f, 0.5f, 0.5f);
        }

        // Cloth with vertical folds, each a lit strip and a shadow strip.
        public static void ClothPanel(Graphics g, Color c, float x, float y, float w, float h, int folds, float phase)
        {
            R(g, Tone(c, -1), x, y, w, h);
            for (int i = 0; i < folds; i++)
            {
                // Fold centres sit at (i + 0.5) / folds of the width and wobble by up to 3% of w
                // through phase; for w 22 and 6 folds the spacing is 3.67, fw 1.25 and the wobble
                // ±0.66.
                float t = (i + 0.5f) / folds;
                float fx = x + w * t + (float)Math.Sin(phase + i * 1.7f) * (w * 0.03f);
                float fw = Math.Max(0.5f, w / folds * 0.34f);
                R(g, Tone(c, 1), fx - fw, y, fw, h);
                R(g, Tone(c, -3), fx + fw * 0.4f, y, Math.Max(0.5f, fw * 0.5f), h);
            }
            R(g, Tone(c, 2), x, y, w, 0.5f);
        }

        // A leather strap with stitching along both edges.
        public static void Leather(Graphics g, Color c, float x, float y, float w, float h)
        {
            R(g, Tone(c, -1), x, y, w, h);
            R(g, Tone(c, 1), x, y, w, Math.Max(0.5f, h * 0.28f));
            R(g, Tone(c, -3), x, y + h - 0.5f, w, 0.5f);
            // One stitch per 3 of width, at least 2, spread from x + 1 to x + w - 1; the Max(1,
            // ...) avoids a zero divisor, and w 24 gives 8 stitches about 3.14 apart.
            int stitches = Math.Max(2, (int)(w / 3f));
            for (int i = 0; i < stitches; i++)
            {
                float sx = x + 1f + (w - 2f) * i / Math.Max(1, stitches - 1);
                R(g, Tone(c, 2), sx, y + 0.5f, 0.5f, 0.5f);
                R(g, Tone(c, 2), sx, y + h - 1f, 0.5f, 0.5f);
            }
        }

        // Mail: staggered rows of lit and shadowed links.
        public static void Chain(Graphics g, Color c, float x, float y, float w, float h)
        {
            R(g, Tone(c, -2), x, y, w, h);
            // Rows are 2 apart and odd rows start 1 in; the loops run while ry < h and rx < w, so
            // the last link can reach up to one unit past the bottom or right edge.
            for (float ry = 0f; ry < h; ry += 2f)
            {
                bool odd = ((int)(ry / 2f) & 1) == 1;
                for (float rx = odd ? 1f : 0f; rx < w; rx += 2f)
                {
                    R(g, Tone(c, 1), x + rx, y + ry, 1f, 0.5f);
                    R(g, Tone(c, -4), x + rx, y + ry + 0.5f, 1f, 0.5f);
                }
            }
            R(g, Tone(c, 2), x, y, w, 0.5f);
        }
    }
}
