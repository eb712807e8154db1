/*
 * Checks the menu scene's panels, level carousel, shop, sound setting, background animation and
 * the saved player settings. Most tests drive the open scene through Play, Host.Tap and
 * Runner.Step. The save tests instead write values into a scratch prefs file and run complete host
 * sessions over it through Session. A session restores the console, the working directory and
 * PlayerPrefs.FilePath when it ends, so the process-wide state it changes does not leak into later
 * steps. Whatever is left in memory by one session is cleared with PlayerPrefs.DeleteAll before
 * the next, so that only the file carries values across.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Runs the host's start with typed input in a scratch folder, as a player's session from the
    /// start command, and gives its output; the folder's PlayerPrefs.txt carries over to the next.
    /// </summary>
    static string Session(string folder, params string[] commands)
    {
        // The console streams and the working directory are process-wide, so they are saved here
        // and put back in the finally block.
        TextReader input = Console.In;
        TextWriter console = Console.Out;
        string directory = Directory.GetCurrentDirectory();
        StringWriter output = new StringWriter();
        // The trailing newline ends the last command's line so it is read like the others. With no
        // commands the input is a single empty line.
        Console.SetIn(new StringReader(string.Join("\n", commands) + "\n"));
        Console.SetOut(output);
        // The host resolves its prefs file relative to the working directory, which ties the
        // session to this folder's file.
        Directory.SetCurrentDirectory(folder);
        try
        {
            Host.Main(new string[0]);
        }
        finally
        {
            Directory.SetCurrentDirectory(directory);
            Console.SetIn(input);
            Console.SetOut(console);
            // Clearing the path stops later writes in the test from going to the session's file.
            PlayerPrefs.FilePath = null;
        }
        return output.ToString();
    }

    static string NewFolder()
    {
        // The folder name is fixed, so it is deleted and recreated each time; otherwise a prefs
        // file from an earlier test would be read.
        string folder = Path.Combine(Path.GetTempPath(), "MenuTests");
        if (Directory.Exists(folder))
        {
            Directory.Delete(folder, true);
        }
        Directory.CreateDirectory(folder);
        return folder;
    }

    static void ReopenMenu()
    {
        // Reloading and stepping one frame rebuilds the menu from the current Params, such as
        // newly completed levels.
        Runner.LoadScene("Menu");
        Runner.Step();
    }

    static string Centred()
    {
        return Play.Get<UICenterOnChild>("LevelGrid").centeredObject.name;
    }

    [Fact]
    public void PanelsSwitchAndALevelReturnsToLevelSelectionOnTheLastLevel()
    {
        Play.Open("Menu");
        Assert.True(Play.Active("PanelMain"));
        Assert.False(Play.Active("PanelLevelSelection") || Play.Active("PanelShop") || Play.Active("PanelNeedMore") || Play.Active("PanelLoading"));
        Play.Do("tap ButtonLevels");
        Assert.True(Play.Active("PanelLevelSelection"));
        Assert.False(Play.Active("PanelMain"));
        Play.Do("tap ButtonBackLevels", "tap ButtonShop");
        Assert.True(Play.Active("PanelShop"));
        Assert.False(Play.Active("PanelMain") || Play.Active("PanelLevelSelection"));

        // Completing level 1 beforehand makes level 2 the one the menu should centre on after
        // returning from level 1.
        Params.LevelComplete(1);
        Play.Do("tap ButtonBackShop", "tap ButtonLevels", "tap 1", "wait 0.1");
        // Placing the player in the death zone brings up the defeat panel, whose level-selection
        // button returns to the menu.
        Play.Find("Player").transform.position = new Vector3(0, 0, -8);
        Play.Do("wait 0.5", "tap ButtonSelectLevel", "wait 0.1");

        Assert.Equal("Menu", Application.loadedLevelName);
        Assert.True(Play.Active("PanelLevelSelection"));
        Assert.False(Play.Active("PanelMain"));
        Assert.Equal("2", Centred());
        // The flag that sent the menu to level selection is cleared once it has been used.
        Assert.False(Params.LevelSelection);
    }

    [Fact]
    public void LevelListHoldsLevelOneAndEachLevelAfterAFinishedOneUpToTheFirstGap()
    {
        Play.Open("Menu");
        Play.Do("tap ButtonLevels");
        Assert.NotNull(Play.Find("1"));
        Assert.Null(Play.Find("2"));

        Params.LevelComplete(1);
        Params.LevelComplete(2);
        // Level 5 is complete, but the list stops at 3 because level 3 is not finished. Levels 1,
        // 2 and 3 appear (each level after a finished one), while 4 and 6 do not.
        Params.LevelComplete(5);
        ReopenMenu();
        Play.Do("tap ButtonLevels");

        Assert.Equal(new[] { "1", "2", "3" }, Play.Get<Menu>("Menu").LevelButtons.ConvertAll(x => x.name));
        Assert.Equal("3", Play.Find("3").transform.FindChild("Label").GetComponent<UILabel>().text);
        Assert.Null(Play.Find("4"));
        Assert.Null(Play.Find("6"));
    }

    [Fact]
    public void LevelCarouselScrollsAndShowsItsButtonsOnlyWhereThereIsMore()
    {
        Play.Open("Menu");
        Play.Do("tap ButtonLevels", "wait 0.1");
        // With one level there is nothing to scroll to, so both arrows are hidden.
        Assert.False(Play.Active("ButtonScrollLeft") || Play.Active("ButtonScrollRight"));

        Params.LevelComplete(1);
        Params.LevelComplete(2);
        ReopenMenu();
        Play.Do("tap ButtonLevels", "wait 0.1");
        // The carousel opens on the newest open level, which leaves only the left arrow active.
        Assert.Equal("3", Centred());
        Assert.True(Play.Active("ButtonScrollLeft"));
        Assert.False(Play.Active("ButtonScrollRight"));

        Play.Do("tap ButtonScrollLeft");
        Assert.Equal("2", Centred());
        Assert.True(Play.Active("ButtonScrollLeft") && Play.Active("ButtonScrollRight"));

        Play.Do("tap ButtonScrollLeft");
        Assert.Equal("1", Centred());
        Assert.False(Play.Active("ButtonScrollLeft"));
        Assert.True(Play.Active("ButtonScrollRight"));

        // Two right taps go from 1 back to 3, the last button, where the right arrow hides.
        Play.Do("tap ButtonScrollRight", "tap ButtonScrollRight");
        Assert.Equal("3", Centred());
        Assert.False(Play.Active("ButtonScrollRight"));
    }

    [Fact]
    public void ALevelButtonOrPlayStartsThatLevelThroughTheLoadingPanel()
    {
        Play.Open("Menu");
        Params.LevelComplete(1);
        Params.LevelComplete(2);
        ReopenMenu();
        Play.Do("tap ButtonLevels", "wait 0.1");
        // Host.Tap and Runner.Step are used here instead of Play.Do so the loading panel can be
        // checked before the frame that loads the level.
        Host.Tap("2");
        Assert.True(Play.Active("PanelLoading"));
        Assert.False(Play.Active("PanelLevelSelection"));
        Runner.Step();
        Assert.Equal("2", Application.loadedLevelName);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<PlayerController>());

        ReopenMenu();
        Play.Do("tap ButtonLevels", "wait 0.1");
        // The play button starts the highest open level, 3 after levels 1 and 2 are complete.
        Host.Tap("ButtonPlay");
        Assert.True(Play.Active("PanelLoading"));
        Runner.Step();
        Assert.Equal("3", Application.loadedLevelName);
    }

    [Fact]
    public void ShopTabsAndArrowsShowEachItemsNameDescriptionAndBuyOrEquip()
    {
        Play.Open("Menu");
        Play.Do("tap ButtonShop", "wait 0.1");
        Assert.Equal("Winter hat", Play.Get<UILabel>("ShopName").text);
        Assert.Equal(ShopItemData.Hats[0].Description, Play.Get<UILabel>("ShopDesc").text);
        // The first hat is not owned, so buy is shown instead of equip. Only the left arrow is
        // active, because left moves forward through the list.
        Assert.True(Play.Active("ButtonBuy") && Play.Active("ShopScrollLeft"));
        Assert.False(Play.Active("ButtonEquip") || Play.Active("ShopScrollRight"));

        Play.Do("tap ShopScrollLeft");
        Assert.Equal("Cowboy hat", Play.Get<UILabel>("ShopName").text);
        Assert.Equal(ShopItemData.Hats[1].Description, Play.Get<UILabel>("ShopDesc").text);
        Assert.True(Play.Active("ShopScrollLeft") && Play.Active("ShopScrollRight"));
        int typed = Play.Get<TypewriterEffect>("ShopDesc").ResetCount;
        Play.Do("tap ShopScrollRight");
        Assert.Equal("Winter hat", Play.Get<UILabel>("ShopName").text);
        // Changing item restarts the description's typewriter once.
        Assert.Equal(typed + 1, Play.Get<TypewriterEffect>("ShopDesc").ResetCount);

        // More left taps than there are further hats prove the list stops at the last hat, where
        // the left arrow hides.
        for (int i = 0; i < ShopItemData.Hats.Length; i++)
        {
            Play.Do("tap ShopScrollLeft");
        }
        Assert.Equal("SWAT helmet", Play.Get<UILabel>("ShopName").text);
        Assert.False(Play.Active("ShopScrollLeft"));

        Play.Do("tap skins", "wait 0.1");
        Assert.Equal("Prisoner skin", Play.Get<UILabel>("ShopName").text);
        Assert.Equal(ShopItemData.Skins.Length, Play.Find("ShopGrid").transform.childCount);
        // The first skin is owned from the start, so it offers equip. The second is not owned and
        // offers buy.
        Assert.True(Play.Active("ButtonEquip"));
        Assert.False(Play.Active("ButtonBuy"));
        Play.Do("tap ShopScrollLeft");
        Assert.Equal("Old prisoner suite", Play.Get<UILabel>("ShopName").text);
        Assert.True(Play.Active("ButtonBuy"));
        Assert.False(Play.Active("ButtonEquip"));
    }

    [Fact]
    public void BuyingCostsThirteenCoinsKeptAfterARestartAndTooFewShowsNeedMore()
    {
        string folder = NewFolder();
        Play.Open("Menu");
        // Pointing the prefs path at the scratch file only while setting Money saves the 13 coins
        // there for the sessions to load.
        PlayerPrefs.FilePath = Path.Combine(folder, Host.PrefsFile);
        Params.Money = 13;
        PlayerPrefs.FilePath = null;

        string first = Session(folder, "show Coins", "tap ButtonShop", "tap ButtonBuy", "show Coins", "show ButtonEquip");
        Assert.Contains("Coins: active, text \"13\"", first);
        // Buying the first hat costs all 13 coins.
        Assert.Contains("Coins: inactive, text \"0\"", first);
        Assert.Contains("ButtonEquip: active", first);

        // Clearing the in-memory prefs makes the second session depend only on what the first one
        // saved to the file.
        PlayerPrefs.DeleteAll();
        string second = Session(folder, "show Coins", "tap ButtonShop", "show ButtonEquip", "tap ShopScrollLeft", "tap ButtonBuy");
        Assert.Contains("Coins: active, text \"0\"", second);
        Assert.Contains("ButtonEquip: active", second);
        // The scene left by the second session is still loaded, so it can be checked directly.
        // With 0 coins the next hat cannot be bought and the need-more panel replaces the shop.
        Assert.True(Play.Active("PanelNeedMore"));
        Assert.False(Play.Active("PanelShop"));
        Assert.Equal(0, Params.Money);
        Play.Do("tap ButtonNeedMoreBack");
        Assert.True(Play.Active("PanelShop"));
        Assert.True(Play.Active("ButtonBuy"));
    }

    [Fact]
    public void EquippingKeepsTheHatAndTheSkinInTheirOwnSlotsAfterARestart()
    {
        string folder = NewFolder();
        Play.Open("Menu");
        PlayerPrefs.FilePath = Path.Combine(folder, Host.PrefsFile);
        // 26 coins pay for one hat and one skin at 13 each.
        Params.Money = 26;
        PlayerPrefs.FilePath = null;
        // Before any purchase no hat is equipped and the first skin is.
        Assert.Equal("", ShopItemData.HatsEquiped);
        Assert.Equal("_Icons_Skins_01", ShopItemData.SkinEquiped);

        Session(folder, "tap ButtonShop", "tap ButtonBuy", "tap ButtonEquip", "tap skins", "tap ShopScrollLeft", "tap ButtonBuy", "tap ButtonEquip");
        PlayerPrefs.DeleteAll();
        // A session with no commands only starts the host, which loads the saved prefs.
        Session(folder);

        Assert.Equal("_Icons_Hats_01", ShopItemData.HatsEquiped);
        Assert.Equal("_Icons_Skins_02", ShopItemData.SkinEquiped);
    }

    [Fact]
    public void SoundButtonsSaveTheChoiceShowItAndSetTheListenerVolumeInMenuAndLevel()
    {
        Play.Open("Menu");
        Assert.Equal("sound_on", Play.Get<UIButton>("ButtonSound").normalSprite);
        Play.Do("tap ButtonSound");
        // The default of 1 means this only passes if a 0 was actually stored. The later check uses
        // a default of 0 for the same reason.
        Assert.Equal(0, PlayerPrefs.GetInt("SoundEnabled", 1));
        Assert.Equal("sound_off", Play.Get<UIButton>("ButtonSound").normalSprite);
        Assert.Equal(0, AudioListener.volume);

        // The volume is put back to 1 so the level has to apply the saved off setting itself.
        AudioListener.volume = 1;
        Play.Do("tap ButtonLevels", "wait 0.1", "tap ButtonPlay", "wait 0.1");
        Assert.Equal("1", Application.loadedLevelName);
        Assert.Equal("sound_off", Play.Get<UIButton>("ButtonSound").normalSprite);
        Assert.Equal(0, AudioListener.volume);

        Play.Do("tap ButtonSound");
        Assert.Equal(1, PlayerPrefs.GetInt("SoundEnabled", 0));
        Assert.Equal("sound_on", Play.Get<UIButton>("ButtonSound").normalSprite);
        Assert.Equal(1, AudioListener.volume);
    }

    [Fact]
    public void AchievementsButtonShowsTheGooglePlayAchievements()
    {
        Play.Open("Menu");
        string output = Play.Output("tap ButtonAchievements");
        Assert.Equal(1, Social.AchievementsUIShown);
        Assert.Contains("Social.ShowAchievementsUI", output);
    }

    [Fact]
    public void BackgroundPansThenCrossFadesToAnotherRandomTextureAndBack()
    {
        // A fixed seed makes the random texture choices repeat from run to run.
        UnityEngine.Random.InitState(3);
        Play.Open("Menu");
        BackgroundAnimator background = Play.Get<BackgroundAnimator>("Background");
        Transform first = background.FirstBackground.transform;
        Transform second = background.SecondBackground.transform;
        Assert.Equal(320, background.Delta);
        // The second texture is cleared so the later check proves a texture from the list was put
        // in.
        background.SecondBackground.mainTexture = null;

        Play.Do("wait 2");
        // After 2 s the first background has panned about halfway across its 320 offset.
        Assert.InRange(first.localPosition.x, -170f, -150f);
        Play.Do("wait 2.5");
        // At 4.5 s the pan has reached -320 and both alpha tweens are partway through the
        // crossfade.
        Assert.Equal(-320, first.localPosition.x, 3);
        Assert.InRange(background.FirstAlphaTween.value, 0.1f, 0.9f);
        Assert.InRange(background.SecondAlphaTween.value, 0.1f, 0.9f);
        Assert.Contains(background.SecondBackground.mainTexture, background.Textures);
        Assert.NotEqual(background.FirstBackground.mainTexture, background.SecondBackground.mainTexture);

        Play.Do("wait 2.5");
        Assert.Equal(0, background.FirstAlphaTween.value, 3);
        Assert.Equal(1, background.SecondAlphaTween.value, 3);
        // The second background is panning while it stays fully visible. The first one's texture
        // is then cleared so the swap back must assign a new one.
        Assert.InRange(second.localPosition.x, -320f, -1f);
        background.FirstBackground.mainTexture = null;

        Play.Do("wait 2.5");
        // The crossfade returns to the first background, with a texture different from the one the
        // second is showing.
        Assert.True(background.IsFirst);
        Assert.Contains(background.FirstBackground.mainTexture, background.Textures);
        Assert.NotEqual(background.SecondBackground.mainTexture, background.FirstBackground.mainTexture);
        Assert.InRange(background.SecondAlphaTween.value, 0.1f, 0.9f);
        Play.Do("wait 2");
        Assert.Equal(1, background.FirstAlphaTween.value, 3);
        Assert.InRange(first.localPosition.x, -200f, -40f);
    }

    [Fact]
    public void WindowsFadeToTheMainMenuALocationLineStartsItsLevelAndEscapeQuits()
    {
        Play.Open("Menu");
        Assert.True(Play.Active("Fade"));
        Assert.True(Play.Active("WindowMainMenu"));
        Play.Do("wait 0.6");
        Assert.False(Play.Active("Fade"));

        // The location line fades out first, so the menu is still loaded at 0.3 s and the level
        // only after 0.6 s.
        Play.Do("tap Location1", "wait 0.3");
        Assert.True(Play.Active("Fade"));
        Assert.Equal("Menu", Application.loadedLevelName);
        Play.Do("wait 0.3");
        Assert.Equal("1", Application.loadedLevelName);

        Play.Open("Menu");
        string output = Play.Output("key Escape");
        Assert.True(Runner.QuitRequested);
        Assert.Contains("Application.Quit", output);
    }

    [Fact]
    public void ParamsOpenALevelOnlyAfterTheOneBeforeAndSaveWhatChanges()
    {
        string file = Path.Combine(NewFolder(), Host.PrefsFile);
        Play.Open("Menu");
        Assert.True(Params.SoundEnabled);
        Assert.Equal(0, Params.Money);
        Assert.True(Params.IsLevelAccessible(1));
        Assert.False(Params.IsLevelAccessible(2));

        PlayerPrefs.FilePath = file;
        // Completing level 5 opens level 6 but not 5 itself, because level 4 is not finished.
        Params.LevelComplete(5);
        Params.Money = 7;
        Params.SoundEnabled = false;
        PlayerPrefs.FilePath = null;
        // Clearing the in-memory prefs and loading from the file proves that each of these changes
        // was saved when it was set.
        PlayerPrefs.DeleteAll();
        PlayerPrefs.FilePath = file;
        PlayerPrefs.Load();
        PlayerPrefs.FilePath = null;

        Assert.True(Params.IsLevelAccessible(6));
        Assert.False(Params.IsLevelAccessible(5));
        Assert.Equal(7, Params.Money);
        Assert.False(Params.SoundEnabled);
    }

    [Fact]
    public void ShopOwnsTheFirstSkinFreeAndAPurchaseOnlyItsOwnIcon()
    {
        Play.Open("Menu");
        Params.Money = 13;
        Play.Do("tap ButtonShop", "tap skins");
        Assert.True(Play.Active("ButtonEquip"));
        Play.Do("tap hats", "tap ShopScrollLeft", "tap ButtonBuy");
        // Buying the second hat marks only its own icon key as owned.
        Assert.Equal(1, PlayerPrefs.GetInt("ShopItem_Icons_Hats_02"));

        Play.Do("tap ShopScrollRight");
        // Both the first hat and the third stay unbought, and so does the second skin.
        Assert.True(Play.Active("ButtonBuy"));
        Play.Do("tap ShopScrollLeft", "tap ShopScrollLeft");
        Assert.True(Play.Active("ButtonBuy"));
        Play.Do("tap skins", "tap ShopScrollLeft");
        Assert.True(Play.Active("ButtonBuy"));
        Play.Do("tap hats", "tap ShopScrollLeft");
        Assert.True(Play.Active("ButtonEquip"));
        // Going back to the bought hat shows equip, and the purchase used up all 13 coins.
        Assert.Equal(0, Params.Money);
    }
}
