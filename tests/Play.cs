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
        typeof(Data).GetField("s_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        GoogleMobileAds.Api.AdRequest.NoFill = false;
        UnityEngine.Random.InitState(7);
        Program.Start();
    }

    /// <summary>A game of that mode, started from the title as T2 does, in play with a full board.</summary>
    public static void Game(Data.Mode mode)
    {
        Title();
        Data.Instance.GameMode = mode;
        Run("press UITitle OnPlayInMenu", "press UITitle OnStartInPlay", "wait 8");
        Assert.Equal("Game", Host.SceneName);
    }

    /// <summary>Runs the commands and returns what `show` prints then.</summary>
    public static string Run(params string[] lines)
    {
        foreach (string line in lines) Program.Run(line);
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

    /// <summary>Gives the board's blocks the kinds written as `show` prints them, top row first.</summary>
    public static void Lay(params string[] rows)
    {
        Table table = Find<Table>();
        for (int i = 0; i < rows.Length; i++)
        {
            string[] cells = rows[i].Split(' ', StringSplitOptions.RemoveEmptyEntries);
            for (int column = 0; column < cells.Length; column++)
                table.nodes[Table.TABLE_ROW - 1 - i, column].block.kind =
                    Scenes.FRUITS.First(kind => new string(kind.ToString().Where(char.IsUpper).ToArray()) == cells[column]);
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
