using System.Linq;
using UnityEngine;
using Xunit;

public class GameTests
{
    [Fact]
    public void G1_StartFillsTheBoardWithNoReadyMadeLine()
    {
        Play.Title();
        string screen = Play.Run("press UITitle OnPlayInMenu", "press UITitle OnClassicInMode", "wait 12");

        Assert.Contains("text Level: 001", screen);
        Table table = Play.Find<Table>();
        Assert.All(table.nodes.Cast<Table.Node>(), node => Assert.NotNull(node.block));
        Assert.False(table.CollectionRemoveLines());
        Assert.Equal(GameManager.State.PLAY, Play.Find<GameManager>().state);
    }
}
