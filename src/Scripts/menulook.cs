/*
 * While looking runs, each physics step pitches the menu to face along the main camera's line of
 * sight and zeroes its other angles.
 */
using System.Collections;
using UnityEngine;

public class menulook : MonoBehaviour
{

    private RectTransform rect;

    public void Awake()
    {
        rect = GetComponent<RectTransform>();
    }

    public void SetLooking(bool val)
    {
        if (val)
        {
            // Started by name so that StopCoroutine with the same name can stop it.
            StartCoroutine("looking");
        }
        else
        {
            StopCoroutine("looking");
        }
    }

    IEnumerator looking()
    {
        while (true)
        {
            var angle = Quaternion.LookRotation(transform.position - Camera.main.transform.position).eulerAngles.x;
            transform.eulerAngles = new Vector3(angle, 0, 0);
            yield return new WaitForFixedUpdate();
        }
    }
}
