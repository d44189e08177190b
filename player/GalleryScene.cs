// The Gallery scene: the fighter grid with its locks, the profile portrait and avatar, the profile
// menu's pointer, and a profile page per fighter.
using TMPro;
using UnityEngine;
using static Player.Placeholders;

namespace Player
{
    public static class GalleryScene
    {
        public static void Build()
        {
            GalleryManager g = Script<GalleryManager>("GalleryManager", null, ("pointerSprites", 4), ("sergWalkSprites", 6));
            Set(g, ("pointerSpinSpeed", 0.1f), ("walkSpeed", 0.15f));
            Fill(g.fighterAvatar, ("stagVictorySprite", 2), ("altStagVictorySprite", 2));
            GameObject[] profiles = { g.bunnyProfile, g.fulanaProfile, g.sergProfile, g.fumiProfile, g.dietrichProfile, g.stagProfile };
            for (int i = 0; i < profiles.Length; i++)
            {
                Add<TextMeshProUGUI>(profiles[i].transform, "profile").text = Fighter.FIGHTER_FORMAL_NAME[i] + " PROFILE";
                profiles[i].SetActive(false);
            }
            Under(g.sergProfile.transform, g.sergWalk);
        }
    }
}
