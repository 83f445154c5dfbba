/*
 * Runs level 1 for set periods and checks production and the HUD. Soldier output stops at a
 * lowered total cap, with the units idle in separate spots behind the gather point, and three idle
 * villagers merge into a knight. The timer and counter texts must match the score data, and the
 * pause menu's Resume, Retry and Exit must work. Own finds player 1's castle again on every read.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GameplayTests
{
    static Castle Own => Object.FindObjectsOfType<Castle>().First(c => c.playerid == 1);

    [Fact]
    public void ProductionFillsTheCastleInFormationUntilTheCapAndTheSmokeGoes()
    {
        Game.Open(1);
        // Lowering the total cap to 12 lets the limit be reached within the 16-second run.
        ScoreManager.Instance.totalcap = 12;
        Engine.Run(16);
        var castle = Own;
        Assert.True(ScoreManager.Instance.counter[1].limitreached);
        int count = castle.soldiercount;
        // The count may go up to two past the cap of 12.
        Assert.InRange(count, 12, 14);
        Engine.Run(4);
        Assert.Equal(count, castle.soldiercount);
        Assert.All(castle.soldiers, s => Assert.Equal("idle", s.state));
        var spots = castle.soldiers.Select(s => s.transform.position).ToList();
        // Every unit must stand more than 5 units behind the gather point on z, each on its own
        // whole-unit spot.
        Assert.All(spots, p => Assert.True(p.z < castle.gatherpoint.position.z - 5));
        Assert.Equal(spots.Count, spots.Select(p => (Mathf.Round(p.x), Mathf.Round(p.z))).Distinct().Count());
        // No smoke copy may remain once production has stopped.
        Assert.Null(GameObject.Find("smoke(Clone)"));
    }

    [Fact]
    public void ThreeIdleVillagersBecomeAKnight()
    {
        Game.Open(1);
        ScoreManager.Instance.totalcap = 9;
        Engine.Run(15);
        var castle = Own;
        int count = castle.soldiercount;
        // For example, 10 soldiers must be 3 knights with health 3 plus 1 villager.
        Assert.Equal(count / 3, castle.soldiers.Count(s => s.knight && s.health == 3));
        Assert.Equal(count % 3, castle.soldiers.Count(s => !s.knight));
    }

    [Fact]
    public void HudShowsTheTimerAndTheSoldierCount()
    {
        Game.Open(1);
        Engine.Run(10.1f);
        // At 10.1 seconds, the timer must read "00 : 10".
        Assert.Equal("00 : 10", ScoreManager.Instance.timertext.text);
        Assert.Equal("" + ScoreManager.Instance.counter[1].soldiercount, ScoreManager.Instance.soldiercounter.text);
        Assert.NotEqual("0", ScoreManager.Instance.soldiercounter.text);
    }

    [Fact]
    public void PauseResumeRetryAndExit()
    {
        Game.Open(1);
        Engine.Run(5);
        var menu = Object.FindObjectOfType<gamemenu>();
        Program.Click("Pause", 1);
        Engine.Run(0.6f);
        Assert.True(menu.menus[0].gameObject.activeSelf);
        Program.Click("Resume", 1);
        Engine.Run(0.6f);
        Assert.False(menu.menus[0].gameObject.activeSelf);
        Program.Click("Pause", 1);
        // Retry while paused must destroy the old menu and reload level 1. The time since load
        // must be between 1 and 2 seconds, so the reload happened within the first two of the
        // three seconds.
        Program.Click("Retry", 1);
        Engine.Run(3);
        Assert.True(menu == null);
        Assert.Equal(1, Application.loadedLevel);
        Assert.InRange(Time.timeSinceLevelLoad, 1, 2);
        Program.Click("Pause", 1);
        Program.Click("Exit", 1);
        Engine.Run(3);
        Assert.Equal(0, Application.loadedLevel);
    }
}
