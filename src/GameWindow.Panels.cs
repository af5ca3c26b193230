/*
 * The bottom bar and the pop-up panels of the game window. Widgets is one pass over the bar and
 * the open panel that either draws (when _g is set) or hit-tests one click (when _at is set), so
 * what is clicked is always exactly what was drawn. A click that lands on the bar or inside the
 * open panel is used up there and never strikes the boss.
 */
using System;
using System.Drawing;
using System.Globalization;

namespace ClickerSouls
{
    internal partial class GameWindow
    {
        static readonly string[] BarNames = { "Upgrades", "Equipment", "Paths", "Prestige", "Shop" };
        const float RowH = 22f, BagTop = 150f;
        const int BagRows = 7;

        internal Panel _panel = Panel.None;
        int _bagScroll;
        Graphics _g;
        PointF? _at;
        bool _used;

        /// <summary>
        /// A click in W x H units, as the mouse gives it: the bar and an open panel take it first;
        /// otherwise a click on the scene strikes the boss during a fight.
        /// </summary>
        internal void HandleClick(float x, float y)
        {
            _at = new PointF(x, y);
            _used = false;
            Widgets();
            _at = null;
            KeepGoldFloor();
            if (_used || (_panel != Panel.None && PanelRect.Contains(x, y)) || y >= Ui.BarY) return;
            if (_phase == Phase.Fight) Strike();
        }

        internal static RectangleF BarButton(int i) { return new RectangleF(Ui.BtnX0 + i * (Ui.BtnW + Ui.BtnGap), Ui.BarY + (Ui.BarH - Ui.BtnH) / 2, Ui.BtnW, Ui.BtnH); }
        // The settings button sits small at the bar's right end, one gap past the fifth button.
        internal static RectangleF SettingsButton { get { return new RectangleF(BarButton(5).X, BarButton(5).Y, Ui.BtnH, Ui.BtnH); } }
        static RectangleF PanelRect { get { return new RectangleF(Ui.PanelX, Ui.PanelY, Ui.PanelW, Ui.PanelH); } }
        // A rectangle inside the open panel, measured from the top left below the title strip.
        internal static RectangleF In(float x, float y, float w, float h) { return new RectangleF(Ui.PanelX + x, Ui.PanelY + Ui.HeadH + y, w, h); }
        // Where the panels' buttons sit, shared by the drawing and the clicking.
        internal static RectangleF Row(int i) { return In(16, 16 + i * 36, 260, 28); }
        // The upgrade rows share the panel's height below the title strip evenly.
        static float UpgradeRowH { get { return (Ui.PanelH - Ui.HeadH) / Upgrades.All.Length; } }
        internal static RectangleF UpgradeBuy(int i) { return In(Ui.PanelW - 136, i * UpgradeRowH + 6, 124, UpgradeRowH - 12); }
        internal static RectangleF BagEquip(int row) { return In(Ui.PanelW - 150, BagTop + row * RowH + 2, 56, RowH - 4); }
        internal static RectangleF BagSell(int row) { return In(Ui.PanelW - 88, BagTop + row * RowH + 2, 80, RowH - 4); }
        internal static RectangleF ShopBuy(int i) { return In(Ui.PanelW - 140, 14 + i * 56, 130, 30); }
        internal static RectangleF Swatch(int set, int i) { return In(8 + i * 54, 18 + set * 80, 48, 40); }

        void Widgets()
        {
            if (_g != null) Art.R(_g, Color.FromArgb(220, Ui.Stone), 0, Ui.BarY, Art.W, Ui.BarH);
            for (int i = 0; i < BarNames.Length; i++)
                if (Button(BarButton(i), BarNames[i], _panel == (Panel)(i + 1) ? Ui.Gold : Ui.Ink)) Open((Panel)(i + 1));
            if (Button(SettingsButton, "\u2699", _panel == Panel.Settings || _panel == Panel.Dev ? Ui.Gold : Ui.Ink)) Open(Panel.Settings);
            if (_panel == Panel.None) return;
            if (_g != null)
            {
                Art.R(_g, Ui.Edge, Ui.PanelX - 1, Ui.PanelY - 1, Ui.PanelW + 2, Ui.PanelH + 2);
                Art.R(_g, Color.FromArgb(240, Ui.Stone), Ui.PanelX, Ui.PanelY, Ui.PanelW, Ui.PanelH);
                Art.R(_g, Ui.StoneLit, Ui.PanelX, Ui.PanelY, Ui.PanelW, Ui.HeadH);
                Label(_panel.ToString(), Big, Ui.Gold, Ui.PanelX + 8, Ui.PanelY + 5);
            }
            if (Button(new RectangleF(Ui.PanelX + Ui.PanelW - Ui.HeadH, Ui.PanelY, Ui.HeadH, Ui.HeadH), "x", Ui.Ash)) { _panel = Panel.None; return; }
            switch (_panel)
            {
                case Panel.Upgrades: UpgradesPanel(); break;
                case Panel.Equipment: EquipmentPanel(); break;
                case Panel.Paths: PathsPanel(); break;
                case Panel.Prestige: PrestigePanel(); break;
                case Panel.Shop: ShopPanel(); break;
                case Panel.Settings: SettingsPanel(); break;
                case Panel.Dev: DevPanel(); break;
            }
        }

        // A second click on the open panel's button closes it; one panel is open at a time.
        void Open(Panel p)
        {
            _panel = _panel == p ? Panel.None : p;
            if (_panel == Panel.Shop && St.Shop.Count == 0) St.RollShop();
        }

        bool Button(RectangleF r, string text, Color c)
        {
            if (_g != null)
            {
                Art.R(_g, Ui.Edge, r.X, r.Y, r.Width, r.Height);
                Art.R(_g, Ui.StoneLit, r.X + 1, r.Y + 1, r.Width - 2, r.Height - 2);
                SizeF s = _g.MeasureString(text, Small);
                Label(text, Small, c, r.X + (r.Width - s.Width) / 2, r.Y + (r.Height - s.Height) / 2);
            }
            if (!_at.HasValue || _used || !r.Contains(_at.Value)) return false;
            _used = true;
            return true;
        }

        void Label(string s, Font f, Color c, float x, float y) { if (_g != null) DrawText(_g, s, f, c, x, y); }

        // A line of small text at x, y inside the open panel, below its title strip.
        void Line(string s, Color c, float x, float y) { Label(s, Small, c, Ui.PanelX + x, Ui.PanelY + Ui.HeadH + y); }

        void UpgradesPanel()
        {
            float h = UpgradeRowH;
            for (int i = 0; i < Upgrades.All.Length; i++)
            {
                UpgradeDef d = Upgrades.All[i];
                double cost = St.UpCost(d);
                bool maxed = St.Maxed(d), poor = St.Gold < cost;
                Line(d.Name + "  Lv " + Num.Full(St.Lvl(d.Key)), Ui.Ink, 14, i * h + 7);
                Line(d.Desc, Ui.Ash, 14, i * h + 21);
                string why = maxed ? "maxed" : (poor ? "need " : "") + Num.Fmt(cost) + " gold";
                if (Button(UpgradeBuy(i), why, maxed || poor ? Ui.Ash : Ui.Gold) && !maxed && !poor)
                {
                    St.Gold -= (long)cost;
                    St.Up[d.Key] = St.Lvl(d.Key) + 1;
                }
            }
        }

        // One piece: its name in its rarity colour over its stats and the move it grants.
        void ItemLine(Item it, float x, float y)
        {
            Line(it.Name, it.Col, x, y);
            Line((it.Stats() + "   " + it.GrantNote).Trim(), Ui.Ash, x + 8, y + 10);
        }

        void EquipmentPanel()
        {
            for (int s = 0; s < GameState.Slots; s++)
            {
                Line(Loot.SlotNames[s], Ui.GoldDim, 8, s * RowH + 4);
                if (St.Equipped[s] != null) ItemLine(St.Equipped[s], 70, s * RowH + 4);
            }
            Line("Moves: " + string.Join(", ", Array.ConvertAll(St.AttackStyles, Loot.StyleName)), Ui.Ink, 8, 5 * RowH + 6);
            Line("Bag " + Num.Full(St.Inventory.Count) + "/" + Num.Full(GameState.InventoryCap), Ui.GoldDim, 8, BagTop - 16);
            int most = Math.Max(0, St.Inventory.Count - BagRows);
            if (Button(In(Ui.PanelW - 70, BagTop - 18, 28, 16), "\u25B2", Ui.Ink)) _bagScroll--;
            if (Button(In(Ui.PanelW - 38, BagTop - 18, 28, 16), "\u25BC", Ui.Ink)) _bagScroll++;
            _bagScroll = Math.Max(0, Math.Min(most, _bagScroll));
            for (int row = 0; row < BagRows && _bagScroll + row < St.Inventory.Count; row++)
            {
                Item it = St.Inventory[_bagScroll + row];
                float y = BagTop + row * RowH;
                ItemLine(it, 8, y);
                if (Button(BagEquip(row), "Equip", Ui.Ink)) { St.Equip(it); return; }
                if (Button(BagSell(row), "Sell " + Num.Full(St.SellValue(it)), Ui.Soul)) { St.Sell(it); return; }
            }
        }

        protected override void OnMouseWheel(System.Windows.Forms.MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (_panel == Panel.Equipment) _bagScroll -= Math.Sign(e.Delta) * 2;
        }

        void ShopPanel()
        {
            for (int i = 0; i < St.Shop.Count; i++)
            {
                Item it = St.Shop[i];
                long price = St.ShopPrice(it);
                float y = 8 + i * 56;
                ItemLine(it, 8, y + 8);
                bool poor = St.Souls < price;
                if (Button(ShopBuy(i), (poor ? "need " : "Buy ") + Num.Fmt(price) + " souls", poor ? Ui.Ash : Ui.Soul) && !poor)
                {
                    St.Souls -= price;
                    St.Shop.Remove(it);
                    St.Take(it);
                    return;
                }
            }
            long cost = St.RerollCost;
            if (Button(Row(7), "Reroll " + Num.Fmt(cost) + " souls", St.Souls < cost ? Ui.Ash : Ui.Soul) && St.Souls >= cost)
            {
                St.Souls -= cost;
                St.RollShop();
            }
        }

        // A row of colour swatches; a locked one shows the stage that opens it and cannot be picked.
        // Whether it is open is the state's own rule (DyeUnlocked, AuraUnlocked).
        int Swatches(string title, int set, int count, int chosen, Func<int, Color> main, Func<int, Color> trim, Func<int, int> unlock, Func<int, bool> unlocked)
        {
            Line(title, Ui.GoldDim, 8, 2 + set * 80);
            for (int i = 0; i < count; i++)
            {
                RectangleF r = Swatch(set, i);
                bool open = unlocked(i);
                if (_g != null)
                {
                    Art.R(_g, i == chosen ? Ui.Gold : Ui.Edge, r.X - 2, r.Y - 2, r.Width + 4, r.Height + 4);
                    Art.R(_g, main(i), r.X, r.Y, r.Width, r.Height);
                    Art.R(_g, trim(i), r.X, r.Bottom - 8, r.Width, 8);
                    if (!open)
                    {
                        Art.R(_g, Color.FromArgb(170, 0, 0, 0), r.X, r.Y, r.Width, r.Height);
                        Label("st " + Num.Full(unlock(i)), Small, Ui.Ash, r.X + 6, r.Y + 12);
                    }
                }
                if (_at.HasValue && !_used && r.Contains(_at.Value)) { _used = true; if (open) chosen = i; }
            }
            return chosen;
        }

        void PathsPanel()
        {
            St.ArmorDye = Swatches("Armour: " + St.Armor.Name, 0, Dyes.Armor.Length, St.ArmorDye, i => Dyes.Armor[i].Main, i => Dyes.Armor[i].Trim, i => Dyes.Armor[i].Unlock, i => St.DyeUnlocked(Dyes.Armor[i]));
            St.CapeDye = Swatches("Cape: " + St.Cloak.Name, 1, Dyes.Capes.Length, St.CapeDye, i => Dyes.Capes[i].Main, i => Dyes.Capes[i].Trim, i => Dyes.Capes[i].Unlock, i => St.DyeUnlocked(Dyes.Capes[i]));
            St.AuraIdx = Swatches("Aura: " + Essences.Name(St.Aura), 2, Essences.All.Length, St.AuraIdx, i => Essences.All[i].Glow, i => Essences.All[i].Deep, i => Essences.All[i].Unlock, i => St.AuraUnlocked(Essences.All[i]));
        }

        void PrestigePanel()
        {
            Line("Embers held: " + Num.Full(St.Embers) + "   (x" + St.EmberMult.ToString("0.00", CultureInfo.InvariantCulture) + " damage and gold)", Ui.Ink, 12, 16);
            Line("A prestige now brings " + Num.Full(St.PendingEmbers) + " new embers.", Ui.Ink, 12, 40);
            Line("Needs best stage " + Num.Full(GameState.PrestigeStage) + " (yours: " + Num.Full(St.BestStage) + ") and a new ember.", St.BestStage >= GameState.PrestigeStage ? Ui.Ash : Ui.Blood, 12, 64);
            Line("Gold, souls and upgrades are lost; gear, bag and looks are kept.", Ui.Ash, 12, 88);
            if (Button(Row(4), "Prestige", St.CanPrestige ? Ui.Gold : Ui.Ash) && St.CanPrestige)
            {
                St.Prestige();
                Restart();
            }
        }

        // The scene goes back to a fresh fight at the state's stage, with nothing left in flight.
        void Restart()
        {
            _phase = Phase.Fight; _phaseT = 0f; _atkT = -1f; _bossAtk = -1f; _bossWait = 3f;
            _drops.Clear(); _fx.Clear();
        }

        void SettingsPanel()
        {
            if (Button(Row(0), (St.AutoEquip ? "[x]" : "[  ]") + " Auto-equip better loot", Ui.Ink)) St.AutoEquip = !St.AutoEquip;
            if (Button(Row(1), (St.ShowDamage ? "[x]" : "[  ]") + " Show damage numbers", Ui.Ink)) St.ShowDamage = !St.ShowDamage;
            if (Button(Row(3), "Start over (deletes the save)", Ui.Blood)) { St.Wipe(); Restart(); }
            if (Button(Row(7), "Dev", Ui.Ash)) _panel = Panel.Dev;
        }

        void DevPanel()
        {
            if (Button(Row(0), (St.InfiniteGold ? "[x]" : "[  ]") + " Infinite gold", Ui.Ink)) St.InfiniteGold = !St.InfiniteGold;
        }
    }
}
