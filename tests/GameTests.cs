/*
 * Plays the game end to end through the Play helpers. Play.Game or Play.Title starts a run,
 * LayBottom and Lay set fruit on the board, and Play.Run feeds scripted commands such as press,
 * tap, swipe, key and wait, then returns the screen as text for the tests to search or match. Game
 * state is also read back from live objects: the Table nodes, ScoreManager, the RemoveDeck counts,
 * Data results and PlayerPrefs. Several tests chain steps, so each assertion depends on the state
 * that the steps before it left.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    /// <summary>
    /// Takes the row first, while Play.Tap takes the column first, as the flicker message in G13
    /// shows, so Tap(0, 7) and Node(7, 0) name the same cell. Row 0 is the bottom row, and blocks
    /// from row 1 fall into it.
    /// </summary>
    static Table.Node Node(int row, int column)
    {
        return Play.Find<Table>().nodes[row, column];
    }

    /// <summary>
    /// Sums the removal counts over all fruit kinds, so a test can compare the total before and
    /// after a move.
    /// </summary>
    static int Removed()
    {
        return RemoveDeck.Instance.removedFruitCount.Values.Sum();
    }

    [Fact]
    public void G1_StartFillsTheBoardWithNoReadyMadeLine()
    {
        Play.Title();
        string screen = Play.Run("press UITitle OnPlayInMenu", "press UITitle OnClassicInMode", "wait 12");

        Assert.Contains("text Level: 001", screen);
        Assert.Contains("panel: HUD", screen);
        Table table = Play.Find<Table>();
        Assert.All(table.nodes.Cast<Table.Node>(), node => Assert.NotNull(node.block));
        Assert.False(table.CollectionRemoveLines());
        Assert.Equal(GameManager.State.PLAY, Play.Find<GameManager>().state);
    }

    [Fact]
    public void G2_SwapWithoutLineGoesBackAndSwipedLineScoresAndFalls()
    {
        Play.Game(Data.Mode.CLASSIC);
        // The kinds go to columns 0 to 5 of the bottom row, in order.
        Play.LayBottom("SA SA FB SA CO NBH");
        Block top = Node(7, 0).block;

        // The test expects trading columns 0 and 1 of the top row to make no line, so the swap is
        // undone: the original block is back at Node(7, 0) and no points are scored.
        Play.Run(Play.Tap(0, 7), Play.Tap(1, 7), "wait 1");
        Assert.Same(top, Node(7, 0).block);
        Assert.Equal(0, ScoreManager.Instance.PlayerPoint);

        Block above = Node(1, 0).block;
        // The only swap within the bottom row that lines up three of a kind trades columns 2 and
        // 3, giving SA SA SA FB CO NBH. Once that line goes, the block from row 1 drops into
        // Node(0, 0). The score is padded to eight digits, so 100 shows as 00000100.
        string screen = Play.Run("swipe 40 10 100 10", "wait 3");
        Assert.True(ScoreManager.Instance.PlayerPoint >= 100);
        Assert.Contains("text Score: " + ScoreManager.Instance.PlayerPoint.ToString("D8"), screen);
        Assert.Same(above, Node(0, 0).block);
        Assert.True(Removed() >= 3);
        Assert.Equal(GameManager.State.PLAY, Play.Find<GameManager>().state);
    }

    [Fact]
    public void G3_LineOfFourLeavesAGemThatBombsItsNeighbours()
    {
        Play.Game(Data.Mode.CLASSIC);
        // With two rows, the last one is the bottom row. Tapping column 2 in rows 0 and 1 trades
        // FB for the SA above it, so row 0 becomes SA SA SA SA CO NBH, a line of four, and the gem
        // is left in the swapped cell.
        Play.LayBottom("SA FB SA NBH SA FB", "SA SA FB SA CO NBH");
        Play.Run(Play.Tap(2, 0), Play.Tap(2, 1), "wait 3");
        Gem gem = Assert.IsType<Gem>(Node(0, 2).block);
        Assert.Equal(0, gem.levelOfGem);
        Assert.Equal(Block.KIND.StupidApple, gem.kind);
        // A level-0 gem shows as its kind followed by *, and a level-1 gem as its kind followed by
        // #.
        Assert.Contains("SA*", Program.Screen());

        Play.LayBottom("CO NBH SA SA FB SA");
        int removed = Removed();
        // Trading columns 4 and 5 gives CO NBH SA SA SA FB, a line through column 2, where the gem
        // sits, and this sets the gem off.
        Play.Run(Play.Tap(4, 0), Play.Tap(5, 0), "wait 3");
        Assert.Equal(1, RemoveDeck.Instance.removedGemCount[0]);
        // The gem's neighbours go along with the line's three, so the count grows by at least six,
        // and no gem is left in columns 1 to 3 of rows 0 and 1.
        Assert.True(Removed() >= removed + 6);
        Assert.All(new[] { Node(0, 1), Node(0, 2), Node(0, 3), Node(1, 1), Node(1, 2), Node(1, 3) }, node => Assert.IsNotType<Gem>(node.block));
    }

    [Fact]
    public void G3_LineOfFiveLeavesALevelOneGemThatClearsTheBoard()
    {
        Play.Game(Data.Mode.CLASSIC);
        // Here the same swap makes row 0 SA SA SA SA SA NBH, a line of five, which leaves a
        // level-1 gem instead of a level-0 one.
        Play.LayBottom("SA FB SA NBH SA FB", "SA SA FB SA SA NBH");
        Play.Run(Play.Tap(2, 0), Play.Tap(2, 1), "wait 3");
        Assert.Equal(1, Assert.IsType<Gem>(Node(0, 2).block).levelOfGem);
        Assert.Contains("SA#", Program.Screen());

        Play.LayBottom("CO NBH SA SA FB SA");
        int removed = Removed();
        // Setting off the level-1 gem is expected to remove far more than a line: at least 47
        // blocks.
        Play.Run(Play.Tap(4, 0), Play.Tap(5, 0), "wait 4");
        Assert.Equal(1, RemoveDeck.Instance.removedGemCount[1]);
        Assert.True(Removed() >= removed + 47);
    }

    [Fact]
    public void G4_TwoLinesInOneRemovalShowGoodTaste()
    {
        Play.Game(Data.Mode.CLASSIC);
        // The swap in column 2 makes SA SA SA in row 0 and FB FB FB in row 1 at once, two lines in
        // one removal.
        Play.LayBottom("FB FB SA NBH SA FB", "SA SA FB CO NBH CO");

        string screen = Play.Run(Play.Tap(2, 0), Play.Tap(2, 1), "wait 0.7");

        Assert.Contains("sprite GOOD_TASTE", screen);
        // The second line of the turn scores twice: 100 + 100 * 2.
        Assert.Contains("text Score: 00000300", screen);
    }

    [Fact]
    public void G5_GoalCompletesTheLevelAndNextStartsTheNext()
    {
        Play.Game(Data.Mode.CLASSIC);
        string screen = Play.Complete();

        Assert.Contains("panel: UILevelComplete", screen);
        Assert.Contains("sprite CompleteTitle: LevelComplete", screen);
        Assert.Contains("item StupidApple: ", screen);
        Assert.Contains("button Next", screen);
        Assert.DoesNotContain("button Refresh", screen);
        int total = ScoreManager.Instance.PlayerPoint + ScoreManager.Instance.BonusPoint;
        Assert.True(ScoreManager.Instance.BonusPoint > 0);
        Assert.Contains("text CompleteTotal: " + total.ToString("D8"), screen);

        // Level 2 brings the grape, after the new-fruit screen.
        Assert.Contains("panel: NewFruit", Play.Run("press UILevelComplete Next"));
        screen = Play.Run("wait 5");
        Assert.Contains("text Level: 002", screen);
        // The level-2 HUD starts from the panel's total, so the bonus is carried into the running
        // score.
        Assert.Contains("text Score: " + total.ToString("D8"), screen);
        Assert.Contains(Play.Find<GameManager>().blocksDeck.Active, block => block.kind == Block.KIND.Grape);
        Assert.Equal(GameManager.State.PLAY, Play.Find<GameManager>().state);

        // Level 3 changes the background and the music; level 4 shows an interstitial.
        Play.Complete();
        screen = Play.Run("press UILevelComplete Next", "wait 5");
        Assert.Contains("text Level: 003", screen);
        Assert.Contains("background Background1", screen);
        Assert.Contains("music Classic2", screen);
        Play.Complete();
        // The ranking button keeps its place, 10 above the retry slot, however often the panel shows.
        Assert.Equal(10, Play.Find<UILevelComplete>().btnRanking.transform.position.y);
        Assert.Contains("Ad: interstitial shown", Play.Printed(() => Play.Run("press UILevelComplete Next", "wait 2")));
    }

    [Fact]
    public void G6_TimeModeLevelClockRaisesTheLevelAndGameClockEndsIt()
    {
        Play.Game(Data.Mode.TIME);
        Play.LayBottom("FB FB SA NBH SA FB", "SA SA FB CO NBH CO");
        // This is the same two-line swap as in G4; in time mode it also fills the time gauge to
        // 1.00.
        string screen = Play.Run(Play.Tap(2, 0), Play.Tap(2, 1), "wait 0.7");
        Assert.Contains("sprite GOOD_TASTE", screen);
        Assert.Contains("gauge TimeGauge: 1.00", screen);

        // Seeding the random generator makes the next 21 seconds play out the same on every run.
        UnityEngine.Random.InitState(1);
        Block corner = Node(0, 0).block;
        screen = Play.Run("wait 21");
        Assert.Contains("text Level: 002", screen);
        Assert.Contains("sprite LEVEL_UP", screen);
        // The level clock raises the level without dealing a new board, so Node(0, 0) still holds
        // the same block.
        Assert.Same(corner, Node(0, 0).block);

        // Under a third of the time left, the level's set shows its night sprite.
        PackedSpriteFade[] backgrounds = Play.Find<UIBackground>().sprites;
        screen = Play.Run("wait 22");
        // The modulo check treats the backgrounds as sets of three with the night sprite third in
        // each, so a fading-in index of 5 passes because 5 % 3 is 2. Exactly one sprite may be
        // fading in.
        int night = System.Array.FindIndex(backgrounds, b => b.GetState() == PackedSpriteFade.State.FromOutToIn);
        Assert.Single(backgrounds, b => b.GetState() == PackedSpriteFade.State.FromOutToIn);
        Assert.Equal(2, night % 3);
        Assert.Contains("background Background" + night, screen);

        // After 21 + 22 + 25 = 68 seconds the game clock has run out, and the time-over panel
        // offers Back and Ranking but no Next.
        screen = Play.Run("wait 25");
        Assert.Single(backgrounds, b => b.GetState() == PackedSpriteFade.State.FromOutToIn);
        Assert.Contains("sprite CompleteTitle: TimeOver", screen);
        Assert.Contains("music TimeOver", screen);
        Assert.Contains("button Back", screen);
        Assert.Contains("button Ranking", screen);
        Assert.DoesNotContain("button Next", screen);
    }

    [Fact]
    public void G7_TimeOutThreeStartsWithEveryFruitAndEndsAfterThreeMinutes()
    {
        Play.Game(Data.Mode.TIMEOUT3);
        string screen = Program.Screen();
        // Every kind in Scenes.FRUITS is active from the start.
        Assert.Equal(Scenes.FRUITS.Length, Play.Find<GameManager>().blocksDeck.Active.Length);
        Assert.DoesNotContain("button Hint", screen);
        Assert.Contains("gauge TimeOut3Gauge", screen);

        // At 170 seconds the warning music plays, but the game goes on; 10 more seconds make 180,
        // three minutes, and the game ends.
        screen = Play.Run("wait 170");
        Assert.DoesNotContain("TimeOver", screen);
        Assert.Contains("music Warning", screen);
        screen = Play.Run("wait 10");
        Assert.Contains("sprite CompleteTitle: TimeOver", screen);
        Assert.Contains("button Back", screen);
    }

    /// <summary>The HUD's level, score, best, gauge, Hint and Pause button, shown.</summary>
    const string HUD_SHOWN = @"text Level: \d+\ntext Score: \d+\ntext Best: \d+\ngauge ScoreGauge: .*\nbutton Hint.*\nbutton Pause\n";

    static string GameOver()
    {
        // Escape pauses the game before the stuck board is laid; Resume and two seconds of play
        // then let the game find that no move is left.
        Play.Run("key Escape");
        Play.Lay(Play.STUCK);
        return Play.Run("press GameManager Resume", "wait 2");
    }

    [Fact]
    public void G8_NoMoveShowsGameOverAndRefreshRestarts()
    {
        Play.Game(Data.Mode.CLASSIC, true);
        ScoreManager.Instance.PlayerPoint = 700;
        string screen = GameOver();
        Assert.Contains("sprite CompleteTitle: GameOver", screen);
        Assert.Contains("button Back", screen);
        Assert.Contains("button Refresh", screen);

        // Without an interstitial a toast says so and the game starts again from nothing.
        screen = Play.Run("press UILevelComplete Refresh");
        Assert.Contains("text UIToastMessage: Failed to load ads", screen);
        Assert.Equal(0, ScoreManager.Instance.PlayerPoint);

        // Once one has loaded it is shown, and the level and the score are kept.
        GoogleMobileAds.Api.AdRequest.NoFill = false;
        // Clearing NoFill and waiting 16 seconds gives an ad time to load before the next game
        // over.
        Play.Run("wait 16");
        ScoreManager.Instance.PlayerPoint = 700;
        GameOver();
        Assert.Contains("Ad: interstitial shown", Play.Printed(() => Play.Run("press UILevelComplete Refresh")));
        Assert.Equal(700, ScoreManager.Instance.PlayerPoint);
        screen = Play.Run("wait 4");
        Assert.Contains("text Level: 001", screen);
        Assert.DoesNotContain("music GameOver", screen);
    }

    [Fact]
    public void G8_ShakeBlocksSwapsUntilAMoveExists()
    {
        Play.Game(Data.Mode.CLASSIC);
        GameOver();

        // On the stuck board, ShakeBlocks has to leave at least one movable fruit.
        Play.Run("press GameManager ShakeBlocks", "wait 4");

        Assert.NotEmpty(Play.Find<Table>().GetHintableBlocks());
    }

    [Fact]
    public void G8_ShowRewardedRestartsWithAToastOrContinues()
    {
        Play.Game(Data.Mode.CLASSIC, true);
        ScoreManager.Instance.PlayerPoint = 700;
        GameOver();
        // With no rewarded video, the toast shows and the game restarts from 0 with the HUD shown.
        string screen = Play.Run("press GameManager ShowRewarded");
        Assert.Contains("text UIToastMessage: Network Disconnected", screen);
        Assert.Equal(0, ScoreManager.Instance.PlayerPoint);
        Assert.Matches(HUD_SHOWN, screen);

        GoogleMobileAds.Api.AdRequest.NoFill = false;
        Play.Run("wait 16");
        // On level 2, which adds the grape, the continued level keeps it and gets no later kind.
        Play.Complete();
        Play.Run("press UILevelComplete Next", "wait 5");
        ScoreManager.Instance.PlayerPoint = 700;
        GameOver();
        // The rewarded video continues level 2 with its 700 points: the grape stays in the deck,
        // TornadoPineapple is not added, and no complete panel appears.
        Assert.Contains("Ad: rewarded video shown", Play.Printed(() => Play.Run("press GameManager ShowRewarded")));
        screen = Play.Run("wait 4");
        Assert.DoesNotContain("panel: UILevelComplete", screen);
        Assert.Matches(HUD_SHOWN, screen);
        Assert.Contains("text Level: 002", screen);
        Assert.Contains(Play.Find<GameManager>().blocksDeck.Active, block => block.kind == Block.KIND.Grape);
        Assert.DoesNotContain(Play.Find<GameManager>().blocksDeck.Active, block => block.kind == Block.KIND.TornadoPineapple);
        Assert.Equal(700, ScoreManager.Instance.PlayerPoint);
        Assert.Equal(GameManager.State.PLAY, Play.Find<GameManager>().state);
    }

    [Fact]
    public void G9_HintAfter45SecondsFlickersAMovableFruit()
    {
        Play.Game(Data.Mode.CLASSIC);
        Assert.Contains("button Hint (disabled)", Program.Screen());
        // Hint is disabled at the start and enabled after 45 seconds of play.
        Assert.Contains("button Hint\n", Play.Run("wait 45"));

        string screen = Play.Run("press GameManager OnHint");
        Assert.Contains("button Hint (disabled)", screen);
        // The flickered cell must be one of the cells GetHintableBlocks returns, written column
        // first.
        Assert.Contains(Play.Find<Table>().GetHintableBlocks(), block =>
            screen.Contains("flicker at column " + block.Node.column + " row " + block.Node.row));

        Play.Lay(Play.STUCK);
        // On a stuck board, asking for a hint leads to game over within a second.
        Assert.Contains("sprite CompleteTitle: GameOver", Play.Run("press GameManager OnHint", "wait 1"));
    }

    [Fact]
    public void G10_PauseResumeSoundRestartAndHome()
    {
        Play.Game(Data.Mode.CLASSIC);
        ScoreManager.Instance.PlayerPoint = 500;
        string screen = Play.Run("key Escape");
        Assert.Contains("paused", screen);
        Assert.Contains("panel: Menu", screen);
        Assert.DoesNotContain("paused", Play.Run("press GameManager Resume"));

        Play.Run("key Escape");
        screen = Play.Run("press UIGame SoundTurnOff");
        Assert.Contains("sound off", screen);
        Assert.Contains("button SoundOff", screen);
        // Turning sound off is saved as 0; the default of 1 in the read makes a missing key fail
        // the check.
        Assert.Equal(0, PlayerPrefs.GetInt(Data.TAG_CONFIG_SOUND, 1));
        // The music is stopped by hand, so that "music Classic1" after SoundTurnOn shows that the
        // music was started again.
        Play.Find<MusicGame>().sndmMinsInClassic[0].GetComponent<AudioSource>().Stop();
        screen = Play.Run("press UIGame SoundTurnOn", "wait 1");
        Assert.DoesNotContain("sound off", screen);
        Assert.Contains("button SoundOn", screen);
        Assert.Contains("music Classic1", screen);

        // Restart returns the score from 500 to 0 and the level to 001.
        screen = Play.Run("press GameManager Restart", "wait 8");
        Assert.Equal(0, ScoreManager.Instance.PlayerPoint);
        Assert.Contains("text Level: 001", screen);

        // Leaving for the title from the pause menu must also set Time.timeScale back to 1.
        Play.Run("key Escape", "press Scene LoadLevel", "wait 1");
        Assert.Equal("Title", Host.SceneName);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void G11_ResultIsRankedOnLeavingAndContinueResumesIt()
    {
        Play.Game(Data.Mode.CLASSIC);
        Play.Complete();
        int total = ScoreManager.Instance.PlayerPoint + ScoreManager.Instance.BonusPoint;
        // Completing level 1 records it as the last result, but the ranking stays empty until the
        // game is left.
        Assert.Equal(1, Data.Instance.GetLastResult(Data.Mode.CLASSIC).level);
        Assert.Empty(Data.Instance.GetItemsOfRank(Data.Mode.CLASSIC));

        Play.Run("press Scene LoadLevel", "wait 1");
        // Loading the title ranks the result once, with the panel's total, and counts it in
        // "Classic ResultCount".
        Assert.Equal(total, Data.Instance.GetItemsOfRank(Data.Mode.CLASSIC).Single().TotalScore);
        Assert.Equal(1, PlayerPrefs.GetInt("Classic ResultCount"));

        // Continue picks up at level 2 with the grape, shows the ranked total as the best, and
        // starts the score from that total.
        string screen = Play.Run("press UITitle OnPlayInMenu", "press UITitle OnContinueInPlay", "wait 8");
        Assert.Contains("text Level: 002", screen);
        Assert.Contains(Play.Find<GameManager>().blocksDeck.Active, block => block.kind == Block.KIND.Grape);
        Assert.Contains("text Best: " + total.ToString("D8"), screen);
        Assert.Equal(ScoreManager.Instance.PlayerPoint + ScoreManager.Instance.BonusPoint, total);

        // A result already ranked is not ranked again after a restart of the program.
        Play.Reload();
        Data.Instance.GameMode = Data.Mode.CLASSIC;
        Play.Run("press Scene LoadLevel", "wait 1");
        Assert.Single(Data.Instance.GetItemsOfRank(Data.Mode.CLASSIC));
    }

    [Fact]
    public void G12_BackFromTheCompletePanelLoadsTheTitle()
    {
        Play.Game(Data.Mode.CLASSIC);
        Play.Complete();

        // Back from the complete panel shows an interstitial, and then the title scene opens on
        // its menu.
        Assert.Contains("Ad: interstitial shown", Play.Printed(() => Play.Run("press UILevelComplete OnBack")));
        Assert.Equal("Title", Host.SceneName);
        Assert.Contains("screen: Menu", Play.Run("wait 1"));
    }

    [Fact]
    public void G13_SelectionFlickersScoreFloatsBoardWavesAndTracksPlay()
    {
        Play.Game(Data.Mode.CLASSIC);
        Assert.Contains("music Classic1", Program.Screen());
        Play.LayBottom("SA SA FB SA CO NBH");
        // The first tap only selects, so the fruit at column 2, row 0 flickers.
        Assert.Contains("flicker at column 2 row 0", Play.Run(Play.Tap(2, 0)));

        // Tapping column 3 swaps it with column 2, giving SA SA SA FB CO NBH and a score effect
        // reading #100, which must rise over the next half second.
        Assert.Contains("text ScoreEffect(Clone): #100", Play.Run(Play.Tap(3, 0), "wait 0.1"));
        EffectScore effect = Host.Objects.Select(go => go.GetComponent<EffectScore>()).First(e => e != null && e.gameObject.activeInHierarchy);
        float y = effect.transform.position.y;
        Play.Run("wait 0.5");
        Assert.True(effect.transform.position.y > y);

        Play.Run("wait 21");
        // After 21 more seconds without a move, a wave runs through the board.
        Assert.Contains(Play.Find<Table>().nodes.Cast<Table.Node>(), node => node.block.wave.running);

        Assert.Contains("music GameOver", GameOver());
        Play.Run("press UILevelComplete Refresh", "wait 4");
        // Each end of a game has its own music: GameOver after the stuck board, and LevelComplete
        // after the refreshed level is won.
        Assert.Contains("music LevelComplete", Play.Complete());
    }
}
