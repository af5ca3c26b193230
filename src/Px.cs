/*
 * Draws pixel art into a private straight-alpha ARGB int buffer whose size is the virtual size
 * times an integer scale, then hands it out as a premultiplied GDI+ Bitmap. Virtual-pixel calls
 * such as Set, Rect and Dither multiply their coordinates by the scale and pass them to RSet,
 * ROver and RRect, which clip to the buffer. Whole-canvas passes (Haze, Roughen, Texture) rewrite
 * the buffer in place after shapes are drawn. Texture reads a shared 512x512 tiling noise field
 * that is built once, on first use. ToBitmap is the only output and can be called any number of
 * times.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;

namespace ClickerSouls
{
    // A small pixel canvas drawn at a virtual size and stored at an integer scale. Sampling
    // and tinting are done on raw int[] ARGB buffers — calling Bitmap.GetPixel/SetPixel once
    // per pixel is the difference between a game and a slideshow.
    internal sealed class Px
    {
        /// <summary>
        /// Fbm coordinates wrap at this size, so noise sampled past the edge continues seamlessly.
        /// </summary>
        public const int NTileSize = 512;
        private readonly int _w, _h;   // real (pixel) size
        private readonly int _vw, _vh; // virtual (art) size
        private readonly int _s;       // scale from virtual to real pixels
        /// <summary>
        /// Indexed as y * _w + x in real pixels. Alpha is in the top byte, and the colour channels
        /// are not premultiplied until ToBitmap.
        /// </summary>
        private readonly int[] _buf;   // straight alpha ARGB

        public Px(int vw, int vh) : this(vw, vh, 1) { }

        public Px(int vw, int vh, int s)
        {
            // A scale below 1 is raised to 1, so the buffer is never empty for a non-empty art
            // size.
            _s = Math.Max(1, s);
            _vw = vw; _vh = vh;            // what callers index on
            _w = vw * _s; _h = vh * _s;    // what we actually store
            _buf = new int[_w * _h];
        }

        public int W { get { return _vw; } }
        public int H { get { return _vh; } }
        public int RealW { get { return _w; } }
        public int RealH { get { return _h; } }
        public int S { get { return _s; } }

        // ---- real-pixel primitives: what the tiles are built from ----
        public void RSet(int x, int y, Color c)
        {
            // Writes outside the buffer are dropped silently, so shapes may run off the canvas.
            if (x < 0 || y < 0 || x >= _w || y >= _h) return;
            _buf[y * _w + x] = c.ToArgb();
        }

        public void ROver(int x, int y, Color c)
        {
            if (x < 0 || y < 0 || x >= _w || y >= _h || c.A == 0) return;
            int i = y * _w + x;
            // An opaque source simply replaces the pixel, skipping the blend maths.
            if (c.A == 255) { _buf[i] = c.ToArgb(); return; }
            int d = _buf[i];
            int da = (d >> 24) & 255;
            // Straight-alpha "over": output alpha is sa + da(1 - sa). A half-transparent source on
            // an opaque pixel gives alpha 1 and colour about half source, half destination. On a
            // transparent pixel it gives the source colour at alpha sa.
            double sa = c.A / 255.0, oa = sa + (da / 255.0) * (1 - sa);
            if (oa <= 0) { _buf[i] = 0; return; }
            int r = (d >> 16) & 255, g = (d >> 8) & 255, b = d & 255;
            // Each channel is weighted by its own coverage, then divided by the output alpha to
            // return to straight alpha.
            int nr = (int)((c.R * sa + r * (da / 255.0) * (1 - sa)) / oa);
            int ng = (int)((c.G * sa + g * (da / 255.0) * (1 - sa)) / oa);
            int nb = (int)((c.B * sa + b * (da / 255.0) * (1 - sa)) / oa);
            _buf[i] = ((int)(oa * 255) << 24) | (Cl(nr) << 16) | (Cl(ng) << 8) | Cl(nb);
        }

        public void RRect(int x, int y, int w, int h, Color c)
        {
            if (c.A == 0 || w <= 0 || h <= 0) return;
            // Clips the rectangle to the buffer. A rectangle entirely off the canvas leaves an
            // empty range, so the loops do not run.
            int x0 = Math.Max(0, x), y0 = Math.Max(0, y);
            int x1 = Math.Min(_w, x + w), y1 = Math.Min(_h, y + h);
            if (c.A == 255)
            {
                int v = c.ToArgb();
                for (int yy = y0; yy < y1; yy++)
                {
                    int row = yy * _w;
                    for (int xx = x0; xx < x1; xx++) _buf[row + xx] = v;
                }
            }
            else
            {
                for (int yy = y0; yy < y1; yy++)
                    for (int xx = x0; xx < x1; xx++) ROver(xx, yy, c);
            }
        }

        // Ordered dither around the colour you want, quantised to the given step - this is what
        // lets light and shade meet up between pixels instead of sitting on top of each other.
        public void RDither(int x, int y, Color c, int step)
        {
            // Bayer entries run 0..15, so o is -8..7, and o * step / 16 nudges each channel by up
            // to about half a step either way, depending on the pixel's position in a 4x4 grid.
            int o = Bayer[(y & 3) << 2 | (x & 3)] - 8;
            RSet(x, y, Color.FromArgb(c.A,
                Q(c.R + o * step / 16, step), Q(c.G + o * step / 16, step), Q(c.B + o * step / 16, step)));
        }

        // ---- virtual-pixel wrappers: identical behaviour at scale 1 ----
        public void Set(int x, int y, Color c) { for (int yy = 0; yy < _s; yy++) for (int xx = 0; xx < _s; xx++) RSet(x * _s + xx, y * _s + yy, c); }
        /// <summary>
        /// Set writes the colour as it is, alpha included, through RSet; Over goes through RRect,
        /// which writes opaque colours directly and blends partly transparent ones with ROver.
        /// </summary>
        public void Over(int x, int y, Color c) { RRect(x * _s, y * _s, _s, _s, c); }
        public void Rect(int x, int y, int w, int h, Color c) { RRect(x * _s, y * _s, w * _s, h * _s, c); }
        public void VLine(int x, int y, int h, Color c) { Rect(x, y, 1, h, c); }
        public void HLine(int x, int y, int w, Color c) { Rect(x, y, w, 1, c); }

        public void Dither(int x, int y, Color c, int step)
        {
            // Each real pixel is dithered on its own, so at scale 3 one virtual pixel becomes a
            // 3x3 patch of the dither pattern.
            int bx = x * _s, by = y * _s;
            for (int yy = 0; yy < _s; yy++) for (int xx = 0; xx < _s; xx++) RDither(bx + xx, by + yy, c, step);
        }

        // Fractional rectangles, rounded to whole real pixels and never less than one wide.
        public void FRect(float x, float y, float w, float h, Color c)
        {
            // Rounds to the nearest real pixel: x = 1.3 at scale 3 is 3.9, which becomes 4. A
            // width that rounds to zero still covers one pixel.
            int x0 = (int)Math.Round(x * _s), y0 = (int)Math.Round(y * _s);
            int rw = Math.Max(1, (int)Math.Round(w * _s));
            int rh = Math.Max(1, (int)Math.Round(h * _s));
            RRect(x0, y0, rw, rh, c);
        }

        // A hairline at a fractional position, at least one real pixel thick.
        public void Hair(float x, float y, float w, float h, Color c)
        {
            int x0 = (int)Math.Round(x * _s), y0 = (int)Math.Round(y * _s);
            RRect(x0, y0, Math.Max(1, (int)Math.Round(w * _s)), Math.Max(1, (int)Math.Round(h * _s)), c);
        }

        /// <summary>
        /// Snaps v to the middle of its step-wide band. With step 16, 92 becomes 5 * 16 + 8 = 88
        /// and 107 becomes 104. The result is clamped to 0..255.
        /// </summary>
        private static int Q(int v, int step) { v = (v / step) * step + step / 2; return Cl(v); }

        private static int Cl(int v) { return v < 0 ? 0 : (v > 255 ? 255 : v); }

        // Haze: the far amount everywhere above the horizon, easing toward the near amount
        // at the bottom edge. Transparent pixels are left alone.
        public void Haze(Color c, double near, double far, int horizonY)
        {
            // Example: real height 300 with the horizon at real row 200 gives ground 100. Row 250
            // then has t = 0.5, so its amount is halfway between far and near.
            int hr = horizonY * _s;
            int ground = Math.Max(1, _h - hr);
            for (int y = 0; y < _h; y++)
            {
                double t = y <= hr ? 1.0 : 1.0 - ((double)(y - hr)) / ground;
                double a = far + (near - far) * (1 - t);
                if (a <= 0.001) continue;
                int row = y * _w;
                for (int x = 0; x < _w; x++)
                {
                    int p = _buf[row + x];
                    int al = (p >> 24) & 255;
                    if (al == 0) continue;
                    int r = (p >> 16) & 255, g = (p >> 8) & 255, b = p & 255;
                    // Moves each channel the fraction a of the way toward the haze colour. Alpha
                    // is kept unchanged.
                    r = (int)(r + (c.R - r) * a); g = (int)(g + (c.G - g) * a); b = (int)(b + (c.B - b) * a);
                    _buf[row + x] = (al << 24) | (r << 16) | (g << 8) | b;
                }
            }
        }

        // ---- fractal noise for ground and for tiling tree-canopy cover ----
        private static float Lattice(int x, int y, int seed)
        {
            // Integer hash of the lattice point. The multiplications wrap on overflow (C#'s
            // default unchecked arithmetic), and the mask drops the sign so the result falls in
            // 0..1.
            int h = x * 374761393 + y * 668265263 + seed * 1274126177;
            h = (h ^ (h >> 13)) * 1103515245;
            return ((h ^ (h >> 16)) & 0x7fffffff) / 2147483647f;
        }

        /// <summary>
        /// Shared by every canvas: about 1 MB of floats, filled once by EnsureFbm.
        /// </summary>
        private static float[] _fbm;

        private static void EnsureFbm()
        {
            if (_fbm != null) return;
            _fbm = new float[NTileSize * NTileSize];
            for (int oct = 0; oct < 5; oct++)
            {
                // Five octaves of 8, 16, 32, 64 and 128 cells across the tile, each with half the
                // amplitude of the one before.
                int cells = 8 << oct;
                float cell = NTileSize / (float)cells;
                float amp = 1f / (1 << oct);
                for (int y = 0; y < NTileSize; y++)
                {
                    float fy = y / cell; int y0 = (int)fy; float ty = fy - y0;
                    // Smoothstep easing, so the value changes with no visible crease at the
                    // lattice lines.
                    ty = ty * ty * (3 - 2 * ty);
                    // Lattice coordinates wrap modulo the cell count, so the last column blends
                    // back into the first and the 512 tile repeats seamlessly.
                    int y0c = y0 % cells, y1c = (y0 + 1) % cells;
                    for (int x = 0; x < NTileSize; x++)
                    {
                        float fx = x / cell; int x0 = (int)fx; float tx = fx - x0;
                        tx = tx * tx * (3 - 2 * tx);
                        int x0c = x0 % cells, x1c = (x0 + 1) % cells;
                        float v00 = Lattice(x0c, y0c, oct), v10 = Lattice(x1c, y0c, oct);
                        float v01 = Lattice(x0c, y1c, oct), v11 = Lattice(x1c, y1c, oct);
                        // Bilinear blend of the four corner values, written as a + (b - a)tx + (c
                        // - a)ty + (a - b - c + d)tx·ty.
                        float v = v00 + (v10 - v00) * tx + (v01 - v00) * ty + (v00 - v10 - v01 + v11) * tx * ty;
                        _fbm[y * NTileSize + x] += v * amp;
                    }
                }
            }
            // renormalise to 0..1
            float min = float.MaxValue, max = float.MinValue;
            for (int i = 0; i < _fbm.Length; i++) { if (_fbm[i] < min) min = _fbm[i]; if (_fbm[i] > max) max = _fbm[i]; }
            // The floor stops a division by zero if every sample were equal.
            float range = Math.Max(0.0001f, max - min);
            for (int i = 0; i < _fbm.Length; i++) _fbm[i] = (_fbm[i] - min) / range;
        }

        public static float Fbm(float u, float v)
        {
            EnsureFbm();
            // Float % keeps the sign, so a negative remainder is shifted up: u = -1.5 becomes
            // 510.5.
            u = u % NTileSize; if (u < 0) u += NTileSize;
            v = v % NTileSize; if (v < 0) v += NTileSize;
            int x = (int)u, y = (int)v;
            float tx = u - x, ty = v - y;
            // The right and bottom neighbours wrap to column and row 0 at the tile edge.
            int x1 = (x + 1) % NTileSize, y1 = (y + 1) % NTileSize;
            float a = _fbm[y * NTileSize + x], b = _fbm[y * NTileSize + x1];
            float c = _fbm[y1 * NTileSize + x], d = _fbm[y1 * NTileSize + x1];
            return a + (b - a) * tx + (c - a) * ty + (a - b - c + d) * tx * ty;
        }

        // Bite pixels out of a shape's own edge. Only pixels beside a transparent one can be
        // bitten, so the interior is never punched out.
        public void Roughen(int seed, double amount)
        {
            // Edge tests read this copy, so a pixel cleared in this pass does not expose its
            // neighbours as new edges.
            int[] src = (int[])_buf.Clone();
            // The hash below is spread over 0..int.MaxValue, so amount acts as the chance that an
            // edge pixel is cleared: 0.3 clears roughly 30%.
            int thresh = (int)(amount * int.MaxValue);
            // The outer one-pixel border is never tested, so the neighbour reads stay inside the
            // buffer.
            for (int y = 1; y < _h - 1; y++)
            {
                int row = y * _w;
                for (int x = 1; x < _w - 1; x++)
                {
                    int c = src[row + x];
                    // The arithmetic shift sign-extends, so this is zero only when alpha is zero.
                    if ((c >> 24) == 0) continue;
                    bool edge = (src[row + x - 1] >> 24) == 0 || (src[row + x + 1] >> 24) == 0
                             || (src[row - _w + x] >> 24) == 0 || (src[row + _w + x] >> 24) == 0;
                    if (!edge) continue;
                    // Same hash as Lattice, so a given seed always bites the same pixels.
                    int h = x * 374761393 + y * 668265263 + seed * 1274126177;
                    h = (h ^ (h >> 13)) * 1103515245;
                    if (((h ^ (h >> 16)) & 0x7fffffff) < thresh) _buf[row + x] = 0;
                }
            }
        }

        // Colour variation through a shape: pigment, dirt, the grain of a board.
        public void Texture(int seed, double strength, int repeats)
        {
            EnsureFbm();
            // Sets the noise step per real pixel so the 512 tile repeats "repeats" times across
            // the width. The same step is used vertically to keep the grain square.
            float r = NTileSize * repeats / (float)_w;
            // Different seeds start at different places in the shared noise tile.
            float ox = (seed * 97) % NTileSize, oy = (seed * 61) % NTileSize;
            for (int y = 0; y < _h; y++)
            {
                int row = y * _w;
                float v = y * r + oy;
                for (int x = 0; x < _w; x++)
                {
                    int c = _buf[row + x];
                    int a = (c >> 24) & 255;
                    if (a == 0) continue;
                    float n = Fbm(x * r + ox, v) - 0.5f;
                    // n is in -0.5..0.5, so the channel factor ranges over 1 ± strength: strength
                    // 0.2 scales colours by 0.8 to 1.2.
                    double f = 1 + n * 2 * strength;
                    int nr = (int)(((c >> 16) & 255) * f); if (nr > 255) nr = 255; if (nr < 0) nr = 0;
                    int ng = (int)(((c >> 8) & 255) * f); if (ng > 255) ng = 255; if (ng < 0) ng = 0;
                    int nb = (int)((c & 255) * f); if (nb > 255) nb = 255; if (nb < 0) nb = 0;
                    _buf[row + x] = (a << 24) | (nr << 16) | (ng << 8) | nb;
                }
            }
        }

        // ---- output ----
        public Bitmap ToBitmap()
        {
            // The bitmap is premultiplied ARGB, so the straight-alpha canvas is converted first.
            int[] buf = new int[_buf.Length];
            for (int i = 0; i < _buf.Length; i++)
            {
                int c = _buf[i], a = (c >> 24) & 255;
                if (a == 255) { buf[i] = c; continue; }
                if (a == 0) continue;
                // Premultiplies each channel with rounding: red 200 at alpha 128 gives (25600 +
                // 127) / 255, which is 100.
                int r = (((c >> 16) & 255) * a + 127) / 255, g = (((c >> 8) & 255) * a + 127) / 255, b = ((c & 255) * a + 127) / 255;
                buf[i] = (a << 24) | (r << 16) | (g << 8) | b;
            }
            Bitmap bmp = new Bitmap(_w, _h, PixelFormat.Format32bppPArgb);
            // Copy straight into the Bitmap's own memory instead of calling SetPixel once per pixel.
            BitmapData d = bmp.LockBits(new Rectangle(0, 0, _w, _h), ImageLockMode.WriteOnly, PixelFormat.Format32bppPArgb);
            try
            {
                // Copies in one block when rows have no padding, otherwise row by row at the
                // bitmap's stride. On little-endian Windows, each 0xAARRGGBB int lands as the B,
                // G, R, A bytes this format expects.
                if (d.Stride == _w * 4) Marshal.Copy(buf, 0, d.Scan0, buf.Length);
                else for (int y = 0; y < _h; y++) Marshal.Copy(buf, y * _w, (IntPtr)(d.Scan0.ToInt64() + y * d.Stride), _w);
            }
            finally { bmp.UnlockBits(d); }
            return bmp;
        }

        /// <summary>
        /// A 4x4 ordered-dither matrix read as row (y &amp; 3), column (x &amp; 3).
        /// </summary>
        private static readonly int[] Bayer = { 0, 8, 2, 10, 12, 4, 14, 6, 3, 11, 1, 9, 15, 7, 13, 5 };
    }
}
