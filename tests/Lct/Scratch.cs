using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class LctScratch
{
    readonly ITestOutputHelper o;
    public LctScratch(ITestOutputHelper o) { this.o = o; }

    [Theory]
    [InlineData("STW10")]
    [InlineData("STW12")]
    [InlineData("STW12_2")]
    [InlineData("SC1")]
    [InlineData("TSTW2")]
    [InlineData("STW1")]
    public void Open(string room)
    {
        var t0 = DateTime.Now;
        using var h = new Harness(roundSecs: 12);
        h.Login("player1");
        o.WriteLine("login " + (DateTime.Now - t0));
        h.Open(room); o.WriteLine("STATE " + (DateTime.Now - t0));
        h.Run("wait 2");
        o.WriteLine(h.Screen);
        foreach (var e in EngineHost.Errors) o.WriteLine("ERR " + e);
        Assert.Empty(EngineHost.Errors);
    }
}
