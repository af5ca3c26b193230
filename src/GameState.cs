/*
 * Keeps the whole saved run in one mutable object and works out every combat, reward and prestige
 * number from it on demand, so nothing derived is ever stored. Upgrade levels in Up, the five
 * Equipped slots and Embers feed computed properties such as Damage, GoldMult and SoulMult, and
 * those feed KillGold and SoulsFor. Gear moves between Inventory, Equipped and Shop through Take,
 * Equip, Sell and RollShop. Save writes each field as an invariant-culture key=value line, and
 * Load reads the lines back by key, so a field whose key is absent keeps its current value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace ClickerSouls
{
    // Everything about a run that should survive quitting: gold, levels, bag, gear, where you are.
    // Saved as plain "key=value" lines so it is easy to read and hand-edit.
    internal class GameState
    {
        /// <summary>
        /// Store drops the lowest-Score items until the bag is back down to this size.
        /// </summary>
        public const int InventoryCap = 80;
        /// <summary>
        /// Equipped is indexed by the Slot enum value, and Save and Load write slot s under the key
        /// "eq" plus a single digit, so this must stay below ten.
        /// </summary>
        public const int Slots = 5;              // weapon helm chest shield cape
        public const long GoldFloor = 1000000000000L;

        public long Gold, Souls, TotalSouls;
        public int Stage = 1, BestStage = 1;
        public int Embers, Kills;

        /// <summary>
        /// D also returns -1 when a saved value cannot be parsed, so an unreadable bosshp line
        /// loads as this start-of-fight marker.
        /// </summary>
        public double BossHp = -1;               // -1 = start of fight
        public List<Item> Inventory = new List<Item>();
        public Item[] Equipped = new Item[Slots];
        /// <summary>
        /// Upgrade levels by key. A missing key reads as level 0 through Lvl, and both Prestige and
        /// Wipe empty the dictionary.
        /// </summary>
        public Dictionary<string, int> Up = new Dictionary<string, int>();
        public List<Item> Shop = new List<Item>();

        public bool AutoEquip = true;
        public bool ShowDamage = true;
        public bool InfiniteGold;
        public int ArmorDye, CapeDye, AuraIdx;   // index into Dyes/Capes/Essences
        public const int PrestigeStage = 15;

        /// <summary>
        /// LootCount and RollShop share this generator. It is not saved, so rolls after a reload
        /// follow a new sequence.
        /// </summary>
        public readonly Random Rng = new Random();

        // ---------------- upgrades ----------------
        public int Lvl(string key) { int v; return Up.TryGetValue(key, out v) ? v : 0; }
        /// <summary>
        /// The cost grows geometrically with the current level: Cost 10, Growth 1.5 at level 2
        /// gives 10 * 2.25 = 22.5, rounded up to 23.
        /// </summary>
        public double UpCost(UpgradeDef d) { return Math.Ceiling(d.Cost * Math.Pow(d.Growth, Lvl(d.Key))); }
        /// <summary>
        /// A Max of zero or less means the upgrade has no cap.
        /// </summary>
        public bool Maxed(UpgradeDef d) { return d.Max > 0 && Lvl(d.Key) >= d.Max; }

        // ---------------- totals ----------------
        private int EqSum(Func<Item, int> pick)
        {
            int s = 0;
            // Empty slots add nothing, so an unequipped character sums to 0.
            for (int i = 0; i < Slots; i++) if (Equipped[i] != null) s += pick(Equipped[i]);
            return s;
        }
        public int GearDamage { get { return EqSum(i => i.Damage); } }
        public int GearGold { get { return EqSum(i => i.Gold); } }
        public int GearSoulPct { get { return EqSum(i => i.SoulPct); } }
        public int TierOf(Slot s) { Item it = Equipped[(int)s]; return it == null ? 0 : it.Tier; }
        public int WeaponTier { get { return TierOf(Slot.Weapon); } }

        // The moves you can use right now: your own weapon's moves, plus the move each other
        // worn piece grants, without giving up your own.
        public Style[] AttackStyles
        {
            get
            {
                var list = new List<Style>();
                Item w = Equipped[(int)Slot.Weapon];
                // With no weapon the fighter falls back to the tier-0 move set.
                list.AddRange(w == null ? Loot.StylesFor(0) : w.Styles);
                // Starts at 1 to skip the weapon slot, whose moves were already added above.
                for (int s = 1; s < Slots; s++)
                {
                    Item it = Equipped[s];
                    if (it == null) continue;
                    Style g = Loot.GrantFor(it.Slot, it.Tier);
                    // A negative grant is taken as "no move". Contains keeps the list free of
                    // duplicates when a piece grants a move the weapon already has.
                    if (g >= 0 && !list.Contains(g)) list.Add(g);
                }
                return list.ToArray();
            }
        }

        // What you are dressed in and what you bleed: the chosen armour dye, cape dye and aura.
        public Dye Armor { get { return Dyes.Pick(Dyes.Armor, ArmorDye); } }
        public Dye Cloak { get { return Dyes.Pick(Dyes.Capes, CapeDye); } }
        /// <summary>
        /// Clamps AuraIdx into the Essences.All range before casting, so an out-of-range index
        /// gives the nearest end of the list instead of an undefined Essence.
        /// </summary>
        public Essence Aura { get { return (Essence)Math.Max(0, Math.Min(Essences.All.Length - 1, AuraIdx)); } }

        // The element an attack lands as. A forged blade carries its own; otherwise your
        // aura is what your swings are wrapped in.
        public Essence StrikeElement
        {
            get
            {
                Item w = Equipped[(int)Slot.Weapon];
                // A weapon whose element is None counts as having no element, so it also falls
                // back to the aura.
                return w != null && w.Element != Essence.None ? w.Element : Aura;
            }
        }

        // You have to have been *to* a depth before it will sell you its finishes. Means a
        // player who never goes deep never sees them.
        public bool DyeUnlocked(Dye d) { return BestStage >= d.Unlock; }
        public bool AuraUnlocked(Ess e) { return BestStage >= e.Unlock; }

        /// <summary>
        /// Each ember adds 6%: 5 embers give 1.30. Damage and GoldMult both use this.
        /// </summary>
        public double EmberMult { get { return 1.0 + 0.06 * Embers; } }

        // ---------------- damage / rewards ----------------
        public double Damage
        {
            get
            {
                double v = 12 + Lvl("whet") * 3 + GearDamage;
                // Flat damage is summed first and then scaled: whet 2 and gear 10 give 12 + 6 + 10
                // = 28, and with might 0 and no embers that stays 28.
                return v * Math.Pow(1.145, Lvl("might")) * EmberMult;
            }
        }
        public double GoldPerClick
        {
            get
            {
                double v = 2 + Lvl("greed") + GearGold;
                return v * GoldMult;
            }
        }
        public double GoldMult { get { return (1.0 + 0.15 * Lvl("midas")) * EmberMult; } }
        /// <summary>
        /// The 0.75 cap is reached at keen 35 (0.05 + 0.70).
        /// </summary>
        public double CritChance { get { return Math.Min(0.75, 0.05 + 0.02 * Lvl("keen")); } }
        public double CritMult { get { return 2.0 + 0.3 * Lvl("exec"); } }
        public double SoulMult { get { return (1.0 + 0.12 * Lvl("siphon")) * (1.0 + GearSoulPct / 100.0); } }
        /// <summary>
        /// The 0.75 cap is reached at hunt 15.
        /// </summary>
        public double Luck { get { return Math.Min(0.75, 0.05 * Lvl("hunt")); } }

        /// <summary>
        /// Every fifth stage is an elite. It has triple HP, 3.5x souls and a fixed three-item drop.
        /// </summary>
        public static bool IsElite(int stage) { return stage % 5 == 0; }

        public static double HpFor(int stage)
        {
            // Stage 1 is 560. Stage 5 is 560 * 1.186^4, about 1108, tripled for the elite to about
            // 3324 after rounding up.
            double hp = 560 * Math.Pow(1.186, stage - 1);
            if (IsElite(stage)) hp *= 3;
            return Math.Ceiling(hp);
        }
        public double BossMax { get { return HpFor(Stage); } }

        /// <summary>
        /// A fifth of the boss HP, scaled by GoldMult. Stage 1 with a multiplier of 1 pays 112, and
        /// the result is never less than 1.
        /// </summary>
        public long KillGold(int stage) { return (long)Math.Max(1, Math.Round(HpFor(stage) * 0.2 * GoldMult)); }
        public long SoulsFor(int stage)
        {
            // Stage 1 gives 4 + 2.6 = 6.6, which rounds to 7 souls at SoulMult 1.
            double s = (4 + stage * 2.6) * (IsElite(stage) ? 3.5 : 1.0) * SoulMult;
            return (long)Math.Max(1, Math.Round(s));
        }

        // Elites always drop three pieces; ordinary stages drop one, sometimes two.
        public int LootCount(int stage)
        {
            // Ordinary stages have a 45% chance of a second drop.
            if (!IsElite(stage)) return Rng.NextDouble() < 0.45 ? 2 : 1;
            return 3;
        }

        // ---------------- prestige ----------------
        public int EmbersEarned { get { return (int)Math.Floor(Math.Sqrt(TotalSouls / 90.0)); } }
        public int PendingEmbers { get { return Math.Max(0, EmbersEarned - Embers); } }
        /// <summary>
        /// Needs both the depth requirement and at least one new ember, so prestiging twice in a
        /// row is blocked until more souls are earned.
        /// </summary>
        public bool CanPrestige { get { return BestStage >= PrestigeStage && PendingEmbers > 0; } }

        public void Prestige()
        {
            // Embers is set to the lifetime total, not increased, because EmbersEarned comes from
            // TotalSouls, which prestige keeps. BestStage, gear, bag, shop and cosmetics also
            // carry over.
            Embers = EmbersEarned;
            Gold = 0; Souls = 0; Up.Clear();
            // HP is set to full here instead of the -1 marker, so the next fight starts at stage 1
            // with its boss already at full health.
            Stage = 1; BossHp = HpFor(1);
        }

        // ---------------- gear ----------------
        public void Take(Item it)
        {
            if (it == null) return;
            if (AutoEquip)
            {
                Item worn = Equipped[(int)it.Slot];
                // Only a strictly higher Score swaps. On a tie the worn piece stays and the new
                // one goes to the bag.
                if (worn == null || it.Score > worn.Score)
                {
                    Equipped[(int)it.Slot] = it;
                    // The displaced piece goes through Store, so the bag limit still applies.
                    if (worn != null) Store(worn);
                    return;
                }
            }
            Store(it);
        }

        private void Store(Item it)
        {
            Inventory.Add(it);
            // Scans for the first item with the lowest Score. That can be the item just added, so
            // a weak drop into a full bag simply vanishes.
            while (Inventory.Count > InventoryCap) // shed the weakest extra
            {
                int worst = 0;
                for (int i = 1; i < Inventory.Count; i++)
                    if (Inventory[i].Score < Inventory[worst].Score) worst = i;
                Inventory.RemoveAt(worst);
            }
        }

        public void Equip(Item it)
        {
            if (it == null) return;
            int slot = (int)it.Slot;
            Item was = Equipped[slot];
            // When the item came from the bag and a piece was worn, one is removed and one added,
            // so the bag count stays the same.
            Inventory.Remove(it);
            Equipped[slot] = it;
            if (was != null) Inventory.Add(was);
        }

        public long SellValue(Item it) { return (long)Math.Max(1, Math.Round(it.Score * 0.8)); }
        public void Sell(Item it)
        {
            // Pays only if the item was actually in the bag. SellValue is 80% of Score with a
            // minimum of 1, so Score 10 pays 8 souls.
            if (Inventory.Remove(it)) Souls += SellValue(it);
        }

        /// <summary>
        /// Score 10 costs 10 * 1.7 + 15 = 32.
        /// </summary>
        public long ShopPrice(Item it) { return (long)Math.Max(5, Math.Round(it.Score * 1.7 + 15)); }
        /// <summary>
        /// The 20 floor holds through stage 2 (12 + 6 = 18). Stage 3 costs 21.
        /// </summary>
        public long RerollCost { get { return Math.Max(20, 12 + Stage * 3); } }

        public void RollShop()
        {
            Shop.Clear();
            List<int> slots = new List<int>();
            for (int i = 0; i < Slots; i++) slots.Add(i);
            // Each pick is removed from slots, so the four items always fill four different slots
            // and one slot is left out.
            for (int i = 0; i < 4; i++) // four pieces for four different jobs
            {
                int pick = Rng.Next(slots.Count);
                // The rarity roll is given a deeper stage and more luck than the player currently
                // has, while the item itself is rolled at Stage + 4.
                Rarity r = Loot.RollRarity(Rng, Stage + 6, Luck + 0.22);
                if (r == Rarity.Common) r = Rarity.Uncommon; // a shop that only sells junk is no shop
                Shop.Add(Loot.Roll(Rng, Stage + 4, r, (Slot)slots[pick]));
                slots.RemoveAt(pick);
            }
        }

        // ---------------- save / load ----------------
        public static string SavePath
        {
            get
            {
                // The per-user roaming application data folder, under a ClickerSouls subfolder.
                string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ClickerSouls");
                return Path.Combine(dir, "save.txt");
            }
        }

        public void Save()
        {
            try
            {
                string dir = Path.GetDirectoryName(SavePath);
                // File.WriteAllLines does not create missing folders, so the folder is created
                // first.
                if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                var lines = new List<string>();
                lines.Add("v=5");
                lines.Add("gold=" + Gold.ToString(CultureInfo.InvariantCulture));
                lines.Add("souls=" + Souls.ToString(CultureInfo.InvariantCulture));
                lines.Add("total=" + TotalSouls.ToString(CultureInfo.InvariantCulture));
                lines.Add("stage=" + Stage.ToString(CultureInfo.InvariantCulture));
                lines.Add("best=" + BestStage.ToString(CultureInfo.InvariantCulture));
                lines.Add("embers=" + Embers.ToString(CultureInfo.InvariantCulture));
                lines.Add("kills=" + Kills.ToString(CultureInfo.InvariantCulture));
                // The "R" round-trip format lets the reloaded double equal the saved one exactly,
                // so a half-beaten boss resumes at the same HP.
                lines.Add("bosshp=" + BossHp.ToString("R", CultureInfo.InvariantCulture));
                lines.Add("autoequip=" + (AutoEquip ? "1" : "0"));
                lines.Add("showdmg=" + (ShowDamage ? "1" : "0"));
                lines.Add("dyearmor=" + ArmorDye.ToString(CultureInfo.InvariantCulture));
                lines.Add("dyecape=" + CapeDye.ToString(CultureInfo.InvariantCulture));
                lines.Add("aura=" + AuraIdx.ToString(CultureInfo.InvariantCulture));
                lines.Add("infgold=" + (InfiniteGold ? "1" : "0"));
                // Load recognises these lines by the "up." prefix and strips its three characters
                // to get the key back.
                foreach (var kv in Up) lines.Add("up." + kv.Key + "=" + kv.Value.ToString(CultureInfo.InvariantCulture));
                // Empty slots write no line at all.
                for (int s = 0; s < Slots; s++) if (Equipped[s] != null) lines.Add("eq" + s + "=" + Equipped[s].Encode());
                foreach (Item it in Inventory) lines.Add("inv=" + it.Encode());
                foreach (Item it in Shop) lines.Add("shop=" + it.Encode());
                File.WriteAllLines(SavePath, lines.ToArray());
            }
            catch { /* saving is a nicety, not a reason to fall over */ }
        }

        public void Load()
        {
            try
            {
                // With no save file, the state is left exactly as it was.
                if (!File.Exists(SavePath)) return;
                // The lists are emptied so loaded items are not added to the current ones. Scalars
                // and Equipped change only when their key appears in the file.
                Inventory.Clear(); Shop.Clear(); Up.Clear();
                foreach (string line in File.ReadAllLines(SavePath))
                {
                    // Splits on the first '=', so an encoded item may itself contain '='. A line
                    // with no key (no '=', or '=' first) is skipped.
                    int eq = line.IndexOf('=');
                    if (eq <= 0) continue;
                    string k = line.Substring(0, eq), v = line.Substring(eq + 1);
                    if (k == "gold") Gold = L(v);
                    else if (k == "souls") Souls = L(v);
                    else if (k == "total") TotalSouls = L(v);
                    else if (k == "stage") Stage = Math.Max(1, (int)L(v));
                    else if (k == "best") BestStage = Math.Max(1, (int)L(v));
                    else if (k == "embers") Embers = (int)L(v);
                    else if (k == "kills") Kills = (int)L(v);
                    else if (k == "bosshp") BossHp = D(v);
                    else if (k == "autoequip") AutoEquip = v == "1";
                    else if (k == "showdmg") ShowDamage = v == "1";
                    else if (k == "dyearmor") ArmorDye = Clamp((int)L(v), Dyes.Armor.Length);
                    else if (k == "dyecape") CapeDye = Clamp((int)L(v), Dyes.Capes.Length);
                    else if (k == "aura") AuraIdx = Clamp((int)L(v), Essences.All.Length);
                    else if (k == "infgold") InfiniteGold = v == "1";
                    else if (k.StartsWith("up.")) Up[k.Substring(3)] = (int)L(v);
                    else if (k == "inv")
                    {
                        Item it = Item.Decode(v); if (it != null) Inventory.Add(it);
                    }
                    else if (k == "shop")
                    {
                        Item it = Item.Decode(v); if (it != null) Shop.Add(it);
                    }
                    else if (k.Length == 3 && k.StartsWith("eq"))
                    {
                        // Reads the third character as a digit. A non-digit gives a value outside
                        // 0..Slots-1 and the line is ignored.
                        int slot = k[2] - '0';
                        Item it = Item.Decode(v);
                        if (it != null && slot >= 0 && slot < Slots) Equipped[slot] = it;
                    }
                }
            }
            catch { /* a corrupt save must not stop the game from opening */ }
        }

        /// <summary>
        /// Any value outside 0..n-1 falls back to index 0, not the nearest end: 9 with six entries
        /// becomes 0.
        /// </summary>
        private static int Clamp(int v, int n) { return v < 0 || v >= n ? 0 : v; }

        // Start the whole thing over: delete the save and reset every value to a fresh run.
        public void Wipe()
        {
            try { if (File.Exists(SavePath)) File.Delete(SavePath); } catch { /* nothing to delete */ }
            // Unlike Prestige, this also clears best stage, embers, kills, gear and cosmetics. The
            // boss HP is set to full stage-1 HP, not to -1.
            Gold = Souls = TotalSouls = 0; Stage = BestStage = 1; Embers = Kills = 0;
            ArmorDye = CapeDye = AuraIdx = 0; InfiniteGold = false; AutoEquip = true; ShowDamage = true;
            Inventory.Clear(); Shop.Clear(); Up.Clear();
            for (int i = 0; i < Slots; i++) Equipped[i] = null;
            BossHp = HpFor(1);
        }

        /// <summary>
        /// NumberStyles.Any with invariant culture accepts signs, thousands separators and
        /// surrounding spaces. Anything unparsable reads as 0.
        /// </summary>
        private static long L(string s) { long v; return long.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out v) ? v : 0; }
        /// <summary>
        /// Unparsable text reads as -1, the same value BossHp uses to mark the start of a fight.
        /// </summary>
        private static double D(string s) { double v; return double.TryParse(s, NumberStyles.Any, CultureInfo.InvariantCulture, out v) ? v : -1; }
    }
}
