/*
 * Derives a boss's family, name, attack names and element from the stage number. Kind rotates
 * through the ten families, and Name picks a harder title as stages climb, adding a prefix on
 * elite stages. Move picks one of the family's two attack names, and Element maps a family to an
 * essence.
 */
using System;

namespace ClickerSouls
{
    static class Bosses
    {
        // ten boss families, each taking tougher names as the stages climb
        static readonly string[][] Names = {
            new[]{ "Hollow Wanderer","Withered One","Ashen Hollow","Hollow Sovereign" },
            new[]{ "Cursed Footman","Iron Revenant","Fallen Knight","Oathbroken Lord" },
            new[]{ "Grave Hound","Bone Stalker","Charred Beast","Maw of the Pit" },
            new[]{ "Pale Wraith","Mourning Shade","Weeping Spirit","Herald of Dusk" },
            new[]{ "Rampart Golem","Stone Warden","Cathedral Colossus","The Unbroken" },
            new[]{ "Crypt Serpent","Coiled Devourer","Basilisk of Ash","World-Eating Wyrm" },
            new[]{ "Gaol Executioner","Headsman of Ash","The Blackened Axe","Warden of Endings" },
            new[]{ "Tomb Brood","Weaver in the Dark","Broodmother","Mother of a Thousand" },
            new[]{ "Cinder Drake","Ashwing","Emberscale Tyrant","Firstborn of Flame" },
            new[]{ "Rotwood Husk","Gallows Oak","Hollowed Elder","Root of the World" },
        };
        /// <summary>
        /// Rows are indexed by the same BossKind value as Names, and each holds two attack names.
        /// </summary>
        static readonly string[][] Moves = {
            new[]{ "GRASPING REACH","WITHERING CLAW" },
            new[]{ "OATHBREAKER","RUINED EDGE" },
            new[]{ "POUNCE","REND" },
            new[]{ "SOUL DRAIN","MOURNING WAIL" },
            new[]{ "GROUND SLAM","RAMPART FIST" },
            new[]{ "VENOM STRIKE","COILING LASH" },
            new[]{ "HEADSMAN'S FALL","THE LAST CUT" },
            new[]{ "ENVENOM","SILK SNARE" },
            new[]{ "CINDER BREATH","ASHFALL" },
            new[]{ "ROOT CRUSH","GALLOWS BOUGH" },
        };
        public const int Kinds = 10;

        public static BossKind Kind(int stage)
        {
            // Adds one offset per block of ten stages, so each block starts one family later:
            // stage 1 gives 0, stage 10 gives 9, stage 11 gives 1, and stage 21 gives 2.
            int idx = (((stage - 1) % Kinds) + ((stage - 1) / Kinds)) % Kinds;
            return (BossKind)idx;
        }
        public static string Name(int stage)
        {
            int k = (int)Kind(stage);
            // The title steps up every 24 stages and stops at the last: stages 1 to 24 use the
            // first title, and stage 73 and up use the fourth.
            string n = Names[k][Math.Min(Names[k].Length - 1, (stage - 1) / 24)];
            // The Greater prefix is added whenever GameState.IsElite returns true for the stage.
            return GameState.IsElite(stage) ? ("Greater " + n) : n;
        }
        public static string Move(int stage, int variant)
        {
            var m = Moves[(int)Kind(stage)];
            // Taking the absolute value and then the remainder lets any variant number select one
            // of the two moves.
            return m[Math.Abs(variant) % m.Length];
        }

        public static Essence Element(BossKind k)
        {
            switch (k)
            {
                case BossKind.Wraith: return Essence.Soul;   case BossKind.Drake: return Essence.Flame;
                case BossKind.Brood: return Essence.Toxic;   case BossKind.Serpent: return Essence.Toxic;
                case BossKind.Executioner: return Essence.Blood; case BossKind.Treant: return Essence.Toxic;
                // Any family not listed falls to the default and fights with Void.
                case BossKind.Golem: return Essence.Storm;   default: return Essence.Void;
            }
        }
    }
}
