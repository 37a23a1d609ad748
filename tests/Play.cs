using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the player's scenes afresh and types the player's commands.</summary>
static class Play
{
    /// <summary>The title with no saved results, sound on, ads to be had and a fixed random seed.</summary>
    public static void Title()
    {
        PlayerPrefs.DeleteAll();
        Reload();
        GoogleMobileAds.Api.AdRequest.NoFill = false;
        UnityEngine.Random.InitState(7);
        Program.Start();
    }

    /// <summary>Data read again from PlayerPrefs, as after a restart of the program.</summary>
    public static void Reload()
    {
        typeof(Data).GetField("s_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
    }

    /// <summary>A game of that mode, started from the title as T2 does, in play with a full board.</summary>
    public static void Game(Data.Mode mode, bool noAds = false)
    {
        Title();
        GoogleMobileAds.Api.AdRequest.NoFill = noAds;
        Data.Instance.GameMode = mode;
        Run("press UITitle OnPlayInMenu", "press UITitle OnStartInPlay", "wait 8");
        Assert.Equal("Game", Host.SceneName);
    }

    /// <summary>A board with no line and no move, top row first.</summary>
    public static readonly string[] STUCK =
    {
        "SA FB CO NBH SA FB", "CO NBH SA FB CO NBH", "SA FB CO NBH SA FB", "CO NBH SA FB CO NBH",
        "SA FB CO NBH SA FB", "CO NBH SA FB CO NBH", "SA FB CO NBH SA FB", "CO NBH SA FB CO NBH"
    };

    /// <summary>The stuck board with the bottom rows replaced, top row first.</summary>
    public static void LayBottom(params string[] rows)
    {
        Lay(STUCK.Take(Table.TABLE_ROW - rows.Length).Concat(rows).ToArray());
    }

    /// <summary>Reaches the level's goal with one line and waits for the complete panel's buttons.</summary>
    public static string Complete()
    {
        LayBottom("SA SA FB SA CO NBH");
        ScoreManager.Instance.PointInLevel = ScoreManager.Instance.GoalPointInLevel;
        return Run(Tap(2, 0), Tap(3, 0), "wait 7");
    }

    /// <summary>Runs the commands, with no script error, and returns what `show` prints then.</summary>
    public static string Run(params string[] lines)
    {
        foreach (string line in lines) Program.Run(line);
        Assert.Equal(0, Host.Errors);
        return Program.Screen();
    }

    public static T Find<T>() where T : UnityEngine.Object
    {
        return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
    }

    public static string Tap(int column, int row)
    {
        return "tap " + column * 20 + " " + (row * 20 + 10);
    }

    /// <summary>
    /// Lays out the board, top row first, in the kind initials `show` prints: each fruit that differs
    /// goes back to its pool and a copy of the right prefab takes its node; a gem takes the kind.
    /// </summary>
    public static void Lay(params string[] rows)
    {
        Table table = Find<Table>();
        Block[] prefabs = Find<GameManager>().cachedBlocks;
        for (int i = 0; i < rows.Length; i++)
        {
            string[] cells = rows[i].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            for (int column = 0; column < cells.Length; column++)
            {
                Table.Node node = table.nodes[Table.TABLE_ROW - 1 - i, column];
                Block prefab = prefabs.First(b => Program.Initials(b.kind) == cells[column]);
                if (node.block is Gem)
                {
                    node.block.kind = prefab.kind;
                }
                else if (node.block.kind != prefab.kind)
                {
                    ObjectPoolManager.Instance.Unspawn(node.block.gameObject);
                    node.block = ObjectPoolManager.Instance.Spawn(prefab.gameObject, node.Position).GetComponent<Block>();
                    node.block.Node = node;
                }
            }
        }
    }

    /// <summary>What the action prints on standard output.</summary>
    public static string Printed(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter text = new StringWriter();
        Console.SetOut(text);
        try { action(); }
        finally { Console.SetOut(console); }
        return text.ToString();
    }
}
