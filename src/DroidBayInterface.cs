/*
 * Animates the droid bay's radial program menu. OpenProgramMenu starts two phases that Update runs
 * in turn. First the circle, its effect and the centre fill over 70 percent of openTime. Then the
 * program slots, the selected item and its buttons scale in over 40 percent of openTime, so a full
 * open takes 1.1 times openTime. CloseProgramMenu collapses everything at once, but both open and
 * close are ignored while a phase is running. The class also hands free program slots to DroidBay
 * and forwards selections to it.
 */
using UnityEngine;
using UnityEngine.UI;

public class DroidBayInterface : MonoBehaviour {
    
    public Transform[] programItems;
    public Image selectedItem;
    public Image selectedItemEffect;
    public Transform selectedButtons;
    public Transform selectedCounter;
    public Transform counterBack;
    public GameObject craftWindow;

    public Image circle;
    public Image circleEffect;
    public Image center;

    public float openTime;

    /// <summary>
    /// While isRotating is set, Update turns the selected item, its effect and its buttons from
    /// currentRotation to endRotation over 0.3 s.
    /// </summary>
    float currentRotation;
    float endRotation;
    float rotationTimer;
    bool isRotating;

    float circleTimer;
    float popTimer;

    /// <summary>
    /// These are the two opening phases; at most one is set at any moment.
    /// </summary>
    bool isCircle;
    bool isPopping;

    public void OpenProgramMenu()
    {
        if(!isCircle && !isPopping)
        {
            circle.fillAmount = 0;
            circleEffect.fillAmount = 0;
            center.fillAmount = 0;

            circleTimer = popTimer = 0;
            isCircle = true;
        }
    }

    public void SetActiveProgram(int index)
    {
        // Selection is ignored while rotating; the index goes to the DroidBay found on a parent
        // and from there to ConvertResourses.
        if(!isRotating)
            GetComponentInParent<DroidBay>().SetSelectedProgram(index);
    }

    public void CloseProgramMenu()
    {
        if(!isCircle && !isPopping)
        {
            selectedItem.fillAmount = 0;
            selectedItemEffect.fillAmount = 0;
            // An x scale of 0 collapses the button strip sideways while keeping its height.
            selectedButtons.localScale = new Vector3(0, 1, 1);

            circle.fillAmount = 0;
            circleEffect.fillAmount = 0;
            center.fillAmount = 0;

            foreach (var it in programItems)
            {
                it.localScale = new Vector3(0, 0, 0);
            }
            craftWindow.SetActive(false);
            selectedCounter.gameObject.SetActive(false);
        }
    }

    public ProgramItem AddProgram(Program pr)
    {
        foreach (var it in programItems)
        {
            // The first slot whose emptyRoot is active counts as free; when every slot is taken,
            // the result is null.
            if (it.GetComponent<ProgramItem>().emptyRoot.activeSelf)
            {
                ProgramItem pItem = it.GetComponent<ProgramItem>();
                pItem.SetupNewItem(pr);
                return pItem;
            }
        }
        return null;
    }

    void Update () {
        if(isCircle)
        {
            circleTimer += Time.deltaTime;
            // E.g. with openTime 1, the circle fills for 0.7 s; Lerp from 0 to 1 simply yields the
            // clamped ratio.
            if(circleTimer < openTime * 0.7f)
            {
                circle.fillAmount = Mathf.Lerp(0, 1, circleTimer / (openTime * 0.7f));
                circleEffect.fillAmount = Mathf.Lerp(0, 1, circleTimer / (openTime * 0.7f));
                center.fillAmount = Mathf.Lerp(0, 1, circleTimer / (openTime * 0.7f));
            }
            else
            {
                // Setting the values to 1 here covers the part of the last frame that overshot the
                // time limit.
                center.fillAmount = 1f;
                circle.fillAmount = 1;
                circleEffect.fillAmount = 1;
                isCircle = false;
                // isPopping is checked just below, so the pop phase starts in this same frame.
                isPopping = true;
            }
        }

        if(isPopping)
        {
            popTimer += Time.deltaTime;
            if(popTimer < openTime * 0.4f)
            {
                float progress = Mathf.Lerp(0, 1, popTimer / (0.4f * openTime));
                foreach(var it in programItems)
                {
                    it.localScale = new Vector3(progress, progress, progress);
                }
                selectedItem.fillAmount = progress;
                selectedItemEffect.fillAmount = progress;
                selectedButtons.localScale = new Vector3(progress, 1, 1);
                 
            }
            else
            {
                foreach (var it in programItems)
                {
                    it.localScale = new Vector3(1, 1, 1);
                }
                isPopping = false;
                selectedItem.fillAmount = 1;
                selectedItemEffect.fillAmount = 1;
                selectedButtons.localScale = new Vector3(1, 1, 1);
            }


        }

        if(isRotating)
        {
            rotationTimer += Time.deltaTime;
            const float rotationTime = 0.3f;
            if (rotationTimer < rotationTime)
            {
                // LerpAngle takes the shorter way round, e.g. from 350 to 10 through 0.
                float rotValue = Mathf.LerpAngle(currentRotation, endRotation, rotationTimer/rotationTime);
                selectedItem.gameObject.transform.eulerAngles = new Vector3(0, 0, rotValue);
                selectedItemEffect.gameObject.transform.eulerAngles = new Vector3(0, 0, rotValue);
                selectedButtons.eulerAngles = new Vector3(0, 0, rotValue);
            }
            else
            {
                // The last frame lands exactly on endRotation, and that angle becomes the start of
                // the next turn.
                currentRotation = endRotation;
                selectedItem.gameObject.transform.eulerAngles = new Vector3(0, 0, currentRotation);
                selectedItemEffect.gameObject.transform.eulerAngles = new Vector3(0, 0, currentRotation);
                selectedButtons.eulerAngles = new Vector3(0, 0, currentRotation);
                Debug.Log("End angle " + selectedCounter.eulerAngles);
                isRotating = false;
            }
        }

        // The counter is moved to counterBack's world position every frame, so it follows the
        // rotation and scaling.
        selectedCounter.position = counterBack.position;
		
	}
}
