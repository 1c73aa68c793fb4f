using Aptitude;
using UnityEngine;
using Xunit;

public class LobbyTests
{
    [Fact]
    public void LoginShowsAssignedGamesBalanceAndUser()
    {
        using var h = new Harness();
        h.Login("printer1");
        Assert.True(h.Find(Scenes.IconPath("RT6")).activeSelf);
        Assert.False(h.Find(Scenes.IconPath("RT1")).activeSelf);
        Assert.Contains("PRINTER1", h.Screen);
        Assert.Contains("10000", h.Screen);
    }
}
