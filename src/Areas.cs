/*
 * Defines the eight areas the stages pass through, each with a start stage, a biome, a weather
 * kind and a full palette of sky, scenery, ground and accent colours. Areas.For maps a stage to
 * the area whose range contains it, so everything drawn for a stage takes its colours from one
 * Area.
 */
using System;
using System.Drawing;

namespace ClickerSouls
{
    class Area
    {
        public string Name;
        /// <summary>
        /// The first stage of the area; the area lasts until the next entry's Start.
        /// </summary>
        public int Start;
        public Biome Biome;
        public Weather Weather;
        public Color SkyTop, SkyMid, SkyBot, Moon, Far, Hill, Castle, GroundTop, GroundBot, Path;
        public Color Body, Accent, Fog;
        public Color Light;
    }

    static class Areas
    {
        /// <summary>
        /// Unpacks 0xRRGGBB into an opaque Color the same way Ess does.
        /// </summary>
        static Color C(int rgb) { return Color.FromArgb((rgb >> 16) & 255, (rgb >> 8) & 255, rgb & 255); }
        /// <summary>
        /// Entries must stay in ascending Start order for IndexFor to pick the right area. The
        /// first entry also covers any stage below its own Start.
        /// </summary>
        public static readonly Area[] All = new[]
        {
            new Area{ Name="The Ashen Approach", Start=1, Biome=Biome.Graveyard, Weather=Weather.Ash,
                SkyTop=C(0x0A0716), SkyMid=C(0x160E2A), SkyBot=C(0x2A1B44), Moon=C(0xD8CCF0),
                Far=C(0x140D24), Hill=C(0x0D0818), Castle=C(0x0A0614), GroundTop=C(0x231A33), GroundBot=C(0x090610),
                Path=C(0x2E2240), Body=C(0x6A5A80), Accent=C(0xA855F7), Fog=C(0x2A1E42), Light=C(0xA855F7) },
            new Area{ Name="Castle Ramparts", Start=10, Biome=Biome.Ramparts, Weather=Weather.Fog,
                SkyTop=C(0x05080F), SkyMid=C(0x0B1220), SkyBot=C(0x1A2A46), Moon=C(0xCEDEF6),
                Far=C(0x0A1120), Hill=C(0x060B14), Castle=C(0x05080F), GroundTop=C(0x151C28), GroundBot=C(0x05070C),
                Path=C(0x1E2632), Body=C(0x5A6A80), Accent=C(0x64C6E8), Fog=C(0x18263C), Light=C(0x7EC8FF) },
            new Area{ Name="The Sunken Crypt", Start=22, Biome=Biome.Crypt, Weather=Weather.Drip,
                SkyTop=C(0x040A06), SkyMid=C(0x0A1610), SkyBot=C(0x152A20), Moon=C(0xC8E6D2),
                Far=C(0x08140E), Hill=C(0x050D08), Castle=C(0x030A06), GroundTop=C(0x121C16), GroundBot=C(0x050A07),
                Path=C(0x1C2A1E), Body=C(0x62785C), Accent=C(0x7AE05A), Fog=C(0x122820), Light=C(0x7AE05A) },
            new Area{ Name="The Blighted Marsh", Start=36, Biome=Biome.Marsh, Weather=Weather.Spore,
                SkyTop=C(0x060C0A), SkyMid=C(0x0E1A14), SkyBot=C(0x223428), Moon=C(0xC0D4AE),
                Far=C(0x0C1812), Hill=C(0x08120C), Castle=C(0x050C08), GroundTop=C(0x18201A), GroundBot=C(0x060A07),
                Path=C(0x222A1C), Body=C(0x7A8A5E), Accent=C(0xB8E048), Fog=C(0x1E3024), Light=C(0xB8E048) },
            new Area{ Name="Frostfell Pass", Start=52, Biome=Biome.Frost, Weather=Weather.Snow,
                SkyTop=C(0x060C1A), SkyMid=C(0x0E1C34), SkyBot=C(0x24425F), Moon=C(0xE8F2FF),
                Far=C(0x142238), Hill=C(0x0C1626), Castle=C(0x08101C), GroundTop=C(0x263242), GroundBot=C(0x0A101A),
                Path=C(0x36465A), Body=C(0x8AA4BC), Accent=C(0x9EDCFF), Fog=C(0x2E4460), Light=C(0xBFE8FF) },
            new Area{ Name="Cathedral of Embers", Start=70, Biome=Biome.Cathedral, Weather=Weather.Ember,
                SkyTop=C(0x0E0406), SkyMid=C(0x260A08), SkyBot=C(0x4E1E10), Moon=C(0xFFD0A0),
                Far=C(0x1C0C0A), Hill=C(0x120706), Castle=C(0x0A0404), GroundTop=C(0x1E1010), GroundBot=C(0x0A0505),
                Path=C(0x2C1A12), Body=C(0x8C4C36), Accent=C(0xFF8428), Fog=C(0x341410), Light=C(0xFF8428) },
            new Area{ Name="The Bone Wastes", Start=92, Biome=Biome.Bones, Weather=Weather.Dust,
                SkyTop=C(0x100C0A), SkyMid=C(0x221A14), SkyBot=C(0x463A2A), Moon=C(0xFFF0D0),
                Far=C(0x1C1810), Hill=C(0x12100A), Castle=C(0x0C0A06), GroundTop=C(0x282218), GroundBot=C(0x0C0A06),
                Path=C(0x3A3226), Body=C(0xA89A7E), Accent=C(0xFFD08A), Fog=C(0x463C2C), Light=C(0xFFD08A) },
            new Area{ Name="The Abyss", Start=120, Biome=Biome.Abyss, Weather=Weather.Void,
                SkyTop=C(0x020106), SkyMid=C(0x06040E), SkyBot=C(0x120C22), Moon=C(0xB49CE8),
                Far=C(0x08050F), Hill=C(0x040309), Castle=C(0x010004), GroundTop=C(0x0E0A16), GroundBot=C(0x030207),
                Path=C(0x1A1428), Body=C(0x4C3C60), Accent=C(0xB07CFF), Fog=C(0x1A1230), Light=C(0xB07CFF) },
        };

        public static int IndexFor(int stage)
        {
            // Starts at the first area, so stage 0 or a negative stage maps to The Ashen Approach.
            int idx = 0;
            // Scans every entry and keeps the last one whose Start has been reached, rather than
            // stopping early. For stage 40, Starts 1, 10, 22 and 36 all pass, so the index is 3,
            // The Blighted Marsh; stage 500 gives 7, The Abyss.
            for (int i = 0; i < All.Length; i++) if (stage >= All[i].Start) idx = i;
            return idx;
        }
        /// <summary>
        /// Always returns an entry, because IndexFor only returns indices inside the array.
        /// </summary>
        public static Area For(int stage) { return All[IndexFor(stage)]; }
    }
}
