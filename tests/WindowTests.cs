/*
 * The start and the fight, each run through the game window as the program joins it: the window
 * loads the save, clicks go through HandleClick and time through Step.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using Xunit;

namespace ClickerSouls.Tests
{
    /// <summary>
    /// Each test builds a real GameWindow, drives it through HandleClick, Step and Close, then
    /// checks St and the save file.
    /// </summary>
    public class WindowTests
    {
        [Fact]
        public void Start_OpensOnTheSavedStageAndSavesOnClose()
        {
            TestSupport.TempSave();
            // File.WriteAllText throws when the folder is missing, so the save's folder is created
            // first.
            Directory.CreateDirectory(Path.GetDirectoryName(GameState.SavePath));
            File.WriteAllText(GameState.SavePath, "stage=40\n");
            // The save must exist before construction, because the checks below expect stage 40 to
            // have been read from it.
            using (var w = new GameWindow())
            {
                Assert.Equal(40, w.St.Stage);
                Assert.Equal(GameState.HpFor(40), w.St.BossHp);
                Assert.Equal("The Blighted Marsh", Areas.For(w.St.Stage).Name);
                using (var bmp = new Bitmap(Art.RW, Art.RH))
                {
                    // The frame is drawn into an offscreen bitmap of the render size, so the
                    // window does not need to be shown.
                    using (var g = Graphics.FromImage(bmp)) w.DrawFrame(g);
                    // The backdrop's sky, the boss in the middle and the bar below all differ.
                    Assert.NotEqual(bmp.GetPixel(20, 300), bmp.GetPixel((int)Art.BossX * Art.SS, 250 * Art.SS));
                }
                w.Show();
                w.St.Gold = 77;
                // Gold is changed after loading, so gold=77 in the file can only come from the
                // save written on close.
                w.Close();
            }
            string[] saved = File.ReadAllLines(GameState.SavePath);
            Assert.Contains("stage=40", saved);
            Assert.Contains("gold=77", saved);
        }

        [Fact]
        public void Click_StrikesByTheDamageRulesAndPaysGoldPerClick()
        {
            TestSupport.TempSave();
            using (var w = new GameWindow())
            {
                // These are read before any click: max is the boss's full HP, and crit is one
                // critical hit, Damage times CritMult.
                double max = w.St.BossMax, dmg = w.St.Damage, crit = dmg * w.St.CritMult;
                // Two clicks at once: the second lands what the first still owed.
                w.HandleClick(Art.BossX, 250);
                w.HandleClick(Art.BossX, 250);
                // Gold is paid at once for each click, rounded; with GoldPerClick 1.5 each click
                // pays 2, so 4 in total.
                Assert.Equal(2 * Math.Round(w.St.GoldPerClick), w.St.Gold);
                for (int i = 0; i < 30; i++) w.Step(0.05f);
                double dealt = max - w.St.BossHp;
                // Each hit is either plain or critical, so the HP lost must match one of three
                // sums, within 1e-6.
                Assert.Contains(new[] { 2 * dmg, dmg + crit, 2 * crit }, v => Math.Abs(v - dealt) < 1e-6);
            }
        }

        [Fact]
        public void BossAttack_RunsAndEndsWithoutTouchingTheState()
        {
            TestSupport.TempSave();
            using (var w = new GameWindow())
            {
                bool attacked = false, guarded = false;
                // Runs for at most 300 steps, or 15 seconds, and stops once an attack has been
                // seen and _bossAtk is negative again.
                for (int i = 0; i < 300 && !(attacked && w._bossAtk < 0); i++)
                {
                    w.Step(0.05f);
                    // Renders only on the step where the attack is first seen, and only if its
                    // value has already passed 0.5.
                    if (w._bossAtk > 0.5f && !attacked) TestSupport.Render(w);
                    attacked |= w._bossAtk >= 0;
                    guarded |= w._guard > 0.5f;
                }
                Assert.True(attacked && guarded && w._bossAtk < 0);
                Assert.Equal(w.St.BossMax, w.St.BossHp);
                Assert.Equal(0, w.St.Gold + w.St.Souls + w.St.Kills);
                Assert.Equal(Phase.Fight, w._phase);
            }
        }

        [Fact]
        public void Defeat_PaysOutHandsLootToTakeAndWalksOnToTheNextStage()
        {
            TestSupport.TempSave();
            using (var w = new GameWindow())
            {
                w.St.Stage = 9;
                w.St.BossHp = 1;
                // With one HP left, the first click kills; the expected gold is that click's
                // rounded pay plus the stage 9 kill reward.
                long gold = (long)Math.Round(w.St.GoldPerClick) + w.St.KillGold(9), souls = w.St.SoulsFor(9);
                w.HandleClick(Art.BossX, 250);
                // Allows up to 400 steps, or 20 seconds, for the window to move past stage 9.
                for (int i = 0; i < 400 && w.St.Stage == 9; i++)
                {
                    Phase was = w._phase;
                    w.Step(0.05f);
                    if (w._phase != was) TestSupport.Render(w);
                }
                Assert.Equal(Phase.Fight, w._phase);
                Assert.Equal(10, w.St.Stage);
                Assert.Equal(10, w.St.BestStage);
                Assert.Equal("Castle Ramparts", Areas.For(w.St.Stage).Name);
                Assert.Equal(GameState.HpFor(10), w.St.BossHp);
                Assert.Equal(gold, w.St.Gold);
                Assert.Equal(souls, w.St.Souls);
                Assert.Equal(souls, w.St.TotalSouls);
                Assert.Equal(1, w.St.Kills);
                // One or two drops at a plain stage, each either worn or in the bag.
                Assert.InRange(w.St.Inventory.Count + w.St.Equipped.Count(it => it != null), 1, 2);
                // The window is still open, so this line was written when the stage changed, not
                // by Close.
                Assert.Contains("stage=10", File.ReadAllLines(GameState.SavePath));
            }
        }
    }
}
