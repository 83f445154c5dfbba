/*
 * Turns mouse input into orders for this side's keeps. Pressing the left button on a keep owned by
 * playerid selects it, dragging draws its arrow and picks a keep within range, and releasing
 * orders the attack, cancels the keep's order, or opens its menu after a click without a drag.
 * state records which applies: firstselected, selected, targetchosen or idle. A right press clears
 * the selection, and holding it suspends left-button handling.
 */
using UnityEngine;
using UnityEngine.UI;

public class player : MonoBehaviour
{
    public int playerid = 1;
    public string state = "idle";
    public float threshold = 128;

    RaycastHit hit;

    public Castle selectedkeep;
    public Castle targetkeep;

    public LayerMask keeplayer;
    public LayerMask holdedlayer;

    Vector2 startpos;

    void Update()
    {
        if (Input.GetMouseButtonDown(1))
        {
            releaseoldkeep();
        }
        if (Input.GetMouseButton(1))
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            processclickedplace(placechecker());
        }
        if (selectedkeep && Input.GetMouseButton(0))
        {
            dragarrow();
        }
        if (Input.GetMouseButtonUp(0))
        {
            assigntarget();
            releaseoldkeep();
        }

    }

    /// <summary>
    /// Raycasts from the cursor against keeplayer and records startpos for the drag threshold.
    /// </summary>
    Transform placechecker()
    {
        var mouse = (Vector2)Input.mousePosition;
        startpos = mouse;

        Ray ray = Camera.main.ScreenPointToRay(mouse);
        if (Physics.Raycast(ray, out hit, 1000f, keeplayer))
        {
            return hit.transform;
        }
        else
            return null;
    }

    void processclickedplace(Transform curclick)
    {

        Castle newkeep = null;

        // curclick is null when nothing was hit; the catch turns the resulting exception into no
        // selection.
        try
        {
            newkeep = curclick.GetComponent<Castle>();
        }
        catch
        {
            newkeep = null;
        }

        if (newkeep)
        {
            if (newkeep.playerid == playerid)
            {
                // Switching to another own keep closes the previous one's menu; the selected keep
                // sits on layer 9 until releaseoldkeep puts it back on 8.
                if (selectedkeep && selectedkeep != newkeep)
                {
                    selectedkeep.openclosecastle(false);
                }

                selectedkeep = newkeep;
                if (selectedkeep)
                {
                    selectedkeep.gameObject.layer = 9;
                }

                // firstselected means pressed but not yet dragged.
                state = "firstselected";
            }
            else
            {
                if (selectedkeep)
                {
                    selectedkeep.openclosecastle(false);
                }
                selectedkeep = null;

                state = "idle";
            }
        }
        else
        {
            if (selectedkeep)
            {
                selectedkeep.openclosecastle(false);
            }

            selectedkeep = null;

            state = "idle";
        }
    }

    void dragarrow()
    {
        var mouse = (Vector2)Input.mousePosition;
        // Moves shorter than 20 pixels are ignored, so a plain click stays firstselected.
        if (Vector2.Distance(mouse, startpos) < 20)
        {
            return;
        }
        Ray ray = Camera.main.ScreenPointToRay(mouse);

        var curplace = new Vector3();
        var selectplace = new Vector3(selectedkeep.transform.position.x, 0.01f, selectedkeep.transform.position.z);

        var between = new Vector3();

        if (Physics.Raycast(ray, out hit, 1000f, holdedlayer))
        {
            // Points are flattened to y 0.01 so distances are measured on the ground plane.
            curplace = new Vector3(hit.point.x, 0.01f, hit.point.z);

            between = curplace - selectplace;

            var distance = Vector3.Distance(curplace, selectplace);

            Castle newtarget = null;

            try
            {
                newtarget = hit.transform.GetComponent<Castle>();
            }
            catch
            {
                newtarget = null;
            }


            // Moving off the current target stops its highlight.
            if (targetkeep && (targetkeep != newtarget))
            {
                targetkeep.circle.GetComponent<turnandjump>().stop();
                targetkeep = null;
                state = "selected";
            }

            if (distance <= selectedkeep.range)
            {
                // A keep under the cursor within range becomes the target, ringed in the selected
                // side's colour if friendly or in red otherwise.
                if (targetkeep == null && (newtarget != null))
                {
                    targetkeep = newtarget;
                    if (targetkeep.playerid == selectedkeep.playerid)
                    {
                        targetkeep.circle.color = new Color(targetkeep.colors[targetkeep.playerid].r, targetkeep.colors[targetkeep.playerid].g, targetkeep.colors[targetkeep.playerid].b, targetkeep.circle.color.a);
                    }
                    else
                    {
                        targetkeep.circle.color = new Color(1, 0, 0, targetkeep.circle.color.a);
                    }
                    targetkeep.circle.GetComponent<turnandjump>().work();
                    state = "targetchosen";
                }

                if (targetkeep)
                {
                    // The arrow snaps to the target's centre.
                    curplace = new Vector3(targetkeep.transform.position.x, 0.01f, targetkeep.transform.position.z);

                    between = curplace - selectplace;

                    distance = Vector3.Distance(curplace, selectplace);

                    distance -= 3f; //from arrow starts straight till start of arrow - being included into distance

                }
                else
                {
                    state = "selected";
                }

            }
            else
            {
                if (targetkeep)
                {
                    targetkeep.circle.GetComponent<turnandjump>().stop();
                    targetkeep = null;
                }
                state = "selected";
            }

            // A distance up to threshold hides the arrow and sets idle, so releasing then does
            // nothing.
            if (distance <= threshold)
            {
                selectedkeep.arrow.enabled = false;
                state = "idle";
            }
            else
            {
                selectedkeep.arrow.enabled = true;
                // Length is min(distance, range) minus 3.5, times 33.3333: distance 15 with range
                // 20 gives about 383. The parent's z angle is the negated yaw, so the arrow points
                // along between.
                selectedkeep.arrow.GetComponent<RectTransform>().sizeDelta = new Vector2(64f, (Mathf.Clamp(distance, distance, selectedkeep.range) - 3.5f) * 33.3333f);
                var rotation = Quaternion.LookRotation(between);
                selectedkeep.arrow.transform.parent.localEulerAngles = new Vector3(0, 0, -rotation.eulerAngles.y);
            }
        }
    }

    /// <summary>
    /// On release, targetchosen orders the attack, a drag that ended without a target cancels the
    /// keep's order, and a click without a drag opens the menu.
    /// </summary>
    void assigntarget()
    {
        if (state == "idle")
        {
            return;
        }

        if (state == "targetchosen")
        {
            selectedkeep.assigntarget(targetkeep);
            targetkeep.circle.GetComponent<turnandjump>().stop();
        }
        else if (selectedkeep && state != "firstselected")
        {
            selectedkeep.cancel();
        }
        else if (selectedkeep && state == "firstselected")
        {
            selectedkeep.openclosecastle(true);
        }
    }

    /// <summary>
    /// Restores the keep's layer and either redraws its arrow toward an existing target, using the
    /// full centre distance minus 6.5 (20 units gives 450), or hides it; the drag state is reset
    /// either way.
    /// </summary>
    void releaseoldkeep()
    {
        if (selectedkeep)
        {
            selectedkeep.gameObject.layer = 8;

            if (selectedkeep.target)
            {
                selectedkeep.arrow.enabled = true;

                var between = selectedkeep.target.transform.position - selectedkeep.transform.position;

                var distance = Vector3.Distance(selectedkeep.transform.position, selectedkeep.target.transform.position);

                selectedkeep.arrow.GetComponent<RectTransform>().sizeDelta = new Vector2(64f, (distance - 6.5f) * 33.3333f);
                var rotation = Quaternion.LookRotation(between);
                selectedkeep.arrow.transform.parent.localEulerAngles = new Vector3(0, 0, -rotation.eulerAngles.y);
            }
            else
            {
                selectedkeep.arrow.enabled = false;
            }
        }

        state = "idle";
        targetkeep = null;

    }
}
