/*
 * Paints the ground and overlay bitmaps for an area, deterministically for a given seed because
 * every random choice comes from a seeded Random. MakeFore builds the walkable ground in a fixed
 * order: gradient, path, kerb, speckles, fog, grass, then the biome props, clutter, ruins, camps
 * and lampposts. Whatever is painted later covers what came before. GroundProps and Clutter draw
 * from the Random that MakeFore passes them, so any change to how many numbers one of them takes
 * moves every later random placement. Ruins and the other helpers each seed their own Random, so
 * their layouts stand apart from that shared sequence.
 */
using System;
using System.Drawing;

namespace ClickerSouls
{
    internal static partial class Art
    {
        // --------------------------------------------------------------
        // Graveyard: leaning crosses across the back ridge
        // --------------------------------------------------------------
        private static void Graves(Px p, Area a, int ox, int seed)
        {
            // A private generator keeps the seven crosses the same for a given seed, whatever else
            // has drawn first. Each cross sits 26 pixels after the previous one plus 0–7 of
            // jitter: with ox 100, the cross at i = 3 lands at x 178–185.
            Random rng = new Random(seed * 31 + 5);
            Color stone = Shade(a.Hill, 1.9);
            for (int i = 0; i < 7; i++)
            {
                int x = ox + i * 26 + rng.Next(8);
                int h = 12 + rng.Next(10);              // how far it rises over the hill
                int baseY = Horizon - h;                // height above the horizon
                // Next(3) - 1 gives -1, 0 or 1, so the crossbar shifts at most one pixel either
                // way off the post.
                int tilt = rng.Next(3) - 1;
                p.Rect(x, baseY, 6, h, stone);                  // post
                p.Rect(x + tilt, baseY - 2, 6, 3, stone);       // crossbar
                p.Rect(x, baseY, 1, h, Shade(stone, 1.35));     // lit edge
                // This strip starts two rows above Horizon and is three rows tall, so it straddles
                // the ridge line and the foot looks sunk into it.
                p.Rect(x, Horizon - 2, 8, 3, Shade(stone, 0.55)); // base in the hill
            }
        }

        // --------------------------------------------------------------
        // A bare tree, drawn in silhouette against the back ridge.
        // --------------------------------------------------------------
        private static void DeadTree(Px p, Area a, int ox, int baseY, int seed)
        {
            Random rng = new Random(seed * 71 + 11);
            Color c = Shade(a.Hill, 0.62);
            // Gives a trunk height of 40–55 rows, drawn one row at a time upward from baseY.
            int top = 40 + rng.Next(16);                 // height above the ridge peak
            for (int i = 0; i < top; i++)
            {
                // For a height of 50, rows 0–19 are 4 wide and the rest 3 wide.
                int w = i < top * 0.4 ? 4 : 3;           // a little wider at the base
                // i * 0.05 stays within 0–2.75 radians, so the sine is never negative. Truncation
                // then gives a lean of 0 except for roughly rows 11–52, where it is 1, so the
                // trunk bows one pixel right in its middle.
                int lean = (int)(Math.Sin(i * 0.05) * 2);
                p.Rect(ox + lean, baseY - i, w, 1, c);
            }
            p.Rect(ox - 3, baseY - 3, 10, 3, c);        // flaring root
            // branches, alternating sides
            for (int i = 0; i < 6; i++)
            {
                // Each branch starts somewhere between 45% and 95% of the trunk height above
                // baseY.
                int by = baseY - (int)(top * (0.45 + 0.5 * rng.NextDouble()));
                int dir = i % 2 == 0 ? -1 : 1;
                int len = 8 + rng.Next(10);
                int x = ox + 1;
                int y = by;
                for (int t = 0; t < len; t++)
                {
                    x += dir;
                    // The branch climbs one row per step for the first half, holds level, then
                    // drops one row per step once t passes 70% of its length. For len 10 it rises
                    // 5 over t 0–4 and falls 2 at t 8–9, so it ends 3 rows above its start.
                    y -= t < len / 2 ? 1 : 0;            // rises, then droops
                    if (t > len * 0.7) y += 1;
                    p.Rect(x, y, 1, 1, c);
                    // a twig forking off
                    if (t == len / 2)
                    {
                        p.Rect(x, y - 3, 1, 3, c);
                        p.Rect(x + dir, y - 5, 1, 3, c);
                    }
                }
            }
        }

        // --------------------------------------------------------------
        // The walkable ground
        // --------------------------------------------------------------
        private static Bitmap MakeFore(Area a, int seed)
        {
            Px p = new Px(TileW, H, SS);
            // The multipliers differ from the other helpers' seeds, so this generator does not
            // produce the same sequence as Graves, DeadTree or Ruins for the same seed.
            Random rng = new Random(seed * 613 + 29);

            // The gradient is worked in p.RealH and p.RealW units, starting at Horizon * p.S,
            // while the later drawing uses the 1440-wide coordinates given to the constructor.
            int groundH = p.RealH - Horizon * p.S;
            int topH = 30 * p.S;                             // soft edge at the horizon

            // base ground gradient, lighter at the horizon
            for (int y = Horizon * p.S; y < p.RealH; y++)
            {
                double r = (double)(y - Horizon * p.S) / groundH;
                // The weight r*r*0.9 + r*0.1 grows slowly near the horizon and fast near the
                // bottom. At r = 0.5 it is only 0.275, and it reaches 1 at r = 1.
                Color c = Blend(a.GroundTop, a.GroundBot, r * r * 0.9 + r * 0.1);
                if (y - Horizon * p.S < topH)
                    c = Blend(a.Fog, c, Math.Pow((double)(y - Horizon * p.S) / topH, 0.7));
                for (int x = 0; x < p.RealW; x++) p.RDither(x, y, c, 5);
            }

            // ----- the path ---------------------------------------------
            Color worn = Shade(a.Path, 1.2);
            Color pebble = Shade(a.Path, 0.5);
            Color rut = Shade(a.GroundTop, 0.62);
            // Paved biomes get joint lines later on and skip the cart ruts drawn in the loop
            // below.
            bool flagstone = a.Biome == Biome.Ramparts || a.Biome == Biome.Crypt || a.Biome == Biome.Cathedral;

            for (int x = 0; x < TileW; x++)
            {
                // the path wanders a little, the way a cart track does
                int top = (int)(310 + 6 * Math.Sin(x * Math.PI * 2 / 640.0)
                                    + 3 * Math.Sin(x * Math.PI * 2 / 213.0 + 2.0));
                int bot = (int)(374 + 5 * Math.Sin(x * Math.PI * 2 / 320.0 + 1.1));

                // a darker band of ground just above the path
                for (int y = top - 14; y < top; y++) p.Dither(x, y, rut, 5);

                for (int y = top; y < bot; y++)
                {
                    double r = (double)(y - top) / (bot - top);
                    // The blend weight is |r - 0.4| * 1.5. It is 0 at 40% of the way down, 0.6 at
                    // the top edge and 0.9 at the bottom edge, so the worn stripe runs a little
                    // above the middle.
                    Color c = Blend(worn, Shade(a.Path, 0.95), Math.Abs(r - 0.4) * 1.5);
                    p.Dither(x, y, c, 6);
                }
                // Each column's top two and bottom two path rows are overwritten with the pebble
                // shade, giving the path a dark rim on both sides.
                p.Rect(x, top, 1, 2, pebble);
                p.Rect(x, bot - 2, 1, 2, pebble);

                // ruts running along it, except where the ground is paving
                if (!flagstone)
                {
                    // x >> 1 pairs up columns and & 7 repeats every 16 columns. Values 0–5 draw
                    // and 6–7 skip, so each rut is 12 columns of dash and 4 of gap.
                    if (((x >> 1) & 7) < 6)
                    {
                        // Each rut is two dark rows with one light row beneath. The two ruts sit
                        // 18 and 40 rows below the wandering top edge, so they follow its curve.
                        p.Rect(x, top + 18, 1, 2, Shade(a.Path, 0.82));
                        p.Rect(x, top + 20, 1, 1, Shade(a.Path, 1.95));
                        p.Rect(x, top + 40, 1, 2, Shade(a.Path, 0.82));
                        p.Rect(x, top + 42, 1, 1, Shade(a.Path, 1.95));
                    }
                }
            }

            // flagstone joints
            if (flagstone)
            {
                Color joint = Shade(a.Path, 0.42);
                for (int row = 0; row < 4; row++)
                {
                    // Four courses, each 15 rows tall, start at y 314, 329, 344 and 359, so the
                    // paving covers rows 314–373. These rows are fixed and do not follow the
                    // wandering edges the way the ruts do.
                    int y = 314 + row * 15;
                    p.Rect(0, y, TileW, 1, joint);
                    // Odd courses start 14 columns in, half of the 28-column stone width, so the
                    // vertical joints alternate like brickwork.
                    for (int x = (row % 2) * 14; x < TileW; x += 28)
                    {
                        p.Rect(x, y, 1, 15, joint);
                        // A highlight row is drawn one pixel inside each stone, just under its top
                        // joint, 26 wide so it stops short of the next joint.
                        p.Rect(x + 1, y + 1, 26, 1, Shade(a.Path, 1.7));
                    }
                }
            }

            // a row of kerb stones along the near side of the path
            for (int x = 0; x < TileW; x += 23)
            {
                // Only the long ±6 wave of the path's top edge is used here, so the 7-wide stones,
                // placed every 23 columns, follow the broad curve and can sit a few rows off the
                // exact edge.
                int top = (int)(310 + 6 * Math.Sin(x * Math.PI * 2 / 640.0));
                Color stone = Shade(a.GroundTop, 1.35);
                p.Rect(x, top - 4, 7, 5, stone);
                p.Rect(x, top - 4, 7, 1, Shade(stone, 1.4));
                p.Rect(x, top, 7, 1, Shade(stone, 0.5));
            }

            // grass / stone texture speckles across the ground
            Color speckL = Shade(a.GroundTop, 1.55);
            Color speckD = Shade(a.GroundTop, 0.95);
            Color speckS = Shade(a.GroundBot, 0.62);
            for (int i = 0; i < 390; i++)
            {
                // Speckles span x 4–1433 and y 256–413, across both sides of the path. One in
                // three uses the light shade and the rest the dark one.
                int x = 4 + rng.Next(1430);
                int y = 256 + rng.Next(158);
                p.Rect(x, y, 1 + rng.Next(4), 1 + rng.Next(2), rng.Next(3) == 0 ? speckL : speckS);
            }
            // and a few flat stones
            for (int i = 0; i < 60; i++)
            {
                int x = 6 + rng.Next(1414);
                // Half the flat stones fall in a band at y 264–287 and the rest in a band at
                // 356–371.
                int y = rng.Next(2) == 0 ? 264 + rng.Next(24) : 356 + rng.Next(16);
                int w = 7 + rng.Next(11), h = 5 + rng.Next(6);
                // Each flat stone is filled, then given a light top row and dark bottom and right
                // edges, so it reads as lit from above and the left.
                p.Rect(x, y, w, h, speckD);
                p.Rect(x, y, w, 1, speckL);
                p.Rect(x, y + h - 1, w, 1, speckS);
                p.Rect(x + w - 1, y, 1, h, speckS);
            }

            // ----- the fog ------------------------------------------------
            Color hazeC = Shade(Blend(a.GroundBot, a.SkyBot, 0.34), 0.78);
            Color hazeW = Blend(hazeC, a.SkyBot, 0.55);
            Color hazeEdge = Shade(a.GroundBot, 0.55);
            // There is one patch per entry in LightX, then six more placed anywhere. The first
            // group is centred 6 columns right of its light, give or take 13 columns (-13 to +12).
            for (int i = 0; i < LightX.Length + 6; i++)
            {
                bool nearLight = i < LightX.Length;
                int cx = nearLight ? LightX[i] + 6 + rng.Next(26) - 13 : rng.Next(TileW);
                int cy = 322 + rng.Next(52);
                // Patches near a light are 26–45 wide and the others 14–33, each 4–7 rows tall.
                int width = (nearLight ? 26 : 14) + rng.Next(20);
                int rows = 4 + rng.Next(4);
                // Rows -1 and rows are outline rows, drawn above and below the body.
                for (int r = -1; r <= rows; r++)
                {
                    double t = (r + 0.5) / rows;
                    // t is clamped to 0–1, so the inset is widest (0.31 × width) at the outline
                    // rows and near 0 in the middle. For width 30 that gives outline rows 12 wide
                    // and middle rows close to 30, a lens shape.
                    int inset = (int)(width * 0.5 * (1 - Math.Sin(Math.Max(0, Math.Min(1, t)) * Math.PI)) * 0.62);
                    int rw = width - inset * 2;
                    // This only guards against a row with no width. With the 0.62 factor the inset
                    // never exceeds about 0.31 of the width.
                    if (rw <= 0) continue;
                    if (r < 0 || r >= rows) p.Rect(cx + inset, cy + r, rw, 1, hazeEdge);
                    else
                    {
                        // The fill moves from hazeC toward hazeW down the patch. Because of the
                        // 1.6 power it stays near hazeC for the top rows.
                        p.Rect(cx + inset, cy + r, rw, 1, Blend(hazeC, hazeW, Math.Pow(t, 1.6)));
                        p.Rect(cx + inset, cy + r, 1, 1, hazeEdge);
                        p.Rect(cx + width - inset - 1, cy + r, 1, 1, hazeEdge);
                    }
                }
                // a sliver of the lamp's light, warm, coming through the fog
                if (nearLight)
                {
                    // Only odd rows get a streak, and the weight toward a.Light falls by 0.06 per
                    // row: 0.36 at row 1, 0.24 at row 3, 0.12 at row 5. Since rows is at most 7,
                    // the weight never drops below 0.12. On the last row the streak is one pixel
                    // wider.
                    for (int r = 1; r < rows; r++)
                    {
                        if (r % 2 == 1)
                            p.Rect(cx + width / 2 - 1, cy + r, 2 + (r == rows - 1 ? 1 : 0), 1,
                                   Blend(hazeC, a.Light, 0.42 - r * 0.06));
                    }
                }
            }

            // a little pale grass here and there
            Color litGrass = Shade(a.GroundTop, 1.85);
            Color darkGrass = Shade(a.GroundTop, 0.5);
            for (int i = 0; i < 150; i++)
            {
                int x = rng.Next(TileW);
                // This uses the same long-wave line as the kerb stones. Each clump grows from 3–9
                // rows above it, along the kerb, or 62–71 rows below it, past the far side of the
                // path.
                int b = (int)(310 + 6 * Math.Sin(x * Math.PI * 2 / 640.0));
                int y0 = rng.Next(2) == 0 ? b - 3 - rng.Next(7) : b + 62 + rng.Next(10);
                int bw = 2 + rng.Next(3);
                for (int s = 0; s < bw; s++)
                {
                    // Each blade is 2–5 rows tall. Above its half height, even blades bend one
                    // pixel left and odd ones right, so the clump splays open.
                    int bh = 2 + rng.Next(4);
                    int bx = x + s - bw / 2;
                    for (int r = 0; r < bh; r++)
                        p.Rect(bx + (r > bh / 2 ? (s % 2 == 0 ? -1 : 1) : 0), y0 - r, 1, 1,
                               r == bh - 1 ? litGrass : darkGrass);
                }
            }

            // Props and clutter take their numbers from rng after the grass, so adding or removing
            // a draw above moves all of them.
            GroundProps(p, a, rng);
            Clutter(p, a, rng);
            // Each ruin gets its own seed offset and its own Random inside Ruins, so the four
            // differ from one another and do not depend on rng.
            Ruins(p, a, 12, seed);
            Ruins(p, a, 636, seed + 3);
            Ruins(p, a, 1006, seed + 7);
            Ruins(p, a, 1326, seed + 11);
            Camp(p, a, 296, seed);
            Camp(p, a, 852, seed + 5);
            Camp(p, a, 1176, seed + 9);
            // Lampposts comes last among the drawn objects, so posts and their glows sit over
            // ruins, camps and fog.
            Lampposts(p, a);

            // Texture and Roughen take seeds of their own, separate from those used for the
            // drawing above.
            p.Texture(seed + 11, 0.085, 5);
            p.Roughen(seed + 5, 0.45);
            return p.ToBitmap();
        }

        // ------------------------------------------------------------------
        // Ground props, chosen by the biome.
        // ------------------------------------------------------------------
        private static void GroundProps(Px p, Area a, Random rng)
        {
            Color shadow = Shade(a.GroundTop, 0.58);

            // Marsh, Frost, Cathedral, Bones and Abyss return from their cases and skip the dry
            // grass and stones at the end. Crypt breaks out to fall through to them. Any other
            // biome matches no case and gets only the tufts and stones.
            switch (a.Biome)
            {
                case Biome.Marsh:
                    // puddles with a shine on them, then reeds
                    for (int i = 0; i < 9; i++)
                    {
                        int x = rng.Next(1400);
                        int y = 268 + rng.Next(90);
                        int head = 18 + rng.Next(30);
                        int h = 5 + rng.Next(6);
                        // Each row is head × sin((t+0.5)/h·π) wide and centred by the (head −
                        // width)/2 offset. For head 30 and h 6, row 0 is 7 wide and row 2 is 28,
                        // which gives an oval puddle.
                        for (int t = 0; t < h; t++)
                            p.Rect(x + (head - (int)(head * Math.Sin((t + 0.5) / h * Math.PI))) / 2, y + t,
                                   (int)(head * Math.Sin((t + 0.5) / h * Math.PI)), 1, Shade(a.Path, 0.55));
                        p.Rect(x + 3, y + 1, head - 6, 1, Color.FromArgb(120, a.Accent));
                    }
                    for (int i = 0; i < 150; i++)
                    {
                        int x = rng.Next(TileW), y = 264 + rng.Next(96), h = 6 + rng.Next(12);
                        int lean = rng.Next(3) - 1;
                        // t * lean / 4 uses integer division, so a leaning reed shifts one column
                        // every four rows. For a 16-row reed that is at most 3 columns.
                        for (int t = 0; t < h; t++) p.Rect(x + t * lean / 4, y - t, 1, 1, shadow);
                    }
                    return;

                case Biome.Frost:
                    for (int i = 0; i < 26; i++)
                    {
                        int x = rng.Next(1400);
                        int y = 262 + rng.Next(96);
                        int w = 20 + rng.Next(46);
                        int rows = 4 + rng.Next(6);
                        for (int t = 0; t < rows; t++)
                        {
                            // Each drift is 20–65 wide and 4–9 rows deep, with rows shaped by a
                            // sine the same way as the marsh puddles. A brighter row is then laid
                            // along its top, 4 pixels in from each end.
                            int rw = (int)(w * Math.Sin((t + 0.5) / rows * Math.PI));
                            p.Rect(x + (w - rw) / 2, y + t, rw, 1, Shade(a.GroundTop, 1.35));
                        }
                        p.Rect(x + 4, y, w - 8, 1, Shade(a.GroundTop, 1.7));
                    }
                    for (int i = 0; i < 60; i++)
                        p.Rect(rng.Next(TileW), 260 + rng.Next(100), 1 + rng.Next(3), 1,
                               Color.FromArgb(140, a.Accent));
                    return;

                case Biome.Cathedral:
                    // wavy glowing trails and pale specks
                    for (int i = 0; i < 16; i++)
                    {
                        int x = rng.Next(TileW), y = 262 + rng.Next(96);
                        int h = 10 + rng.Next(26);
                        // Trails go left or right at random. Their vertical wobble is
                        // sin(t·0.3)·3, truncated, so it stays within about three rows of the
                        // start.
                        int dir = rng.Next(2) == 0 ? 1 : -1;
                        for (int t = 0; t < h; t++)
                        {
                            int yy = y + (int)(Math.Sin(t * 0.3) * 3);
                            p.Rect(x + t * dir, yy, 1, 1, Color.FromArgb(190, a.Accent));
                            p.Over(x + t * dir, yy - 1, Color.FromArgb(50, a.Accent));
                            p.Over(x + t * dir, yy + 1, Color.FromArgb(50, a.Accent));
                        }
                    }
                    for (int i = 0; i < 40; i++)
                        p.Rect(rng.Next(TileW), 264 + rng.Next(92), 1 + rng.Next(2), 1, Shade(a.GroundBot, 1.6));
                    return;

                case Biome.Bones:
                    // bones lying in the dirt
                    for (int i = 0; i < 26; i++)
                    {
                        // Each bone is a 9–14 wide, 2-row shaft with 2×4 knobs at x−1 and x+9.
                        int x = 20 + rng.Next(1400);
                        int y = 280 + rng.Next(76);
                        Color bone = Shade(a.GroundTop, 1.9);
                        p.Rect(x, y, 9 + rng.Next(6), 2, bone);
                        p.Rect(x - 1, y - 1, 2, 4, bone);
                        p.Rect(x + 9, y - 1, 2, 4, bone);
                    }
                    for (int i = 0; i < 60; i++) p.Rect(rng.Next(TileW), 262 + rng.Next(96), 1, 1,
                                                        Shade(a.GroundTop, 2.1));
                    return;

                case Biome.Abyss:
                    // glowing wavy trails across the ground
                    for (int i = 0; i < 22; i++)
                    {
                        int x = rng.Next(TileW), y = 262 + rng.Next(96);
                        int h = 8 + rng.Next(30);
                        // Unlike the Cathedral trails, these all run rightward and wobble by at
                        // most about two rows.
                        for (int t = 0; t < h; t++)
                            p.Rect(x + t, y + (int)(Math.Sin(t * 0.4) * 2), 1, 1,
                                   Color.FromArgb(120, a.Accent));
                    }
                    return;

                case Biome.Crypt:
                    // pale dust sweeps
                    for (int i = 0; i < 90; i++)
                    {
                        int x = rng.Next(TileW), y = 262 + rng.Next(96);
                        p.Rect(x, y, 2 + rng.Next(4), 1, Color.FromArgb(110, a.Accent));
                    }
                    break;
            }

            // dry grass tufts
            for (int i = 0; i < 110; i++)
            {
                // Two thirds of the tufts fall at y 254–299. The other third is pushed down 100
                // rows, to 354–399.
                int x = 4 + rng.Next(1432), y = 254 + rng.Next(46) + (rng.Next(3) == 0 ? 100 : 0);
                p.Rect(x, y, 1, 3 + rng.Next(3), shadow);
                p.Rect(x + 2, y + 1, 1, 3, shadow);
                p.Rect(x - 2, y + 2, 1, 2, shadow);
            }
            // small mossy stones
            for (int i = 0; i < 6; i++)
            {
                // Six small stones are drawn at y 300–357, each a 9×2 bar with 2×4 blocks at
                // either end.
                int x = 20 + rng.Next(1400), y = 300 + rng.Next(58);
                Color st = Shade(a.GroundTop, 2.1);
                p.Rect(x, y, 9, 2, st);
                p.Rect(x - 1, y - 1, 2, 4, st);
                p.Rect(x + 8, y - 1, 2, 4, st);
            }
        }

        // ------------------------------------------------------------------
        // The torch lampposts, one at each light position.
        // ------------------------------------------------------------------
        private static void Lampposts(Px p, Area a)
        {
            Color post = Shade(a.GroundTop, 1.55);
            Color edge = Shade(post, 1.4);
            // Cathedral is in both this check and no other, and ramp is tested before iron. So
            // Ramparts and Cathedral get the bracket and brazier, Crypt and Frost the cage, and
            // every other biome drawn gets the torch stake.
            bool ramp = a.Biome == Biome.Ramparts || a.Biome == Biome.Cathedral;
            bool iron = a.Biome == Biome.Crypt || a.Biome == Biome.Frost;

            for (int side = 0; side < LightX.Length; side++)
            {
                int x = LightX[side];
                // For Marsh and Abyss every post is skipped, so those areas show no lampposts at
                // all, though MakeFore still lays fog and a warm light streak at each LightX.
                if (a.Biome == Biome.Marsh || a.Biome == Biome.Abyss) continue;

                if (ramp)
                {
                    // a heavy iron hook bracket bolted onto the wall
                    for (int t = -1; t <= 1; t++)
                        for (int y = 0; y < 34; y++)
                            p.Rect(x + t * (y / 4), Feet - y, 2, 1, t == 0 ? edge : post);
                    // a cup brazier
                    p.Rect(x - 9, 300, 19, 5, Shade(post, 0.6));
                    // The cup narrows by two pixels per row, from 17 wide at row 305 to 3 wide at
                    // row 312. The rows alternate between two shades.
                    for (int t = 0; t < 8; t++)
                    {
                        int w = 17 - t * 2;
                        p.Rect(x - w / 2, 305 + t, w, 1, t % 2 == 0 ? post : Shade(post, 0.75));
                    }
                    p.Rect(x - 9, 300, 19, 2, edge);
                    // dark ribs down its side
                    for (int t = 0; t < 5; t++)
                        p.Rect(x - 8 + t * 4, 302, 1, 8, Shade(post, 0.5));
                }
                else if (iron)
                {
                    // an iron cage on a pole
                    p.Rect(x - 1, 300, 3, 42, post); p.Rect(x - 1, 300, 1, 42, edge);
                    p.Rect(x - 4, 338, 9, 4, Shade(post, 0.7));
                    // bars
                    p.Rect(x, 296, 10, 2, post);
                    p.Rect(x + 8, 296, 2, 6, post);
                    p.Rect(x + 3, 300, 12, 1, Shade(post, 0.6));
                    // the fuel bowl in the middle
                    p.Rect(x - 6, 280, 13, 2, edge);
                    p.Rect(x - 6, 280, 2, 16, post); p.Rect(x + 5, 280, 2, 16, post);
                    p.Rect(x - 6, 294, 13, 3, Shade(post, 0.6));
                    // a hot glow inside the cage
                    for (int t = 282; t < 294; t++)
                        for (int u = -4; u <= 4; u++)
                            p.Over(x + u, t, Color.FromArgb(40, a.Light));
                }
                else
                {
                    // a simple torch stake on a stepped base
                    p.Rect(x - 1, 304, 3, 38, post); p.Rect(x - 1, 304, 1, 38, edge);
                    p.Rect(x - 7, 337, 15, 4, Shade(post, 0.7));
                    p.Rect(x - 6, 340, 13, 2, Shade(post, 0.45));
                    // a small pitched stone shelter at the top, like a niche
                    p.Rect(x - 7, 302, 15, 3, post);
                    p.Rect(x - 6, 286, 2, 18, post); p.Rect(x + 5, 286, 2, 18, post);
                    p.Rect(x - 6, 286, 13, 2, edge);
                    // The roof triangle has its base on row 287, from x−9 to x+10, and its apex at
                    // (x, 272), so it narrows from 20 pixels to 1.
                    Tri3(p, x - 9, 287, x + 10, 287, x,     272, Shade(post, 0.85));
                    p.Rect(x, 268, 1, 5, edge);            // a rusted spike on top
                    // the warm glow around it
                    for (int t = 288; t < 303; t++)
                        for (int u = -4; u <= 4; u++)
                            p.Over(x + u, t, Color.FromArgb(44, a.Light));
                }
            }
        }

        // ------------------------------------------------------------------
        // The clutter of a broken road: sacks, splintered planks, broken
        // carts and little heaps of skulls.
        // ------------------------------------------------------------------
        private static void Clutter(Px p, Area a, Random rng)
        {
            Color wood = Shade(a.GroundTop, 1.35);
            Color woodD = Shade(wood, 0.6);
            Color woodL = Shade(wood, 1.5);
            Color rope = Shade(a.GroundTop, 1.05);

            for (int i = 0; i < 13; i++)
            {
                // Items land at x 30–1379 and y 262–283. Each of the four kinds is equally likely.
                int x = 30 + rng.Next(1350);
                int y = 262 + rng.Next(22);
                switch (rng.Next(4))
                {
                    case 0:     // a sack
                        p.Rect(x, y, 11, 15, wood);
                        p.Rect(x, y, 2, 15, woodL);
                        p.Rect(x + 9, y, 2, 15, woodD);
                        p.Rect(x, y + 3, 11, 2, rope);
                        p.Rect(x, y + 10, 11, 2, rope);
                        p.Rect(x, y, 11, 1, woodL);
                        break;
                    case 1:     // a splintered plank
                        p.Rect(x, y + 2, 14, 13, wood);
                        p.Rect(x, y + 2, 14, 1, woodL);
                        p.Rect(x, y + 2, 1, 13, woodL);
                        p.Rect(x + 13, y + 2, 1, 13, woodD);
                        // t * 13 / 14 steps the crack down 13 rows over the plank's 14 columns,
                        // corner to corner.
                        for (int t = 0; t < 14; t++) p.Rect(x + t, y + 2 + t * 13 / 14, 1, 1, woodD);
                        break;
                    case 2:     // a broken cart with its wheel
                        p.Rect(x, y + 6, 24, 5, wood);
                        p.Rect(x, y + 6, 24, 1, woodL);
                        p.Rect(x + 2, y + 11, 2, 6, woodD);
                        p.Rect(x + 19, y + 11, 2, 6, woodD);
                        // Twelve 2×2 dots every 30° on a radius of 7 around (x+21, y+12) form the
                        // wheel's rim. The wheel overlaps the cart's right end.
                        for (int t = 0; t < 12; t++)
                        {
                            double ang = t / 12.0 * Math.PI * 2;
                            p.Rect(x + 21 + (int)(Math.Cos(ang) * 7), y + 12 + (int)(Math.Sin(ang) * 7), 2, 2, woodD);
                        }
                        p.Rect(x + 24, y + 12, 2, 2, rope);
                        break;
                    default:    // a little heap of skulls on pale ash
                        p.Rect(x, y + 11, 16, 4, Shade(a.GroundTop, 1.6));
                        for (int t = 0; t < 5; t++)
                        {
                            // t % 3 picks the column and t / 3 the row. Skulls 0–2 form a bottom
                            // row at y+5, 5 columns apart, and skulls 3 and 4 sit on them at y, so
                            // the heap has three below and two on top.
                            int ex = x + 1 + (t % 3) * 5, ey = y + 5 - (t / 3) * 5;
                            Color e = Shade(a.GroundTop, 2.0);
                            p.Rect(ex, ey, 5, 5, e);
                            p.Rect(ex + 1, ey + 1, 1, 2, Shade(a.GroundBot, 0.5));
                            p.Rect(ex + 3, ey + 1, 1, 2, Shade(a.GroundBot, 0.5));
                            p.Rect(ex + 1, ey + 4, 3, 1, Shade(e, 0.7));
                        }
                        break;
                }
            }
        }
        // ------------------------------------------------------------------
        // A ruined structure standing back on the horizon: shattered pillars
        // and a broken arch. Drawn from the silhouette, in the shadowed grey.
        // ------------------------------------------------------------------
        private static void Ruins(Px p, Area a, int ox, int seed)
        {
            Random rng = new Random(seed * 787 + 41);
            Color st = Shade(a.GroundTop, 1.45);
            Color lit = Shade(st, 2.4);
            Color shade = Shade(st, 0.4);
            Color dark = Blend(st, a.Accent, 0.2);

            int baseY = Horizon + 18 + rng.Next(12);
            int h = 104 + rng.Next(52);
            int span = 48 + rng.Next(22);
            int gap = span + 18;

            // two standing pillars
            for (int ai = 0; ai < 2; ai++)
            {
                int ax = ox + ai * gap;
                // Only the second pillar can be shorter, by 0–25 rows. That is why the arch below
                // is measured from the first pillar's height h.
                int rise = ai == 0 ? h : h - rng.Next(26);   // a lower stump beside a tall pillar
                p.Rect(ax, baseY - rise, 18, rise, st);
                p.Rect(ax, baseY - rise, 3, rise, lit);      // lit from the upper left
                p.Rect(ax + 15, baseY - rise, 3, rise, shade);
                // the bonding coursing in the masonry
                for (int yy = baseY - rise + 9; yy < baseY; yy += 12)
                    p.Rect(ax, yy, 18, 1, Shade(st, 0.55));
                // battlements at the top
                for (int x = 0; x < 18; x += 3)
                    p.Rect(ax + x, baseY - rise - 1 - rng.Next(6), 3, 7, st);
                // a slab, shattered and lying at its foot
                p.Rect(ax - 4, baseY - 7, 26, 9, st);
                p.Rect(ax - 4, baseY - 7, 26, 1, lit);
            }
            // The broken curve between them: the arch has come down part of
            // the way across.
            int brk = gap - rng.Next(gap / 2);
            for (int bx = 0; bx < brk; bx++)
            {
                // t is measured against the whole gap, not the broken length, so the curve peaks
                // 28 rows above the tall pillar's top at bx = gap/2. It just stops wherever brk
                // ends.
                double t = (double)bx / gap;
                int rr = (int)(baseY - h - Math.Sin(t * Math.PI) * 28);
                p.Rect(ox + 18 + bx, rr, 3, 10, st);
                p.Rect(ox + 18 + bx, rr, 3, 2, lit);
            }

            // a little ivy darker than the stone, growing down the walls
            for (int i = 0; i < 12; i++)
            {
                // Strands start anywhere from the first pillar's left edge to the second pillar's
                // right edge, within 34 rows below the tall pillar's top, and hang 12–49 rows.
                int x = ox + rng.Next(gap + 18);
                int yb = baseY - h + rng.Next(34);
                int len = 12 + rng.Next(38);
                for (int t = 0; t < len; t++)
                {
                    p.Rect(x + (int)(Math.Sin(t * 0.3) * 2), yb + t, 1, 1, dark);
                    // Every fifth row gets a lighter 2-pixel leaf one column right of the strand's
                    // base column.
                    if (t % 5 == 0) p.Rect(x + 1, yb + t, 2, 1, Shade(dark, 1.35));
                }
            }
        }

        // ------------------------------------------------------------------
        // A camp on the edge of the path: a banner pole with a skull on the
        // cloth, a frame with two crossed blades, a wheel on a post and a
        // brazier lantern.
        // ------------------------------------------------------------------
        private static void Camp(Px p, Area a, int ox, int seed)
        {
            Color post = Shade(a.GroundTop, 2.1);
            Color postE = Shade(post, 0.5);
            Color postH = Shade(post, 1.7);
            Color wood = Shade(a.GroundTop, 2.7);
            Color canvas = Shade(a.Accent, 0.3);
            Color canvasE = Shade(a.Accent, 0.52);
            Color tan = Shade(a.GroundTop, 2.9);

            // All four camp pieces are placed relative to this ground line and to ox: the banner
            // at ox, the frame at +46, the wheel at +96 and the lantern at +134.
            int g = Horizon + 90;            // the camp ground-line

            // ----- the banner pole, the cloth and a skull on it -----------
            p.Rect(ox, g - 90, 3, 90, post);
            p.Rect(ox, g - 90, 1, 90, postH);
            p.Rect(ox - 9, g - 92, 21, 3, wood);               // bar
            p.Rect(ox - 9, g - 92, 21, 1, Shade(wood, 1.5));
            for (int k = 0; k < 50; k++)
            {
                int w = 20;
                // The cloth is 20 wide for rows 0–38, then loses two pixels per row. It reaches 0
                // at k = 48, and the break ends it there, so 48 rows are drawn.
                if (k > 38) w = 20 - (k - 38) * 2;           // a pointed tail
                if (w <= 0) break;
                int sway = (int)(Math.Sin(k * 0.24) * 1.5);
                int bx = ox - 8 + sway + (20 - w) / 2;
                p.Rect(bx, g - 88 + k, w, 1, canvas);
                p.Rect(bx, g - 88 + k, 1, 1, canvasE);
                // Rows 5, 16, 27 and 38 are darkened as fold lines.
                if (k % 11 == 5) p.Rect(bx, g - 88 + k, w, 1, Shade(canvas, 0.6));
            }
            // The skull is centred one column right of ox, 14 rows down the cloth: an 11×9 head, a
            // 7×3 jaw, two eye sockets and a nose mark.
            int sx = ox + 1, sy = g - 74;
            p.Rect(sx - 5, sy, 11, 9, tan);
            p.Rect(sx - 3, sy + 9, 7, 3, tan);
            p.Rect(sx - 4, sy + 2, 3, 4, Shade(canvas, 0.4));
            p.Rect(sx + 2, sy + 2, 3, 4, Shade(canvas, 0.4));
            p.Rect(sx - 1, sy + 10, 1, 2, Shade(canvas, 0.4));

            // ----- a wooden frame with two crossed blades -----------------
            int bg = ox + 46;
            p.Rect(bg,     g - 38, 4, 38, post);
            p.Rect(bg,     g - 38, 1, 38, postH);
            p.Rect(bg + 28, g - 38, 4, 38, post);
            p.Rect(bg + 28, g - 38, 1, 38, postH);
            p.Rect(bg - 2, g - 40, 36, 4, post);
            p.Rect(bg - 2, g - 40, 36, 1, postH);
            p.Rect(bg - 2, g - 20, 36, 3, postE);
            p.Rect(bg - 4, g - 3, 40, 4, postE);
            // The left blade climbs from bg+4 to bg+25 and the right from bg+26 down to bg+5 over
            // 40 rows, so they cross near the middle. The two blocks drawn after the loop sit at
            // their tops as hilts.
            for (int v = 0; v < 40; v++)
            {
                int lx = bg + 4 + v * 22 / 40;
                int rx = bg + 26 - v * 22 / 40;
                p.Rect(lx, g - 6 - v, 3, 2, wood);
                p.Rect(lx, g - 6 - v, 1, 2, Shade(wood, 1.5));
                p.Rect(rx, g - 6 - v, 3, 2, Shade(wood, 0.7));
            }
            p.Rect(bg + 24, g - 50, 6, 9, Shade(wood, 1.3));
            p.Rect(bg + 2, g - 50, 6, 9, Shade(wood, 1.1));
            p.Rect(bg + 25, g - 53, 4, 4, Shade(wood, 1.6));
            p.Rect(bg + 3, g - 53, 4, 4, Shade(wood, 1.4));

            // ----- a wheel on a post --------------------------------------
            int wx = ox + 96;
            p.Rect(wx - 1, g - 28, 3, 28, post);
            p.Rect(wx - 10, g - 2, 21, 3, postE);
            for (int gy = -12; gy <= 12; gy++)
                for (int gx = -12; gx <= 12; gx++)
                {
                    // Points with d2 ≤ 144 fill a disc of radius 12. Those with d2 above 105
                    // (radius a little over 10) take the darker shade, forming a rim about two
                    // pixels thick.
                    int d2 = gx * gx + gy * gy;
                    if (d2 <= 144)
                        p.Set(wx + gx, g - 42 + gy, d2 > 105 ? Shade(wood, 0.7) : wood);
                }
            for (int i = 0; i < 6; i++)
            {
                // Six spokes are drawn every 60°, each out to radius 11, before the hub covers the
                // centre.
                double ang = i * Math.PI / 3;
                for (int r = 0; r < 12; r++)
                    p.Set(wx + (int)(Math.Cos(ang) * r), g - 42 + (int)(Math.Sin(ang) * r), Shade(wood, 0.55));
            }
            p.Rect(wx - 3, g - 45, 7, 7, Shade(wood, 1.6));

            // ----- a pole with a brazier lantern --------------------------
            int lp = ox + 134;
            p.Rect(lp - 1, g - 32, 3, 32, post);
            p.Rect(lp - 9, g - 2, 20, 3, postE);
            // The lantern body is 21×28 with a lit top rim, two side flaps of 6×11 and a cap
            // above, with a dark window on the cap.
            p.Rect(lp - 10, g - 64, 21, 28, Shade(wood, 0.85));
            p.Rect(lp - 10, g - 64, 21, 2, Shade(wood, 1.5));
            p.Rect(lp - 14, g - 64, 6, 11, Shade(wood, 0.7));
            p.Rect(lp + 9, g - 64, 6, 11, Shade(wood, 0.7));
            p.Rect(lp - 6, g - 73, 12, 10, Shade(wood, 1.0));
            p.Rect(lp - 4, g - 70, 8, 3, Shade(a.GroundBot, 0.5));
        }

        // ------------------------------------------------------------------
        // A tattered banner on a pole, standing on the back ridge.
        // ------------------------------------------------------------------
        private static void Banner(Px p, Area a, int ox)
        {
            Color pole = Shade(a.Hill, 2.1);
            p.Rect(ox, 196, 2, 58, pole);
            p.Rect(ox, 196, 1, 58, Shade(pole, 1.4));
            p.Rect(ox - 5, 198, 12, 2, pole);
            Color cloth = Shade(a.Accent, 0.4);
            // The cloth is 26 rows, 201 to 226. Rows 3, 10, 17 and 24 are darker, and the sway
            // keeps within a pixel.
            for (int i = 0; i < 26; i++)
            {
                int sway = (int)(Math.Sin(i * 0.35) * 1.2);
                Color c = i % 7 == 3 ? Shade(cloth, 0.7) : cloth;
                p.Rect(ox - 10 + sway, 201 + i, 11, 1, c);
            }
            // the ragged bottom edge
            for (int i = 0; i < 5; i++)
                p.Rect(ox - 10 + i * 2, 227, 2, 3 + i % 2 * 3, Shade(cloth, 0.6));
            p.Rect(ox - 7, 208, 4, 4, Shade(cloth, 1.6));
        }

        private static Bitmap MakeOver(Area a, int seed)
        {
            // The overlay is a 64-row strip at the same width as the ground, filled with its own
            // seeded Random.
            Px p = new Px(TileW, 64, SS);
            Random rng = new Random(seed * 917 + 3);

            // some stones and a little blown grass right at the front
            Color shadow = Shade(a.GroundBot, 0.5);
            for (int i = 0; i < 300; i++)
            {
                // Blades start at y 30–55 and grow upward 5–13 rows. t * lean / 3 shifts a leaning
                // blade one column every three rows.
                int x = rng.Next(TileW), y0 = 30 + rng.Next(26);
                int len = 5 + rng.Next(9);
                int lean = rng.Next(3) - 1;
                for (int t = 0; t < len; t++)
                    p.Rect(x + t * lean / 3, y0 - t, 1, 1, shadow);
            }
            for (int i = 0; i < 50; i++)
            {
                int x = rng.Next(TileW), y = 40 + rng.Next(18);
                int w = 9 + rng.Next(16), d = 6 + rng.Next(10);
                // Each row's width is w − |t − d/2| / 2, so the mound is widest at its middle row
                // and the rows share a left edge. For w 20 and d 10, row 0 is 18 wide and row 5 is
                // 20.
                for (int t = 0; t < d; t++) p.Rect(x, y + t, w - Math.Abs(t - d / 2) / 2, 1, shadow);
            }

            // The seeds differ from the ones MakeFore uses for Texture and Roughen.
            p.Texture(seed + 23, 0.1, 5);
            p.Roughen(seed + 17, 0.45);
            return p.ToBitmap();
        }

        private static void Disc(Px p, int cx, int cy, int r, Color c)
        {
            // Every point within distance r, boundary included, is set. With r 0 that is a single
            // pixel, and with r 2 it is a 5×5 plus shape missing its corners.
            for (int y = -r; y <= r; y++)
                for (int x = -r; x <= r; x++)
                    if (x * x + y * y <= r * r) p.Set(cx + x, cy + y, c);
        }

        private static void Tri3(Px p, int x1, int y1, int x2, int y2, int x3, int y3, Color c)
        {
            // The triangle is filled one scanline at a time from its lowest to its highest y. Each
            // row is spanned between the leftmost and rightmost crossings of its three edges.
            int ymin = Math.Min(y1, Math.Min(y2, y3)), ymax = Math.Max(y1, Math.Max(y2, y3));
            for (int y = ymin; y <= ymax; y++)
            {
                // The start values are chosen so the first crossing replaces both. If no edge
                // crosses the row, lo stays above hi and the row is skipped.
                int lo = int.MaxValue, hi = int.MinValue;
                Span(x1, y1, x2, y2, y, ref lo, ref hi);
                Span(x2, y2, x3, y3, y, ref lo, ref hi);
                Span(x3, y3, x1, y1, y, ref lo, ref hi);
                if (lo <= hi) p.Rect(lo, y, hi - lo + 1, 1, c);
            }
        }

        private static void Span(int xa, int ya, int xb, int yb, int y, ref int lo, ref int hi)
        {
            // A horizontal edge is skipped. The two edges that meet its ends still supply both x
            // values on that row, as with the lamppost roof base at y 287.
            if (ya == yb) return;
            if (y < Math.Min(ya, yb) || y > Math.Max(ya, yb)) return;
            // The x where the edge crosses row y is found by linear interpolation with integer
            // division, which truncates toward zero. On the roof edge from (x+10, 287) to (x,
            // 272), row 280 gives x+5.
            int x = xa + (xb - xa) * (y - ya) / (yb - ya);
            // These are two separate statements on one line, so both run: a single crossing can
            // set lo and hi together.
            if (x < lo) lo = x; if (x > hi) hi = x;
        }
    }
}
