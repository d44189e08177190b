// The BattleIntro (VS) scene: portraits, bio boxes, speed lines, and a bank loader per fighter.
using FMODUnity;
using UnityEngine;
using static Player.Placeholders;

namespace Player
{
    public static class BattleIntroScene
    {
        public static void Build()
        {
            BattleIntro b = Script<BattleIntro>("BattleIntro");
            Set(b, ("PORTRAIT_MOVE_SPEED", 800f), ("speedlineMoveSpeed", 400f), ("timeout", 15f));
            Under(b.textboxLeft, b.p1Bio);
            Under(b.textboxRight, b.p2Bio);
            b.fumiBank.Banks.Add("Tatsufumi");
            b.bunnyBank.Banks.Add("Bunny");
            b.dietrichBank.Banks.Add("Dietrich");
            b.sergheiBank.Banks.Add("Serghei");
            b.fulanaBank.Banks.Add("Fulana");
            b.stagBank.Banks.Add("Stag");
        }
    }
}
