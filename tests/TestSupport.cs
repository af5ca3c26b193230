/*
 * Shared by the tests: every save goes to a fresh temporary folder (under Mono, ApplicationData
 * follows XDG_CONFIG_HOME), and tests run one at a time because they share that variable and
 * the art's static caches.
 */
using System;
using System.Drawing;
using System.IO;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ClickerSouls.Tests
{
    internal static class TestSupport
    {
        public static string TempSave()
        {
            string dir = Path.Combine(Path.GetTempPath(), "clickersouls-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", dir);
            return dir;
        }

        // A left click in the middle of a button, as the mouse would give it.
        public static void Click(GameWindow w, RectangleF r) { w.HandleClick(r.X + r.Width / 2, r.Y + r.Height / 2); }

        public static void Render(GameWindow w)
        {
            using (var bmp = new Bitmap(Art.RW, Art.RH))
            using (var g = Graphics.FromImage(bmp)) w.DrawFrame(g);
        }
    }
}
