/*
 * The fight half of the game window. Step runs the stage's phases: Fight (clicks strike, the boss
 * winds up and strikes back), Dying (the boss falls, then pays out), Loot (the drops pop out and
 * are handed to GameState.Take) and Walk (the world scrolls to the next stage, which is saved).
 * A click's damage lands at its style's impact marks; the effects each hit shows are short-lived
 * draw calls into the art, kept in one list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ClickerSouls
{
    internal partial class GameWindow
    {
        const float DeathTime = 1.2f, LootTime = 1.4f, WalkTime = 2f, WalkSpeed = 150f, BossAtkTime = 1.3f;

        internal Phase _phase = Phase.Fight;
        float _phaseT;                 // seconds into the current phase
        // The strike in progress: its style, progress 0..1 (below 0 when idle), marks already
        // landed, and what each mark deals.
        Style _style;
        float _atkT = -1f;
        int _landed;
        double _perMark;
        bool _crit;
        // How far the knight has closed in toward melee range, 0..1.
        float _close;
        float _hit, _flash;
        internal float _guard;
        // The boss's own attack: the wait before the next, its progress (below 0 when idle), and
        // how many it has made, which picks the move's name.
        float _bossWait = 3f;
        internal float _bossAtk = -1f;
        int _bossMoves;
        readonly List<Item> _drops = new List<Item>();

        // An effect: a draw call given its remaining life, 1 when made and 0 when gone.
        class Fx { public float Age, Dur; public Action<Graphics, float> Draw; }
        readonly List<Fx> _fx = new List<Fx>();

        void AddFx(float dur, Action<Graphics, float> draw) { _fx.Add(new Fx { Dur = dur, Draw = draw }); }

        /// <summary>
        /// A click on the scene: the knight starts one of its moves. What the previous click still
        /// owed lands now, so fast clicking loses no damage.
        /// </summary>
        void Strike()
        {
            while (_atkT >= 0 && _landed < Art.StyleImpacts(_style).Length) Land();
            Style[] styles = St.AttackStyles;
            _style = styles[St.Rng.Next(styles.Length)];
            _atkT = 0f;
            _landed = 0;
            _crit = St.Rng.NextDouble() < St.CritChance;
            _perMark = St.Damage * (_crit ? St.CritMult : 1.0) / Art.StyleImpacts(_style).Length;
            St.Gold += (long)Math.Round(St.GoldPerClick);
        }

        // One impact mark of the current strike lands on the boss.
        void Land()
        {
            _landed++;
            if (_phase != Phase.Fight) return;
            St.BossHp = Math.Max(0, St.BossHp - _perMark);
            _hit = 1f;
            Style s = _style;
            bool crit = _crit;
            Essence el = St.StrikeElement;
            Color c = el == Essence.None ? Color.FromArgb(226, 232, 244) : Essences.Glow(el);
            if (Art.StyleSlashes(s))
                AddFx(0.3f, (g, life) => Art.DrawSlash(g, Art.BossX - 12, Art.Feet - 62, Art.SlashAngle(s), 42, life, Art.SlashSpread(s), c));
            AddFx(0.45f, (g, life) => Art.DrawImpact(g, Art.BossX - 6, Art.Feet, s, el, life, crit, Art.StyleWeight(s) * (crit ? 1.3f : 1f)));
            if (Art.StyleShocks(s)) AddFx(0.6f, (g, life) => Art.DrawShock(g, Art.BossX, Art.Feet, life, c));
            if (St.ShowDamage)
            {
                string n = Num.Fmt(_perMark) + (crit ? "!" : "");
                float nx = Art.BossX - 20 + (float)St.Rng.NextDouble() * 30;
                AddFx(0.9f, (g, life) => DrawText(g, n, crit ? Big : Small,
                    Color.FromArgb((int)(255 * life), crit ? Ui.Gold : Ui.Ink), nx, Art.Feet - 200 - (1 - life) * 30));
            }
            if (St.BossHp <= 0) { _phase = Phase.Dying; _phaseT = 0f; _flash = 1f; _bossAtk = -1f; }
        }

        /// <summary>
        /// Advances the whole game by dt seconds: the strike and its marks, the boss's attack,
        /// the stage's phase, and every effect.
        /// </summary>
        internal void Step(float dt)
        {
            _t += dt;
            _phaseT += dt;
            _hit = Math.Max(0f, _hit - dt * 5f);
            _flash = Math.Max(0f, _flash - dt * 2f);
            if (_atkT >= 0)
            {
                _atkT += dt / Art.StyleDuration(_style);
                float[] marks = Art.StyleImpacts(_style);
                while (_landed < marks.Length && _atkT >= marks[_landed]) Land();
                if (_atkT >= 1f) _atkT = -1f;
            }
            bool melee = _atkT >= 0 && !Art.IsCast(_style);
            _close = Math.Max(0f, Math.Min(1f, _close + dt * (melee ? 8f : -2.5f)));
            // The guard is up while the boss's blow comes in, and lowers once it has passed.
            _guard = Math.Max(0f, Math.Min(1f, _guard + dt * (_bossAtk > 0.3f && _bossAtk < 0.8f ? 6f : -4f)));
            for (int i = _fx.Count - 1; i >= 0; i--) if ((_fx[i].Age += dt) >= _fx[i].Dur) _fx.RemoveAt(i);
            switch (_phase)
            {
                case Phase.Fight: BossAttack(dt); break;
                case Phase.Dying:
                    if (_phaseT < DeathTime) break;
                    St.Gold += St.KillGold(St.Stage);
                    long souls = St.SoulsFor(St.Stage);
                    St.Souls += souls; St.TotalSouls += souls;
                    St.Kills++;
                    for (int i = St.LootCount(St.Stage); i > 0; i--) _drops.Add(Loot.Roll(St.Rng, St.Stage, St.Luck));
                    _phase = Phase.Loot; _phaseT = 0f;
                    break;
                case Phase.Loot:
                    if (_phaseT < LootTime) break;
                    foreach (Item it in _drops) St.Take(it);
                    _drops.Clear();
                    _phase = Phase.Walk; _phaseT = 0f;
                    break;
                case Phase.Walk:
                    _worldX += WalkSpeed * dt;
                    if (_phaseT < WalkTime) break;
                    St.Stage++;
                    St.BestStage = Math.Max(St.BestStage, St.Stage);
                    St.BossHp = St.BossMax;
                    St.Save();
                    _phase = Phase.Fight; _phaseT = 0f; _bossWait = 2.5f;
                    break;
            }
            KeepGoldFloor();
        }

        // While infinite gold is on, gold never falls below the floor, whatever was bought.
        void KeepGoldFloor() { if (St.InfiniteGold && St.Gold < GameState.GoldFloor) St.Gold = GameState.GoldFloor; }

        // Every few seconds the boss winds up and strikes; the blow lands on the raised guard
        // and hurts nobody, since the run has no player health.
        void BossAttack(float dt)
        {
            if (_bossAtk < 0)
            {
                if ((_bossWait -= dt) > 0) return;
                _bossAtk = 0f;
                _bossMoves++;
            }
            float was = _bossAtk;
            _bossAtk += dt / BossAtkTime;
            if (was < Art.BossImpact && _bossAtk >= Art.BossImpact)
            {
                BossKind kind = Bosses.Kind(St.Stage);
                float kx = KnightX;
                AddFx(0.5f, (g, life) => Art.DrawBossBlow(g, kx, Art.Feet, kind, Bosses.Element(kind), life));
            }
            if (_bossAtk >= 1f) { _bossAtk = -1f; _bossWait = 3f + (float)St.Rng.NextDouble() * 2.5f; }
        }

        // The knight stands at KnightX and closes to its weapon's standoff for melee strikes.
        float KnightX { get { return Art.KnightX + _close * (Art.BossX - 2 * Art.Standoff(St.WeaponTier) - Art.KnightX); } }

        void DrawFigures(Graphics g, int area, bool elite)
        {
            Area a = Areas.All[area];
            bool attacking = _atkT >= 0, walking = _phase == Phase.Walk;
            float p = attacking ? _atkT : 0f, kx = KnightX;
            float ky = Art.Feet + (Art.IsCast(_style) ? Art.AirLift(_style, p, attacking) : 0f);
            Essence el = St.StrikeElement;
            // The boss of this stage; on the walk it is left behind while the next one comes in.
            float scroll = walking ? _phaseT * WalkSpeed : 0f;
            float death = _phase == Phase.Dying ? Math.Min(1f, _phaseT / DeathTime) : _phase == Phase.Fight ? 0f : 1f;
            Art.DrawBoss(g, a, Bosses.Kind(St.Stage), Art.BossX - scroll, Art.Feet, _t, _hit, death, elite, elite ? 1.15f : 1f, Math.Max(0f, _bossAtk));
            if (walking)
            {
                int next = St.Stage + 1;
                Art.DrawBoss(g, Areas.For(next), Bosses.Kind(next), Art.BossX + WalkTime * WalkSpeed - scroll, Art.Feet, _t, 0f, 0f,
                    GameState.IsElite(next), GameState.IsElite(next) ? 1.15f : 1f, 0f);
            }
            Art.AuraBack(g, St.Aura, kx, ky, 22f, 100f, _t, 0.85f);
            Art.DrawKnight(g, St, kx, ky, _style, p, attacking, _phaseT / 0.7f, walking, _guard, _t);
            Art.AuraFront(g, St.Aura, kx, ky, 22f, 100f, _t, 0.85f);
            // Bolt flies from the knight's hand to the boss; Nova gathers on the knight and
            // bursts on the boss.
            if (attacking && _style == Style.Bolt)
                Art.DrawMissile(g, el, kx + 22, ky - 74, Art.BossX, Art.Feet - 62, Math.Min(1f, (p - 0.30f) / 0.32f), _bossMoves, _t);
            if (attacking && _style == Style.Nova)
            {
                if (p < 0.72f) Art.DrawNovaFx(g, el, kx, ky, p / 0.72f, 0f, _t);
                else Art.DrawNovaFx(g, el, Art.BossX, Art.Feet, 0f, Math.Max(0.01f, (p - 0.72f) / 0.28f), _t);
            }
            if (_phase == Phase.Loot)
            {
                float pop = Math.Min(1f, _phaseT / 0.8f);
                for (int i = 0; i < _drops.Count; i++)
                    Art.DrawDrop(g, _drops[i], Art.BossX - 50 + i * 32 * pop, Art.Feet - 8, _t, pop);
            }
            foreach (Fx f in _fx) f.Draw(g, 1f - f.Age / f.Dur);
        }
    }
}
