/*
 * These tests drive the title scene end to end as a player would. Each starts from Play.Title and
 * sends presses, taps, keys and waits through Play.Run. They then check the text that `show`
 * prints: the screen, its buttons, background and music, and any dialog. Calls that leave the game
 * are seen either as lines printed to standard output or through Host.SceneName and
 * Host.QuitRequested.
 */
using UnityEngine;
using Xunit;

public class TitleTests
{
    [Fact]
    public void T1_ScreensSlideInAndBackWithBackgroundsAndMusic()
    {
        Play.Title();
        // After one second the menu should have slid in, with its own background and the first
        // intro music.
        string screen = Play.Run("wait 1");
        Assert.Contains("screen: Menu", screen);
        Assert.Contains("background MenuBackground", screen);
        Assert.Contains("music Intro1", screen);

        screen = Play.Run("press UITitle OnHowInMenu", "wait 1.5");
        Assert.Contains("screen: How", screen);
        Assert.Contains("button Back", screen);
        Assert.Contains("background HowBackground", screen);
        Assert.DoesNotContain("background MenuBackground", screen);
        Assert.Contains("music Intro2", screen);
        Assert.DoesNotContain("music Intro1", screen);
        // A y position of 0 for the top of the UIStack means the new screen has finished sliding
        // into place.
        Assert.Equal(0, Play.Find<UIStack>().Top().transform.position.y);

        // Escape held for three frames goes back one screen only.
        screen = Play.Run("key Escape", "key Escape", "key Escape", "wait 1.5");
        Assert.Contains("screen: Menu", screen);
        Assert.DoesNotContain("panel: QuitDialog", screen);
        Assert.Contains("background MenuBackground", screen);
        Assert.DoesNotContain("background HowBackground", screen);
        Assert.Contains("music Intro1", screen);
        Assert.DoesNotContain("button Back", screen);

        Assert.Contains("screen: Scores", Play.Run("press UITitle OnScoresInMenu", "wait 1"));
        Assert.Contains("screen: Menu", Play.Run("press UITitle OnBack", "wait 1"));
        Assert.Equal(0, Play.Find<UIStack>().Top().transform.position.y);
    }

    [Fact]
    public void T2_ChosenModeLoadsTheGame()
    {
        Play.Title();
        // Choosing the time-out mode only opens its submenu, so the scene is still the title.
        Play.Run("press UITitle OnPlayInMenu", "press UITitle OnTimeOutMode");
        Assert.Equal("Title", Host.SceneName);

        Play.Run("press UITitle On2MinuteModeInTimeOut");

        Assert.Equal("Game", Host.SceneName);
        Assert.Equal(Data.Mode.TIMEOUT2, Data.Instance.GameMode);
        // The gauge starts full, at 1.00, labelled for the two-minute mode.
        Assert.Contains("gauge TimeOut2Gauge: 1.00 2 minutes", Play.Run("wait 5"));
    }

    [Fact]
    public void T3_LocalScoresShowTheModesSixBestAndStepThroughModes()
    {
        Play.Title();
        string screen = Play.Run("press UITitle OnScoresInMenu", "press UITitle OnLocalScoresInScore", "wait 1");
        Assert.Contains("screen: Ranking", screen);
        Assert.Contains("music ScoreMusic", screen);
        Assert.Contains("text RankingMode: Classic", screen);
        // An empty ranking still shows six rows, each with "empty" as its date and a score padded
        // to eight digits.
        Assert.Contains("text Date1: empty", screen);
        Assert.Contains("text Score6: 00000000", screen);

        // Seven results from 100 to 700, each with a bonus of 5, so the top total is 705 and the
        // lowest shown of six is day200.
        for (int score = 100; score <= 700; score += 100)
        {
            ResultItem item = new ResultItem();
            item.score = score;
            item.bonusScore = 5;
            item.date = "day" + score;
            Data.Instance.AddResult(Data.Mode.TIME, item);
        }
        screen = Play.Run("press Ranking NextMode");
        Assert.Contains("text RankingMode: Time", screen);
        Assert.Contains("text Date1: day700", screen);
        Assert.Contains("text Score1: 00000705", screen);
        Assert.Contains("text Date6: day200", screen);
        Assert.DoesNotContain("day100", screen);

        // From Time, two steps back go to Classic and then wrap to the last mode. Its label
        // carries a colour tag, and the test matches the line ending to fix the exact text.
        Assert.Contains("text RankingMode: Time Out[#FFEB04FF] 3\n", Play.Run("press Ranking PrevMode", "press Ranking PrevMode"));
    }

    [Fact]
    public void T4_EscapeOnTheMenuOpensTheQuitDialog()
    {
        Play.Title();
        // The first Escape disables the Play button at once, but the dialog appears only after 0.2
        // seconds.
        string screen = Play.Run("key Escape");
        Assert.Contains("button Play (disabled)", screen);
        Assert.DoesNotContain("panel: QuitDialog", screen);
        Assert.Contains("panel: QuitDialog", Play.Run("wait 0.2"));

        screen = Play.Run("press UIQuit Cancel");
        Assert.DoesNotContain("panel: QuitDialog", screen);
        Assert.Contains("button Play\n", screen);

        Play.Run("key Escape", "wait 0.2", "press UIQuit Ok");
        // Ok does not quit at once: the quit request is seen only after a further half second.
        Assert.False(Host.QuitRequested);
        Play.Run("wait 0.5");
        Assert.True(Host.QuitRequested);
    }

    [Fact]
    public void T5_StoreAndLeaderboardsGoToTheirServices()
    {
        Play.Title();
        // The four presses are captured from standard output. Both the menu's ranking button and
        // the global scores button should each print one sign-in line and one leaderboard line,
        // hence two of each.
        string printed = Play.Printed(() => Play.Run("press UITitle OnLinkStoreInMenu", "press UITitle OnRankingMenu",
            "press UITitle OnScoresInMenu", "press UITitle OnGlobalScoresInScore"));

        Assert.Contains("OpenURL: https://play.google.com/store/apps/details?id=", printed);
        Assert.Equal(2, printed.Split("Social: no sign-in service").Length - 1);
        Assert.Equal(2, printed.Split("Play Games: leaderboards").Length - 1);
    }

    [Fact]
    public void T6_SocialLoginScreenHidesItsButtonsWhileLoggingIn()
    {
        Play.Title();
        string screen = Play.Run("press UITitle OnShowGameSocial", "wait 0.5");
        Assert.Contains("screen: Login", screen);
        Assert.Contains("button Login", screen);

        // While logging in, the screen shows neither the Login button nor the Close button.
        screen = Play.Run("press UITitle OnLoginGameSocial", "wait 1");
        Assert.DoesNotContain("button Login", screen);
        Assert.DoesNotContain("button Close", screen);

        Assert.Contains("screen: Menu", Play.Run("press UITitle OnCloseGameSocial"));
    }
}
