/*
 * Tests the level editor, the tutorial and the title gradient. Right-clicks add castle markers,
 * and a second right-click on the same spot removes one, so four clicks leave two markers. Left
 * drags move markers and Plus and Minus set their owner. Save must load scene 12 with castles that
 * match the markers rounded to one decimal, and the layout must also load under a culture that
 * uses decimal commas. Other tests check the tutorial's typed-out text and page limits, and the
 * gradient's vertex colours from Graphic.Draw.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EditorTests
{
    /// <summary>
    /// A right click with short waits so that press and release fall in separate frames.
    /// </summary>
    static void RightClick(int x, int y) => Game.Do($"mouse {x} {y}", "down 1", "wait 0.1", "up 1", "wait 0.1");

    [Fact]
    public void SavedLayoutBecomesTheCustomLevelAndNothingSavedIsLost()
    {
        Game.Open(12);
        Engine.Run(3);
        // Scene 12 with nothing saved must have no castles and must show menus[2].
        Assert.Empty(Object.FindObjectsOfType<Castle>());
        Assert.True(Object.FindObjectOfType<gamemenu>().menus[2].gameObject.activeSelf);
        Engine.Load(13);
        RightClick(400, 300);
        RightClick(500, 400);
        RightClick(600, 200);
        RightClick(600, 200);
        // Drags the marker at (400, 300) to (300, 300); the two "Plus 2" clicks give one marker
        // owner 2, as the later checks require.
        Game.Do("mouse 400 300", "down 0", "wait 0.1", "mouse 300 300", "wait 0.2", "up 0", "click Plus 2", "click Plus 2");
        var markers = Object.FindObjectsOfType<castlesave>().Select(m => (m.transform.position, m.CastleId)).ToArray();
        Assert.Equal(2, markers.Length);
        Game.Near(new Vector3(-7.7f, 0.01f, 0), markers[0].position);
        Game.Do("click Save", "wait 0.1");
        var castles = Object.FindObjectsOfType<Castle>();
        Assert.Equal(12, Application.loadedLevel);
        // Compares each marker position, rounded to one decimal, with its castle; for example,
        // -7.68 becomes -76.8, rounds to -77 and gives -7.7.
        Assert.Equal(markers.Select(m => (Mathf.Round(m.position.x * 10) / 10, Mathf.Round(m.position.z * 10) / 10, m.CastleId)),
            castles.Select(c => (c.transform.position.x, c.transform.position.z, c.playerid)));
        Assert.Equal(new[] { 0, 2 }, castles.Select(c => c.playerid));
        // One line per castle in the form "x : z : owner".
        Assert.Equal("-7.7 : 0 : 0\n7.7 : 7.7 : 2\n", Object.FindObjectOfType<castlecreator>().datas.text);
    }

    [Fact]
    public void SavedLayoutLoadsUnderACultureWithDecimalCommas()
    {
        var culture = CultureInfo.CurrentCulture;
        // de-DE writes 7.7 as "7,7", yet the castle must still land at (15.4, -7.7); the finally
        // block restores the culture for later tests.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        try
        {
            Game.Open(13);
            RightClick(600, 200);
            Game.Do("click Save", "wait 0.1");
            Assert.Equal(new[] { (15.4f, -7.7f) }, Object.FindObjectsOfType<Castle>().Select(c => (c.transform.position.x, c.transform.position.z)));
        }
        finally { CultureInfo.CurrentCulture = culture; }
    }

    [Fact]
    public void OwnerButtonsStopAtZeroAndFour()
    {
        Game.Open(13);
        RightClick(400, 300);
        var marker = Object.FindObjectOfType<castlesave>();
        // Minus must not go below 0, and five Plus clicks must stop at 4, with the label text
        // showing "4".
        Game.Do("click Minus");
        Assert.Equal(0, marker.CastleId);
        Game.Do("click Plus", "click Plus", "click Plus", "click Plus", "click Plus");
        Assert.Equal(4, marker.CastleId);
        Assert.Equal("4", marker.textid.text);
    }

    [Fact]
    public void TutorialPagesTypeOutMoveAndStopAtTheEnds()
    {
        Game.Open(1);
        var t = Object.FindObjectOfType<tutorial>();
        // The expected first page is the raw text with each full stop replaced by a line break.
        var first = t.texts[0].Replace(".", "\n");
        Engine.Run(2.2f);
        // At 2.2 seconds the page must be only partly typed, at least one character and at most
        // all but one.
        Assert.InRange(t.txt.text.Length, 1, first.Length - 1);
        Engine.Run(1);
        Assert.Equal(first, t.txt.text);
        // Previous on the first page must keep index 0, yet still play the "page" sound.
        Game.Do("click Previous");
        Assert.Equal(0, t.curval);
        Assert.Contains("page", sound.Instance.audioplay.played);
        // Three Next clicks must stop at index 2, and that page's text must show unchanged.
        Game.Do("click Next", "click Next", "click Next", "wait 2");
        Assert.Equal(2, t.curval);
        Assert.Equal(t.texts[2], t.txt.text);
    }

    [Fact]
    public void GradientBlendsTheBottomColourToTheTopOne()
    {
        Game.Open(0);
        var title = Object.FindObjectOfType<Gradient>().GetComponent<Text>();
        title.color = new Color(0.5f, 0.5f, 0.5f);
        var corners = title.Draw().OrderBy(v => v.position.y).Select(v => v.color.ToString()).ToArray();
        // Sorted by height, a mid-grey graphic must yield two black lower corners and two white
        // upper ones.
        Assert.Equal(new[] { "#000000", "#000000", "#FFFFFF", "#FFFFFF" }, corners);
    }
}
