/*
 * Tests the engine itself with a Probe component. It covers coroutine waits on seconds, fixed
 * updates, nested coroutines and tweens. It checks that Instantiate copies fields and points
 * references inside the copied hierarchy at the copy. It also checks that Destroy and LoadLevel
 * both wait until the frame ends. Scene registers scene 99 as one probe object and loads it.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Xunit;

public class Probe : MonoBehaviour
{
    public Probe other;
    public Transform child;
    public List<int> list = new List<int>();
    public List<string> log = new List<string>();

    IEnumerator Waits()
    {
        // Each log entry records the time since level load with two decimals, so the test can
        // compare exact strings.
        yield return new WaitForSeconds(0.5f);
        log.Add("seconds " + Time.timeSinceLevelLoad.ToString("0.00"));
        // Inner waits one fixed update and then 0.25 seconds; the test expects "after inner" at
        // 0.80, which is 0.05 seconds beyond those 0.25 seconds.
        yield return StartCoroutine(Inner());
        log.Add("after inner " + Time.timeSinceLevelLoad.ToString("0.00"));
        // The linear one-second tween must finish at z 10, which is logged at 1.83.
        yield return transform.DOMove(new Vector3(0, 0, 10), 1).SetEase(Ease.Linear).WaitForCompletion();
        log.Add("tween " + Time.timeSinceLevelLoad.ToString("0.00") + " at " + transform.position.z);
    }

    IEnumerator Inner()
    {
        yield return new WaitForFixedUpdate();
        yield return new WaitForSeconds(0.25f);
    }

    /// <summary>
    /// Logs the disable, so the destroy test can check it fires exactly once.
    /// </summary>
    void OnDisable() => log.Add("disabled");
}

public class EngineTests
{
    static Probe Scene()
    {
        // Registers scene 99 as a factory that creates only the probe object.
        Engine.scenes[99] = () => new GameObject("probe", typeof(Probe));
        Engine.Load(99);
        return Object.FindObjectOfType<Probe>();
    }

    [Fact]
    public void CoroutinesWaitForSecondsOtherCoroutinesAndTweens()
    {
        var p = Scene();
        p.StartCoroutine("Waits");
        Engine.Run(3);
        Assert.Equal(new[] { "seconds 0.50", "after inner 0.80", "tween 1.83 at 10" }, p.log);
    }

    [Fact]
    public void InstantiateCopiesFieldsAndPointsInnerReferencesAtTheCopy()
    {
        var p = Scene();
        var outside = new GameObject("outside", typeof(Probe)).GetComponent<Probe>();
        var child = new GameObject("child");
        child.transform.SetParent(p.transform);
        p.child = child.transform;
        p.other = outside;
        p.list.Add(3);
        var copy = (GameObject)Object.Instantiate(p.gameObject, new Vector3(1, 2, 3), Quaternion.identity);
        var q = copy.GetComponent<Probe>();
        Assert.Equal("probe(Clone)", copy.name);
        // The child reference must point at the copy's own child, while the outside reference
        // stays shared and the list becomes a new list with the same values.
        Assert.Same(copy.transform.GetChild(0), q.child);
        Assert.Same(outside, q.other);
        Assert.NotSame(p.list, q.list);
        Assert.Equal(new[] { 3 }, q.list);
        // The child was created at the origin under a parent at the origin, so it moves with the
        // copy to (1, 2, 3).
        Assert.Equal(new Vector3(1, 2, 3), q.child.position);
    }

    [Fact]
    public void DestroyedObjectsTurnNullAtTheEndOfTheFrameAndLoadLevelWaitsForIt()
    {
        var p = Scene();
        Object.Destroy(p.gameObject);
        // Until the frame ends, a destroyed object still tests as true and can still be found.
        Assert.True(p);
        Application.LoadLevel(99);
        Assert.Equal(p, Object.FindObjectOfType<Probe>());
        Engine.Frame();
        // After one frame, the old probe equals null and has logged "disabled" once, and the
        // reloaded scene has a new probe with zero time since load.
        Assert.True(p == null);
        Assert.Equal(new[] { "disabled" }, p.log);
        Assert.NotNull(Object.FindObjectOfType<Probe>());
        Assert.Equal(0, Time.timeSinceLevelLoad);
    }
}
