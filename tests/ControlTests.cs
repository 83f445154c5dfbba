/*
 * Sends scripted input through Game.Do to test player controls. Clicking a castle opens its button
 * panel, Upgrade and Cancel change its state and level, and dragging between castles sets an
 * attack target only within range. The camera pans, zooms and stays inside its bounds, and editor
 * keys change the time scale and reload the level. Mouse commands aim at a castle by projecting
 * its world position through the main camera.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ControlTests
{
    /// <summary>
    /// Rounds the projected point to whole pixels; for example, screen point (412.6, 299.2) gives
    /// "mouse 413 299".
    /// </summary>
    static string Mouse(Castle c)
    {
        var p = Camera.main.WorldToScreenPoint(c.transform.position);
        return $"mouse {p.x:0} {p.y:0}";
    }

    static Castle[] Castles => Object.FindObjectsOfType<Castle>();

    /// <summary>
    /// Presses over the first castle, moves over the second and runs any extra commands while the
    /// button is still held, then releases; the waits give frames to register each step.
    /// </summary>
    static void Drag(Castle from, Castle to, params string[] during) =>
        Game.Do(new[] { Mouse(from), "down 0", "wait 0.1", Mouse(to), "wait 0.2" }.Concat(during).Concat(new[] { "up 0", "wait 0.1" }).ToArray());

    [Fact]
    public void ClickOpensTheMenuUpgradeLevelsUpAndCancelStops()
    {
        Game.Open(1);
        var own = Castles[0];
        Game.Do("wait 8");
        Game.Do(Mouse(own), "down 0", "wait 0.1", "up 0", "wait 0.5");
        Assert.True(own.buttons.GetComponent<CanvasGroup>().alpha > 0);
        // While the freshly opened menu has nothing to cancel, the cancel button must not respond.
        Assert.False(Program.Responds(own.cancelbutton.GetComponent<Button>()));
        Game.Do("click Upgrade", "wait 10");
        Assert.Equal("upgrading", own.state);
        Assert.Equal(2, own.keeplevel);
        // After the upgrade, the castle must be at level 2 with a range of 27.5.
        Assert.Equal(27.5f, own.range);
        // Cancel must return the castle to idle without undoing the level or removing its
        // soldiers.
        Game.Do(Mouse(own), "down 0", "wait 0.1", "up 0", "wait 0.5", "click Cancel", "wait 2");
        Assert.Equal("idle", own.state);
        Assert.Equal(2, own.keeplevel);
        Assert.NotEmpty(own.soldiers);
        // Forces the castle to its level cap. Then 30 calls to upgradenow, each with health just
        // under keeplevel*10, must change neither the level nor upgradesoldiers.
        own.keeplevel = own.keeplimit;
        var progress = own.upgradesoldiers;
        own.assignupgrade();
        for (int i = 0; i < 30; i++)
        {
            own.health = own.keeplevel * 10 - 1;
            own.upgradenow(3, null);
        }
        Assert.Equal(own.keeplimit, own.keeplevel);
        Assert.Equal(progress, own.upgradesoldiers);
    }

    [Fact]
    public void DragSendsSoldiersOnlyToACastleInRange()
    {
        Game.Open(2);
        Game.Do("wait 8");
        var c = Castles;
        // c[1] is out of reach, so no target may be set; c[2] is accepted and puts the castle into
        // attacking.
        Drag(c[0], c[1]);
        Assert.Null(c[0].target);
        Drag(c[0], c[2]);
        Assert.Equal(c[2], c[0].target);
        Assert.Equal("attacking", c[0].state);
        // Clicking the right button during a drag toward c[3] must leave the earlier target in
        // place.
        Drag(c[0], c[3], "down 1", "wait 0.1", "up 1");
        Assert.Equal(c[2], c[0].target);
        Game.Do("wait 2");
        Assert.Contains(c[0].soldiers, s => s.state == "goingtokeep");
    }

    [Fact]
    public void CameraPansZoomsAndStaysInBoundsAndEditorKeysWork()
    {
        Game.Open(1);
        Game.Do("wait 1");
        var camera = Camera.main.transform;
        var start = camera.position;
        // A left drag of (+200, +100) pixels must move the camera by (-10, 0, -5), which is 0.05
        // world units per pixel, opposite to the drag.
        Game.Do("mouse 100 100", "down 0", "wait 0.1", "mouse 300 200", "wait 1", "up 0");
        Game.Near(start + new Vector3(-10, 0, -5), camera.position);
        // A right drag 60 pixels upward must lower the camera by 3, at the same 0.05 ratio.
        Game.Do("mouse 400 300", "down 1", "wait 0.1", "mouse 400 360", "wait 1", "up 1", "wait 0.1");
        Assert.Equal(start.y - 3, camera.position.y, 1);
        // Two touches spreading from 200 to 600 pixels apart form a pinch; the camera height must
        // end at 7.
        Game.Do("touch 300 300 500 300", "wait 0.1", "touch 100 300 700 300", "wait 1", "untouch", "wait 0.1");
        Assert.Equal(7, camera.position.y, 1);
        // Six long drags toward the lower left of the screen would carry the camera far out; it
        // must stop at (80, 7, -110).
        for (int i = 0; i < 6; i++) Game.Do("mouse 790 10", "down 0", "wait 0.1", "mouse 10 590", "wait 0.5", "up 0", "wait 0.1");
        Game.Near(new Vector3(80, 7, -110), camera.position);
        // Holding Space and Alpha3 must set the time scale to 5 and show the Coordinates text.
        Game.Do("key Space", "key Alpha3", "wait 1", "unkey Alpha3");
        Assert.Equal(5, Time.timeScale);
        Assert.True(GameObject.Find("Coordinates").GetComponent<Text>().enabled);
        // Alpha2 must reload level 1, with timeSinceLevelLoad starting again from zero.
        Game.Do("unkey Space", "key Alpha2", "wait 0.1", "unkey Alpha2");
        Assert.Equal(1, Application.loadedLevel);
        Assert.True(Time.timeSinceLevelLoad < 0.1f);
    }
}
