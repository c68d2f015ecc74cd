// Host program that plays the engine's part (a stand-in for the Unity editor's scenes and prefabs): the blank animation clips each character plays, with plain shared trigger timing.
using System.Collections.Generic;

namespace GameHost
{
    public static class Clips
    {
        const float Attack = 0.8f;

        static IEnumerable<Clip> IdleMove()
        {
            foreach (Clip c in Build.Directions("idle", 1f, true)) yield return c;
            foreach (Clip c in Build.Directions("move", 0.8f, true)) yield return c;
        }

        /// <summary>The player's hero and his clones: four hits an attack (a quarter of his attack each), spin, tornado, magic stick and clones.</summary>
        public static List<Clip> Player()
        {
            List<Clip> list = new List<Clip>(IdleMove());
            list.AddRange(Build.Directions("attack", Attack, false,
                (0.2f, "StartAttack"), (0.35f, "StartAttack"), (0.5f, "StartAttack"), (0.65f, "StartLastAttack"), (Attack, "EndAttack")));
            // Spin (state 6): hits along the way, the last one skips the knock-back cool-down.
            list.Add(new Clip("rotation", 1f, false,
                (0.2f, "StartAttack"), (0.4f, "StartAttack"), (0.6f, "StartAttack"), (0.8f, "StartLastAttack"), (1f, "EndAttack")));
            // Tornado (state 4): sixteen hits while the hero may still move, then EndSkill stops the move.
            List<(float, string)> tornado = new List<(float, string)>();
            for (int i = 1; i <= 16; i++) tornado.Add((i * 0.1f, "StartAttack"));
            tornado.Add((1.7f, "EndSkill00"));
            tornado.Add((2f, "EndAttack"));
            list.Add(new Clip("skill00", 2f, false, tornado.ToArray()));
            // Magic stick (state 3): four hits of a quarter each.
            list.Add(new Clip("skill01", 1.2f, false,
                (0.3f, "StartAttack"), (0.5f, "StartAttack"), (0.7f, "StartAttack"), (0.9f, "StartLastAttack"), (1.2f, "EndAttack")));
            // Clones (state 5): StartAttack asks for the clones, EndAttack ends the cast.
            list.Add(new Clip("skill02", 1f, false, (0.5f, "StartAttack"), (1f, "EndAttack")));
            return list;
        }

        /// <summary>The guarder: it never attacks; it jumps away, takes damage and falls.</summary>
        public static List<Clip> Guarder()
        {
            List<Clip> list = new List<Clip>();
            list.Add(Build.Loop("idle00"));
            list.AddRange(Build.Directions("move", 0.8f, true));
            list.Add(new Clip("jump", 1f, false, (1f, "EndJump")));
            list.Add(new Clip("damage", 0.4f, false, (0.4f, "EndDamage")));
            list.Add(new Clip("die", 1.5f, false, (1.5f, "EndDown")));
            return list;
        }

        /// <summary>Jupalgae: two hits of half his attack; giga smash one hit; tera break five hits with a shake at the last.</summary>
        public static List<Clip> Jupalgae()
        {
            List<Clip> list = new List<Clip>(IdleMove());
            list.AddRange(Build.Directions("attack", Attack, false, (0.3f, "StartAttack"), (0.55f, "StartLastAttack"), (Attack, "EndAttack")));
            list.AddRange(Build.Directions("skill00_", 1f, false, (0.5f, "StartLastAttack"), (1f, "EndAttack")));
            list.Add(new Clip("skill01", 1.2f, false,
                (0.2f, "StartAttack"), (0.4f, "StartAttack"), (0.6f, "StartAttack"), (0.8f, "StartAttack"), (1f, "StartLastAttack"), (1.2f, "EndAttack")));
            return list;
        }

        /// <summary>Saojung: one hit an attack (her full attack); water bomb one hit; water explosion two hits with a shake.</summary>
        public static List<Clip> Saojung()
        {
            List<Clip> list = new List<Clip>(IdleMove());
            list.AddRange(Build.Directions("attack", Attack, false, (0.4f, "StartAttack"), (Attack, "EndAttack")));
            list.AddRange(Build.Directions("skill00_", 1f, false, (0.5f, "StartAttack"), (1f, "EndAttack")));
            list.Add(new Clip("skill01", 1.2f, false, (0.4f, "StartAttack"), (0.8f, "StartLastAttack"), (1.2f, "EndAttack")));
            return list;
        }

        /// <summary>Monsters: idle, move, attack (one hit midway) and damage, five facings each.</summary>
        public static List<Clip> Monster()
        {
            List<Clip> list = new List<Clip>(IdleMove());
            list.AddRange(Build.Directions("attack", Attack, false, (0.4f, "StartAttack"), (Attack, "EndAttack")));
            list.AddRange(Build.Directions("damage", 0.5f, false, (0.5f, "EndDamage")));
            return list;
        }

        /// <summary>A monster's HP bar (GProgressBar scrubs "progress").</summary>
        public static List<Clip> ProgressBar()
        {
            return new List<Clip> { new Clip("full", 0.1f, false), new Clip("empty", 0.1f, false), new Clip("progress", 1f, false) };
        }
    }
}
