/*
 * Runs whole battles on the engine clock and checks how they end. Two enemy units placed side by
 * side fight until one dies. An ordered attack takes a neutral castle and moves later
 * reinforcements to it, an AI castle starts an attack, and winning or losing opens the matching
 * menu panel and plays a sound. Each test calls Game.Open to clear input and saved preferences and
 * load a level, then moves time on with Engine.Run or Engine.Frame before reading castle and
 * soldier fields.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CombatTests
{
    /// <summary>
    /// Looked up again on every read, so castles created or destroyed in between are seen; the
    /// tests index it by position.
    /// </summary>
    static Castle[] Castles => Object.FindObjectsOfType<Castle>();

    /// <summary>
    /// Copies a unit prefab at the given point and registers the soldier with its castle before
    /// enabling it.
    /// </summary>
    static soldier Spawn(Castle home, GameObject prefab, Vector3 at)
    {
        var s = ((GameObject)Object.Instantiate(prefab, at, Quaternion.identity)).GetComponent<soldier>();
        s.register(home);
        s.enabled = true;
        return s;
    }

    [Fact]
    public void EnemySoldiersMeetAndFightToTheEnd()
    {
        Game.Open(2);
        // A short run lets the loaded scene start before any units are added.
        Engine.Run(0.1f);
        var villager = Spawn(Castles[0], Castles[0].soldierobj, new Vector3(40, 0, -40));
        // Both units stand on the same row, four units apart on x, and belong to opposing castles.
        var knight = Spawn(Castles[1], Castles[1].KnightPrefab, new Vector3(44, 0, -40));
        Engine.Run(0.5f);
        // Half a second is long enough for the villager to list the knight as an enemy.
        Assert.Contains(knight, villager.enemies);
        Engine.Run(3);
        // Uses == rather than Assert.Null, because a destroyed object compares equal to null only
        // through the engine's overloaded comparison.
        Assert.True(villager == null);
        Assert.Equal(2, knight.health);
        // Some played clip's name must start with "hit".
        Assert.Contains(sound.Instance.audioplay.played, p => p.StartsWith("hit"));
    }

    [Fact]
    public void AttackTakesANeutralCastleAndReinforcementsChangeHome()
    {
        Game.Open(1);
        Engine.Run(12);
        var c = Castles;
        c[0].assigntarget(c[1]);
        // Steps one frame at a time, at most 800 frames, until castle 1 stops being neutral
        // (playerid 0). At that moment it must read -1, and after ten more seconds it must read 1.
        for (int i = 0; i < 800 && c[1].playerid == 0; i++) Engine.Frame();
        Assert.Equal(-1, c[1].playerid);
        Engine.Run(10);
        Assert.Equal(1, c[1].playerid);
        Assert.Equal(1, c[1].keeplevel);
        Assert.Equal(c[1].colors[1], c[1].dot.GetComponent<Image>().color);
        // The newest soldier of castle 0 is sent after the capture. Eight seconds later its home
        // and soldier list must both be castle 1.
        var reinforcement = c[0].soldiers.Last();
        Engine.Run(8);
        Assert.Same(c[1], reinforcement.home);
        Assert.Contains(reinforcement, c[1].soldiers);
    }

    [Fact]
    public void AiCastleWithEnoughSoldiersAttacks()
    {
        Game.Open(2);
        Engine.Run(11);
        var c = Castles;
        // After eleven seconds, castle 1's ai component must be attacking a castle owned by player
        // 0.
        Assert.Equal("attack", c[1].GetComponent<ai>().state);
        Assert.Equal(0, c[1].target.playerid);
    }

    [Fact]
    public void WinningSavesTheTimeAndUnlocksTheNextLevel()
    {
        Game.Open(1);
        Engine.Run(12);
        var c = Castles;
        c[0].assigntarget(c[1]);
        Engine.Run(15);
        c[0].assigntarget(c[2]);
        Engine.Run(25);
        Assert.True(Object.FindObjectOfType<gamemenu>().menus[1].gameObject.activeSelf);
        Assert.Contains("win", sound.Instance.audioplay.played);
        // Level 1's winning time is stored under the key "1" and must lie between 20 and 52
        // seconds.
        int time = PlayerPrefs.GetInt("1");
        Assert.InRange(time, 20, 52);
        // Loads scene 0 without Game.Open, so the saved preferences survive into the level list.
        Engine.Load(0);
        Engine.Run(0.1f);
        var levels = Object.FindObjectsOfType<levels>();
        Assert.Equal(3, levels[0].stars.Count(s => s.enabled));
        Assert.True(levels[1].playable);
        Assert.True(levels[1].button.enabled);
    }

    [Fact]
    public void LosingOpensTheLostPanel()
    {
        Game.Open(2);
        Engine.Run(60);
        // After sixty seconds, no castle may still belong to player 1.
        Assert.DoesNotContain(Castles, c => c.playerid == 1);
        Assert.True(Object.FindObjectOfType<gamemenu>().menus[2].gameObject.activeSelf);
        Assert.Contains("loss", sound.Instance.audioplay.played);
    }
}
