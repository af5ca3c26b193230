/*
 * The game window: it owns the one GameState, loads it at start and saves it on close, runs the
 * frame timer, and joins the art and the rules into one scene. A frame is composed at Art.SS times
 * the size, because the backdrop, foreground and grain blit at the real RW x RH pixels while the
 * figures, effects and HUD draw in W x H units; the finished frame is shown scaled into the W x H
 * client area. The fight lives in GameWindow.Fight.cs, the bar and panels in GameWindow.Panels.cs.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;

namespace ClickerSouls
{
    internal partial class GameWindow : Form
    {
        public readonly GameState St = new GameState();
        readonly Bitmap _frame = new Bitmap(Art.RW, Art.RH, PixelFormat.Format32bppPArgb);
        readonly Timer _timer = new Timer();
        readonly Stopwatch _clock = Stopwatch.StartNew();
        double _last;
        // Seconds since the window opened, which every idle motion runs on, and the world's scroll.
        float _t, _worldX;

        static readonly Font Big = new Font(FontFamily.GenericSerif, 12f, FontStyle.Bold, GraphicsUnit.Pixel);
        static readonly Font Small = new Font(FontFamily.GenericSansSerif, 9f, FontStyle.Regular, GraphicsUnit.Pixel);

        public GameWindow()
        {
            Text = "ClickerSouls";
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            ClientSize = new Size(Art.W, Art.H);
            DoubleBuffered = true;
            St.Load();
            // A BossHp below 0 marks the start of a fight: the saved stage's boss comes in whole.
            if (St.BossHp < 0) St.BossHp = St.BossMax;
            _timer.Interval = 16;
            _timer.Tick += (s, e) =>
            {
                double now = _clock.Elapsed.TotalSeconds;
                // A stall (a dragged window, a slow frame) advances the game by a tenth at most.
                Step((float)Math.Min(0.1, now - _last));
                _last = now;
                Invalidate();
            };
            _timer.Start();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (Graphics g = Graphics.FromImage(_frame)) DrawFrame(g);
            e.Graphics.InterpolationMode = InterpolationMode.Bilinear;
            e.Graphics.DrawImage(_frame, new Rectangle(0, 0, Art.W, Art.H));
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button == MouseButtons.Left)
                HandleClick(e.X * (float)Art.W / ClientSize.Width, e.Y * (float)Art.H / ClientSize.Height);
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            _timer.Stop();
            // A stage that is being cleared is finished first, so the save never holds a dead boss.
            while (_phase != Phase.Fight) Step(10f);
            St.Save();
            base.OnFormClosing(e);
        }

        /// <summary>
        /// One whole frame at RW x RH: backdrop, ambient, figures and effects, foreground, grain,
        /// then the HUD, bar and panel over everything.
        /// </summary>
        internal void DrawFrame(Graphics g)
        {
            int area = Areas.IndexFor(St.Stage);
            bool elite = GameState.IsElite(St.Stage);
            Art.DrawBackground(g, area, _worldX);
            g.ScaleTransform(Art.SS, Art.SS);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Art.DrawAmbient(g, area, _worldX, _t, elite, _flash);
            DrawFigures(g, area, elite);
            g.ResetTransform();
            Art.DrawForeground(g, _worldX);
            g.DrawImage(Art.GrainTex(), 0, 0, Art.RW, Art.RH);
            g.ScaleTransform(Art.SS, Art.SS);
            g.TextRenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            DrawHud(g, elite);
            _g = g;
            Widgets();
            _g = null;
        }

        void DrawHud(Graphics g, bool elite)
        {
            Art.R(g, Color.FromArgb(150, Ui.Stone), 8, 8, 214, St.Embers > 0 ? 62 : 48);
            DrawText(g, "Stage " + Num.Full(St.Stage) + "  " + Areas.For(St.Stage).Name, Big, Ui.Ink, 14, 11);
            DrawText(g, "Gold " + Num.Fmt(St.Gold), Small, Ui.Gold, 14, 29);
            DrawText(g, "Souls " + Num.Fmt(St.Souls), Small, Ui.Soul, 110, 29);
            if (St.Embers > 0) DrawText(g, "Embers " + Num.Full(St.Embers), Small, Color.FromArgb(255, 150, 70), 14, 43);
            // The boss's name over its health bar, and the move it is winding up under it.
            float bx = 300, by = 24, bw = 400;
            DrawText(g, Bosses.Name(St.Stage), Big, elite ? Color.FromArgb(255, 140, 120) : Ui.Ink, bx, 8);
            Art.R(g, Ui.Stone, bx - 1, by - 1, bw + 2, 12);
            Art.R(g, Ui.Blood, bx, by, (float)(bw * Math.Max(0, St.BossHp) / St.BossMax), 10);
            DrawText(g, Num.Fmt(St.BossHp) + " / " + Num.Fmt(St.BossMax), Small, Ui.Ink, bx + bw / 2 - 30, by);
            if (_bossAtk >= 0) DrawText(g, Bosses.Move(St.Stage, _bossMoves), Big, Color.FromArgb(255, 120, 100), bx, by + 16);
        }

        static void DrawText(Graphics g, string s, Font f, Color c, float x, float y)
        {
            using (var b = new SolidBrush(c)) g.DrawString(s, f, b, x, y);
        }
    }
}
