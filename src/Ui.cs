/*
 * Gathers the fixed positions of the bottom button bar and pop-up panel, and the named palette
 * colours, as constants every renderer reads.
 */
using System.Drawing;

namespace ClickerSouls
{
    // Shared, unglamorous bits: palette and every layout number the renderers have to agree on.
    internal static class Ui
    {
        // The bottom button bar and the pop-up panel.
        public const float BarY = 386, BarH = 42;
        public const float BtnW = 96, BtnH = 34, BtnGap = 6;    // 5 * 96 + 4 * 6 = 504
        /// <summary>
        /// Five buttons starting here run from 108 to 612.
        /// </summary>
        public const float BtnX0 = 108;
        /// <summary>
        /// The panel spans 110..610 across and 40..376 down, ending just above the bar at 386.
        /// </summary>
        public const float PanelX = 110, PanelY = 40, PanelW = 500, PanelH = 336, HeadH = 24;

        public static readonly Color Ink = Color.FromArgb(232, 226, 214), Gold = Color.FromArgb(226, 186, 106), GoldDim = Color.FromArgb(150, 120, 70);
        public static readonly Color Ash = Color.FromArgb(150, 144, 136), Stone = Color.FromArgb(30, 25, 24), StoneLit = Color.FromArgb(52, 44, 40), Edge = Color.FromArgb(96, 76, 48);
        public static readonly Color Soul = Color.FromArgb(146, 214, 226), Blood = Color.FromArgb(168, 34, 38);
    }
}
