using System;
using System.Linq;
using Aptitude;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class Scratch
{
    readonly ITestOutputHelper o;
    public Scratch(ITestOutputHelper o) { this.o = o; }
    [Fact]
    public void Try()
    {
        Environment.SetEnvironmentVariable("INPUT_TYPE", "CHIPS");
        using var h = new Harness(10, "1.0", "--seed", "5");
        h.Login("player1");
        h.Open("RT5");
        h.Until(() => h.Screen.Contains("Place"));
        o.WriteLine(new System.Random(5).Next(38).ToString());
        h.Run("click Canvas/GameR1/Chips/Chip100\nclick Canvas/GameR1/Table/Cell4/4\nclick Canvas/GameR1/Table/RED");
        for (int i = 0; i < 12; i++)
        {
            h.Run("wait 2");
            o.WriteLine(EngineHost.FrameCount + ": " + string.Join(" | ", h.Screen.Split('\n').Where(l => l.Trim() != "")) + " dialog " + h.Find("Canvas/GameR1/winDialog").activeSelf);
        }
        foreach (var e in EngineHost.Errors) o.WriteLine("ERR " + e);
    }
}
