using Xunit;

public class CreditsTests
{
    [Fact]
    public void BunnysEpilogueAndTheCreditsPlayThroughToTheTitle()
    {
        // Plays the credits after Bunny as player one, with returnToGallery cleared so they end at
        // the title. The log must show Bunny's epilogue sound and line, THE END and CREDITS 6
        // within 70 seconds.
        Play.Start("Title");
        GameState.PlayerOne = new Bunny(Fighter.Orientation.FACING_RIGHT);
        GalleryManager.returnToGallery = false;
        Play.Start("Credits");
        Assert.True(Play.Until("[scene] Title", 70), Play.Log);
        Assert.Contains("[sound] event:/Epilogues/Bunny", Play.Log);
        Assert.Contains("I saved the world just like Fumi-kun did!", Play.Log);
        Assert.Contains("THE END", Play.Log);
        Assert.Contains("CREDITS 6", Play.Log);
    }
}
