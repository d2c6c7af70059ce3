/*
 * Drives the climbing level through the host's text commands and checks spawning, movement,
 * energy, pickups, the timer and the end of a run. Every test calls Enter, which seeds Random,
 * rewrites the save through Restart and clicks Play, so the generated level is the same each time
 * and Platform can pick a platform by colour. Stand and Name turn a chosen object into host
 * commands. Results are read from live objects and from Save.current, and a second Enter in one
 * test starts from the totals the first run saved.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests : GameTest
{
    /// <summary>
    /// These shortcuts look up their object through Host.Find on each use, so they follow whichever
    /// run Enter started last.
    /// </summary>
    static Platform prefab => Get<LevelController>("LevelController").platformPrefab.GetComponent<Platform>();
    static Transform pet => Host.Find("Pet").transform;
    static Rigidbody2D body => Get<Rigidbody2D>("Pet");

    /// <summary>
    /// Starts a run from a known save. change edits the save before it is written, and a null
    /// change leaves it as it is apart from the tutorials Restart marks read.
    /// </summary>
    static void Enter(System.Action<Save> change = null)
    {
        // A fixed seed keeps the layout, colours and drop order the tests rely on. With another
        // seed, Platform could find no match and First would throw.
        Random.InitState(5);
        Restart(change ?? (s => { }));
        // One frame lets the level build its first platforms, walls and pickups before the test
        // looks for them.
        Do("click Play", "frames 1");
    }

    /// <summary>The host's name for the object: NAME#k.</summary>
    static string Name(GameObject g) => g.name + "#" + (Engine.active.Where(o => o.name == g.name).ToList().IndexOf(g) + 1);

    static GameObject Platform(Color color)
    {
        // Matches on the colour of the platform's child sprite, which is what tells normal,
        // falling and moving platforms apart here. The first match in Engine.active order is used.
        return Engine.active.First(g => g.name == "Platform(Clone)" && g.GetComponentInChildren<SpriteRenderer>().color.Equals(color));
    }

    static void Stand(GameObject platform)
    {
        // Puts the pet 0.6 above the platform's position and runs two frames so it settles there.
        // Later touches and the landing sound assume this contact.
        Vector3 at = platform.transform.position;
        Do($"at Pet {at.x} {at.y + 0.6f}", "frames 2");
    }

    [Fact]
    public void EnteringFillsTheViewSetsTimerAndHungerAndPlaysMusic()
    {
        // Hunger set to 1 in the save reads 3 once the level starts, and half of the twelve walls
        // are drawn mirrored.
        Enter(s => s.pet.hunger = 1);
        Assert.True(Engine.active.Count(g => g.name == "Platform(Clone)" || g.name == "Spike(Clone)") >= 3);
        Assert.Equal(12, Engine.active.Count(g => g.name == "Wall(Clone)"));
        Assert.Equal(6, Engine.active.Count(g => g.name == "Wall(Clone)" && g.GetComponent<SpriteRenderer>().flipX));
        Assert.Equal("59", Text("Time"));
        Assert.Equal(3, Save.current.pet.hunger);
        AudioSource music = Get<AudioSource>("MainCanvas");
        Assert.Equal("intro", music.clip.name);
        // Within 200 frames the intro clip gives way to the day clip, and the intro text is told
        // to fly out.
        Do("frames 200");
        Assert.Equal("day", music.clip.name);
        Assert.True(music.isPlaying);
        Assert.True(Get<Animator>("IntroText").GetBool("FlyOut"));
    }

    [Fact]
    public void MovingIsCappedAndFlappingSpendsEnergyThatRechargesOnTheGround()
    {
        Enter(s =>
        {
            s.pet.energy = 2;
            s.pet.landSpeed = 2;
            s.pet.airSpeed = 4;
        });
        // Landing plays the land sound, which shows Stand really put the pet on the platform.
        Stand(Platform(prefab.normalColor));
        Assert.Equal("landSound", Get<AudioSource>("Pet").lastOneShot.name);
        // On the ground, horizontal speed stops at landSpeed, 2. Lifted to y 4, the pet is in the
        // air and the asserted cap becomes 3.
        Do("hold Horizontal 1", "frames 5");
        Assert.Equal(2, body.velocity.x);
        Do("at Pet 0 4", "frames 5");
        Assert.Equal(3, body.velocity.x);
        // Each flap adds upward speed, giving 6 and then 12 in total. Each also spends one of the
        // two energy points, so the Contents bar scale falls from 0.5 to 0.
        Do("hold Horizontal 0", "key Jump");
        Assert.Equal(6, body.velocity.y, 3);
        Assert.Equal(0.5f, Host.Find("Contents").transform.localScale.x);
        Do("key Mouse0", "key Jump");
        Assert.Equal(12, body.velocity.y, 3);
        Assert.Equal(0, Host.Find("Contents").transform.localScale.x);
        // Back on a platform, 60 frames restore one point and the bar returns to 0.5.
        Stand(Platform(prefab.normalColor));
        Do("frames 60");
        Assert.Equal(0.5f, Host.Find("Contents").transform.localScale.x);
    }

    [Fact]
    public void ClimbingMovesTheCameraUpOnlySpawnsAheadAndCountsHeight()
    {
        Enter();
        float walls = Engine.active.Count(g => g.name == "Wall(Clone)");
        // The pet climbs to 10.7 and drops back to 8, and the camera keeps the highest y. New rows
        // appear at y 15 or above, walls grow by at least 20, and the background moves by -0.5
        // times the camera height.
        Do("at Pet 0 10.7", "frames 10", "at Pet 0 8", "frames 10");
        Assert.Equal(10.7f, Camera.main.transform.position.y, 3);
        Assert.Contains(Engine.active, g => (g.name == "Platform(Clone)" || g.name == "Row(Clone)") && g.transform.position.y >= 15);
        Assert.True(Engine.active.Count(g => g.name == "Wall(Clone)") >= walls + 20);
        Assert.Equal(-0.5f * 10.7f, Host.Find("Background").transform.position.y, 3);
        Do("send LevelController GameOver");
        // The reported height for a best y of 10.7 is 10.
        Assert.StartsWith("Height: 10 |", Text("Results").Replace("\n", " | "));
    }

    [Fact]
    public void FallingAndMovingPlatformsCarryThePetAndCoinsSitOnPlatforms()
    {
        Enter();
        GameObject falling = Platform(prefab.fallingColor);
        // A falling platform plays its animation before anything lands on it.
        Assert.True(falling.GetComponent<Animation>().isPlaying);
        Stand(falling);
        // Touching parents the pet to the platform. Its body is still kinematic after 30 frames
        // and dynamic by 70, and parting clears the parent.
        Do("touch Pet " + Name(falling), "frames 30");
        Assert.Equal(falling.transform, pet.parent);
        Assert.True(falling.GetComponent<Rigidbody2D>().isKinematic);
        Do("frames 40");
        Assert.False(falling.GetComponent<Rigidbody2D>().isKinematic);
        Do("part Pet " + Name(falling));
        Assert.Null(pet.parent);

        GameObject moving = Platform(prefab.movingColor);
        float x = moving.transform.position.x;
        Stand(moving);
        // The offset is taken right after touching. Thirty frames later the platform has moved
        // right by more than 0.4 while the pet's offset to it is unchanged, which shows the pet is
        // carried.
        Do("touch Pet " + Name(moving));
        float offset = pet.position.x - moving.transform.position.x;
        Do("frames 30");
        Assert.Equal(moving.transform, pet.parent);
        Assert.True(moving.transform.position.x > x + 0.4f);
        Assert.Equal(offset, pet.position.x - moving.transform.position.x, 3);
        x = moving.transform.position.x;
        // Touching another platform turns the moving one round, so it travels back left.
        Do("touch " + Name(moving) + " " + Name(Platform(prefab.normalColor)), "frames 30");
        Assert.True(moving.transform.position.x < x - 0.4f);

        // The first coin found sits exactly 0.75 above some platform's position, compared as 2D
        // points.
        GameObject coin = Host.Find("Coin(Clone)");
        Assert.Contains(Engine.active, g => g.GetComponent<Platform>() != null
            && (Vector2)g.transform.position + new Vector2(0, 0.75f) == (Vector2)coin.transform.position);
    }

    [Fact]
    public void BerriesAndOwiesFallWithWarningsAndAreCollectedOrFellThePet()
    {
        Enter();
        // After 180 frames at least two berries or owies are falling. Each has one warning placed
        // under MainCanvas, and the first berry starts at y 7.
        Do("frames 180");
        GameObject berry = Host.Find("Berry(Clone)");
        int falling = Engine.active.Count(g => g.name == "Berry(Clone)" || g.name == "Owie(Clone)");
        Assert.True(falling >= 2);
        Assert.Equal(falling, Engine.active.Count(g => g.name == "Warning(Clone)"));
        Assert.Equal(7, berry.transform.position.y);
        Assert.Equal(Host.Find("MainCanvas").transform, Host.Find("Warning(Clone)").transform.parent);
        Berry.BerryType type = berry.GetComponent<Berry>().berryType;
        // Touching a berry adds one of its type, and touching a coin adds one to money.
        Do("touch Pet Berry(Clone)", "touch Pet Coin(Clone)");
        Assert.Equal(1, Save.current.berryAmounts[(int)type]);
        Assert.Equal(1, Save.current.money);
        // An owie knocks the pet over with its sound. FallAnimation starts the fall: the results
        // are still empty 30 frames later and filled 30 frames after that.
        Do("touch Pet Owie(Clone)");
        Assert.True(Get<Animator>("Pet").GetBool("Fallen"));
        Assert.Equal("owieSound", Get<AudioSource>("Pet").lastOneShot.name);
        Do("send Pet FallAnimation", "frames 30");
        Assert.True(Get<Animator>("Pet").GetBool("PlayingFall"));
        Assert.Equal("", Text("Results"));
        Do("frames 30");
        // The total score of 2 is height 0 plus one berry plus one coin.
        Assert.Equal("Height: 0 | Berries: 1 | Coins: 1 | Total Score: 2", Text("Results").Replace("\n", " | "));
    }

    [Fact]
    public void AnOwieInTheLastSecondEndsTheRunOnce()
    {
        Enter();
        // Entry's frame plus 3560 puts the owie inside the run's final second, so both the timeout
        // and the fall follow. A totalMoney of 1, not 2, shows the single coin was banked only
        // once.
        Do("touch Pet Coin(Clone)", "frames 3560", "touch Pet Owie(Clone)", "frames 120");
        Assert.Equal(1, Save.current.totalMoney);
    }

    [Fact]
    public void TheTimerCountsDownTheSkyDarkensNightMusicPlaysAndTimeUpEndsTheRun()
    {
        // Entry's frame plus 1380 takes the timer from 59 to 36, which fits sixty frames per shown
        // second. The sky has reached the sunset green by then, and night music and night blue
        // follow 1200 frames later. Results appear only once the timer reads 0.
        Enter();
        Do("frames 1380");
        Assert.Equal("36", Text("Time"));
        LevelController level = Get<LevelController>("LevelController");
        Assert.Equal(level.sunsetCol.g, Host.Find("Sky").GetComponent<SpriteRenderer>().color.g, 2);
        Do("frames 1200");
        Assert.Equal("night", Get<AudioSource>("MainCanvas").clip.name);
        Assert.Equal(level.nightCol.b, Host.Find("Sky").GetComponent<SpriteRenderer>().color.b, 2);
        Assert.Equal("", Text("Results"));
        Do("frames 1080");
        Assert.Equal("0", Text("Time"));
        Assert.StartsWith("Height: 0", Text("Results"));
    }

    [Fact]
    public void GameOverScoresSavesTotalsAndGoesHomeOrAgain()
    {
        Enter(s =>
        {
            s.highScore = 40;
            s.totalScore = 100;
            s.money = 3;
        });
        // Height 5 plus one berry and two coins gives 8, below the stored high score of 40, so the
        // high score stays. Only the totals grow: 100+8 score, 0+2 coins, 0+1 berries, 3+2 money.
        Do("frames 60", "touch Pet Coin(Clone)", "touch Pet Coin(Clone)", "touch Pet Berry(Clone)", "at Pet 0 5.5", "frames 2");
        Do("send LevelController GameOver");
        Assert.Equal("Height: 5 | Berries: 1 | Coins: 2 | Total Score: 8", Text("Results").Replace("\n", " | "));
        Assert.Equal("endJingle", Get<AudioSource>("MainCanvas").lastOneShot.name);
        Assert.True(Get<Animator>("GameOverPanel").GetBool("FlyIn"));
        // Reloading from disk shows that GameOver wrote these values to the save file.
        SaveLoad.LoadData();
        Assert.Equal(new[] { 40, 108, 2, 1, 5 }, new[] { Save.current.highScore, Save.current.totalScore, Save.current.totalMoney, Save.current.totalBerries, Save.current.money });
        // Retry needs 61 frames before the coin is there. Height 50 plus one coin gives 51, which
        // beats 40 and becomes the high score.
        Do("click Retry", "frames 61", "touch Pet Coin(Clone)", "at Pet 0 50", "frames 2", "send LevelController GameOver");
        Assert.Equal(51, Save.current.highScore);
        // Home then shows money 5+1, and the tooltip shows total score 108+51 = 159 against 200.
        Do("click Home", "frames 1");
        Assert.Equal("x6", Text("Coins"));
        Do("send TotalScoreFurniture OnMouseEnter");
        Assert.Equal("Total score: 159/200", Text("StatTooltip"));
    }

    [Fact]
    public void FallingOffScreenOrIntoTheDestroyerEndsTheRunOnce()
    {
        Enter();
        GameObject player = pet.gameObject;
        // Dropping to y -7 ends the run, deactivates the pet and banks its coin once.
        Do("touch Pet Coin(Clone)", "at Pet 0 -7", "frames 60");
        Assert.False(player.activeSelf);
        Assert.Equal(1, Save.current.totalMoney);
        Assert.StartsWith("Height: 0 | Berries: 0 | Coins: 1", Text("Results").Replace("\n", " | "));

        // The second run starts from the first run's saved totals, so one more coin makes
        // totalMoney 2.
        Enter();
        player = pet.gameObject;
        GameObject platform = Platform(prefab.movingColor);
        Stand(platform);
        // The Destroyer takes the platform the pet is parented to and one wall. The platform then
        // compares as destroyed, one of the twelve walls is gone, and the run still ends once.
        Do("touch Pet Coin(Clone)", "touch Pet " + Name(platform), "touch Destroyer " + Name(platform), "touch Destroyer Wall(Clone)", "frames 60");
        Assert.False(player.activeSelf);
        Assert.Equal(2, Save.current.totalMoney);
        Assert.False(platform);
        Assert.Equal(11, Engine.active.Count(g => g.name == "Wall(Clone)"));
    }
}
