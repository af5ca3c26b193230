/*
 * The tables and helpers behind gear, names and drawing: item saving, rolling and granted moves,
 * number formatting, the palette fallbacks, the area and boss tables, and the pixel canvas.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using Xunit;

namespace ClickerSouls.Tests
{
    /// <summary>
    /// Pins down the data tables and helpers by what they return: how Item.Decode treats short,
    /// out-of-range or unreadable save fields, how Loot.Make names and sizes a piece, which armour
    /// tiers grant moves, where fixed draws land in RollRarity, number formatting, palette
    /// fallbacks, the area and boss tables by stage, and ROver blending. Fixed gives every
    /// NextDouble call one chosen value. Raw reads a ToBitmap result back as ARGB ints.
    /// </summary>
    public class DataTests
    {
        // A generator whose every draw is the same value, to put a roll on a chosen side of a cut.
        class Fixed : Random
        {
            readonly double _v;
            public Fixed(double v) { _v = v; }
            /// <summary>
            /// Only NextDouble is overridden, so Next and the protected Sample still come from the
            /// base generator; the fixed value reaches only code that calls NextDouble.
            /// </summary>
            public override double NextDouble() { return _v; }
        }

        [Fact]
        public void Item_EncodeDecodeRoundTripsAndRejectsOrClampsBadFields()
        {
            Item it = Loot.Make(10, Rarity.Rare, Slot.Chest, 3, Essence.Storm);
            Assert.Equal(it.Encode(), Item.Decode(it.Encode()).Encode());
            // A seven-field string, with no essence at the end, is still read: Element is None,
            // slot 4 is Cape and the sixth field gives SoulPct 5.
            Item old = Item.Decode("4|1|2|3|4|5|Old Cape");
            Assert.Equal(Essence.None, old.Element);
            Assert.Equal(Slot.Cape, old.Slot);
            Assert.Equal(5, old.SoulPct);
            // Six fields are too few and give null rather than a half-filled item; a slot of 5 or
            // -1, or a non-number field, does the same.
            Assert.Null(Item.Decode("1|1|2|3|4|5"));
            Assert.Null(Item.Decode("5|1|2|3|4|5|Bad Slot|0"));
            Assert.Null(Item.Decode("-1|1|2|3|4|5|Bad Slot|0"));
            Assert.Null(Item.Decode("1|1|2|x|4|5|Bad Number|0"));
            // The third field is the tier, and it is clamped rather than refused: 9 reads as 7 and
            // -2 as 0.
            Assert.Equal(7, Item.Decode("1|1|9|3|4|5|Deep|0").Tier);
            Assert.Equal(0, Item.Decode("1|1|-2|3|4|5|Shallow|0").Tier);
            Assert.Equal(Essence.None, Item.Decode("1|1|2|3|4|5|Odd|12").Element);
        }

        [Fact]
        public void LootMake_SplitsPowerBySlotAndScalesItByRarity()
        {
            // Power 10 at Rare on a weapon gives 25 damage, 1 gold and no soul bonus; the name
            // gets a lead word before the tier-1 base name and "of Frost" after it.
            Item w = Loot.Make(10, Rarity.Rare, Slot.Weapon, 1, Essence.Frost);
            Assert.Equal("Runed Iron Arming Sword of Frost", w.Name);
            Assert.Equal(25, w.Damage);
            Assert.Equal(1, w.Gold);
            Assert.Equal(0, w.SoulPct);
            Item helm = Loot.Make(10, Rarity.Common, Slot.Helm, 1, Essence.None);
            Assert.Equal("Iron Nasal Helm", helm.Name);
            Assert.True(helm.Gold > helm.Damage);
            Assert.Equal(3, Loot.Make(10, Rarity.Rare, Slot.Shield, 1, Essence.None).SoulPct);
            Assert.Equal(5, Loot.Make(10, Rarity.Legendary, Slot.Cape, 1, Essence.None).SoulPct);
            Assert.True(Loot.Make(10, Rarity.Legendary, Slot.Chest, 1, Essence.None).Damage > 3 * Loot.Make(10, Rarity.Common, Slot.Chest, 1, Essence.None).Damage);
            // Tier 12 clamps to 7, and power 1 on a tier-0 cape still comes out at 1 damage.
            Assert.Equal(7, Loot.Make(1, Rarity.Common, Slot.Chest, 12, Essence.None).Tier);
            Assert.Equal(1, Loot.Make(1, Rarity.Common, Slot.Cape, 0, Essence.None).Damage);
        }

        [Fact]
        public void GrantFor_GivesEachArmourMoveFromItsTierAndNothingForWeapons()
        {
            // Shield grants Bash from tier 4, chest Uppercut from 5, and helm Flurry and cape Spin
            // from 6; one tier lower grants nothing, and neither does a tier-7 weapon.
            Assert.Equal(Style.Bash, Loot.GrantFor(Slot.Shield, 4));
            Assert.Equal(Style.Bash, Loot.GrantFor(Slot.Shield, 7));
            Assert.Equal(Style.Uppercut, Loot.GrantFor(Slot.Chest, 5));
            Assert.Equal(Style.Flurry, Loot.GrantFor(Slot.Helm, 6));
            Assert.Equal(Style.Spin, Loot.GrantFor(Slot.Cape, 6));
            Assert.False(Loot.HasGrant(Slot.Shield, 3));
            Assert.False(Loot.HasGrant(Slot.Chest, 4));
            Assert.False(Loot.HasGrant(Slot.Weapon, 7));
            // The note uses the move's shown name, so Uppercut appears as Rising Cut; below the
            // granting tier the note is empty.
            Assert.Equal("unlocks Rising Cut", Loot.GrantNote(Slot.Chest, 5));
            Assert.Equal("", Loot.GrantNote(Slot.Helm, 5));
        }

        [Fact]
        public void RollRarity_MovesTowardBetterRaritiesWithStageAndLuck()
        {
            // With every draw at 0.2, stage alone lifts Uncommon to Rare by stage 50, and luck 0.5
            // lifts it to Epic; a draw of 0.99 stays Common even at stage 500.
            var r = new Fixed(0.2);
            Assert.Equal(Rarity.Uncommon, Loot.RollRarity(r, 1, 0));
            Assert.Equal(Rarity.Rare, Loot.RollRarity(r, 50, 0));
            Assert.Equal(Rarity.Epic, Loot.RollRarity(r, 50, 0.5));
            Assert.Equal(Rarity.Common, Loot.RollRarity(new Fixed(0.99), 500, 0));
            // The stage's share stops at 0.30, reached near stage 107.
            var edge = new Fixed(0.17 + 0.30 * 0.85 - 0.001);
            // 0.17 + 0.30 × 0.85 is 0.425, so a draw of 0.424 clears the capped cut at stage 108.
            // A draw of 0.426 still misses it at stage 400, so stages past the cap add nothing.
            Assert.Equal(Rarity.Rare, Loot.RollRarity(edge, 108, 0));
            Assert.Equal(Rarity.Uncommon, Loot.RollRarity(new Fixed(0.17 + 0.30 * 0.85 + 0.001), 400, 0));
        }

        [Fact]
        public void Num_FmtAndFullAtTheirBoundaries()
        {
            // Negatives show as 0, and values under 1000 are cut, not rounded. From 1000 on there
            // are three significant digits and a suffix, and past the last suffix the digits keep
            // growing, as in 5000Oc.
            Assert.Equal("0", Num.Fmt(-5));
            Assert.Equal("999", Num.Fmt(999.9));
            Assert.Equal("1.00K", Num.Fmt(1000));
            Assert.Equal("12.3K", Num.Fmt(12345));
            Assert.Equal("123K", Num.Fmt(123400));
            Assert.Equal("1.23M", Num.Fmt(1234567));
            Assert.Equal("5000Oc", Num.Fmt(5e30));
            Assert.Equal("9,999,999", Num.Full(9999999));
            Assert.Equal("10.0M", Num.Full(1e7));
        }

        [Fact]
        public void Palettes_FallBackToTheFirstEntry()
        {
            // An undefined Essence value and a negative index both give the first entry, while 8
            // is a real essence index. Dyes.Pick falls back the same way: 8 is past the cape list,
            // but 7 is within the armour list.
            Assert.Same(Essences.All[0], Essences.Of((Essence)42));
            Assert.Same(Essences.All[0], Essences.Pick(-1));
            Assert.Same(Essences.All[8], Essences.Pick(8));
            Assert.Equal("Toxic", Essences.Name(Essence.Toxic));
            Assert.Same(Dyes.Capes[0], Dyes.Pick(Dyes.Capes, 8));
            Assert.Same(Dyes.Armor[7], Dyes.Pick(Dyes.Armor, 7));
            Assert.Equal(Essence.Holy, new GameState { AuraIdx = 7 }.Aura);
            Assert.Equal(Essence.Toxic, new GameState { AuraIdx = 99 }.Aura);
        }

        [Fact]
        public void Areas_IndexForPicksTheLastAreaWhoseStartIsReached()
        {
            // Stages below 0 belong to the first area; each area's Start is its own first stage,
            // and the stage before it is still in the previous area.
            Assert.Equal(0, Areas.IndexFor(-3));
            Assert.Equal(0, Areas.IndexFor(0));
            for (int i = 1; i < Areas.All.Length; i++)
            {
                Assert.Equal(i, Areas.IndexFor(Areas.All[i].Start));
                Assert.Equal(i - 1, Areas.IndexFor(Areas.All[i].Start - 1));
            }
            Assert.Equal(7, Areas.IndexFor(500));
            Assert.Equal("The Blighted Marsh", Areas.For(40).Name);
        }

        [Fact]
        public void Bosses_KindNameMoveAndElementFollowTheStage()
        {
            // Stage 10 is still Treant while 11 begins Revenant, and stage 21 is Beast.
            Assert.Equal(BossKind.Hollow, Bosses.Kind(1));
            Assert.Equal(BossKind.Treant, Bosses.Kind(10));
            Assert.Equal(BossKind.Revenant, Bosses.Kind(11));
            Assert.Equal(BossKind.Beast, Bosses.Kind(21));
            Assert.Equal("Hollow Wanderer", Bosses.Name(1));
            Assert.Equal("Greater Rotwood Husk", Bosses.Name(10));
            Assert.Equal("The Blackened Axe", Bosses.Name(52));
            Assert.Equal("Greater Bone Stalker", Bosses.Name(40));
            Assert.Equal("Root of the World", Bosses.Name(91));
            Assert.Equal("GRASPING REACH", Bosses.Move(1, 0));
            Assert.Equal("WITHERING CLAW", Bosses.Move(1, 3));
            Assert.Equal("WITHERING CLAW", Bosses.Move(1, -1));
            Assert.Equal(Essence.Soul, Bosses.Element(BossKind.Wraith));
            Assert.Equal(Essence.Storm, Bosses.Element(BossKind.Golem));
            Assert.Equal(Essence.Toxic, Bosses.Element(BossKind.Treant));
            Assert.Equal(Essence.Void, Bosses.Element(BossKind.Beast));
        }

        [Fact]
        public void PxROver_BlendsStraightAlpha()
        {
            // Each of the five pixels read back through Raw covers one case, in order: half red
            // over opaque blue, half over transparent, a zero-alpha source, a dropped write
            // followed by an opaque source, and half over half.
            var p = new Px(5, 1);
            p.RSet(0, 0, Color.FromArgb(255, 0, 0, 200));
            p.ROver(0, 0, Color.FromArgb(128, 200, 0, 0));
            p.ROver(1, 0, Color.FromArgb(128, 200, 100, 50));
            p.RSet(2, 0, Color.FromArgb(255, 10, 20, 30));
            p.ROver(2, 0, Color.FromArgb(0, 255, 255, 255));
            p.ROver(-1, 0, Color.Red);
            p.ROver(3, 0, Color.FromArgb(255, 1, 2, 3));
            p.RSet(4, 0, Color.FromArgb(128, 100, 0, 0));
            p.ROver(4, 0, Color.FromArgb(128, 200, 0, 0));
            int[] px = Raw(p);
            // Half red over opaque blue stays opaque, with both channels near half: red 200 ×
            // 128/255 ≈ 100 and blue 200 × 127/255 ≈ 100.
            Assert.Equal(255, (px[0] >> 24) & 255);
            Assert.InRange((px[0] >> 16) & 255, 99, 101);
            Assert.InRange(px[0] & 255, 98, 100);
            // Over a transparent pixel the source keeps its colour at its own alpha; ToBitmap then
            // premultiplies it.
            Assert.Equal(128, (px[1] >> 24) & 255);
            Assert.Equal((200 * 128 + 127) / 255, (px[1] >> 16) & 255);
            Assert.Equal((100 * 128 + 127) / 255, (px[1] >> 8) & 255);
            Assert.Equal(unchecked((int)0xFF0A141E), px[2]);
            Assert.Equal(unchecked((int)0xFF010203), px[3]);
            // Half over half: alpha 0.75, red weighted 2 : 1 toward the source (about 167).
            Assert.InRange((px[4] >> 24) & 255, 190, 192);
            // Straight red is (200 × 0.5 + 100 × 0.5 × 0.5) / 0.75 ≈ 167, and the value read back
            // is premultiplied by 191/255, hence the range.
            Assert.InRange((px[4] >> 16) & 255, 166 * 191 / 255 - 1, 167 * 191 / 255 + 1);
        }

        static int[] Raw(Px p)
        {
            using (Bitmap b = p.ToBitmap())
            {
                // Locking as 32bppPArgb gives premultiplied values, with alpha in the top byte and
                // then red, green and blue; with a single row, the array index is the x
                // coordinate.
                var d = b.LockBits(new Rectangle(0, 0, b.Width, b.Height), ImageLockMode.ReadOnly, PixelFormat.Format32bppPArgb);
                var px = new int[b.Width * b.Height];
                Marshal.Copy(d.Scan0, px, 0, px.Length);
                b.UnlockBits(d);
                return px;
            }
        }
    }
}
