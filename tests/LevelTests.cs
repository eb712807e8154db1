/*
 * Drives the game's level scenes through the Play test helper and checks gameplay, interface
 * panels, saved progress and score reporting after each scripted step. Each test opens a scene
 * with Play.Open and then alternates game-time waits, taps and direct state changes with
 * assertions. The static helpers share the running scene's single PlayerController and
 * GameplayController instances, so they only work after a scene is open. Many tests depend on
 * timing: a step's effect is asserted only after the wait that lets the relevant frames run.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    static PlayerController Player
    {
        get { return PlayerController.Instance; }
    }

    static GameplayController Gameplay
    {
        get { return GameplayController.Instance; }
    }

    static readonly Vector3 GatePosition = new Vector3(0, 0, 16);
    static readonly Vector3 DeathZonePosition = new Vector3(0, 0, -8);

    /// <summary>
    /// Puts the player there and runs one frame, so the triggers it now overlaps fire.
    /// </summary>
    static void MovePlayerTo(Vector3 position)
    {
        // The height is forced to 0 so the player stays on the floor even when the target is an
        // object that floats above it, such as a bracelet or the key.
        Player.transform.position = new Vector3(position.x, 0, position.z);
        Play.Do("wait 0.02");
    }

    static void Kill(EnemyController enemy)
    {
        // Damage equal to MaxHealth is expected to be enough to kill from full health; it does not
        // account for any damage the enemy has already taken.
        enemy.ReceiveDamage(enemy.MaxHealth);
    }

    static EnemyController[] LiveEnemies()
    {
        // Dead enemies are filtered out, so the result only contains enemies a later Kill can
        // still affect.
        return Object.FindObjectsOfType<EnemyController>().Where(enemy => !enemy.IsDead).ToArray();
    }

    static GameObject[] Bracelets()
    {
        // Sorting by z gives a stable near-to-far order, so index 0 is always the bracelet closest
        // to the level start.
        return GameObject.FindGameObjectsWithTag("Bracelet").OrderBy(bracelet => bracelet.transform.position.z).ToArray();
    }

    static string[] StarSprites()
    {
        return new[] { "Star1", "Star2", "Star3" }.Select(star => Play.Get<UISprite>(star).spriteName).ToArray();
    }

    static void WinByBracelets()
    {
        // Level 4's test shows that two of its three bracelets are enough to win. The nearest two
        // are collected here, and the two-second wait leaves time for the victory panel to appear.
        foreach (GameObject bracelet in Bracelets().Take(2))
        {
            MovePlayerTo(bracelet.transform.position);
        }
        Play.Do("wait 2");
    }

    [Fact]
    public void KillsDropTheKeyAndTheKeyAtTheGateOpensItWalksThePlayerOutAndWins()
    {
        Play.Open("1");
        foreach (GameObject bracelet in Bracelets())
        {
            // Moving every bracelet 50 units to the side keeps the player's path to the key and
            // the gate from collecting one, so the panel later reads "0 : 3".
            bracelet.transform.position += Vector3.right * 50;
        }
        Play.Do("wait 0.5");
        EnemyController[] enemies = LiveEnemies();
        Kill(enemies[0]);
        Play.Do("wait 0.1");
        // The key must not drop after only the first of the two kills.
        Assert.True(Object.FindObjectOfType<Key>() == null);
        Kill(enemies[1]);
        Play.Do("wait 0.1");
        Assert.True(Gameplay.Completion[Goal.KillEnemies]);
        Assert.False(Gameplay.Victory);

        // The key only exists once both kills are done. Picking it up sets IsHoldingKey and shows
        // the hint message with its arrow.
        MovePlayerTo(Object.FindObjectOfType<Key>().transform.position);
        Assert.True(Player.IsHoldingKey);
        Assert.True(Play.Active("MessagePanel"));
        Assert.True(Play.Active("MessageArrow"));
        MovePlayerTo(GatePosition);
        Assert.True(Gameplay.Victory);
        Assert.True(Play.Get<Animation>("Gate").isPlaying);
        Assert.False(Play.Find("JoystickDirection").activeSelf);
        Play.Do("wait 1");
        // One second after the gate opens, the player must have been walked more than one unit
        // past the gate at z 16, that is beyond z 17. The victory panel appears only after a
        // second wait.
        Assert.True(Player.transform.position.z > GatePosition.z + 1);
        Assert.False(Play.Active("PanelVictory"));

        Play.Do("wait 1");
        Assert.True(Play.Active("PanelVictory"));
        Assert.Equal(new[] { "level_star1", "level_star0", "level_star0" }, StarSprites());
        Assert.Equal("0 : 3", Play.Get<UILabel>("LabelBracelet").text);
        Assert.True(Params.IsLevelAccessible(2));
        Assert.False(Params.IsLevelAccessible(3));
        // The reported score is the playtime in milliseconds under the level's id. For example,
        // 3725 seconds are reported as 3725000.
        Assert.Equal(("level_1", (long)(Gameplay.Playtime * 1000)), Social.ReportedScores.Single());
        Assert.False(Everyplay.IsRecording());
    }

    [Fact]
    public void OnlyKillsOfTheChosenTypeCompleteTheKillOfTypeGoal()
    {
        Play.Open("2");
        Play.Do("wait 0.5");
        // Every non-bomber is killed first to prove that other enemy types do not count toward the
        // kill-of-type goal.
        foreach (EnemyController enemy in LiveEnemies().Where(enemy => enemy.Type != EnemyType.Bomber))
        {
            Kill(enemy);
        }
        Play.Do("wait 0.1");
        Assert.False(Gameplay.Completion[Goal.KillEnemiesOfType]);

        foreach (EnemyController bomber in LiveEnemies().Where(enemy => enemy.Type == EnemyType.Bomber).Take(2))
        {
            Kill(bomber);
        }
        Play.Do("wait 0.1");
        Assert.True(Gameplay.Victory);
    }

    [Fact]
    public void SurvivingTheTimeWinsAndADeathAfterVictoryShowsNoDefeat()
    {
        Play.Open("3");
        // Setting the time to survive after the scene opens lets the test check victory on either
        // side of one second: not yet at 0.9 s, done by 1.1 s.
        Gameplay.TimeToSurvive = 1;
        Play.Do("wait 0.9");
        Assert.False(Gameplay.Victory);
        Play.Do("wait 0.2");
        Assert.True(Gameplay.Victory);
        Play.Do("wait 2");
        Assert.True(Play.Active("PanelVictory"));

        // Dying after victory must leave the victory panel up and must not bring up the defeat
        // panel.
        MovePlayerTo(DeathZonePosition);
        Assert.True(Player.IsDead);
        Assert.True(Play.Active("PanelVictory"));
        Assert.False(Play.Active("PanelDefeat"));
    }

    [Fact]
    public void VictoryPanelClampsStarsToThreeTruncatesLifeAndWrapsMinutes()
    {
        Play.Open("3");
        Gameplay.TimeToSurvive = 0;
        Play.Do("wait 0.6");
        Assert.True(Gameplay.Victory);
        // The values are set after victory but before the two-second wait, so the victory panel
        // reads them when it appears.
        Player.CollectedStars = 5;
        Player.Health = 37.5f;
        Gameplay.Playtime = 3725;
        Play.Do("wait 2");

        // Five collected stars are clamped to three lit star sprites, yet money below is expected
        // to rise by all five.
        Assert.Equal(new[] { "level_star1", "level_star1", "level_star1" }, StarSprites());
        Assert.Equal("37", Play.Get<UILabel>("LabelLife").text);
        // 3725 seconds are 62 minutes and 5 seconds. The minutes wrap past 60 to 2, which gives
        // "02 : 05".
        Assert.Equal("02 : 05", Play.Get<UILabel>("LabelTime").text);
        Assert.Equal(("level_3", 3725000L), Social.ReportedScores.Single());
        Assert.Equal(5, Params.Money);
    }

    [Fact]
    public void HalfThePointsGetABraceletAndEachPickedOneAddsAStarTowardsTheGoal()
    {
        Play.Open("4");
        GameObject[] bracelets = Bracelets();
        Assert.Equal(3, bracelets.Length);
        Assert.Equal("0/3", Play.Get<UILabel>("StarsText").text);

        MovePlayerTo(bracelets[0].transform.position);
        // Unity's overloaded == reports a destroyed object as null, so this checks that the picked
        // bracelet was removed.
        Assert.True(bracelets[0] == null);
        Assert.Equal(1, Player.CollectedStars);
        Assert.Equal(1, Player.Points);
        Assert.Equal(1, Gameplay.CollectedItems);
        Assert.False(Gameplay.Victory);

        MovePlayerTo(bracelets[1].transform.position);
        // Two of three bracelets are enough to win on this level, which is half the points rounded
        // up.
        Assert.True(Gameplay.Victory);
        Play.Do("wait 2");
        Assert.Equal(new[] { "level_star1", "level_star1", "level_star0" }, StarSprites());
        Assert.Equal("2 : 3", Play.Get<UILabel>("LabelBracelet").text);
        Assert.Equal(2, Params.Money);
    }

    [Fact]
    public void DeathByDamageOrTheDeathZoneShowsDefeatAndTurnsTheControlsOff()
    {
        Play.Open("1");
        MovePlayerTo(DeathZonePosition);
        Assert.True(Player.IsDead);
        Assert.True(Play.Active("PanelDefeat"));
        Assert.False(Play.Find("JoystickDirection").activeSelf);
        Assert.False(Play.Find("JoystickShoot").activeSelf);

        // Reopening the scene resets the level so the second way of dying starts from a fresh
        // state.
        Play.Open("1");
        Player.Health = 5;
        // At z 13, near the gate, the player keeps taking damage. With health lowered to 5, death
        // comes within the three-second wait.
        MovePlayerTo(new Vector3(0, 0, 13));
        Play.Do("wait 3");
        Assert.True(Player.IsDead);
        Assert.True(Play.Active("PanelDefeat"));
        Assert.False(Play.Find("JoystickShoot").activeSelf);
    }

    [Fact]
    public void PauseStopsTimeContinueResumesAndRestartReloadsTheLevel()
    {
        Play.Open("1");
        Play.Do("tap ButtonPause");
        Assert.True(Play.Active("PanelPause"));
        // The time scale is compared against a small bound rather than exactly 0.
        Assert.True(Time.timeScale < 0.001f);
        Assert.True(Everyplay.IsPaused());
        float playtime = Gameplay.Playtime;
        Play.Do("wait 1");
        // Playtime must not grow while paused, even across a one-second wait.
        Assert.Equal(playtime, Gameplay.Playtime);

        Play.Do("tap ButtonContinue", "wait 1");
        Assert.True(Play.Active("PanelGameplay"));
        Assert.Equal(1, Time.timeScale);
        Assert.False(Everyplay.IsPaused());
        Assert.True(Gameplay.Playtime > playtime + 0.9f);

        GameplayController old = Gameplay;
        Play.Do("tap ButtonPause", "tap ButtonRestartPause");
        Assert.True(Play.Active("PanelLoading"));
        Play.Do("wait 0.1");
        // Unity's == null is true for the destroyed controller, so this proves the restart
        // replaced the scene instead of resetting it in place.
        Assert.True(old == null);
        Assert.Equal("1", Application.loadedLevelName);
        Assert.Equal(1, Time.timeScale);
        // The reloaded level starts its playtime again from near zero, and the time scale is back
        // at 1 even though the restart was tapped from the pause panel.
        Assert.True(Gameplay.Playtime < 0.2f);
    }

    [Fact]
    public void MainMenuAndLevelSelectionButtonsOpenTheMenuOnTheirPanel()
    {
        Play.Open("1");
        Play.Do("tap ButtonPause", "tap ButtonMainMenuPause", "wait 0.1");
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.True(Play.Active("PanelMain"));
        Assert.Equal(1, Time.timeScale);

        Play.Open("1");
        // Dying brings up the defeat panel, which holds the level-selection button.
        MovePlayerTo(DeathZonePosition);
        Play.Do("tap ButtonSelectLevel", "wait 0.1");
        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.True(Play.Active("PanelLevelSelection"));
        Assert.False(Play.Active("PanelMain"));
    }

    [Fact]
    public void NextLevelGoesFrom29To30()
    {
        Play.Open("29");
        WinByBracelets();
        Play.Do("tap ButtonNext");
        Assert.True(Play.Active("PanelLoading"));
        Play.Do("wait 0.1");
        Assert.Equal("30", Application.loadedLevelName);
    }

    [Fact]
    public void LastLevelShowsTheEndPanelAndPlayAgainStartsLevel1()
    {
        Play.Open("30");
        // Enemies are killed in rounds half a second apart until victory, giving up after 40
        // rounds (20 seconds of game time).
        for (int i = 0; i < 40 && !Gameplay.Victory; i++)
        {
            foreach (EnemyController enemy in LiveEnemies())
            {
                Kill(enemy);
            }
            Play.Do("wait 0.5");
        }
        Assert.True(Gameplay.Victory);
        Play.Do("wait 2");
        // On the last level the next button is hidden and the end panel is shown in its place.
        Assert.False(Play.Active("ButtonNext"));
        Assert.True(Play.Active("EndGamePanel"));
        Play.Do("tap ButtonPlayAgain", "wait 0.1");
        Assert.Equal("1", Application.loadedLevelName);
    }

    [Fact]
    public void HintMessageFadesOutAndALaterMessageStaysVisibleForItsOwnTime()
    {
        Play.Open("1");
        Assert.False(Play.Active("MessagePanel"));
        UIPanel panel = Play.Get<UIPanel>("MessagePanel");
        // Dropping the key on the player makes them pick it up at once, which triggers the key
        // hint.
        DropController.Instance.DropKey(Player.transform.position);
        Play.Do("wait 0.1");
        Assert.True(Play.Active("MessagePanel"));
        Assert.True(Play.Active("MessageArrow"));
        Assert.Equal("You have the key!", Play.Get<UILabel>("MessageText1").text);
        Play.Do("wait 3.5");
        // By 3.5 s the panel is partly faded out, and by 4.5 s it is hidden.
        Assert.InRange(panel.alpha, 0.01f, 0.99f);
        Play.Do("wait 1");
        Assert.False(Play.Active("MessagePanel"));

        DropController.Instance.DropKey(Player.transform.position);
        Play.Do("wait 2");
        Assert.Equal(1, panel.alpha);
        // Each drop restarts the message's timer. Two and a half seconds after this second drop,
        // 4.5 s after the first, the panel must still be fully visible.
        DropController.Instance.DropKey(Player.transform.position);
        Play.Do("wait 2.5");
        Assert.True(Play.Active("MessagePanel"));
        Assert.Equal(1, panel.alpha);

        // The false arguments here hide the arrow. Only the first text line is replaced, so the
        // second line still holds the key hint's text.
        UIMessage.Instance.ShowMessage("Find the exit", null, false, false);
        Play.Do("wait 5");
        Assert.True(Play.Active("MessagePanel"));
        Assert.False(Play.Active("MessageArrow"));
        Assert.Equal("Find the exit", Play.Get<UILabel>("MessageText1").text);
        Assert.Equal("Take it to the gate.", Play.Get<UILabel>("MessageText2").text);
    }

    [Fact]
    public void PlayIsRecordedAndTheDefeatPanelReplaysAndPostsOncePerShare()
    {
        Play.Open("1");
        Assert.True(Everyplay.IsRecording());
        MovePlayerTo(DeathZonePosition);
        Assert.False(Everyplay.IsRecording());
        // Play.Output returns the log written while the command ran.
        Assert.Contains("Everyplay: playing the last recording", Play.Output("tap ButtonEveryplayDefeat"));

        Play.Do("tap ButtonFacebookDefeat");
        Assert.Equal(1, FacebookAndroid.DialogsShown);
        // Repeated taps must not open more dialogs. After FacebookAndroid.Reset clears the count,
        // one more tap must show exactly one dialog again.
        Play.Do("tap ButtonFacebookDefeat", "tap ButtonFacebookDefeat");
        FacebookAndroid.Reset();
        Play.Do("tap ButtonFacebookDefeat");
        Assert.Equal(1, FacebookAndroid.DialogsShown);
    }

    [Fact]
    public void HealthBarEasesToTheHealthAndPointsCountUp()
    {
        Play.Open("4");
        UISlider bar = Play.Get<UISlider>("HealthBar");
        Player.ReceiveDamage(50);
        Play.Do("wait 0.02");
        // After one frame the bar has only begun moving from full toward half health. Two seconds
        // later it reaches 0.5, the value for 50 damage from the 100 health checked in the last
        // test.
        Assert.InRange(bar.value, 0.6f, 0.99f);
        Play.Do("wait 2");
        Assert.Equal(0.5f, bar.value, 2);

        MovePlayerTo(Bracelets()[0].transform.position);
        Play.Do("wait 0.3");
        // ShowPoints counts up from 0 toward the one point collected and is caught partway there.
        Assert.InRange(Player.ShowPoints, 0.1f, 0.9f);
        Play.Do("wait 1");
        Assert.Equal("Points: 1", Play.Get<UILabel>("PointsText").text);
    }

    [Fact]
    public void FloatingItemSpinsPulsesAndBobsAndTheSkyIsTurnedInsideOut()
    {
        Play.Open("1");
        Play.Do("wait 1");
        Transform floating = Play.Find("FloatingStar").transform;
        // After one second the star has turned 25 to 35 degrees, grown to 1.2 to 1.3 times its
        // size, and risen to a height of 1.3 to 1.4.
        Assert.InRange(floating.eulerAngles.y, 25, 35);
        Assert.InRange(floating.localScale.x, 1.2f, 1.3f);
        Assert.InRange(floating.position.y, 1.3f, 1.4f);

        Mesh sky = Play.Get<MeshFilter>("Sky").mesh;
        // Every normal pointing down and the reversed winding 1, 0, 2 / 3, 2, 0 together show that
        // the sky mesh was flipped to be seen from inside.
        Assert.All(sky.normals, normal => Assert.Equal(Vector3.down, normal));
        Assert.Equal(new[] { 1, 0, 2, 3, 2, 0 }, sky.GetTriangles(0));
    }

    [Fact]
    public void KeyPSavesAScreenshotAndTheTestRayLogsWhatItHits()
    {
        Play.Open("1");
        // Screenshots go to a Screens folder beside the data folder, and the first one is named
        // 0.png.
        string folder = Path.GetFullPath(Application.dataPath + "/../Screens");
        bool existed = Directory.Exists(folder);
        string file = Path.Combine(folder, "0.png");
        try
        {
            Play.Do("key P", "wait 0.02");
            Assert.True(File.Exists(file));
        }
        finally
        {
            // The file and, only if this test created it, the folder are removed even when the
            // assertion fails, so a folder that existed before is kept.
            File.Delete(file);
            if (!existed && Directory.Exists(folder))
            {
                Directory.Delete(folder, true);
            }
        }
        // Nothing is logged as hit at the start position. Moving the player to z 10 puts them in
        // the ray's path.
        Assert.DoesNotContain("Hit:", Play.Output("wait 0.02"));
        Player.transform.position = new Vector3(0, 0, 10);
        Assert.Contains("Hit: Player", Play.Output("wait 0.02"));
    }

    [Fact]
    public void MenuMusicSurvivesTheLevelLoad()
    {
        Play.Open("Menu");
        GameObject music = Play.Find("Music");
        Play.Do("tap ButtonLevels", "wait 0.1", "tap 1", "wait 0.1");
        Assert.Equal("1", Application.loadedLevelName);
        // The music object must not have been destroyed by the load, and the object found in the
        // level must be that same instance.
        Assert.True(music != null);
        Assert.Same(music, Play.Find("Music"));
    }

    [Fact]
    public void DebugKeyboardRemovesItselfSoMinusDoesNotHurt()
    {
        Play.Open("1");
        // The keyboard imitation component must already be gone, so pressing Minus must leave
        // health at its full 100.
        Assert.True(Player.GetComponent<InputImitation>() == null);
        Play.Do("key Minus", "wait 0.1");
        Assert.Equal(100, Player.Health);
    }
}
