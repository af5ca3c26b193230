/*
 * The bar and the panels, each job run through the window's own click handler at the place its
 * button is drawn.
 */
using System.IO;
using Xunit;
using static ClickerSouls.Tests.TestSupport;

namespace ClickerSouls.Tests
{
    /// <summary>
    /// Drives a real GameWindow through HandleClick, clicking the centre of the rectangles the
    /// window reports for its bar, rows and buttons. It then checks the game state through St and
    /// the open panel through _panel. Each test first points the save at an empty temporary folder,
    /// so no other test's save is read. Some tests also draw a frame after the panel changes.
    /// </summary>
    public class PanelTests
    {
        [Fact]
        public void Upgrades_BuyingPaysTheCostAndRaisesTheLevel()
        {
            TempSave();
            using (var w = new GameWindow())
            {
                w.St.Gold = 1000;
                double damage = w.St.Damage, hp = w.St.BossHp;
                Click(w, GameWindow.BarButton(0));
                Assert.Equal(Panel.Upgrades, w._panel);
                // Upgrade button 0 is whet, which costs 45 gold at level 0 and adds 3 damage.
                Click(w, GameWindow.UpgradeBuy(0));
                Assert.Equal(1, w.St.Lvl("whet"));
                Assert.Equal(1000 - 45, w.St.Gold);
                Assert.Equal(damage + 3, w.St.Damage, 6);
                // The click inside the panel did not strike the boss.
                Assert.Equal(hp, w.St.BossHp);
                // Drawing a frame with the panel open makes the test fail if painting throws.
                TestSupport.Render(w);
            }
        }

        [Fact]
        public void Equipment_EquipsAndSellsBagPieces()
        {
            TempSave();
            using (var w = new GameWindow())
            {
                Item worn = Loot.Make(1, Rarity.Common, Slot.Weapon, 0, Essence.None);
                Item better = Loot.Make(9, Rarity.Rare, Slot.Weapon, 1, Essence.Flame);
                Item helm = Loot.Make(3, Rarity.Uncommon, Slot.Helm, 0, Essence.None);
                w.St.Equipped[0] = worn;
                w.St.Inventory.AddRange(new[] { better, helm });
                Click(w, GameWindow.BarButton(1));
                TestSupport.Render(w);
                // Equipping bag entry 0 puts the stronger weapon on and appends the worn one, so
                // the helm moves up to entry 0 and is the piece sold next.
                Click(w, GameWindow.BagEquip(0));
                Assert.Same(better, w.St.Equipped[0]);
                Assert.Equal(new[] { helm, worn }, w.St.Inventory);
                Click(w, GameWindow.BagSell(0));
                Assert.Equal(w.St.SellValue(helm), w.St.Souls);
                Assert.Equal(new[] { worn }, w.St.Inventory);
            }
        }

        [Fact]
        public void Shop_BuysForSoulsAndRerolls()
        {
            TempSave();
            using (var w = new GameWindow())
            {
                w.St.Souls = 100000;
                // Opening the shop panel fills the empty shop with four pieces.
                Click(w, GameWindow.BarButton(4));
                Assert.Equal(4, w.St.Shop.Count);
                TestSupport.Render(w);
                Item first = w.St.Shop[0];
                long price = w.St.ShopPrice(first);
                Click(w, GameWindow.ShopBuy(0));
                Assert.Equal(100000 - price, w.St.Souls);
                Assert.DoesNotContain(first, w.St.Shop);
                // A bought piece ends up either worn or bagged, depending on whether Take finds it
                // stronger than what is on.
                Assert.True(w.St.Equipped[(int)first.Slot] == first || w.St.Inventory.Contains(first));
                long souls = w.St.Souls;
                // Row 7 of the shop panel is the reroll, which charges RerollCost and refills the
                // shop to four pieces.
                Click(w, GameWindow.Row(7));
                Assert.Equal(souls - w.St.RerollCost, w.St.Souls);
                Assert.Equal(4, w.St.Shop.Count);
            }
        }

        [Fact]
        public void Refusals_TooLittleGoldOrSoulsOrAMaxedUpgradeChangeNothing()
        {
            TempSave();
            using (var w = new GameWindow())
            {
                w.St.Gold = 10;
                Click(w, GameWindow.BarButton(0));
                // 10 gold is less than whet's 45, and keen at level 20 (button 4) is already at
                // its cap, so neither purchase goes through.
                Click(w, GameWindow.UpgradeBuy(0));
                Assert.Equal(0, w.St.Lvl("whet"));
                w.St.Gold = 1000000000;
                w.St.Up["keen"] = 20;
                Click(w, GameWindow.UpgradeBuy(4));
                Assert.Equal(20, w.St.Lvl("keen"));
                Assert.Equal(1000000000, w.St.Gold);
                // The open panel's own button closes it; a click on the bar never strikes.
                Click(w, GameWindow.BarButton(0));
                Assert.Equal(Panel.None, w._panel);
                w.HandleClick(50, Ui.BarY + 10);
                Assert.Equal(1000000000, w.St.Gold);
                Click(w, GameWindow.BarButton(4));
                var shop = w.St.Shop.ToArray();
                // With 0 souls, both the buy and the reroll are refused, leaving the same four
                // pieces; the boss still at full HP shows that no click struck it.
                Click(w, GameWindow.ShopBuy(0));
                Click(w, GameWindow.Row(7));
                Assert.Equal(shop, w.St.Shop);
                Assert.Equal(0, w.St.Souls);
                Assert.Equal(w.St.BossMax, w.St.BossHp);
            }
        }

        [Fact]
        public void Paths_LockedChoicesAreRefusedAndOpenOnesChosen()
        {
            TempSave();
            using (var w = new GameWindow())
            {
                Click(w, GameWindow.BarButton(2));
                // Swatch takes a column (armour, cape, aura) and an entry. On a fresh state,
                // locked entries are refused and the defaults stay.
                Click(w, GameWindow.Swatch(0, 2));   // Burnished Bronze opens at stage 6
                Click(w, GameWindow.Swatch(2, 1));   // Soul opens at stage 5
                Assert.Equal(0, w.St.ArmorDye);
                Assert.Equal(Essence.None, w.St.Aura);
                w.St.BestStage = 40;
                Click(w, GameWindow.Swatch(0, 5));
                Click(w, GameWindow.Swatch(1, 4));
                Click(w, GameWindow.Swatch(2, 3));
                // At BestStage 40, entries that open at stage 40 or below are chosen; the refused
                // Violet leaves Palewrap on.
                Click(w, GameWindow.Swatch(1, 5));   // Violet opens at stage 46
                Assert.Equal("Sea Iron", w.St.Armor.Name);
                Assert.Equal("Palewrap", w.St.Cloak.Name);
                Assert.Equal(Essence.Frost, w.St.Aura);
                TestSupport.Render(w);
            }
        }

        [Fact]
        public void Prestige_IsRefusedBeforeThePrestigeStageAndResetsTheRunAfter()
        {
            TempSave();
            using (var w = new GameWindow())
            {
                Item blade = Loot.Make(20, Rarity.Epic, Slot.Weapon, 3, Essence.None);
                w.St.Equipped[0] = blade;
                w.St.Stage = w.St.BestStage = GameState.PrestigeStage - 1;
                w.St.TotalSouls = 9000;
                w.St.Gold = 500;
                Click(w, GameWindow.BarButton(3));
                // Row 4 of the prestige panel prestiges. One stage short of PrestigeStage it is
                // refused, and no embers are given.
                Click(w, GameWindow.Row(4));
                Assert.Equal(0, w.St.Embers);
                w.St.BestStage = GameState.PrestigeStage;
                Click(w, GameWindow.Row(4));
                // 9000 total souls give 10 embers; gold and stage reset, while the worn blade
                // stays on.
                Assert.Equal(10, w.St.Embers);
                Assert.Equal(1, w.St.Stage);
                Assert.Equal(GameState.HpFor(1), w.St.BossHp);
                Assert.Equal(0, w.St.Gold);
                Assert.Same(blade, w.St.Equipped[0]);
            }
        }

        [Fact]
        public void Settings_TogglesAndStartOverWipesTheRunAndTheSave()
        {
            TempSave();
            using (var w = new GameWindow())
            {
                w.St.Stage = 30;
                w.St.Gold = 500;
                w.St.Save();
                Click(w, GameWindow.SettingsButton);
                Assert.Equal(Panel.Settings, w._panel);
                // Rows 0 and 1 toggle AutoEquip and ShowDamage. Row 3 starts over, which turns
                // AutoEquip back on and deletes the save written just before.
                Click(w, GameWindow.Row(0));
                Click(w, GameWindow.Row(1));
                Assert.False(w.St.AutoEquip);
                Assert.False(w.St.ShowDamage);
                Click(w, GameWindow.Row(3));
                Assert.Equal(1, w.St.Stage);
                Assert.Equal(0, w.St.Gold);
                Assert.True(w.St.AutoEquip);
                Assert.False(File.Exists(GameState.SavePath));
            }
        }

        [Fact]
        public void Dev_InfiniteGoldKeepsGoldAtTheFloorAfterAPurchase()
        {
            TempSave();
            using (var w = new GameWindow())
            {
                Click(w, GameWindow.SettingsButton);
                // Row 7 of Settings opens the dev panel, whose row 0 turns InfiniteGold on and
                // sets Gold to GoldFloor at once.
                Click(w, GameWindow.Row(7));
                Assert.Equal(Panel.Dev, w._panel);
                Click(w, GameWindow.Row(0));
                Assert.True(w.St.InfiniteGold);
                Assert.Equal(GameState.GoldFloor, w.St.Gold);
                Click(w, GameWindow.BarButton(0));
                // Buying might (upgrade button 2) still leaves gold at the floor while
                // InfiniteGold is on.
                Click(w, GameWindow.UpgradeBuy(2));
                Assert.Equal(1, w.St.Lvl("might"));
                Assert.Equal(GameState.GoldFloor, w.St.Gold);
            }
        }
    }
}
