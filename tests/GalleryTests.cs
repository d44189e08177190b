/*
 * Tests the gallery scene. Open marks only Bunny as won, clears the other fighters and loads the
 * gallery. The tests check which locks show, step into a profile with the arrow keys and Return,
 * and go from a profile into the credits and back to that profile.
 */
using System.Reflection;
using UnityEngine;
using Xunit;

public class GalleryTests
{
    static GalleryManager Open()
    {
        Play.Start("Title");
        GameState.bBunny = true;
        GameState.bFulana = GameState.bSerghei = GameState.bFumi = GameState.bDietrich = GameState.bStag = false;
        Play.Start("Gallery");
        Play.Run("wait 1");
        return Host.All<GalleryManager>()[0];
    }

    [Fact]
    public void OnlyWonFightersAreOpenAndAProfilePlaysItsLineToTheEnd()
    {
        GalleryManager g = Open();
        Assert.False(g.locks[0].enabled);
        for (int i = 1; i < 6; i++) Assert.True(g.locks[i].enabled);
        Assert.True(Play.OnScreen("fighterName: LOCKED"));
        Play.Run("press Return");
        Assert.False(g.pointer.enabled);

        Play.Run("press DownArrow", "press Return", "wait 0.6");
        Assert.True(Play.OnScreen("fighterName: BUNNY"));
        Assert.True(g.pointer.enabled);
        Play.Run("press DownArrow", "press Return");
        Assert.Contains("[sound] event:/FighterSelection/BunnySelect/0", Play.Log);
        // The private doneTalking field is read by reflection. It is false just after the profile
        // line starts and true two seconds later, once the line has played.
        FieldInfo doneTalking = typeof(GalleryManager).GetField("doneTalking", BindingFlags.NonPublic | BindingFlags.Instance);
        Assert.False((bool)doneTalking.GetValue(g));
        Play.Run("wait 2");
        Assert.True((bool)doneTalking.GetValue(g));

        Play.Run("press Escape", "wait 1.1", "press Escape");
        Assert.True(Play.Until("[scene] Title", 5));
        // Reset because GameState is static and later tests expect no fighter won.
        GameState.bBunny = false;
    }

    [Fact]
    public void CreditsFromAProfileReturnToTheGallery()
    {
        Open();
        Play.Run("press DownArrow", "press Return", "wait 0.6", "press DownArrow", "press DownArrow", "press Return");
        Assert.True(Play.Until("[scene] Credits", 3));
        Assert.True(Play.Until("[scene] Gallery", 70));
        Play.Run("wait 0.5");
        Assert.True(Play.OnScreen("fighterName: BUNNY"));
        GameState.bBunny = false;
    }
}
