using UnityEngine;
using Xunit;

public class SmokeTests : GameTest
{
    [Fact]
    public void ArenaRuns()
    {
        PlayerPrefs.SetString(P + "isSpecial", "No");
        Arena();
        Run(1f);
        Assert.NotNull(GameManager.I.playerObject);
        Assert.True(GameManager.I.inGame);
        NoScriptErrors();
    }
}
