/*
 * The rules of GameState that every job's result rests on: costs and caps, the combat and reward
 * formulas, gear moving between the bag and the worn slots, prestige, the shop, and the save.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;

namespace ClickerSouls.Tests
{
    /// <summary>
    /// Drives GameState directly, with no window. Each test sets fields or upgrade levels on a
    /// fresh state, then checks what comes back from the cost, combat and reward formulas, from
    /// Take, Equip and Sell moving pieces between Inventory and Equipped, from Prestige and
    /// RollShop, and from Save, Load and Wipe run against a temporary save folder. Piece builds
    /// bare items that differ only in slot, damage and tier, so strength comparisons are easy to
    /// read.
    /// </summary>
    public class GameStateTests
    {
        static Item Piece(Slot slot, int damage, int tier = 0) { return new Item { Slot = slot, Damage = damage, Tier = tier, Name = slot + " " + damage }; }

        [Fact]
        public void Upgrades_CostGrowsWithLevelAndOnlyCappedOnesMax()
        {
            var st = new GameState();
            UpgradeDef whet = Upgrades.Find("whet"), keen = Upgrades.Find("keen");
            // Whet starts at 45 and each level multiplies the cost by 1.17, rounded up: level 2
            // costs ceil(45 × 1.17²) = 62. Whet has no cap even at level 500, while keen maxes out
            // at exactly 20.
            Assert.Equal(45, st.UpCost(whet));
            st.Up["whet"] = 2;
            Assert.Equal(Math.Ceiling(45 * 1.17 * 1.17), st.UpCost(whet));
            st.Up["whet"] = 500;
            Assert.False(st.Maxed(whet));
            st.Up["keen"] = 19;
            Assert.False(st.Maxed(keen));
            st.Up["keen"] = 20;
            Assert.True(st.Maxed(keen));
        }

        [Fact]
        public void Formulas_ScaleWithUpgradesGearAndEmbersUpToTheirCaps()
        {
            var st = new GameState();
            st.Up["whet"] = 2;
            st.Equipped[0] = new Item { Slot = Slot.Weapon, Damage = 10, Gold = 1 };
            st.Equipped[3] = new Item { Slot = Slot.Shield, Gold = 2, SoulPct = 5 };
            // Two whet levels with a 10-damage weapon come to 28; one might level then multiplies
            // this by 1.145, and five embers by 1.30.
            Assert.Equal(28, st.Damage, 9);
            st.Up["might"] = 1; st.Embers = 5;
            Assert.Equal(28 * 1.145 * 1.30, st.Damage, 9);
            st.Up["greed"] = 3; st.Up["midas"] = 2;
            // Two midas levels give the same ×1.30 that KillGold shows below, so the other 1.30
            // comes from the five embers.
            Assert.Equal((2 + 3 + 3) * 1.30 * 1.30, st.GoldPerClick, 9);
            Assert.Equal(0.05, new GameState().CritChance, 9);
            st.Up["keen"] = 10; st.Up["exec"] = 2; st.Up["siphon"] = 1; st.Up["hunt"] = 4;
            // Keen adds 0.02 per level over the 0.05 base (10 levels give 0.25), and two exec
            // levels give a 2.6 multiplier. One siphon level and the shield's SoulPct 5 multiply
            // souls by 1.12 and 1.05, and four hunt levels give 0.20 luck.
            Assert.Equal(0.25, st.CritChance, 9);
            Assert.Equal(2.6, st.CritMult, 9);
            Assert.Equal(1.12 * 1.05, st.SoulMult, 9);
            Assert.Equal(0.20, st.Luck, 9);
            st.Up["keen"] = 50; st.Up["hunt"] = 40;
            // Crit chance and luck both stop at 0.75, however high the levels go.
            Assert.Equal(0.75, st.CritChance, 9);
            Assert.Equal(0.75, st.Luck, 9);
        }

        [Fact]
        public void Rewards_HpTriplesOnElitesAndKillGoldAndSoulsFollowIt()
        {
            var st = new GameState();
            Assert.Equal(560, GameState.HpFor(1));
            // Stage HP grows by 1.186 per stage, rounded up, and stage 5 is tripled: 560 × 1.186⁴
            // ≈ 1108, and three times that, 3323.9, rounds up to 3324.
            Assert.Equal(Math.Ceiling(560 * Math.Pow(1.186, 3)), GameState.HpFor(4));
            Assert.Equal(3324, GameState.HpFor(5));
            // Kill gold is a fifth of stage HP (560 gives 112). Stage-5 souls are round((4 + 5 ×
            // 2.6) × 3.5) = round(59.5) = 60, and the loot count is 3 there but varies between 1
            // and 2 at stage 4.
            Assert.Equal(112, st.KillGold(1));
            Assert.Equal(7, st.SoulsFor(1));
            Assert.Equal((long)Math.Round((4 + 5 * 2.6) * 3.5), st.SoulsFor(5));
            Assert.Equal(3, st.LootCount(5));
            Assert.InRange(st.LootCount(4), 1, 2);
            st.Up["midas"] = 2;
            Assert.Equal((long)Math.Round(560 * 0.2 * 1.3), st.KillGold(1));
        }

        [Fact]
        public void Take_EquipsOnlyStrictlyBetterAndTheFullBagShedsTheWeakest()
        {
            var st = new GameState();
            Item a = Piece(Slot.Helm, 5), tie = Piece(Slot.Helm, 5), better = Piece(Slot.Helm, 9);
            // The tie goes to the bag because only a strictly stronger piece replaces the worn
            // one; the replaced piece is then appended after it.
            st.Take(a);
            st.Take(tie);
            Assert.Same(a, st.Equipped[1]);
            Assert.Equal(new[] { tie }, st.Inventory);
            st.Take(better);
            Assert.Same(better, st.Equipped[1]);
            Assert.Equal(new[] { tie, a }, st.Inventory);
            st.AutoEquip = false;
            Item best = Piece(Slot.Helm, 50);
            st.Take(best);
            Assert.Same(better, st.Equipped[1]);
            Assert.Contains(best, st.Inventory);
            st.Inventory.Clear();
            // The bag is filled with damage 10 upward. A piece weaker than all of them is dropped,
            // and a stronger one gets in by pushing out the damage-10 piece.
            for (int i = 0; i < GameState.InventoryCap; i++) st.Take(Piece(Slot.Chest, 10 + i));
            Item weak = Piece(Slot.Chest, 1), strong = Piece(Slot.Chest, 500);
            st.Take(weak);
            Assert.DoesNotContain(weak, st.Inventory);
            st.Take(strong);
            Assert.Equal(GameState.InventoryCap, st.Inventory.Count);
            Assert.Contains(strong, st.Inventory);
            Assert.DoesNotContain(st.Inventory, it => it.Damage == 10);
        }

        [Fact]
        public void EquipSwapsTheWornPieceBackAndSellPaysOnlyForBaggedPieces()
        {
            var st = new GameState();
            Item worn = Piece(Slot.Weapon, 10), bagged = Piece(Slot.Weapon, 4);
            st.Equipped[0] = worn;
            st.Inventory.Add(bagged);
            st.Equip(bagged);
            Assert.Same(bagged, st.Equipped[0]);
            Assert.Equal(new[] { worn }, st.Inventory);
            // Selling a worn piece pays nothing and leaves it on. The bagged 10-damage weapon
            // sells for 16 souls, and a 0-damage piece still sells for 1.
            st.Sell(bagged);
            Assert.Equal(0, st.Souls);
            Assert.Same(bagged, st.Equipped[0]);
            st.Sell(worn);
            Assert.Equal(16, st.Souls);
            Assert.Empty(st.Inventory);
            Assert.Equal(1, st.SellValue(Piece(Slot.Cape, 0)));
        }

        [Fact]
        public void AttackStyles_FallBackWithoutAWeaponAndAddGrantedMovesOnce()
        {
            var st = new GameState();
            Assert.Equal(Loot.StylesFor(0), st.AttackStyles);
            st.Equipped[0] = Piece(Slot.Weapon, 1, 3);
            st.Equipped[3] = Piece(Slot.Shield, 1, 4);
            st.Equipped[4] = Piece(Slot.Cape, 1, 6);    // grants Spin, which the tier-3 weapon has
            st.Equipped[2] = Piece(Slot.Chest, 1, 4);   // below the tier that grants
            Style[] styles = st.AttackStyles;
            // The weapon's own moves come first, followed by granted moves that are not already in
            // the list.
            Assert.Equal(string.Join(",", Loot.StylesFor(3).Concat(new[] { Style.Bash })), string.Join(",", styles));
        }

        [Fact]
        public void Prestige_KeepsGearAndLooksClearsTheRunAndIsBlockedTwiceInARow()
        {
            var st = new GameState();
            Item blade = Piece(Slot.Weapon, 9), bag = Piece(Slot.Helm, 2), sale = Piece(Slot.Cape, 3);
            st.Equipped[0] = blade; st.Inventory.Add(bag); st.Shop.Add(sale);
            st.Stage = 20; st.BestStage = 20; st.Gold = 900; st.Souls = 50; st.TotalSouls = 90 * 16;
            st.Up["whet"] = 4; st.ArmorDye = 2; st.AuraIdx = 1; st.BossHp = 5; st.Embers = 1;
            // With TotalSouls at 90 × 16 and one ember held, prestige leaves 4 embers. Stage,
            // gold, souls and upgrades reset, and the boss returns to HpFor(1).
            Assert.True(st.CanPrestige);
            st.Prestige();
            Assert.Equal(4, st.Embers);
            Assert.Equal(0, st.Gold + st.Souls);
            Assert.Empty(st.Up);
            Assert.Equal(1, st.Stage);
            Assert.Equal(GameState.HpFor(1), st.BossHp);
            Assert.Equal(20, st.BestStage);
            Assert.Same(blade, st.Equipped[0]);
            Assert.Equal(new[] { bag }, st.Inventory);
            Assert.Equal(new[] { sale }, st.Shop);
            Assert.Equal(2, st.ArmorDye);
            Assert.Equal(1, st.AuraIdx);
            // A second prestige straight after is refused. Raising TotalSouls to 90 × 25 allows it
            // again, and a BestStage below PrestigeStage refuses it in any case.
            Assert.False(st.CanPrestige);
            st.TotalSouls = 90 * 25;
            Assert.True(st.CanPrestige);
            st.BestStage = GameState.PrestigeStage - 1;
            Assert.False(st.CanPrestige);
        }

        [Fact]
        public void RollShop_FillsFourDifferentSlotsAndNeverSellsCommon()
        {
            var st = new GameState();
            // Forty rolls, so a slot clash or a Common piece would very likely appear in at least
            // one of them.
            for (int i = 0; i < 40; i++)
            {
                st.RollShop();
                Assert.Equal(4, st.Shop.Count);
                Assert.Equal(4, st.Shop.Select(it => it.Slot).Distinct().Count());
                Assert.DoesNotContain(st.Shop, it => it.Rarity == Rarity.Common);
            }
        }

        [Fact]
        public void SaveThenLoad_GivesBackEveryFieldAndItem()
        {
            TestSupport.TempSave();
            // Gold past the int range and a BossHp with many digits check that long and double
            // values come back exact.
            var st = new GameState
            {
                Gold = 123456789012, Souls = 77, TotalSouls = 999, Stage = 41, BestStage = 52, Embers = 6, Kills = 40,
                BossHp = 1234.5678901234, AutoEquip = false, ShowDamage = false, ArmorDye = 3, CapeDye = 4, AuraIdx = 8, InfiniteGold = true,
            };
            st.Up["whet"] = 7; st.Up["hunt"] = 15;
            st.Equipped[0] = Loot.Make(30, Rarity.Legendary, Slot.Weapon, 5, Essence.Void);
            st.Equipped[4] = Loot.Make(3, Rarity.Common, Slot.Cape, 0, Essence.None);
            st.Inventory.Add(Loot.Make(9, Rarity.Rare, Slot.Helm, 2, Essence.Frost));
            st.Shop.Add(Loot.Make(12, Rarity.Epic, Slot.Shield, 4, Essence.Holy));
            st.Save();
            var back = new GameState();
            back.Load();
            // Reflection compares every public value-type field that is neither readonly nor
            // const, so a field that Save skips fails here. Up and the item lists are compared
            // separately, with items compared by their save strings.
            foreach (var f in typeof(GameState).GetFields().Where(f => !f.IsInitOnly && !f.IsLiteral && f.FieldType.IsValueType))
                Assert.Equal(f.GetValue(st), f.GetValue(back));
            Assert.Equal(st.Up, back.Up);
            Assert.Equal(st.Equipped.Select(it => it?.Encode()), back.Equipped.Select(it => it?.Encode()));
            Assert.Equal(st.Inventory.Select(it => it.Encode()), back.Inventory.Select(it => it.Encode()));
            Assert.Equal(st.Shop.Select(it => it.Encode()), back.Shop.Select(it => it.Encode()));
        }

        [Fact]
        public void Load_SkipsWhatItCannotReadAndLeavesTheStateAloneWithoutAFile()
        {
            TestSupport.TempSave();
            // With no save file present, Load leaves the state as it was.
            var st = new GameState { Gold = 5, Stage = 7 };
            st.Load();
            Assert.Equal(5, st.Gold);
            Assert.Equal(7, st.Stage);
            Directory.CreateDirectory(Path.GetDirectoryName(GameState.SavePath));
            // Each bad line is skipped on its own: a line with no '=', an empty key, a bad slot,
            // and an equipped index past the slots. The good lines around them still load.
            File.WriteAllLines(GameState.SavePath, new[] { "gold=12", "garbage", "=3", "inv=9|0|0|1|1|0|Bad Slot|0", "eq7=0|0|0|1|1|0|Sword|0",
                "dyecape=99", "bosshp=oops", "inv=1|0|0|2|3|0|Cowl|0", "stage=1,500" });
            st.Load();
            Assert.Equal(12, st.Gold);
            // "1,500" is read with its thousands separator as 1500, a cape dye of 99 leaves
            // CapeDye at 0, and an unreadable bosshp ends as -1.
            Assert.Equal(1500, st.Stage);
            Assert.Equal(0, st.CapeDye);
            Assert.Equal(-1, st.BossHp);
            Assert.Equal(new[] { "Cowl" }, st.Inventory.Select(it => it.Name));
            Assert.All(st.Equipped, it => Assert.Null(it));
        }

        [Fact]
        public void Wipe_ResetsEveryValueAndDeletesTheSave()
        {
            TestSupport.TempSave();
            var st = new GameState { Gold = 9, Souls = 9, TotalSouls = 9, Stage = 9, BestStage = 9, Embers = 9, Kills = 9, ArmorDye = 1, CapeDye = 1, AuraIdx = 1, InfiniteGold = true, AutoEquip = false, ShowDamage = false };
            st.Up["whet"] = 1; st.Inventory.Add(Piece(Slot.Helm, 1)); st.Shop.Add(Piece(Slot.Cape, 1)); st.Equipped[0] = Piece(Slot.Weapon, 1);
            st.Save();
            st.Wipe();
            Assert.False(File.Exists(GameState.SavePath));
            // Wipe leaves the first boss at full health, so the fresh state it is compared against
            // is given HpFor(1) as well.
            var fresh = new GameState { BossHp = GameState.HpFor(1) };
            foreach (var f in typeof(GameState).GetFields().Where(f => !f.IsInitOnly && !f.IsLiteral && f.FieldType.IsValueType))
                Assert.Equal(f.GetValue(fresh), f.GetValue(st));
            Assert.Empty(st.Up);
            Assert.Empty(st.Inventory);
            Assert.Empty(st.Shop);
            Assert.All(st.Equipped, it => Assert.Null(it));
        }
    }
}
