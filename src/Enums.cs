/*
 * Declares the small value types shared across the game: enums for fight phase, boss kind,
 * element, biome, panel, rarity, equipment slot, attack style and weather, plus the Kit colour set
 * with its element.
 */
using System.Drawing;

namespace ClickerSouls
{
    internal enum Phase { Fight, Dying, Loot, Walk }

    internal enum BossKind { Hollow, Revenant, Beast, Wraith, Golem, Serpent, Executioner, Brood, Drake, Treant }

    // The element an attack or an aura carries.
    internal enum Essence { None, Soul, Flame, Frost, Storm, Void, Blood, Holy, Toxic }

    // A full set of kit colours, so a drowned knight and a knight of the abyss
    // are not the same kit in two paints.
    internal struct Kit { public Color Plate, PlateHi, PlateLo, Trim, TrimHi, Leather, LeatherHi, Cape, CapeLo, CapeTrim, Blade, BladeHi, BladeLo, Grip, Ember, Rim; public Essence Element; public bool Charged; }

    internal enum Biome { Graveyard, Ramparts, Crypt, Marsh, Frost, Cathedral, Bones, Abyss }

    internal enum Panel { None, Upgrades, Equipment, Paths, Prestige, Shop, Settings, Dev }
    internal enum Rarity { Common, Uncommon, Rare, Epic, Legendary }
    /// <summary>
    /// These values index GameState.Equipped and give the digit in saved eq keys, so reordering
    /// them moves saved gear into other slots. GameState assumes Weapon is 0.
    /// </summary>
    internal enum Slot { Weapon, Helm, Chest, Shield, Cape }
    internal enum Style { Slash, Chop, Thrust, Spin, Uppercut, Smash, Flurry, Bash, Leap, Bolt, Nova }
    internal enum Weather { Ash, Fog, Drip, Spore, Snow, Ember, Dust, Void }
}
