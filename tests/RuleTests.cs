/*
 * These tests check the game's scoring, ranking, mode and sound settings, line detection, hints
 * and object pool, each directly against one component. Each test first resets through Play.Title,
 * so saved preferences and the random seed start fresh. Most then load the empty scene registered
 * below and build only the objects they need: a ScoreManager, a hand-laid Table, or a bare
 * ObjectPoolManager. Scene time only moves through Play.Run, which also asserts that no script
 * error was logged.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on, each in a scene of its own with only what it needs.</summary>
public class RuleTests
{
    static RuleTests()
    {
        // A scene with no setup, so Empty() can load a scene with nothing from the real game in
        // it.
        Host.Register("Empty", () => { });
    }

    /// <summary>
    /// The returned object carries a pool when a test adds one.
    /// </summary>
    static GameObject Empty()
    {
        Play.Title();
        Host.Load("Empty");
        return new GameObject("Pool");
    }

    /// <summary>
    /// Attaches an ObjectPoolManager to the "Pool" object before the ScoreManager exists, so one is
    /// already in the scene when the ScoreManager starts.
    /// </summary>
    static ScoreManager Score()
    {
        GameObject go = Empty();
        go.AddComponent<ObjectPoolManager>();
        GameObject manager = new GameObject("ScoreManager");
        // Unity defers Awake on an inactive GameObject until it is activated, so effectScoreObj is
        // set before the ScoreManager wakes.
        manager.active = false;
        ScoreManager score = manager.AddComponent<ScoreManager>();
        score.effectScoreObj = new GameObject("Effect");
        manager.active = true;
        return score;
    }

    /// <summary>
    /// The first two calls differ only in the third argument, so both returning 600 shows the chain
    /// count has no effect.
    /// </summary>
    [Fact]
    public void LinePointsGrowWithLevelAndLengthNotWithTheChain()
    {
        ScoreManager score = Score();
        Assert.Equal(600, score.GetPointOfRemoveLine(2, 5, 1));
        Assert.Equal(600, score.GetPointOfRemoveLine(2, 5, 6));
        Assert.Equal(100, score.GetPointOfRemoveLine(0, 2, 1));
        Assert.Equal(1.0f, score.GetScaleFrom(3, 1));
        Assert.Equal(1.5f, score.GetScaleFrom(5, 2));
        Assert.Equal(2.0f, score.GetScaleFrom(5, 3));
    }

    [Fact]
    public void LevelGoalGrowsByLevelAndIsPassedOnlyOnceSet()
    {
        ScoreManager score = Score();
        Assert.Equal(4000, score.GetPointOfLevel(0));
        Assert.Equal(12000, score.GetPointOfLevel(3));
        score.PointInLevel = 50;
        Assert.False(score.IsSumOverGoalPoint());
        // The assertion after this shows that CreatePoint(1) resets the level's points to 0, and
        // that 4000 then meets the goal.
        score.CreatePoint(1);
        Assert.Equal(0, score.PointInLevel);
        score.PointInLevel = 4000;
        Assert.True(score.IsSumOverGoalPoint());
    }

    [Fact]
    public void BonusesCountFruitByKindAndGemsByLevel()
    {
        ScoreManager score = Score();
        // A count of zero removed fruit yields no bonus at all.
        Assert.Equal(60, score.GetPointOfRemovedFruitCount(10f, 3, 2));
        Assert.Equal(0, score.GetPointOfRemovedFruitCount(10f, 3, 0));
        Assert.Equal(3000, score.GetPointOfRemovedGemCount(0, 1, 3));
        Assert.Equal(12000, score.GetPointOfRemovedGemCount(1, 2, 3));
        Assert.Equal(1500, score.GetPointOfBombGem(3));
        Assert.Equal(450, score.GetPointOfBombFruit(3));
    }

    /// <summary>
    /// The ranking orders items by TotalScore, which these tests expect to be score plus
    /// bonusScore: Result(77, 3) comes back as 80.
    /// </summary>
    static ResultItem Result(int score, int bonus)
    {
        ResultItem item = new ResultItem();
        item.score = score;
        item.bonusScore = bonus;
        item.date = "day";
        return item;
    }

    [Fact]
    public void RankingKeepsTheFiftyBestTotalsFirstAndSavesThem()
    {
        Play.Title();
        RankManager rank = new RankManager("Rule");
        Assert.Equal(0, rank.BestScore);
        // With i from 1 to 51, the totals are 1010 for i = 1, which carries the 1000 bonus, and 20
        // to 510 for the rest. At 51 items the lowest, 20, is the one dropped.
        for (int i = 1; i <= 51; i++) rank.Add(Result(i * 10, i == 1 ? 1000 : 0));
        Assert.Equal(50, rank.Items.Count);
        Assert.Equal(1010, rank.BestScore);
        Assert.DoesNotContain(rank.Items, item => item.TotalScore == 20);
        Assert.Equal(rank.Items.OrderByDescending(item => item.TotalScore).Select(item => item.TotalScore), rank.Items.Select(item => item.TotalScore));

        // Last is saved apart from the list: after loading it keeps its total, 80, and has an
        // index of 0.
        rank.Last = Result(77, 3);
        rank.Save();
        RankManager loaded = new RankManager("Rule");
        loaded.Load();
        Assert.Equal(rank.Items.Select(item => item.TotalScore), loaded.Items.Select(item => item.TotalScore));
        Assert.Equal(80, loaded.Last.TotalScore);
        Assert.Equal(0, loaded.Last.index);
    }

    [Fact]
    public void ModesWrapAndTheSoundSettingIsStoredAndApplied()
    {
        Play.Title();
        // Next from the last mode and previous from the first both wrap around.
        Assert.Equal(Data.Mode.CLASSIC, Data.Instance.NextMode(Data.Mode.TIMEOUT3));
        Assert.Equal(Data.Mode.TIMEOUT3, Data.Instance.PrevMode(Data.Mode.CLASSIC));
        Assert.Equal(Data.Mode.TIME, Data.Instance.NextMode(Data.Mode.CLASSIC));
        Assert.Equal("1917", Data.Instance.GetLeaderBoardID(Data.Mode.TIME));

        List<bool> heard = new List<bool>();
        // The handler should fire exactly once, with the new value.
        Data.Instance.configSoundEventHandler += on => heard.Add(on);
        Data.Instance.ConfigSound = false;
        Assert.Equal(new[] { false }, heard);
        Assert.Equal(0, PlayerPrefs.GetInt(Data.TAG_CONFIG_SOUND, 1));
        Assert.True(AudioListener.pause);
        Assert.Equal(0, AudioListener.volume);

        Data.Instance.ConfigSound = true;
        Assert.False(AudioListener.pause);
        Assert.Equal(1, AudioListener.volume);
    }

    /// <summary>A table whose nodes hold blocks of the kinds given in initials, top row first.</summary>
    static Table Board(params string[] rows)
    {
        // Each block is a bare Block with a Collider and a kind. None comes from a prefab or the
        // pool.
        Empty();
        Table table = new GameObject("Table").AddComponent<Table>();
        for (int i = 0; i < rows.Length; i++)
        {
            string[] cells = rows[i].Split(' ');
            for (int column = 0; column < cells.Length; column++)
            {
                GameObject go = new GameObject(cells[column]);
                go.AddComponent<Collider>();
                Block block = go.AddComponent<Block>();
                block.kind = Scenes.FRUITS.First(kind => Program.Initials(kind) == cells[column]);
                // Rows are given top first, so the last string lands in row 0.
                Table.Node node = table.nodes[Table.TABLE_ROW - 1 - i, column];
                block.Node = node;
                node.block = block;
            }
        }
        return table;
    }

    [Fact]
    public void LinesAreCollectedAcrossAndDownWithGemsForFourAndFive()
    {
        // The last given row becomes row 0 and holds five CO in columns 0 to 4. Column 5 reads FB,
        // FB, FB, NBH going up from row 0, so it holds a vertical line of three.
        Table table = Board(Play.STUCK.Take(4).Concat(new[]
        {
            "SA FB CO NBH SA NBH", "CO NBH SA FB CO FB", "SA FB CO NBH SA FB", "CO CO CO CO CO FB"
        }).ToArray());

        Assert.True(table.CollectionRemoveLines());

        Assert.Equal(new[] { 5, 3 }, table.removeLines.Select(line => line.Count).OrderByDescending(n => n));
        // Column 2 is the middle of the five-long line, and that block is the one marked to become
        // a gem of level 1.
        Block center = table.nodes[0, 2].block;
        Assert.True(center.remove.changeToGem);
        Assert.Equal(1, center.remove.gemLevel);
        Assert.True(table.nodes[2, 5].block.remove.able);
        // The NBH above the three FB in column 5 is not part of any line.
        Assert.False(table.nodes[3, 5].block.remove.able);
        Assert.False(table.nodes[0, 0].block.remove.changeToGem);
    }

    [Fact]
    public void HintsFindEveryFruitThatCanMakeALineAndNoneOnAStuckBoard()
    {
        Assert.Empty(Board(Play.STUCK).GetHintableBlocks());

        // The bottom row "SA SA FB SA CO NBH" has no line yet, but swapping the SA in column 3
        // with the FB beside it gives three SA.
        Table table = Board(Play.STUCK.Take(6).Concat(new[] { "SA FB CO NBH SA FB", "SA SA FB SA CO NBH" }).ToArray());
        Assert.False(table.CollectionRemoveLines());
        List<Block> hints = table.GetHintableBlocks();

        Assert.Contains(table.nodes[0, 3].block, hints);
        Assert.All(hints, block => Assert.Equal(Block.KIND.StupidApple, block.kind));
    }

    [Fact]
    public void PoolHandsOutCopiesAndTakesEachBackOnce()
    {
        ObjectPoolManager pool = Empty().AddComponent<ObjectPoolManager>();
        GameObject prefab = new GameObject("Prefab");
        pool.New(prefab, 2);
        int made = Host.Objects.Length;
        // Passing false as the third argument creates no new objects. A later request for one more
        // does create one.
        pool.New(prefab, 5, false);
        Assert.Equal(made, Host.Objects.Length);
        pool.New(prefab, 1);
        Assert.Equal(made + 1, Host.Objects.Length);

        GameObject first = pool.Spawn(prefab, new Vector3(1, 2, 3));
        Assert.True(first.activeInHierarchy);
        Assert.Equal(new Vector3(1, 2, 3), first.transform.position);
        Assert.NotEqual(ObjectPoolID.FAILED, first.GetComponent<ObjectPoolID>().GetID());
        pool.Unspawn(first);
        // Unspawning the same object a second time leaves it inactive and throws nothing.
        pool.Unspawn(first);
        Assert.False(first.activeInHierarchy);

        // Four spawns all return distinct objects, yet the scene holds only two more objects than
        // after the first New.
        GameObject[] copies = Enumerable.Range(0, 4).Select(i => pool.Spawn(prefab)).ToArray();
        Assert.Equal(4, copies.Distinct().Count());
        Assert.Equal(made + 2, Host.Objects.Length);

        // A prefab the pool never saw still comes back with an ObjectPoolID attached.
        GameObject other = pool.Spawn(new GameObject("Other"));
        Assert.NotNull(other.GetComponent<ObjectPoolID>());
        // The delayed unspawn keeps the object active at 0.4 seconds and deactivates it by 0.6.
        pool.Unspawn(other, 0.5f);
        Play.Run("wait 0.4");
        Assert.True(other.activeInHierarchy);
        Play.Run("wait 0.2");
        Assert.False(other.activeInHierarchy);
    }
}
