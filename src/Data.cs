/*
 * Holds the fixed tables and small helpers behind gear and upgrades: essence and dye palettes,
 * rarity colours and multipliers, short number formatting, item rolling and saving, and the
 * upgrade list. Loot.Roll picks a rarity from stage and luck, then a slot, an essence for Rare and
 * above, and a tier near the stage. Loot.Make then turns these into an Item whose stats scale with
 * stage, rarity multiplier and tier. Items are saved as pipe-separated text by Item.Encode and
 * read back by Item.Decode, which clamps or rejects bad fields. Essence and dye lookups fall back
 * to their first entry when the index is out of range.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace ClickerSouls
{
    // An elemental essence: its name, three shades and the stage it unlocks at.
    class Ess
    {
        public string Name;
        public Color Core, Glow, Deep;
        public int Unlock;
        public Ess(string name, int core, int glow, int deep, int unlock)
        {
            // Each packed colour is unpacked once here, so the three shades are ready Color
            // values.
            Name = name; Core = C(core); Glow = C(glow); Deep = C(deep); Unlock = unlock;
        }
        /// <summary>
        /// Unpacks a 0xRRGGBB integer into an opaque colour: the shift by 16 gives red, the shift
        /// by 8 gives green and the low byte is blue. For example, 0x123456 gives red 0x12, green
        /// 0x34 and blue 0x56, and any bits above the low 24 are dropped by the masks.
        /// </summary>
        static Color C(int rgb) { return Color.FromArgb((rgb >> 16) & 255, (rgb >> 8) & 255, rgb & 255); }
    }

    static class Essences
    {
        /// <summary>
        /// Indexed by the integer value of Essence, so the entry order here sets which name and
        /// shades each enum value gets; entry 0 is the fallback for out-of-range values. Unlock
        /// stages are not in array order (Toxic at 9 sits last), so index order and unlock order
        /// differ.
        /// </summary>
        public static readonly Ess[] All = {
            new Ess("None",   0xC8C8C8, 0x8C8C8C, 0x303030, 1),
            new Ess("Soul",   0xD6F6FF, 0x6EC4E2, 0x24566E, 5),
            new Ess("Flame",  0xFFECB4, 0xFF8C30, 0x78220A, 16),
            new Ess("Frost",  0xE2F8FF, 0x78C4FF, 0x184078, 30),
            new Ess("Storm",  0xF5F0FF, 0xA88CFF, 0x342078, 46),
            new Ess("Void",   0xCE96FF, 0x803CDC, 0x1C0834, 76),
            new Ess("Blood",  0xFFB4AA, 0xD82C34, 0x4E080E, 60),
            new Ess("Holy",   0xFFFAD6, 0xFFCE60, 0x805410, 100),
            new Ess("Toxic",  0xDEFFA8, 0x8CE848, 0x1E5412, 9),
        };
        /// <summary>
        /// Casts to int and sends anything outside the array to entry 0, so an unknown essence
        /// shows as the first entry instead of throwing.
        /// </summary>
        public static Ess Of(Essence e) { int i = (int)e; return All[(i < 0 || i >= All.Length) ? 0 : i]; }
        /// <summary>
        /// Same fallback as Of, for callers holding a raw index rather than an Essence.
        /// </summary>
        public static Ess Pick(int idx) { return All[(idx < 0 || idx >= All.Length) ? 0 : idx]; }
        public static Color Core(Essence e) { return Of(e).Core; }
        public static Color Glow(Essence e) { return Of(e).Glow; }
        public static string Name(Essence e) { return Of(e).Name; }
    }

    static class Rar
    {
        /// <summary>
        /// Indexed by the integer value of Rarity; Names, Cols and Mult keep the same length and
        /// order, and Loot's prefixes follow it too.
        /// </summary>
        public static readonly string[] Names = { "Common", "Uncommon", "Rare", "Epic", "Legendary" };
        static readonly Color[] Cols = {
            Color.FromArgb(168, 172, 178), Color.FromArgb(104, 190, 108), Color.FromArgb(88, 154, 226),
            Color.FromArgb(178, 108, 230), Color.FromArgb(238, 170, 66) };
        /// <summary>
        /// Stat multiplier per rarity used by Loot.Make, so a Legendary piece has 4.3 times the
        /// base power of a Common one at the same stage and tier.
        /// </summary>
        public static readonly double[] Mult = { 1.0, 1.45, 2.05, 2.9, 4.3 };
        /// <summary>
        /// These index directly with no fallback, so the rarity must be 0 to 4.
        /// </summary>
        public static Color Col(Rarity r) { return Cols[(int)r]; }
        public static string Name(Rarity r) { return Names[(int)r]; }
    }

    static class Num
    {
        /// <summary>
        /// Each step is a factor of 1000; once the last suffix is reached the loop stops dividing,
        /// so larger values keep growing digits, as 5e30 printing 5000Oc.
        /// </summary>
        static readonly string[] Suffix = { "", "K", "M", "B", "T", "Qa", "Qi", "Sx", "Sp", "Oc" };
        public static string Fmt(double v)
        {
            // Negative input is shown as zero rather than with a sign.
            if (v < 0) return "0";
            // Below 1000 the value is truncated, not rounded, so 999.9 prints as 999.
            if (v < 1000) return ((long)v).ToString(System.Globalization.CultureInfo.InvariantCulture);
            int s = 0;
            // Divides down one suffix at a time: 1234567 becomes 1234.567 with K, then 1.234567
            // with M. A leading part that would round up to 1000 divides once more, so 999999
            // prints 1.00M and not 1000K.
            while (v >= 999.5 && s < Suffix.Length - 1) { v /= 1000; s++; }
            // Fewer decimals as the leading part grows keeps about three significant digits:
            // 1.234567 with M prints 1.23M, 12.345 with K prints 12.3K, and 123.4 with K prints
            // 123K. Invariant culture keeps the point as the decimal mark on every locale.
            return v.ToString(v < 10 ? "0.00" : v < 100 ? "0.0" : "0", System.Globalization.CultureInfo.InvariantCulture) + Suffix[s];
        }
        // full number for when exact matters
        public static string Full(double v) { return v >= 1e7 ? Fmt(v) : ((long)v).ToString("N0", System.Globalization.CultureInfo.InvariantCulture); }
    }

    class Dye
    {
        public string Name;
        public Color Main, Trim;
        public int Unlock;
        public Dye(string name, int main, int trim, int unlock)
        {
            Name = name;
            // Same 0xRRGGBB unpacking as Ess: red from bits 16 to 23, green from bits 8 to 15,
            // blue from the low byte.
            Main = Color.FromArgb((main >> 16) & 255, (main >> 8) & 255, main & 255);
            Trim = Color.FromArgb((trim >> 16) & 255, (trim >> 8) & 255, trim & 255);
            Unlock = unlock;
        }
    }

    static class Dyes
    {
        /// <summary>
        /// Armor and Capes are separate lists with their own unlock stages; each starts with two
        /// entries open at stage 1, and each lists its unlocks in ascending order.
        /// </summary>
        public static readonly Dye[] Armor = {
            new Dye("Ashen Steel",   0x4E525E, 0xCEA84E, 1),
            new Dye("Blackened Iron", 0x3A3C46, 0xA8966E, 1),
            new Dye("Burnished Bronze", 0xA87C44, 0xE8C46E, 6),
            new Dye("Verdant Guard", 0x68846E, 0xB0D08C, 14),
            new Dye("Bleached Bone", 0xD2CCBA, 0xA88C60, 26),
            new Dye("Sea Iron",      0x607C9E, 0x96C8EC, 40),
            new Dye("Gilded",        0xC6A454, 0xFAE296, 62),
            new Dye("Abyssal",       0x4E4068, 0xB28CEC, 95),
        };
        public static readonly Dye[] Capes = {
            new Dye("Crimson",  0x762238, 0xCEA84E, 1),
            new Dye("Charcoal", 0x2C2A30, 0x8C8896, 1),
            new Dye("Forest",   0x284E34, 0xA8C480, 8),
            new Dye("Royal",    0x283A74, 0x8CA8E8, 18),
            new Dye("Palewrap", 0xC4BEAC, 0x8C7A5A, 30),
            new Dye("Violet",   0x4E2C6E, 0xC49AF0, 46),
            new Dye("Emberfall", 0x9A3E1A, 0xFFA84E, 66),
            new Dye("Voidsilk", 0x221A3A, 0xB07CFF, 100),
        };
        /// <summary>
        /// An out-of-range index falls back to the set's first dye, so a bad index still yields a
        /// valid colour pair; the set must not be empty.
        /// </summary>
        public static Dye Pick(Dye[] set, int idx) { return (idx < 0 || idx >= set.Length) ? set[0] : set[idx]; }
    }

    class Item
    {
        /// <summary>
        /// Number of gear tiers; tiers run 0 to 7, and the tier clamps in this code use 7 directly.
        /// </summary>
        public const int Tiers = 8;
        public Slot Slot;
        public Rarity Rarity;
        public int Tier;
        /// <summary>
        /// SoulPct is a whole percent, and Loot.Make sets it only for shields and capes.
        /// </summary>
        public int Damage, Gold, SoulPct;   // per-stat values after rolling
        /// <summary>
        /// Stays at the enum's default value unless Make is given an essence or an eight-field save
        /// is decoded.
        /// </summary>
        public Essence Element;
        public string Name = "";
        public Color Col { get { return Rar.Col(Rarity); } }
        /// <summary>
        /// A single comparison value that weights each stat point: damage 2, gold 2.5 and soul
        /// percent 6. An item with 25 damage and 1 gold scores 52.5.
        /// </summary>
        public double Score { get { return Damage * 2.0 + Gold * 2.5 + SoulPct * 6.0; } }

        // weapon move pool for this tier, and the style an armor piece grants
        public Style[] Styles { get { return Loot.StylesFor(Tier); } }
        /// <summary>
        /// Empty unless the slot and tier grant a move, as decided by Loot.GrantFor.
        /// </summary>
        public string GrantNote { get { return Loot.GrantNote(Slot, Tier); } }

        public string Stats()
        {
            // Lists only nonzero stats, in the order damage, gold, souls, joined by three spaces;
            // an item with none returns an empty string.
            var l = new List<string>();
            if (Damage > 0) l.Add("+" + Damage + " dmg");
            if (Gold > 0) l.Add("+" + Gold + " gold");
            if (SoulPct > 0) l.Add("+" + SoulPct + "% souls");
            return string.Join("   ", l);
        }

        /// <summary>
        /// Writes eight fields in a fixed order: slot, rarity, tier, damage, gold, soul percent,
        /// name, element. Decode reads them by position, so this order is the save format, and
        /// invariant culture makes saves read back the same on any locale.
        /// </summary>
        public string Encode()
        {
            return string.Join("|", new[] { ((int)Slot).ToString(System.Globalization.CultureInfo.InvariantCulture),
                ((int)Rarity).ToString(System.Globalization.CultureInfo.InvariantCulture),
                Tier.ToString(System.Globalization.CultureInfo.InvariantCulture),
                Damage.ToString(System.Globalization.CultureInfo.InvariantCulture),
                Gold.ToString(System.Globalization.CultureInfo.InvariantCulture),
                SoulPct.ToString(System.Globalization.CultureInfo.InvariantCulture),
                Name, ((int)Element).ToString(System.Globalization.CultureInfo.InvariantCulture) });
        }

        public static Item Decode(string s)
        {
            var f = s.Split('|');
            // Seven fields is the minimum: a save without the eighth element field still loads,
            // leaving Element at its default.
            if (f.Length < 7) return null;
            // Any parse failure, such as a non-numeric field, is caught below and gives null
            // instead of an exception.
            try
            {
                var c = System.Globalization.CultureInfo.InvariantCulture;
                var it = new Item();
                it.Slot = (Slot)int.Parse(f[0], c);
                it.Rarity = (Rarity)int.Parse(f[1], c);
                // Tier is clamped to 0 to 7 rather than rejected, so a saved tier 9 loads as tier
                // 7.
                it.Tier = Math.Max(0, Math.Min(7, int.Parse(f[2], c)));
                it.Damage = int.Parse(f[3], c); it.Gold = int.Parse(f[4], c); it.SoulPct = int.Parse(f[5], c);
                it.Name = f[6];
                // An element number outside the essence table loads as None instead of failing.
                if (f.Length > 7) { int e = int.Parse(f[7], c); it.Element = (e < 0 || e >= Essences.All.Length) ? Essence.None : (Essence)e; }
                // A slot outside 0 to 4 rejects the whole item. Because this check runs after
                // parsing, a bad slot and a bad number both end as null.
                if ((int)it.Slot < 0 || (int)it.Slot >= GameState.Slots) return null;
                return it;
            }
            catch { return null; }
        }
    }

    static class Loot
    {
        // base names per slot per tier (index 0..7)
        static readonly string[][] Bases = {
            new[] { "Chipped Falchion","Iron Arming Sword","Knight's Longsword","Warden's Halberd","Moonlit Claymore","Soulpiercer","Ashen Greataxe","Sunderflame" },
            new[] { "Leather Cowl","Iron Nasal Helm","Knight's Great Helm","Horned Bascinet","Sentinel Visor","Winged Barbute","Crown of Ash","Helm of Cinders" },
            new[] { "Padded Gambeson","Chainmail Hauberk","Knight's Plate","Scaled Brigandine","Sentinel Cuirass","Grave Warden Harness","Ashen Aegis","Cindered Warplate" },
            new[] { "Wooden Buckler","Banded Round Shield","Kite Shield","Heater Shield","Tower Shield","Warden's Pavise","Bulwark of Souls","Aegis of the First Flame" },
            new[] { "Tattered Cloak","Wool Mantle","Knight's Cape","Fur-Trimmed Mantle","Sentinel Drape","Ragged Wings","Shroud of Ash","Mantle of Embers" },
        };
        /// <summary>
        /// In Slot order, matching the rows of Bases, which are indexed by the slot's integer
        /// value.
        /// </summary>
        public static readonly string[] SlotNames = { "Weapon", "Helm", "Chest", "Shield", "Cape" };

        /// <summary>
        /// Indexed by rarity, so Common items get no prefix and each higher rarity gets one word
        /// before the base name.
        /// </summary>
        static readonly string[] Prefix = { "", "Fine ", "Runed ", "Ancient ", "Godslain " };

        // Weapon move pool by tier.
        static readonly Style[][] WeaponStyles = {
            /*0*/ new[] { Style.Slash, Style.Thrust, Style.Bolt },
            /*1*/ new[] { Style.Slash, Style.Thrust, Style.Bolt, Style.Leap },
            /*2*/ new[] { Style.Slash, Style.Chop, Style.Thrust, Style.Leap, Style.Bolt },
            /*3*/ new[] { Style.Chop, Style.Spin, Style.Thrust, Style.Leap, Style.Bolt },
            /*4*/ new[] { Style.Chop, Style.Smash, Style.Spin, Style.Leap, Style.Nova },
            /*5*/ new[] { Style.Thrust, Style.Flurry, Style.Leap, Style.Bolt, Style.Nova },
            /*6*/ new[] { Style.Smash, Style.Chop, Style.Spin, Style.Leap, Style.Nova },
            /*7*/ new[] { Style.Slash, Style.Uppercut, Style.Smash, Style.Flurry, Style.Leap, Style.Bolt, Style.Nova },
        };

        // Armor-piece style unlocks:
        //   Shield t4 -> Bash
        //   Chest  t5 -> Uppercut
        //   Helm   t6 -> Flurry
        //   Cape   t6 -> Spin
        public static Style[] StylesFor(int tier) { return WeaponStyles[Math.Max(0, Math.Min(7, tier))]; }
        /// <summary>
        /// Returns (Style)(-1) as a no-grant marker when the slot or tier does not qualify, and
        /// weapons never grant. Thresholds are minimums, so a tier 7 shield still grants Bash.
        /// </summary>
        public static Style GrantFor(Slot slot, int tier)
        {
            if (slot == Slot.Shield && tier >= 4) return Style.Bash;
            if (slot == Slot.Chest && tier >= 5) return Style.Uppercut;
            if (slot == Slot.Helm && tier >= 6) return Style.Flurry;
            if (slot == Slot.Cape && tier >= 6) return Style.Spin;
            return (Style)(-1);
        }
        /// <summary>
        /// Relies on the -1 marker from GrantFor, so every real Style value must be zero or above.
        /// </summary>
        public static bool HasGrant(Slot slot, int tier) { return (int)GrantFor(slot, tier) >= 0; }
        public static string GrantNote(Slot slot, int tier)
        {
            // Returns an empty note when nothing is granted, so the note can be shown without a
            // check.
            if (!HasGrant(slot, tier)) return "";
            return "unlocks " + StyleName(GrantFor(slot, tier));
        }
        public static string StyleName(Style s)
        {
            switch (s)
            {
                case Style.Slash: return "Slash";
                case Style.Chop: return "Overhead Chop";
                case Style.Thrust: return "Lunging Thrust";
                case Style.Spin: return "Spin Cut";
                case Style.Uppercut: return "Rising Cut";
                case Style.Smash: return "Earthbreaker";
                case Style.Flurry: return "Flurry";
                case Style.Leap: return "Skyfall";
                case Style.Bolt: return "Spellbolt";
                case Style.Nova: return "Runeburst";
                // The default branch covers Bash and any other value, including the -1 marker, all
                // named Shield Bash.
                default: return "Shield Bash";
            }
        }
        /// <summary>
        /// Tier is clamped so any integer is a valid index, but the slot must be 0 to 4.
        /// </summary>
        public static string BaseName(Slot slot, int tier) { return Bases[(int)slot][Math.Max(0, Math.Min(7, tier))]; }

        // Roll rarity with luck shifting the odds upward
        public static Rarity RollRarity(Random rng, int stage, double luck)
        {
            // Stage adds 0.0028 per stage up to 0.30, which is reached near stage 107. Luck is
            // added on top without a cap.
            double boost = Math.Min(0.30, stage * 0.0028) + luck;
            double r = rng.NextDouble();
            // Thresholds are tested from best to worst and each is cumulative, so a single draw
            // decides the rarity. At stage 50 with no luck the boost is 0.14, which gives cut
            // points 0.0332, 0.113, 0.289 and 0.57. That is about 3.3% Legendary, 8% Epic, 17.6%
            // Rare, 28.1% Uncommon and 43% Common.
            if (r < 0.008 + boost * 0.18) return Rarity.Legendary;
            if (r < 0.050 + boost * 0.45) return Rarity.Epic;
            if (r < 0.170 + boost * 0.85) return Rarity.Rare;
            if (r < 0.430 + boost) return Rarity.Uncommon;
            return Rarity.Common;
        }

        // Tier tracks the stage (one tier per six stages), give or take one.
        public static int RollTier(Random rng, int stage)
        {
            // Integer division puts stages 1 to 6 at target 0, stages 7 to 12 at target 1, and so
            // on.
            int target = (stage - 1) / 6;
            // Random.Next(-1, 2) returns -1, 0 or 1, so stage 20 (target 3) yields tier 2, 3 or 4.
            // At the ends the clamp folds the overflow back, so stage 1 gives tier 0 two times in
            // three.
            int t = target + rng.Next(-1, 2);
            return Math.Max(0, Math.Min(7, t));
        }

        public static Item Roll(Random rng, int stage, Rarity r)
        {
            // The slot is drawn uniformly from the five slots 0 to 4.
            return Roll(rng, stage, r, (Slot)rng.Next(GameState.Slots));
        }
        public static Item Roll(Random rng, int stage, Rarity r, Slot slot)
        {
            // common and uncommon items carry no essence
            Essence el = (r >= Rarity.Rare) ? (Essence)(1 + rng.Next(Essences.All.Length - 1)) : Essence.None;
            // The essence draw above picks uniformly from entry 1 onward, so a Rare or better item
            // never gets None. The tier is drawn after it from the same generator.
            return Make(stage, r, slot, RollTier(rng, stage), el);
        }
        public static Item Make(int stage, Rarity r, Slot slot, int tier, Essence el)
        {
            // Clamped again because Make is public and can be called with any tier.
            tier = Math.Max(0, Math.Min(7, tier));
            // Base power grows linearly with stage and tier and is scaled by the rarity
            // multiplier. For stage 10, Rare, tier 1: (2.5 + 7.2) x 2.05 x 0.775 is about 15.41,
            // so a weapon gets 25 damage and 1 gold.
            double basePow = (2.5 + stage * 0.72) * Rar.Mult[(int)r] * (0.7 + tier * 0.075);
            var it = new Item { Slot = slot, Rarity = r, Tier = tier, Element = el,
                Name = Prefix[(int)r] + Bases[(int)slot][tier] };
            // Only items with an essence get the suffix, giving names such as Runed Knight's Plate
            // of Frost.
            if (el != Essence.None) it.Name += " of " + Essences.Name(el);

            // The slot sets the split between damage and gold: weapons lean to damage, helms and
            // capes to gold. Only the shield case and the default case (capes) set SoulPct, as
            // rarity index plus one, so 1 to 5.
            switch (slot)
            {
                case Slot.Weapon: it.Damage = P(basePow * 1.6); it.Gold = P(basePow * 0.08); break;
                case Slot.Helm: it.Damage = P(basePow * 0.42); it.Gold = P(basePow * 0.50); break;
                case Slot.Chest: it.Damage = P(basePow * 0.75); it.Gold = P(basePow * 0.18); break;
                case Slot.Shield: it.Damage = P(basePow * 0.38); it.Gold = P(basePow * 0.32); it.SoulPct = (int)r + 1; break;
                default: it.Damage = P(basePow * 0.22); it.Gold = P(basePow * 0.40); it.SoulPct = (int)r + 1; break;
            }
            return it;
        }
        // rolls the rarity, then the item
        public static Item Roll(Random rng, int stage, double luck)
        {
            // Rarity is drawn first, so the slot, essence and tier draws that follow take the next
            // values from the same generator.
            Rarity r = RollRarity(rng, stage, luck);
            return Roll(rng, stage, r);
        }
        /// <summary>
        /// Math.Round rounds halves to even by default, and the floor of 1 means damage and gold
        /// are never zero.
        /// </summary>
        static int P(double v) { return Math.Max(1, (int)Math.Round(v)); }
    }

    class UpgradeDef
    {
        public string Key, Name, Desc;
        public double Cost, Growth;
        public int Max;
        public UpgradeDef(string key, string name, string desc, double cost, double growth, int max)
        { Key = key; Name = name; Desc = desc; Cost = cost; Growth = growth; Max = max; }
    }

    static class Upgrades
    {
        /// <summary>
        /// Find returns the first match, so keys must be unique. Only keen and hunt have a nonzero
        /// Max (20 and 15); the rest use 0.
        /// </summary>
        public static readonly UpgradeDef[] All = {
            new UpgradeDef("whet","Whetstone","+3 damage per strike",45,1.17,0),
            new UpgradeDef("greed","Greed","+1 gold per click",50,1.17,0),
            new UpgradeDef("might","Gauntlets of Might","x1.145 damage, compounding",340,1.30,0),
            new UpgradeDef("midas","Midas Touch","+15% gold gained",420,1.30,0),
            new UpgradeDef("keen","Keen Eye","+2% critical chance",380,1.32,20),
            new UpgradeDef("exec","Executioner","+30% critical damage",520,1.29,0),
            new UpgradeDef("siphon","Soul Siphon","+12% souls per boss",700,1.31,0),
            new UpgradeDef("hunt","Grave Robber","+5% rare loot chance",950,1.34,15)
        };
        /// <summary>
        /// Linear search with ordinal string comparison; an unknown key returns null.
        /// </summary>
        public static UpgradeDef Find(string key) { foreach (var u in All) if (u.Key == key) return u; return null; }
    }
}
