/*
 * Drives the main menu camera: after an intro move it slides along its forward axis between menu
 * panels, fading the old panel out and the new one in. It finally moves forward, fades the screen
 * and loads a scene. The working flag blocks new requests while a move runs.
 */
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class MainMenu : MonoBehaviour
{
    public GameObject[] menus;
    public int curmenu = 0;
    private bool working = false;
    public Vector3[] times;

    IEnumerator Start()
    {
        Application.targetFrameRate = 40;

        yield return new WaitForSeconds(1.5f);
        menus[1].GetComponent<CanvasGroup>().alpha = 0;
        menus[0].GetComponent<CanvasGroup>().alpha = 0;
        transform.DOMove(new Vector3(0, 18.7f, 20.5f), 1.5f);
        yield return transform.DORotate(new Vector3(45, 0, 0), 1.5f).WaitForCompletion();
        menus[0].GetComponent<CanvasGroup>().DOFade(0.95f, 0.5f);
    }

    public void menustate(int val)
    {
        if (working)
        {
            return;
        }
        StartCoroutine(changemenu(val));
    }

    /// <summary>
    /// val is both the panel index step and the distance moved, so +1 moves one unit forward to the
    /// next panel.
    /// </summary>
    IEnumerator changemenu(int val)
    {
        working = true;

        transform.DOBlendableMoveBy(transform.forward * val, 0.75f).SetEase(Ease.OutBack);
        menus[curmenu].GetComponent<CanvasGroup>().DOFade(0f, 0.375f);
        curmenu += val;
        menus[curmenu].GetComponent<CanvasGroup>().DOFade(0.9f, 0.375f);

        yield return new WaitForSeconds(0.75f);

        working = false;
    }

    public void playit(int val)
    {
        if (working)
        {
            return;
        }
        StartCoroutine(playgame(val));
    }

    IEnumerator playgame(int val)
    {
        working = true;

        StartCoroutine(fader.Instance.fade(true));

        yield return transform.DOBlendableMoveBy(transform.forward * 22, 1.5f).SetEase(Ease.OutBack).WaitForCompletion();

        // working is never cleared here, because loading the scene replaces this menu.
        Application.LoadLevel(val);
    }
}
