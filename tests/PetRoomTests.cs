/*
 * Exercises the pet room: loading and filling out the save, feeding, growth, colours, hats,
 * furniture, tutorials, settings and hover effects. Most tests go through Restart, which marks the
 * popups read, edits the save, writes it and starts the room from the file. Tests that skip
 * Restart begin on a fresh save with the welcome popup showing. Saved reads the file without
 * disturbing Save.current, which separates what was written from what is only in memory.
 */
using System.IO;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class PetRoomTests : GameTest
{
    static SpriteRenderer Part(string name) => Get<SpriteRenderer>(name);
    /// <summary>
    /// LoadData replaces Save.current with the file's contents, so the live object is held and put
    /// back, and only the on-disk copy is returned.
    /// </summary>
    static Save Saved()
    {
        Save current = Save.current;
        SaveLoad.LoadData();
        Save saved = Save.current;
        Save.current = current;
        return saved;
    }

    [Fact]
    public void StartLoadsOrMakesTheSaveUpgradesItAndDrawsThePet()
    {
        // The constructor started the room with no save, so one was made and written.
        Assert.True(File.Exists(Application.persistentDataPath + "/save.bry"));
        Restart(s =>
        {
            // Six tutorial flags, no hat list and no hat colour give a short save that loading
            // must fill out.
            s.tutorialsRead = new bool[6] { true, true, true, true, true, true };
            s.hatsOwned = null;
            s.pet.hatColor = null;
            s.pet.hat = 1;
            s.pet.energy = 7;
            s.pet.bodyColor = new float[] { 0, 0.5f, 1 };
            s.volume = -20;
            s.berryAmounts = new[] { 1, 2, 3 };
            s.money = 7;
        });
        // The flags grow to nine with the new ones unread, hatsOwned gets four entries with only
        // the first owned, and the hat colour defaults to white.
        Assert.Equal(new[] { true, true, true, true, true, true, false, false, false }, Save.current.tutorialsRead);
        Assert.Equal(new[] { true, false, false, false }, Save.current.hatsOwned);
        Assert.Equal(new float[] { 1, 1, 1 }, Save.current.pet.hatColor);
        // The saved volume reaches the mixer, and LandBerries shows index 1 of berryAmounts.
        Get<GameController>("GameController").mainMixer.GetFloat("Volume", out float volume);
        Assert.Equal(-20, volume);
        Assert.Equal("x2", Text("LandBerries"));
        Assert.Equal("x7", Text("Coins"));
        // The body colour comes from the saved floats, and hat 1 draws the Cap sprite.
        Assert.Equal(new Color(0, 0.5f, 1), Part("Body").color);
        Assert.Equal("regWing", Part("Wing").sprite.name);
        Assert.Equal("Cap", Part("Hat").sprite.name);
        Assert.Equal("hungry", Part("Icon").sprite.name);
        Assert.True(Part("Icon").enabled);
    }

    [Fact]
    public void FeedingTakesABerryThePetFollowsAndEatsIt()
    {
        Restart(s => s.berryAmounts = new[] { 2, 1, 0 });
        // The panel shows 2 before a berry is taken. Choosing one writes the lowered count to disk
        // at once.
        Do("click Feed");
        Assert.Equal("2", Text("EnergyAmount"));
        Do("click EnergyBerry");
        Assert.Equal(1, Saved().berryAmounts[0]);
        Assert.Equal("x1", Text("EnergyBerries"));
        // Dragging to screen point (1280, 0) puts the berry at world (8, -4), and the pet moves
        // towards it.
        Do("mouse 1280 0", "send Berry(Clone) OnMouseDrag", "frames 60");
        Assert.Equal(new Vector2(8, -4), (Vector2)Host.Find("Berry(Clone)").transform.position);
        Assert.True(Host.Find("Pet").transform.position.x > 1);
        // Eating saves energy 4 and hunger 2, updates the stat text and removes the berry, so Find
        // throws.
        Do("touch Pet Berry(Clone)");
        Assert.Equal(4, Saved().pet.energy);
        Assert.Equal(2, Save.current.pet.hunger);
        Assert.Equal("Energy: 4", Text("EnergyStat"));
        Assert.Throws<System.ArgumentException>(() => Host.Find("Berry(Clone)"));
    }

    [Theory]
    [InlineData(0, 3, 0, "hungry")]
    [InlineData(3, 0, 0, null)]
    [InlineData(3, 1, 50, "energy")]
    public void RefusalsBuzzWithTheirIconThenShowHungerAgain(int hunger, int berries, int energy, string icon)
    {
        // Each row breaks one condition for feeding: hunger 0, no energy berries, or energy 50.
        // The berry count stays the same, the Not mark and the buzz come up, and the icon is
        // hungry, none or energy.
        Restart(s =>
        {
            s.pet.hunger = hunger;
            s.pet.energy = energy;
            s.berryAmounts[0] = berries;
        });
        Do("click Feed", "click EnergyBerry");
        Assert.Equal(berries, Save.current.berryAmounts[0]);
        Assert.True(Part("Not").enabled);
        Assert.Equal(icon != null, Part("Icon").enabled);
        Assert.Equal(icon ?? "hungry", Part("Icon").sprite.name);
        Assert.Equal("buzzSound", Get<AudioSource>("Pet").lastOneShot.name);
        // After 60 frames the Not mark goes away. The hungry icon returns only when hunger is 3
        // and energy is below 50, which is true of the second row alone.
        Do("frames 60");
        Assert.False(Part("Not").enabled);
        Assert.Equal(hunger == 3 && energy < 50, Part("Icon").enabled);
    }

    [Fact]
    public void GrowthPastAThresholdChangesThePartShowsItsMoodThenThePopup()
    {
        // airSpeed 10 plus one air berry passes a growth threshold, so the beak sprite changes and
        // the air icon shows. With tutorial 4 unread, ending the growth opens the second growth
        // popup, and GrowthPopup1 cannot be found.
        Restart(s =>
        {
            s.pet.airSpeed = 10;
            s.berryAmounts[2] = 1;
            s.tutorialsRead[4] = false;
        });
        Do("click Feed", "click AirBerry", "touch Pet Berry(Clone)");
        Assert.Equal("largeBeak", Part("Beak").sprite.name);
        Assert.Equal("air", Part("Icon").sprite.name);
        Assert.True(Get<Animator>("Pet").GetBool("Growth"));
        Do("send Pet EndGrowth");
        Assert.StartsWith("Your pet is getting big!", Text("GrowthPopup2Text"));
        Assert.Throws<System.ArgumentException>(() => Host.Find("GrowthPopup1"));
    }

    [Fact]
    public void ColoursFollowThePartAndAreSaved()
    {
        // OK closes the fresh save's welcome popup. Left from Body gives Hat, and two rights from
        // Hat give Eyes, so the order runs Hat, Body, Eyes.
        Do("click OK", "click Customize");
        Assert.Equal("Body", Text("PartName"));
        Do("click PartLeft");
        Assert.Equal("Hat", Text("PartName"));
        // The red slider writes straight into the selected part's saved colour and its sprite.
        Do("click PartRight", "click PartRight", "slide Red 0.5");
        Assert.Equal("Eyes", Text("PartName"));
        Assert.Equal(new float[] { 0.5f, 0, 0 }, Saved().pet.eyeColor);
        Assert.Equal(new Color(0.5f, 0, 0), Part("Eyes").color);
        // Moving on to the beak leaves its saved colour white.
        Do("click PartRight");
        Assert.Equal(new float[] { 1, 1, 1 }, Saved().pet.beakColor);
    }

    [Fact]
    public void HatsAreBrowsedWornAndBought()
    {
        Restart(s =>
        {
            s.berryAmounts[0] = 2;
            s.money = 7;
        });
        // Left from the starting hat wraps to Goggles, and two rights reach Cap.
        Do("click Customize", "click HatLeft");
        Assert.Equal("Goggles", Text("HatName"));
        Do("click HatRight", "click HatRight");
        Assert.Equal("Cap", Text("HatName"));
        // Costs read as have/need: 2 of 2 energy berries and 7 of 5 coins. Buy spends both,
        // leaving 0 berries and 2 coins, and puts the cap on.
        Assert.Equal("2/2", Text("BerryCost"));
        Assert.Equal("7/5", Text("CoinCost"));
        Do("click Buy");
        Assert.Equal(new[] { 0, 2 }, new[] { Saved().berryAmounts[0], Saved().money });
        Assert.Equal("Cap", Part("Hat").sprite.name);
        // What is left cannot pay for the next hat, so buying buzzes and leaves it unowned.
        Do("click HatRight", "click Buy");
        Assert.False(Save.current.hatsOwned[2]);
        Assert.Equal("buzzSound", Get<AudioSource>("Pet").lastOneShot.name);
        // Stepping back to hat 0 saves that choice and clears the hat sprite.
        Do("click HatLeft", "click HatLeft");
        Assert.Equal(0, Saved().pet.hat);
        Assert.Null(Part("Hat").sprite);
    }

    [Fact]
    public void FurnitureFollowsItsStatAndShowsATooltip()
    {
        Restart(s =>
        {
            // The stats pick the furniture sprites: high score 30 gives the half sprite, total
            // score 10 the note, and total money 20 the full one. The tooltips read 30/50 and
            // 10/100.
            s.highScore = 30;
            s.totalScore = 10;
            s.totalMoney = 20;
            // With tutorial 5 unread, the furniture popup shows at start, so OK must close it
            // before hovering.
            s.tutorialsRead[5] = false;
        });
        Assert.Equal("HighScoreHalf", Part("HighScoreFurniture").sprite.name);
        Assert.Equal("note", Part("TotalScoreFurniture").sprite.name);
        Assert.Equal("CoinsFull", Part("CoinsFurniture").sprite.name);
        Assert.StartsWith("Your room", Text("FurniturePopupText"));
        Do("click OK", "send HighScoreFurniture OnMouseEnter");
        Assert.Equal("High score: 30/50", Text("StatTooltip"));
        Do("send TotalScoreFurniture OnMouseEnter");
        Assert.Equal("Total score: 10/100", Text("StatTooltip"));
        // After leaving the furniture and opening Settings, hovering the coins furniture shows no
        // tooltip.
        Do("send TotalScoreFurniture OnMouseExit", "click Settings", "send CoinsFurniture OnMouseEnter");
        Assert.Throws<System.ArgumentException>(() => Host.Find("StatTooltip"));
    }

    [Fact]
    public void TutorialsShowOnceAndPauseAndTheFeedOneWantsBerries()
    {
        // A fresh save pauses time under the welcome popup until OK is clicked.
        Assert.Equal(0, Time.timeScale);
        Assert.StartsWith("Welcome!", Text("WelcomePopupText"));
        Do("click OK");
        Assert.Equal(1, Time.timeScale);
        // With no berries, the feed tutorial says so and the feed panel stays closed.
        Do("click Feed");
        Assert.StartsWith("You have no berries", Text("FeedPopupText"));
        Assert.False(Get<PetUI>("MainCanvas").panels[0].activeSelf);
        // All flags but the welcome one are unread and one land berry is owned, so the feed
        // tutorial now asks for a pick and the panel opens.
        Restart(s =>
        {
            s.tutorialsRead = new bool[9];
            s.tutorialsRead[0] = true;
            s.berryAmounts[1] = 1;
        });
        Do("click Feed");
        Assert.StartsWith("Pick a berry", Text("FeedPopupText"));
        Assert.True(Host.Find("FeedPanel").activeSelf);
        // After a new start from the file without Restart, clicking Feed leaves time running.
        Host.Start();
        Do("click Feed");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void SettingsSetVolumeResetTheSaveAndQuit()
    {
        // Reset must undo this extra owned hat.
        Restart(s => s.hatsOwned[2] = true);
        // The volume slider sets both the mixer and the save.
        Do("click Settings", "slide Volume -30");
        Get<GameController>("GameController").mainMixer.GetFloat("Volume", out float volume);
        Assert.Equal(-30, volume);
        Assert.Equal(-30, Save.current.volume);
        // Two frames after Reset, the file holds the default hats and the welcome popup is back.
        // Quit then sets Engine.quit.
        Do("click Reset", "frames 2");
        Assert.Equal(new[] { true, false, false, false }, Saved().hatsOwned);
        Assert.StartsWith("Welcome!", Text("WelcomePopupText"));
        Do("click OK", "click Settings", "click Quit");
        Assert.True(Engine.quit);
    }

    [Fact]
    public void HoverEffectsComeAndGo()
    {
        // Hovering Feed grows it from 160x60 to 180x70, hovering Play tilts it 10 degrees, and
        // leaving restores both.
        Do("send Feed Enter");
        Assert.Equal(new Vector2(180, 70), ((RectTransform)Host.Find("Feed").transform).sizeDelta);
        Do("send Play Enter");
        Assert.Equal(10, Host.Find("Play").transform.rotation.zAngle, 3);
        Do("send Feed Exit", "send Play Exit");
        Assert.Equal(new Vector2(160, 60), ((RectTransform)Host.Find("Feed").transform).sizeDelta);
        Assert.Equal(0, Host.Find("Play").transform.rotation.zAngle, 3);
    }

    [Fact]
    public void AfterEatingThePetWalksBackToTheCentreFacingItsWay()
    {
        Restart(s => s.berryAmounts[0] = 1);
        // The berry is dragged to screen point (1280, 360), and while walking to it the pet is
        // mirrored with scale x -1.
        Do("click Feed", "click EnergyBerry", "mouse 1280 360", "send Berry(Clone) OnMouseDrag", "frames 100");
        Transform pet = Host.Find("Pet").transform;
        Assert.Equal(-1, pet.localScale.x);
        // After eating and EndEating it faces back with scale x 1, then walks until it stops at
        // (0, -2), where Walking turns off.
        Do("touch Pet Berry(Clone)", "send Pet EndEating", "frames 10");
        Assert.Equal(1, pet.localScale.x);
        Assert.True(Get<Animator>("Pet").GetBool("Walking"));
        Do("frames 100");
        Assert.Equal(new Vector2(0, -2), (Vector2)pet.position);
        Assert.False(Get<Animator>("Pet").GetBool("Walking"));
    }
}
