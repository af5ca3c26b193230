/*
 * Renders a world's backdrop as six bitmap layers built once per area and cached in static fields,
 * and reuses a composed frame. EnsureLayers rebuilds sky, deep, far, mid, fore and overlay
 * whenever the area index changes. DrawBackground blits the first five at different parallax rates
 * into one composed bitmap and reuses that bitmap while area and scroll stay put. DrawAmbient
 * paints per-frame effects over it and reads the light-source position that MakeSky stored while
 * the layers were built, so it has to run after DrawBackground has built the current area.
 * DrawForeground then lays the overlay layer over the figures.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace ClickerSouls
{
    /// <summary>Hand-dithered pixel art: biome backdrops, knight/boss sprites, effects.</summary>
    internal static partial class Art
    {
        /// <summary>
        /// TileW is 1440, two screen widths: every backdrop layer repeats horizontally at this
        /// period in display pixels.
        /// </summary>
        public const int W = 720, H = 428, TileW = W * 2;
        /// <summary>
        /// Feet works out to 342, 86 display pixels above the bottom edge.
        /// </summary>
        public const int Horizon = 250, Feet = H - 86;
        public const float KnightX = 186f;
        public const float BossX = 452f;
        public const float FigScale = 1.32f;

        // Canvas supersample: backgrounds and the composed backdrop are drawn on an
        // SS-times-larger bitmap.
        public const int SS = 2;
        /// <summary>
        /// Real canvas size is 1440 by 856; the blits in DrawBackground, DrawForeground and Layer
        /// are measured in these real pixels.
        /// </summary>
        public const int RW = W * SS, RH = H * SS;
        public const float Hair = 0.5f;
        public const float BossImpact = 0.55f;
        const int GlowN = 144, GlowLevels = 16;
        const float RestAng = 10f, RestDx = -21f, RestDy = 8f, HeadScale = 0.84f;
        const float ShoulderY = -63f, HandY = -50f, NeckY = -66f, HipY = -35.5f;
        const float ThighLen = 15f, ShinLen = 14.8f, Upper = 11.4f, Fore = 10.4f;
        const float GhostStep = 0.042f;

        /// <summary>
        /// Cached bitmaps owned by this class. The six layer bitmaps are disposed and replaced on
        /// an area change, while _composed, _grain and _vig are created once and kept.
        /// </summary>
        static Bitmap _sky, _deep, _far, _mid, _fore, _over, _composed, _grain, _vig;

        /// <summary>
        /// Setting the area markers to -1 makes the next DrawBackground rebuild the layers and
        /// recompose. A NaN _composedAt alone would not force it, because Math.Abs(NaN - x) &gt;
        /// 0.01 is false.
        /// </summary>
        public static void Reset() { _layerArea = -1; _composedArea = -1; _composedAt = float.NaN; }

        static void EnsureLayers(int areaIdx)
        {
            // Nothing is rebuilt while the same area stays loaded; the null check covers the first
            // call, before any layer exists.
            if (_layerArea == areaIdx && _sky != null) return;
            Area a = Areas.All[areaIdx];
            // Old layers are disposed before being replaced, so that GDI+ bitmaps do not pile up
            // across area changes; the ?. lets the first call pass with nulls.
            _sky?.Dispose(); _deep?.Dispose(); _far?.Dispose(); _mid?.Dispose(); _fore?.Dispose(); _over?.Dispose();
            _sky = MakeSky(a, areaIdx);
            _deep = MakeDeep(a, areaIdx);
            _far = MakeFar(a, areaIdx);
            _mid = MakeMid(a, areaIdx);
            _fore = MakeFore(a, areaIdx);
            _over = MakeOver(a, areaIdx);
            _layerArea = areaIdx;
            // Changed layers make the cached composed frame stale, so it is invalidated here.
            _composedArea = -1;
        }

        public static void DrawBackground(Graphics g, int areaIdx, float worldX)
        {
            EnsureLayers(areaIdx);
            // Allocated once, at the same 1440 by 856 real size as RW by RH, in the premultiplied
            // format.
            if (_composed == null) _composed = new Bitmap(RW, RH, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            // The composed frame is repainted only when the area changes or the scroll moves by
            // more than 0.01; otherwise the previous frame is reused unchanged.
            if (_composedArea != areaIdx || Math.Abs(_composedAt - worldX) > 0.01f)
            {
                using (var gg = Graphics.FromImage(_composed))
                {
                    // Nearest-neighbour blit keeps the layer pixels exact.
                    gg.SmoothingMode = SmoothingMode.None;
                    gg.InterpolationMode = InterpolationMode.NearestNeighbor;
                    gg.PixelOffsetMode = PixelOffsetMode.Half;
                    // Parallax rates: sky 0.08, deep 0.14, far 0.24, mid 0.48 and fore 1.0 times
                    // worldX. At worldX 1000 the sky shifts 80 display pixels and the mid layer
                    // 480. The overlay layer is left out here and comes from DrawForeground.
                    Layer(gg, _sky, worldX * 0.08f);
                    Layer(gg, _deep, worldX * 0.14f);
                    Layer(gg, _far, worldX * 0.24f);
                    Layer(gg, _mid, worldX * 0.48f);
                    Layer(gg, _fore, worldX);
                    // The vignette is baked into the cached frame, so it costs nothing on frames
                    // that reuse it.
                    gg.DrawImage(Vignette(), 0, 0);
                }
                _composedArea = areaIdx; _composedAt = worldX;
            }
            // Drawn at its real supersampled size with no scaling.
            g.DrawImage(_composed, 0, 0);
        }

        // ---------------------------------------------------------------- ambient

        public static void DrawAmbient(Graphics g, int areaIdx, float worldX, float t, bool elite, float flash)
        {
            Area a = Areas.All[areaIdx];
            // God rays from the sky's light source.
            float dx = _moonX - worldX * 0.08f % TileW;
            // Keeps dx within (-720, 1440], so a light that has scrolled off the left edge comes
            // back from the next tile.
            if (dx < -W) dx += TileW;
            if (dx > TileW) dx -= TileW;
            // Elite scenes use red. Otherwise the colour is the moon's if MakeSky drew one;
            // Cathedral and Abyss draw none and fall back to the accent colour.
            Color rayC = elite ? Color.FromArgb(255, 120, 96) : (_hasMoon ? a.Moon : a.Accent);
            // Cathedral and Abyss, the two moonless biomes, get 1.5 times the ray strength. An
            // elite multiplies this again, giving up to 2.25.
            float rayI = (a.Biome == Biome.Cathedral || a.Biome == Biome.Abyss) ? 1.5f : 1f;
            GodRays(g, dx, _moonY + _moonR * 0.4f, rayC, 5, 0.42f, 300f, t, rayI * (elite ? 1.5f : 1f));

            // Low clouds drifting across the sky, two bands, repeating every 1020.
            Color cc = Blend(a.SkyBot, a.Fog, 0.55);
            for (int band = 0; band < 2; band++)
            {
                const float period = 1020;
                // Each band has its own drift speed, scroll rate and phase. Three copies spaced
                // one period apart (k = -1..1) cover the 720-wide screen for any off in [0, 1020);
                // off = 24 puts the copies at -24, 996 and 2016.
                float off = (t * (2.4f + band * 1.9f) + worldX * (0.05f + band * 0.03f) + band * 197f) % period;
                for (int k = -1; k <= 1; k++)
                    CloudVeil(g, period - off + k * period,
                        22f + band * 30f + (float)Math.Sin(t * 0.11f + band) * 5f, 200f + band * 70f, 16f + band * 6f,
                        Af(0.055 + band * 0.014, cc));
            }
            // Soft pulsing accent rays at the centre of the scene.
            float bk = 0.5f + 0.5f * (float)Math.Sin(t * 0.53f);
            for (int q = 0; q < 5; q++)
            {
                // Five stacked bars widen from 90 to 280 and thicken from 14 to 60, all centred at
                // x 360. Their alpha, 0.055 × (1.05 − 0.6qq) × (0.55 + 0.65bk), is highest for the
                // narrowest bar, e.g. about 0.069 when q is 0 and bk is 1.
                float qq = q / 4f, rL = 90f + qq * 190f, rW = 14f + qq * 46f;
                R(g, Af(0.055 * (1.05 - qq * 0.6) * (0.55 + bk * 0.65), a.Accent), W / 2f - rL / 2, 224f - rW * 0.62f, rL, rW);
            }
            // Low fog banks drifting across the floor (3 bands) - the key atmospheric read.
            for (int band = 0; band < 3; band++)
            {
                float baseW = 4f + band * 4.6f, fy = 226f + band * 15f;
                // Each band scrolls faster with worldX the lower it sits (rates 0.26, 0.42, 0.58)
                // and drifts on its own over time. The four copies, r from -1 to 2, are spaced
                // 489.6 apart, and the offset wraps at that spacing so no bank jumps at the wrap.
                float off = (t * baseW + worldX * (0.26f + band * 0.16f) + band * 61f) % 489.6f;
                // Alphas of 13, 16 and 19 out of 255 keep the fog a faint wash.
                int al = 13 + band * 3;
                for (int r = -1; r <= 2; r++)
                {
                    float x = -off + r * 489.6f;
                    float y2 = (float)Math.Sin(t * 0.7f + band * 2f + r) * 6f;
                    FogBank(g, x, fy + y2, 150 + band * 34, 14 + band * 5, Af(al / 255.0, a.Fog));
                }
            }
            // Drifting ambient particles.
            int n = 20;
            for (int i = 0; i < n; i++)
            {
                // Each particle gets one of three depths (0.34, 0.67, 1.0) from i % 3. Speed,
                // scroll rate, size and alpha all grow with depth.
                float dep = 0.34f + (i % 3) * 0.33f, span = 810f;
                float off = (t * (5f + (i % 5) * 3.6f) * dep + i * 83f + worldX * dep * 0.55f) % span;
                float x = span - off;
                // Rows are spread over 146 to 341 by (i * 47) % 196, plus a ±12 sine bob with its
                // own rate per i % 4.
                float y = 146f + ((i * 47) % 196) + (float)Math.Sin(t * (0.45f + (i % 4) * 0.22f) + i) * 12f;
                float sx = 0.7f + dep * 1.4f;
                // Particle sizes are about 1.18, 1.64 and 2.1 pixels. Every fourth particle takes
                // the light colour instead of fog.
                R(g, Af(0.09 + dep * 0.17, i % 4 == 0 ? a.Light : a.Fog), x, y, sx, sx);
            }
            // Lanterns / lamp warmth per world: two tiles repeat every 1440.
            float wx = worldX % TileW; if (wx < 0) wx += TileW;
            // The lamp set is drawn twice, one tile apart, so lamps near the wrap seam appear from
            // both sides.
            for (int tile = 0; tile < 2; tile++)
            {
                float baseX = tile == 0 ? 0 : TileW;
                for (int i = 0; i < LightX.Length; i++)
                {
                    float x = LightX[i] - wx + baseX;
                    // Culls lamps more than 40 pixels off the 720-wide screen.
                    if (x < -40 || x > 760f) continue;
                    // Each lamp's time is offset by 1.7 per index, so their flickers fall out of
                    // step.
                    Lamp(g, a, x, t + i * 1.7f);
                }
            }
            // The glow at (319, 334) gets 18 in Frost and 24 elsewhere as its last Glow argument.
            int bossGlow = a.Biome == Biome.Frost ? 12 : 18;
            Glow(g, a.Light, 319f, 334f, 205f, 32f, bossGlow + 6);

            // Elite build-up: crimson tint and a thin red glow on the horizon before the spawn.
            if (elite)
            {
                // Centred on the scrolled light position dx, sized from the light's radius.
                Glow(g, Color.FromArgb(190, 40, 44), dx, _moonY, _moonR * 1.9f, _moonR * 1.7f, 72);
                // A full-screen crimson tint at alpha 30.
                R(g, Color.FromArgb(30, 168, 32, 38), 0, 0, W, H);
            }
            // Dark birds flapping across the sky.
            if (a.Biome != Biome.Frost && a.Biome != Biome.Abyss)
            {
                for (int k = 0; k < 5; k++)
                {
                    // Speeds run 16 to 36. The 840 wrap moves each bird from x 780 down to -60, so
                    // it enters and leaves off-screen.
                    float sp = 16 + k * 5;
                    float sx = 780 - (t * sp + k * 137) % 840;
                    float sy = 42 + k * 21 + (float)Math.Sin(t * 0.8f + k * 2.1f) * 14;
                    // A fast sine (12 rad/s) drives the wingbeat. Its absolute value lifts both
                    // wing tips by up to 2.2 pixels.
                    float sl = (float)Math.Sin(t * 12f + k * 1.7f);
                    Color sc = Color.FromArgb(150, Shade(a.SkyTop, 0.35));
                    R(g, sc, sx - 1, sy, 3, 2);
                    // d = -1 and d = 1 mirror one triangle into left and right wings around the
                    // body block.
                    for (int d = -1; d <= 1; d += 2) Tri(g, sc, sx, sy, sx + d * 5, sy - (float)Math.Abs(sl) * 2.2f, sx + d * 3, sy + 1.6f);
                }
            }
            // Kill flash: soft cool-white wash over the sky.
            if (flash > 0.01f)
            {
                // Flash is clamped to 1 and mapped to 0–120 alpha. The sky above row 290 gets the
                // full wash and the ground a third: flash 0.5 gives 60 and 20.
                int fa = (int)(Math.Min(1f, flash) * 120);
                R(g, Color.FromArgb(fa, 214, 226, 255), 0, 0, W, 290);
                R(g, Color.FromArgb(fa / 3, 214, 226, 255), 0, 290, W, H - 290);
            }
        }

        /// <summary>
        /// True only for Ramparts, Marsh and Abyss.
        /// </summary>
        public static bool Stormy(int areaIdx) => Areas.All[areaIdx].Biome == Biome.Ramparts ||
            Areas.All[areaIdx].Biome == Biome.Marsh || Areas.All[areaIdx].Biome == Biome.Abyss;

        // ------------------------------------------------------------------ backdrops
        // Each layer is its own cached 2x bitmap tiling every 1440 display px; the layers
        // are rebuilt when the area changes.

        // A sparse-dither cloud bank: column-varying density, alphas stay on the art's alpha ramp.
        static void CloudVeil(Graphics g, float x, float y, float w, float h, Color c)
        {
            // Six vertical strips make up the cloud. A sine over the strip centres peaks
            // mid-cloud, so the end strips get bulge 0.26 (about 0.58h tall) and the middle ones
            // 0.97 (about 1.22h).
            int cols = 6;
            for (int i = 0; i < cols; i++)
            {
                float t = (i + 0.5f) / cols, bulge = (float)Math.Sin(t * Math.PI);
                float bh = h * (0.35f + bulge * 0.9f);
                // Strip alpha is the colour's own alpha times 0.35–1.0 by bulge. The extra pixel
                // of width closes seams between neighbouring strips.
                R(g, Af(c.A / 255.0 * (0.35 + bulge * 0.65), c), x - w / 2 + w * i / cols, y - bh / 2, w / cols + 1, bh);
            }
        }

        /// <summary>Ordered paper grain baked once: ~30% dark flecks, ~14% light motes,
        /// 2x-expanded to the composed bitmap.</summary>
        public static Bitmap GrainTex()
        {
            // Built once and then returned from the cache. The fixed seed gives the same pattern
            // on every run.
            if (_grain != null) return _grain;
            var rng = new Random(90210);
            // Work in the composed bitmap's own 32bppPArgb form (premultiplied BGRA ints) and
            // splat each fleck as a 2x2 block via LockBits.
            var px = new int[RW * RH];
            // One roll per display pixel: under 30 gives a dark fleck (alpha 5–13), 30–43 a light
            // mote (alpha 4–10), and the other 56% stay fully transparent at zero.
            for (int y = 0; y < H; y++)
                for (int x = 0; x < W; x++)
                {
                    int r = rng.Next(100);
                    int l, a;
                    if (r < 30) { l = 0; a = 5 + rng.Next(9); }
                    else if (r < 44) { l = 255; a = 4 + rng.Next(7); }
                    else continue;
                    // The channels are premultiplied by alpha, so dark flecks store 0 colour and
                    // light motes store colour equal to alpha; a light mote with a = 8 packs to
                    // 0x08080808.
                    int p = (a << 24) | (l * a / 255 << 16) | (l * a / 255 << 8) | (l * a / 255);
                    for (int sy = 0; sy < SS; sy++)
                    {
                        // Each display pixel fills an SS by SS block of the real-size buffer.
                        int row = (y * SS + sy) * RW + x * SS;
                        for (int sx = 0; sx < SS; sx++) px[row + sx] = p;
                    }
                }
            _grain = new Bitmap(RW, RH, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            var bd = _grain.LockBits(new Rectangle(0, 0, RW, RH), System.Drawing.Imaging.ImageLockMode.WriteOnly, System.Drawing.Imaging.PixelFormat.Format32bppPArgb);
            try
            {
                // Rows are copied one at a time at bd.Stride, so the layout holds even if a locked
                // row is padded. The finally unlocks the bitmap even if a copy throws.
                for (int row = 0; row < RH; row++)
                    System.Runtime.InteropServices.Marshal.Copy(px, row * RW, bd.Scan0 + row * bd.Stride, RW);
            }
            finally { _grain.UnlockBits(bd); }
            return _grain;
        }

        // An elongated, soft, dithered fog bank (staircase stack of rounded spans).
        static void FogBank(Graphics g, float x, float y, float w, float h, Color c)
        {
            // Five horizontal strips, each h/5 tall with one pixel of overlap. Widths shrink from
            // w to 0.55w going down, each strip centred under the last.
            int seg = 5;
            for (int i = 0; i < seg; i++)
            {
                float f = i / (float)(seg - 1);
                float sw = w * (1f - f * 0.45f);
                R(g, c, x + (w - sw) / 2f, y + i * (h / seg), sw, h / seg + 1);
            }
        }

        // Warm point light: a bobbing wisp in the marsh and abyss, elsewhere a glow with a
        // stacked, wobbling flame (three on braziers, with rising sparks).
        static void Lamp(Graphics g, Area a, float x, float t)
        {
            // The product of two sines lies in [-1, 1], so flick stays between 0.44 and 1.0 and
            // scales every alpha below.
            float flick = 0.72f + 0.28f * (float)Math.Sin(t * 9.3f) * (float)Math.Sin(t * 4.1f + 1.2f);
            Color c = a.Light;
            if (a.Biome == Biome.Marsh || a.Biome == Biome.Abyss)
            {
                // The Marsh and Abyss wisp bobs ±9 around row 288. It returns before any flame
                // drawing.
                float wy = 288f + (float)Math.Sin(t * 1.3f) * 9f;
                Glow(g, c, x, wy, 17f, 17f, (int)(84f * flick));
                R(g, Color.FromArgb(240, Blend(c, Color.White, 0.5)), x - 1, wy - 1, 3, 3);
                return;
            }
            bool brazier = a.Biome == Biome.Ramparts || a.Biome == Biome.Cathedral;
            bool cold = a.Biome == Biome.Crypt || a.Biome == Biome.Frost;
            // Braziers (Ramparts, Cathedral) sit at 300, cold lamps (Crypt, Frost) at 288 and the
            // rest at 294. Row step and flame colours follow the same split.
            float baseY = brazier ? 300f : cold ? 288f : 294f;
            int flames = brazier ? 3 : 1;
            float spread = brazier ? 5f : 0f;
            float step = brazier ? 1.5f : cold ? 1.7f : 2f;
            Color tip = cold ? Color.FromArgb(226, 244, 255) : Color.FromArgb(255, 252, 226);
            Glow(g, c, x, baseY - 5, brazier ? 26 : 21, brazier ? 25 : 21, (int)((brazier ? 76 : 60) * flick));
            for (int q = 0; q < flames; q++)
            {
                // With three brazier flames and spread 5, the flames sit at x−5, x and x+5; a
                // single flame is centred.
                float fx = x + (q - (flames - 1) * 0.5f) * spread;
                float ph = t * 11f + q * 2.3f;
                int rows = brazier ? 8 : cold ? 8 : 9;
                for (int v = 0; v < rows; v++)
                {
                    float k = v / (float)(rows - 1);
                    // k runs from 0 at the base to 1 at the tip. Width falls with 1 − k² to a
                    // 1-pixel tip: a brazier flame goes from 5.5 to 1.
                    float fw = (brazier ? 4.5f : 5f) * (1f - k * k) + 1f;
                    // Sway grows toward the tip, so the base stays anchored.
                    float wob = (float)Math.Sin(ph + v * 0.9f) * (1.6f * k);
                    // The lower 45% blends from a darkened light colour up to the light colour;
                    // above that it blends toward the tip colour.
                    Color fc = k < 0.45f ? Blend(Shade(c, 0.75), c, k / 0.45f) : Blend(c, tip, (k - 0.45f) / 0.55f);
                    // Each row is step + 0.6 tall, so rows overlap and leave no gaps.
                    R(g, Color.FromArgb((int)(240f * flick), fc), fx - fw / 2f + wob, baseY - v * step, fw, step + 0.6f);
                }
            }
            // A small bright core 12 pixels above the base.
            R(g, Color.FromArgb((int)(220f * flick), tip), x - 1, baseY - 12, 2, 4);
            if (brazier)
            {
                for (int k = 0; k < 4; k++)
                {
                    // pp cycles 0 to 1 about every 1.67 s, offset by 0.27 per spark. A spark rises
                    // 34 pixels and fades to zero alpha as pp nears 1.
                    float pp = (t * 0.6f + k * 0.27f) % 1f;
                    R(g, Color.FromArgb((int)(200f * (1 - pp) * flick), tip),
                        x - 5 + (float)Math.Sin(t * 2f + k * 2f) * 6, baseY - 16 - pp * 34, 2, 2);
                }
            }
        }

        static Bitmap Vignette()
        {
            // Built once with a fixed seed, so the grain is identical on every run.
            if (_vig != null) return _vig;
            var px = new Px(W, H, SS);
            var rng = new Random(9173);
            // The centre sits at 46% of the height, a little above the middle. irad is the
            // distance from it to a top corner.
            float cx = px.RealW / 2f, cy = px.RealH * 0.46f;
            float irad = (float)Math.Sqrt(cx * cx + cy * cy);
            // Darkened edges plus a sparse film grain.
            for (int y = 0; y < px.RealH; y++)
                for (int x = 0; x < px.RealW; x++)
                {
                    float nx = (x - cx) / irad, ny = (y - cy) / irad;
                    double r = Math.Sqrt(nx * nx + ny * ny) * 1.35;
                    // Alpha is 390 × (r − 0.42)², zero inside r = 0.42 and capped at 165. A top
                    // corner has r = 1.35, giving about 337, which clamps to 165.
                    int alpha = (int)(150 * Math.Max(0, r - 0.42) * Math.Max(0, r - 0.42) * 2.6);
                    if (alpha > 0) px.RSet(x, y, Color.FromArgb(Math.Min(165, alpha), 4, 3, 8));
                    // About 1 in 11 pixels also gets a faint white (alpha 10) or black (alpha 14)
                    // speck.
                    if (rng.Next(11) == 0)
                        px.ROver(x, y, rng.Next(2) == 0 ? Color.FromArgb(10, 255, 255, 255) : Color.FromArgb(14, 0, 0, 0));
                }
            _vig = px.ToBitmap();
            return _vig;
        }

        /// <summary>Foreground silhouettes (nearest parallax, fastest scroll) — drawn after the
        /// figures so they sit in front.</summary>
        public static void DrawForeground(Graphics g, float worldX)
        {
            // Nothing is drawn until EnsureLayers has built the overlay.
            if (_over == null) return;
            // Scrolls at 1.35 times worldX, faster than the fore layer's 1.0, so these silhouettes
            // read as nearest.
            float off = (worldX * 1.35f) % TileW; if (off < 0) off += TileW;
            int sx = (int)(off * SS);
            // Bottom-aligns the overlay with the canvas, so a shorter overlay bitmap still sits on
            // the floor.
            int dy = RH - _over.Height;
            // Pixel-exact crop, wrapping around the tile.
            int c1 = Math.Min(RW, _over.Width - sx);
            if (c1 > 0) g.DrawImage(_over, new Rectangle(0, dy, c1, _over.Height), sx, 0, c1, _over.Height, GraphicsUnit.Pixel);
            if (c1 < RW) g.DrawImage(_over, new Rectangle(Math.Max(0, c1), dy, RW - Math.Max(0, c1), _over.Height), 0, 0, RW - Math.Max(0, c1), _over.Height, GraphicsUnit.Pixel);
        }

        /// <summary>
        /// Shared finish for the deep, far and mid layers: textured, roughened twice, then hazed
        /// toward a sky-bottom and fog blend around Horizon. The deeper the layer, the larger the
        /// near and far values it passes (mid 0.10/0.24, far 0.30/0.50, deep 0.58/0.74).
        /// </summary>
        static Bitmap Air(Px p, Area a, double near, double far, double tex)
        {
            // Texture, roughen, then haze toward the horizon.
            p.Texture(7, tex, 4);
            p.Roughen(3, 0.5); p.Roughen(9, 0.3);
            p.Haze(Blend(a.SkyBot, a.Fog, 0.42), near, far, Horizon);
            return p.ToBitmap();
        }

        /// <summary>Draws a depth layer at the given scroll offset (wraps every tile).</summary>
        static void Layer(Graphics g, Bitmap b, float off)
        {
            // The offset is wrapped into [0, 1440) display pixels, with a fix for negatives, then
            // scaled to real pixels.
            float o = off % TileW;
            if (o < 0) o += TileW;
            int sx = (int)(o * SS);
            // The same two-part crop as DrawForeground: the tail of the tile first, then its head
            // fills any columns still short of RW.
            int c1 = Math.Min(RW, b.Width - sx);
            if (c1 > 0) g.DrawImage(b, new Rectangle(0, 0, c1, b.Height), sx, 0, c1, b.Height, GraphicsUnit.Pixel);
            if (c1 < RW) g.DrawImage(b, new Rectangle(Math.Max(0, c1), 0, RW - Math.Max(0, c1), b.Height), 0, 0, RW - Math.Max(0, c1), b.Height, GraphicsUnit.Pixel);
        }

        // --------------------------------------------------------------- backdrop makers

        // Sky: the classic hand-dithered gradient + stars, then the
        // per-world phenomenon (aurora / torch smoke / void rift).
        static Bitmap MakeSky(Area a, int seed)
        {
            // band and skyBot are in real rows. The gradient reaches SkyBot at real row 540 and
            // holds that colour down to 592.
            var p = new Px(TileW, H, SS);
            int band = 296 * p.S, skyBot = 270 * p.S;
            for (int y = 0; y < band; y++)
            {
                double v = Math.Min(1, y / (double)skyBot);
                // The top 55% of the gradient blends SkyTop to SkyMid and the rest SkyMid to
                // SkyBot.
                Color c = v < 0.55 ? Blend(a.SkyTop, a.SkyMid, v / 0.55) : Blend(a.SkyMid, a.SkyBot, (v - 0.55) / 0.45);
                for (int x = 0; x < p.RealW; x++) p.RDither(x, y, c, 4);
            }
            // Stars.
            var rng = new Random(seed * 977 + 13);
            // 460 stars in the Abyss, 60 in the Cathedral, 240 elsewhere.
            int n = a.Biome == Biome.Abyss ? 460 : a.Biome == Biome.Cathedral ? 60 : 240;
            for (int i = 0; i < n; i++)
            {
                int x = rng.Next(TileW), y = rng.Next(216), al = 30 + rng.Next(190);
                p.Over(x, y, Color.FromArgb(al, 255, 250, 236));
                // One star in 14 gets four neighbours at a third of its alpha.
                if (rng.Next(14) == 0) // a few soft specks: sparse-dither 5-point blur
                {
                    var dim = Color.FromArgb(al / 3, 255, 250, 236);
                    p.Over(x + 1, y, dim); p.Over(x - 1, y, dim); p.Over(x, y + 1, dim); p.Over(x, y - 1, dim);
                }
            }

            // Sun position in the sky.
            float mx = 624f, my = 66f;
            // Veiled sun: veined, dithered cloud lit from the sun's position; fainter in the abyss.
            float si = a.Biome == Biome.Abyss ? 0.45f : 1f;
            // The cloud covers rows 0 to 237 across the full 1440-wide tile.
            int ar = 238;
            Color sunHi = Shade(a.SkyTop, 0.40), sunW = Blend(a.Moon, a.SkyBot, 0.16), sunVeil = Blend(a.Moon, a.SkyMid, 0.55);
            for (int d = 0; d < ar; d++)
            {
                double f = (float)d / ar;
                // Density falls from 1.08 at the top row to about 0.30 at the bottom, and the
                // Abyss scales it by 0.45 more, so the clouds thin out downward.
                float density = (float)(1 - f) * 0.78f + 0.30f;
                float ang = d * 0.85f + seed * 37;
                for (int nx = 0; nx < TileW; nx++)
                {
                    float dn = Px.Fbm(nx * 0.35555556f + seed * 53, ang) * density * si;
                    // Noise below 0.30 leaves the pixel untouched. core ramps opacity from 0 to 1
                    // as dn goes from 0.30 to 0.52.
                    if (dn < 0.30f) continue;
                    float core = Math.Min(1f, (dn - 0.30f) / 0.22f);
                    float sdx = mx - nx, sdy = my - d;
                    float dist = Math.Max(12f, (float)Math.Sqrt(sdx * sdx + sdy * sdy));
                    float ux = sdx / dist, uy = sdy / dist;
                    // A second noise sample, 22 units toward the sun. Where density drops toward
                    // the sun, the difference marks a lit edge.
                    float dny = Px.Fbm((nx + ux * 22f) * 0.35555556f + seed * 53, (d + uy * 22f) * 0.85f + seed * 37) * density * si;
                    float vein = Math.Max(0, dn - dny) * 6;
                    float dk = Math.Max(0f, 1f - dist / 480f);
                    // The edge light is boosted within 480 units of the sun (dk) and clamped to 1.
                    vein = Math.Min(1, vein * (0.35f + dk * 1.3f));
                    Color c = Blend(sunHi, sunW, vein);
                    // Alpha rises from 165 to 255 with the edge light, scaled by core and capped
                    // at 245.
                    int al = (int)(core * (165 + vein * 90));
                    p.Over(nx, d, Color.FromArgb(Math.Min(245, al), c));
                }
            }
            // Soft bloom behind the sun.
            if (a.Biome != Biome.Abyss)
                for (int d = 0; d < ar; d++)
                    for (int nx = 0; nx < TileW; nx++)
                    {
                        // An elliptical falloff, with x distances scaled by 0.8 and y by 1.5,
                        // normalised to radius 340. Alpha is 88 × (1 − t)²: 88 at the sun and
                        // about 49 at 212 pixels sideways, where t is 0.25.
                        float gdx = (mx - nx) * 0.8f, gdy = (my - d) * 1.5f;
                        float t = (gdx * gdx + gdy * gdy) / (340f * 340f);
                        if (t > 1) continue;
                        float b = (1 - t) * (1 - t);
                        p.Over(nx, d, Color.FromArgb((int)(88 * b), sunVeil));
                    }
            // Only Moon sets this to true. Cathedral and Abyss set the light position directly,
            // and DrawAmbient reads both for its god rays.
            _hasMoon = false;
            switch (a.Biome)
            {
                case Biome.Frost:
                    // The aurora is drawn first so the moon lands on top of it.
                    Aurora(p, a, rng);
                    Moon(p, a, 624, 62, 30);
                    break;
                case Biome.Cathedral: SmokeStacks(p, a, rng); EmberHaze(p, a); _moonX = 600; _moonY = 118; _moonR = 30; break;
                case Biome.Abyss: VoidRift(p, a, rng); _moonX = 620; _moonY = 96; _moonR = 28; break;
                case Biome.Bones: Moon(p, a, 640, 70, 34); break;
                default: Moon(p, a, 624, 66, 32); break;
            }
            return p.ToBitmap();
        }

        /// <summary>Round moon with a soft halo and a few craters.</summary>
        static void Moon(Px p, Area a, int mx, int my, int mr)
        {
            // Stores the position and radius that DrawAmbient later uses for the rays and the
            // elite glow.
            _moonX = mx; _moonY = my; _moonR = mr; _hasMoon = true;
            for (int dy = -mr * 4; dy <= mr * 4; dy++)
                for (int dx = -mr * 4; dx <= mr * 4; dx++)
                {
                    double d = Math.Sqrt(dx * dx + dy * dy);
                    if (d > mr && d <= mr * 4)
                    {
                        // The halo fades from 1 at the rim to 0 at four radii, with alpha 58 × g².
                        // With radius 32, a pixel at distance 64 has g ≈ 0.67 and alpha 25.
                        double g = 1 - (d - mr) / (mr * 3d);
                        int al = (int)(58 * g * g);
                        if (al > 0) p.Over(mx + dx, my + dy, Color.FromArgb(al, a.Moon));
                    }
                }
            Disc(p, mx, my, mr, a.Moon);
            // Crater offsets and sizes are fixed pixels, not scaled by mr.
            Disc(p, mx - 8, my - 7, 6, Shade(a.Moon, 0.87));
            Disc(p, mx + 7, my + 5, 8, Shade(a.Moon, 0.85));
            Disc(p, mx - 2, my + 13, 4, Shade(a.Moon, 0.9));
            Disc(p, mx + 13, my - 12, 3, Shade(a.Moon, 0.93));
            Disc(p, mx - 14, my + 4, 3, Shade(a.Moon, 0.9));
        }

        // Faint, dithered aurora sine ribbons.
        static void Aurora(Px p, Area a, Random rng)
        {
            for (int ribbon = 0; ribbon < 4; ribbon++)
            {
                double ph = rng.NextDouble() * 6;
                // Ribbon base rows are 40, 66, 92 and 118, each with a wiggle of up to ±25 from
                // two sines.
                int amp = 40 + ribbon * 26;
                Color c = Blend(a.Accent, a.Moon, ribbon * 0.2);
                for (int x = 0; x < TileW; x++)
                {
                    int y = amp + (int)(18 * Math.Sin(x * 0.011 + ph) + 7 * Math.Sin(x * 0.031 + ph * 2));
                    // Width ranges 6 to 26, so the division below never sees zero.
                    int width = 16 + (int)(10 * Math.Sin(x * 0.017 + ph));
                    for (int d = 0; d < width; d++)
                    {
                        int al = (int)(46 * (1 - d / (double)width));
                        // (x + d) & 3 skips one pixel in four along diagonals as a dither. Alpha
                        // fades from 46 at the ribbon top to near 0 at its bottom.
                        if ((x + d & 3) != 3) p.Over(x, y + d, Color.FromArgb(al, c));
                    }
                }
            }
        }

        // Rising smoke stacks (Cathedral torches): dithered vertical bands that sway slightly.
        static void SmokeStacks(Px p, Area a, Random rng)
        {
            for (int s = 0; s < 5; s++)
            {
                int bx = rng.Next(TileW);
                for (int y = 250; y > 10; y--)
                {
                    // Each stack rises from row 250 to row 11. Width grows by one pixel for every
                    // 7 rows of rise, and sway grows with height.
                    int w = 5 + (250 - y) / 7;
                    int sway = (int)(Math.Sin(y * 0.04 + s) * (250 - y) * 0.1);
                    // Alpha falls from 40 at the base to 11 at the top.
                    int al = Math.Max(0, 40 - (250 - y) / 8);
                    for (int d = -w / 2; d <= w / 2; d++)
                        if ((d + y & 1) == 0) p.Over(((bx + sway + d) % TileW + TileW) % TileW, y, Color.FromArgb(al, 22, 14, 12));
                }
            }
        }

        // Warm ember haze along the cathedral horizon.
        static void EmberHaze(Px p, Area a)
        {
            for (int y = 180; y < 290; y++)
            {
                // Alpha peaks at 48 on row 240 and falls linearly with distance: about 6 at row
                // 180 and 14 at row 289.
                int al = (int)(48 * (1 - Math.Abs(y - 240) / 70.0));
                if (al <= 0) continue;
                for (int x = 0; x < TileW; x++)
                    if ((x + y & 1) == 0) p.Over(x, y, Color.FromArgb(al, a.Accent));
            }
        }

        // Abyssal voidlight rift: sparse accent sprinkle around a dark tear.
        static void VoidRift(Px p, Area a, Random rng)
        {
            // The same centre that MakeSky stores as the Abyss light position, so the rays come
            // from the rift.
            int cx = 620, cy = 96;
            for (int i = 0; i < 90; i++)
            {
                double ang = rng.NextDouble() * Math.PI * 2, rr = 18 + rng.NextDouble() * 62;
                // Specks fall on an ellipse stretched 1.5 wide and 0.55 tall. Their alpha fades
                // from about 70 at radius 18 to nearly 0 at 80.
                int x = cx + (int)(Math.Cos(ang) * rr * 1.5), y = cy + (int)(Math.Sin(ang) * rr * 0.55);
                int al = (int)(90 * (1 - rr / 80));
                p.Over(x, y, Color.FromArgb(Math.Max(0, al), a.Accent));
            }
            for (int dy = -26; dy <= 26; dy++)
            {
                // The tear's half-width is 52 at the centre row, narrowing to about 33 at rows
                // ±26.
                int half = (int)(52 * Math.Cos(dy / 30.0));
                for (int dx = -half; dx <= half; dx++)
                {
                    // An elliptical falloff sets the dark alpha, up to 150 at the centre. The +1
                    // keeps the divisor above zero.
                    double t = 1 - Math.Sqrt(dx * dx / (double)(half * half + 1) + dy * dy / 700.0);
                    int al = (int)(150 * Math.Max(0, t));
                    p.Over(cx + dx, cy + dy, Color.FromArgb(al, 3, 2, 6));
                }
            }
            // 40 bright points on an ellipse 54 wide and 28 tall outline the tear.
            for (int i = 0; i < 40; i++)
            {
                double ang = rng.NextDouble() * Math.PI * 2;
                int x = cx + (int)(Math.Cos(ang) * 54), y = cy + (int)(Math.Sin(ang) * 28);
                p.Over(x, y, Color.FromArgb(120, a.Accent));
            }
        }

        /// <summary>Deep layer: distant ridgeline with towers and spires; floating slabs in the abyss.</summary>
        static Bitmap MakeDeep(Area a, int seed)
        {
            var p = new Px(TileW, H, SS);
            // The seed differs from the sky's, so the same area index gives an unrelated pattern.
            var rng = new Random(seed * 211 + 37);
            // Colours are blended 68% toward the sky bottom, so the deep layer sits mostly in the
            // sky's tone.
            Color col = Blend(a.Far, a.SkyBot, 0.68), col2 = Blend(col, a.SkyBot, 0.35);
            if (a.Biome == Biome.Abyss)
            {
                for (int k = 0; k < 5; k++)
                {
                    // Abyss gets five floating slabs in place of a ridgeline, each with a 1-pixel
                    // lighter left edge.
                    int cx = rng.Next(TileW), by = 96 + rng.Next(80), sp = 8 + rng.Next(14), sh = 60 + rng.Next(90);
                    p.Rect(cx, by, sp, sh, col); p.Rect(cx, by, 1, sh, col2);
                }
                return Air(p, a, 0.58, 0.74, 0.05);
            }
            for (int x = 0; x < TileW; x++)
            {
                // Three summed sines (periods 583, 251, 97) put the crest between about rows 92
                // and 212.
                int y = (int)(152 + 34 * Math.Sin(x * Math.PI * 2 / 583 + 0.6) + 18 * Math.Sin(x * Math.PI * 2 / 251 + 2.4) + 8 * Math.Sin(x * Math.PI * 2 / 97));
                // The ridge is filled down to row 270. Its top three rows get the lighter crest
                // colour.
                for (int d = Math.Max(0, y); d < 270; d++) p.Dither(x, d, col, 4);
                for (int d = Math.Max(0, y); d < y + 3; d++) p.Dither(x, d, col2, 4);
            }
            // Marsh gets 5 towers and the other biomes 12.
            int nn = a.Biome == Biome.Marsh ? 5 : 12;
            for (int i = 0; i < nn; i++)
            {
                int cx = rng.Next(TileW), hh = 40 + rng.Next(64), ww = 6 + rng.Next(7);
                // Each tower runs 60 rows below row 176 so its base sinks into the ridge. A spire
                // 4 pixels wider caps it.
                p.Rect(cx, 176 - hh, ww, hh + 60, col); p.Rect(cx, 176 - hh, 1, hh + 60, col2);
                Spire(p, cx - 2, 176 - hh, ww + 4, 14 + rng.Next(12), col);
            }
            return Air(p, a, 0.58, 0.74, 0.05);
        }

        /// <summary>Far layer: own ridgeline per world.</summary>
        static Bitmap MakeFar(Area a, int seed)
        {
            var p = new Px(TileW, H, SS);
            Color col = Blend(a.Far, a.SkyBot, 0.42), col2 = a.Far;
            if (a.Biome == Biome.Abyss)
            {
                var rng = new Random(seed * 41 + 7);
                for (int k = 0; k < 9; k++)
                {
                    // Abyss gets nine floating islands with a brighter top line and hanging roots
                    // every 3 columns.
                    int cx = rng.Next(TileW), by = 120 + rng.Next(120), sp = 18 + rng.Next(46), sh = 10 + rng.Next(30);
                    p.Rect(cx, by, sp, sh, col); p.Rect(cx, by, sp, 1, Shade(col, 1.5));
                    for (int d = 0; d < sp; d += 3) p.Rect(cx + d, by + sh, 1, 2 + rng.Next(9), Shade(col, 0.7));
                }
                return Air(p, a, 0.30, 0.50, 0.08);
            }
            // Frost and Bones use 1.9 times the main ridge amplitude for a mountain range.
            bool range = a.Biome == Biome.Frost || a.Biome == Biome.Bones;
            for (int x = 0; x < TileW; x++)
            {
                double amp = range ? 1.9 : 1;
                int y = (int)(186 + 26 * amp * Math.Sin(x * Math.PI * 2 / 640) + 13 * Math.Sin(x * Math.PI * 2 / 213 + 1.1) + 6 * Math.Sin(x * Math.PI * 2 / 91 + 2.3));
                for (int d = Math.Max(0, y); d < 280; d++) p.Dither(x, d, col, 5);
                // A second, nearer ridge around row 214 in the full Far colour sits in front of
                // the first.
                int y2 = (int)(214 + 16 * Math.Sin(x * Math.PI * 2 / 320 + 2) + 8 * Math.Sin(x * Math.PI * 2 / 128));
                for (int d = y2; d < 280; d++) p.Dither(x, d, col2, 5);
                // Frost caps the first ridge with five rows of snow 1.9 times brighter.
                if (a.Biome == Biome.Frost)
                    for (int d = Math.Max(0, y); d < y + 5; d++) p.Dither(x, d, Shade(col, 1.9), 6);
            }
            // Horizon haze so the crest doesn't read as a hard skyline.
            for (int k = 0; k < 26; k++)
            { Color h = Color.FromArgb(46 - k, a.Fog); for (int x = 0; x < TileW; x++) if ((x + k * 3 & 3) != 3) p.Over(x, 230 + k, h); }
            // Rows 230 to 255 get fog at alpha 46 falling to 21, each skipping one pixel in four.
            return Air(p, a, 0.30, 0.50, 0.08);
        }

        /// <summary>Mid layer: own clutter and spires per world, then the shared props.</summary>
        static Bitmap MakeMid(Area a, int seed)
        {
            var p = new Px(TileW, H, SS);
            // Any biome not listed falls through to the graveyard clutter.
            switch (a.Biome)
            {
                case Biome.Ramparts: MidRamparts(p, a, seed); break;
                case Biome.Crypt: MidCrypt(p, a, seed); break;
                case Biome.Marsh: MidMarsh(p, a, seed); break;
                case Biome.Frost: MidFrost(p, a, seed); break;
                case Biome.Cathedral: MidCathedral(p, a, seed); break;
                case Biome.Bones: MidBones(p, a, seed); break;
                case Biome.Abyss: MidAbyss(p, a, seed); break;
                default: MidGraveyard(p, a, seed); break;
            }
            // The shared props go on after every biome's own clutter.
            MidProps(p, a, seed);
            // The mid layer passes Air the lowest haze values of the three layers.
            return Air(p, a, 0.10, 0.24, 0.11);
        }
    }
}
