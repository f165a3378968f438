/*
 * Lays out menu items on a circle of radius circleSize around this object and animates them.
 * Angles are in units of π, so 0.5 is the top point and 1 the left. Public calls prepare state and
 * raise a flag: ShowMenu rolls items along the arc, ScaleUp places and grows them, PopUp moves
 * them into a centred group, and the slide calls scroll the row one slot while adding and dropping
 * an item. Update advances whichever flags are set, all on the shared timer.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One item on the circle: staticRadian is its resting angle, currentRadian its angle during a roll
/// or slide, timer its own roll time, and startPos/endPos the ends of a pop move.
/// </summary>
[System.Serializable]
public class PieMenuElement
{
    public Transform transform;
    [HideInInspector]
    public float timer;
    [HideInInspector]
    public Vector3 startPos;
    [HideInInspector]
    public Vector3 endPos;
    public float staticRadian;
    public float currentRadian;
    public PieMenuElement(Transform _trans) {
        transform = _trans;
        timer = 0f;
        startPos = Vector3.zero;
        endPos = Vector3.zero;
        currentRadian = 0f;
    }
    
}


public class PieMenu : MonoBehaviour {

    /// <summary>
    /// List order is arc order: InstantPlace and PopUp give index 0 the lowest angle, and slides
    /// insert and drop items at the two ends.
    /// </summary>
    public List<PieMenuElement> elements;

    public List<GameObject> slideButtons;


    bool isRolling;
    bool isPopping;
    /// <summary>
    /// Set only when a slide inserted a new item, so the slide's end drops one from the opposite
    /// end.
    /// </summary>
    bool needToPop;
    bool isScaling;

    bool isSlidingLeft;
    bool isSlidingRight;


    public float startRadian;
    public float endRadian;
    [Range(0.0f, 1.0f)]
    public float poppingShow = 0.6f;
    /// <summary>
    /// Ends of the centred group set by the one-argument SetupMenu; PopUp reads them.
    /// </summary>
    float firstElementRadian;
    float lastElementRadian;

    public float slideOneTime;
    
    public int showElements;
    public float appearTime;
    public float circleSize;

    /// <summary>
    /// Shared by every animation; each starting call resets it.
    /// </summary>
    float timer;

    int startIndex;
    float itemStep;

    Transform rootTransform;

    Quaternion startRotation;
    Quaternion endRotation;

    // Use this for initialization
	void Start () {
        rootTransform = gameObject.transform;
	}

    void PopFront() {
        if (needToPop) {
            elements[0].transform.gameObject.SetActive(false);
            elements.RemoveAt(0);
        }
    }

    void PopBack() {
        if (needToPop) {
            elements[elements.Count-1].transform.gameObject.SetActive(false);
            elements.RemoveAt(elements.Count - 1);
        }
    }

    public void PushElementBack(PieMenuElement el) {
        elements.Add(el);
        
    }

    public void PushElementFront(PieMenuElement el) {
        elements.Insert(0, el);
        
    }
    

    public void SetupMenu(List<PieMenuElement> elems) {
        elements = elems;
        // Gap between visible slots; e.g. radians 0 to 1 with showElements 5 give 0.25, and three
        // items then centre on 0.5 at 0.25, 0.5 and 0.75.
        itemStep = (endRadian - startRadian) / (showElements - 1);
        var middleRad = (endRadian + startRadian) / 2;
        firstElementRadian = middleRad - (elements.Count-1) * itemStep / 2;
        lastElementRadian = middleRad + (elements.Count-1) * itemStep / 2;

        foreach (PieMenuElement pme in elements) {
            // Items are reparented and collapsed onto the centre, which PopUp later uses as the
            // start of their move.
            pme.transform.parent = gameObject.transform;
            pme.transform.localPosition = Vector3.zero;
        }
        startIndex = 0;
    }

    public void SetupMenu(List<PieMenuElement> elems, float _appearTime, float _startRad, float _endRad, int showElems) {
        elements = elems;
        appearTime = _appearTime;
        // With fewer items than slots the arc shrinks around its middle but keeps the spacing;
        // e.g. 0 to 1 with 5 slots and 3 items gives 0.25 to 0.75. This overload neither reparents
        // items nor sets firstElementRadian/lastElementRadian.
        if (showElems > elems.Count) {
            showElements = elems.Count;
            var oldStep = (_endRad - _startRad) / (showElems - 1);
            var middleRad = (_endRad + _startRad) / 2;
            startRadian = middleRad - oldStep * ((elems.Count - 1) / 2f);
            endRadian = middleRad + oldStep * ((elems.Count - 1) / 2f);
        }
        else {
            showElements = showElems;
            startRadian = _startRad;
            endRadian = _endRad;
        }
        startIndex = 0;
    }

    public void ShowMenu() {
        startIndex = 0;
        timer = 0f;
        isRolling = true;
        // Per-item timers restart so the staggered roll begins again from the first item.
        foreach (PieMenuElement pme in elements) {
            pme.timer = 0;
        }
    }

    public void HideMenu() {
        isRolling = false;
        isPopping = false;
        isScaling = false;
        isSlidingLeft = false;
        isSlidingRight = false;
        foreach (PieMenuElement pme in elements) {
            // Animation flags are cleared first so Update stops moving the hidden items.
            pme.transform.gameObject.SetActive(false);
            pme.transform.localPosition = Vector3.zero;
        }
    }

    public void InstantPlace() {
        startIndex = 0;
        // Items fill the whole arc, so the gap depends on the item count; e.g. 3 items on 0 to 1
        // sit at 0, 0.5 and 1.
        var singleRad = (endRadian - startRadian) / (elements.Count-1);
        for (int i = 0; i < elements.Count; i++) {
            var tRad = startRadian + singleRad * i;
            elements[i].staticRadian = tRad;
            float x = Mathf.Cos(tRad * Mathf.PI) * circleSize;
            float y = Mathf.Sin(tRad * Mathf.PI) * circleSize;
            elements[i].transform.localPosition = new Vector3(x, y, 0);
        }
    }

    public void ScaleUp() {
        startIndex = 0;
        foreach (PieMenuElement pme in elements) {
            pme.transform.localScale = Vector3.zero;
        }
        // Positions are set at once while scale is zero; Update then grows every item together
        // over appearTime.
        InstantPlace();
        timer = 0f;
        isScaling = true;
    }


    public void SlideOneLeft(PieMenuElement el) {
        if (isSlidingLeft || isSlidingRight) {
            return;
        }
        // Current angles become the starting angles, so the slide begins from where items actually
        // are.
        foreach (PieMenuElement pme in elements) {
            pme.staticRadian = pme.currentRadian;
        }
        var singleRad = (endRadian - startRadian) / (elements.Count - 1);

        // The new item enters one gap before startRadian, just outside the visible arc.
        float x = Mathf.Cos((startRadian-singleRad) * Mathf.PI) * circleSize;
        float y = Mathf.Sin((startRadian-singleRad) * Mathf.PI) * circleSize;

        el.transform.parent = gameObject.transform;
        el.transform.localPosition = new Vector3(x, y, 0);
        el.transform.localScale = Vector3.one;
        el.transform.gameObject.SetActive(true);

        el.staticRadian = startRadian - singleRad;

        // When el already lands where the last item sits, as when el is that last item, it keeps
        // its list place and nothing is inserted or dropped.
        if (el.transform.localPosition != elements[elements.Count-1].transform.localPosition) {
            PushElementFront(el);
            needToPop = true;
        }
        timer = 0;
        isSlidingLeft = true;
    }

    public void SlideOneRight(PieMenuElement el) {
        if (isSlidingLeft || isSlidingRight) {
            return;
        }
        foreach (PieMenuElement pme in elements) {
            pme.staticRadian = pme.currentRadian;
        }
        var singleRad = (endRadian - startRadian) / (elements.Count - 1);

        float x = Mathf.Cos((endRadian+singleRad) * Mathf.PI) * circleSize;
        float y = Mathf.Sin((endRadian + singleRad) * Mathf.PI) * circleSize;

        el.staticRadian = endRadian + singleRad;

        el.transform.parent = gameObject.transform;
        el.transform.localPosition = new Vector3(x, y, 0);
        el.transform.localScale = Vector3.one;
        el.transform.gameObject.SetActive(true);
        
        // Mirror of SlideOneLeft: the item enters one gap past endRadian and joins the back,
        // unless it already sits where the first item is.
        if (el.transform.localPosition != elements[0].transform.localPosition) {
            PushElementBack(el);
            needToPop = true;
        }
        timer = 0;
        isSlidingRight = true;
    }

    public void PopUp() {
        // Spreads items evenly between the group ends; a single item gets step 0 and sits at
        // firstElementRadian, which then is the middle of the arc.
        var oldStep = (lastElementRadian - firstElementRadian) / (elements.Count-1);
        if (elements.Count == 1) {
            oldStep = 0;
        }
        startIndex = 0;
        for (int i = 0; i < elements.Count; i++) {
            // Each item travels from its current position, the centre after SetupMenu, to its slot
            // while scaled to zero.
            elements[i].startPos = elements[i].transform.localPosition;
            var tRad = firstElementRadian + oldStep*i;
            elements[i].staticRadian = elements[i].currentRadian = tRad;
            float x = Mathf.Cos(tRad * Mathf.PI) * circleSize;
            float y = Mathf.Sin(tRad * Mathf.PI) * circleSize;
            elements[i].endPos = new Vector3(x, y, 0);
            elements[i].transform.localScale = Vector3.zero;
            elements[i].transform.gameObject.SetActive(true);
        }
        timer = 0;
        isPopping = true;
    }

    Vector3 RadianToPos(float radian) {
        // Example: radian 0.5 gives (0, circleSize) and radian 1 gives (-circleSize, 0).
        float x = Mathf.Cos(radian * Mathf.PI) * circleSize;
        float y = Mathf.Sin(radian * Mathf.PI) * circleSize;
        return new Vector3(x, y, 0);
    }

    // Update is called once per frame
	void Update () {
        if (isSlidingLeft) {
            timer += Time.deltaTime;
            // After a push the list holds one extra item, so Count-2 reproduces the gap used to
            // place it; e.g. four items over 0 to 0.75 have gap 0.25, and after the push 0.75/3 is
            // still 0.25.
            var oldStep = (endRadian - startRadian) / (elements.Count-2);
            if (timer < slideOneTime) {
                for (int i = 0; i < elements.Count; i++) {
                    var currRad = Mathf.Lerp(elements[i].staticRadian, elements[i].staticRadian + oldStep, timer / slideOneTime);
                    elements[i].currentRadian = currRad;
                    elements[i].transform.localPosition = RadianToPos(currRad);
                }
            }
            else {
                // The last item has slid one gap past endRadian; it is deactivated and removed
                // only when the slide inserted one.
                PopBack();
                foreach (PieMenuElement pme in elements) {
                    pme.currentRadian = pme.staticRadian = pme.staticRadian + oldStep;
                    pme.transform.localPosition = RadianToPos(pme.staticRadian);
                }
                needToPop = false;
                isSlidingLeft = false;
            }
        }
        if (isSlidingRight) {
            timer += Time.deltaTime;
            var oldStep = (endRadian - startRadian) / (elements.Count-2);
            if (timer < slideOneTime) {
                for (int i = 0; i < elements.Count; i++) {
                    // Same as the left slide, but every angle drops by one gap toward startRadian.
                    var currRad = Mathf.Lerp(elements[i].staticRadian, elements[i].staticRadian - oldStep, timer / slideOneTime);
                    elements[i].currentRadian = currRad;
                    elements[i].transform.localPosition = RadianToPos(currRad);
                }
            }
            else {
                // The first item has slid one gap before startRadian and is dropped the same way.
                PopFront();
                foreach (PieMenuElement pme in elements) {
                    pme.currentRadian = pme.staticRadian = pme.staticRadian - oldStep;
                    pme.transform.localPosition = RadianToPos(pme.staticRadian);
                }
                needToPop = false;
                isSlidingRight = false;
            }
        }

        if (isRolling) {
            timer += Time.deltaTime;
            if (timer<appearTime) {
                // Items start one after another, appearTime/(Count-1) apart, each sweeping from
                // startRadian toward endRadian on its own timer. E.g. 3 items with appearTime 1:
                // item 0 starts at once and item 1 at 0.5, so at the end item 0 is at endRadian,
                // item 1 about halfway, and the last has not moved.
                var i = Mathf.Floor(timer / (appearTime / (elements.Count-1)));
                for (int j = 0; j <= i; j++) {
                    elements[j].timer += Time.deltaTime;
                    elements[j].currentRadian = Mathf.Lerp(startRadian, endRadian, elements[j].timer / appearTime);
                    float x = Mathf.Cos(elements[j].currentRadian * Mathf.PI) * circleSize;
                    float y = Mathf.Sin(elements[j].currentRadian * Mathf.PI) * circleSize;
                    elements[j].transform.localPosition = new Vector3(x, y, 0);
                }
            }
            else {
                // The last item never starts inside the loop, so it is placed straight at
                // startRadian to complete the fan.
                float x = Mathf.Cos(startRadian * Mathf.PI) * circleSize;
                float y = Mathf.Sin(startRadian * Mathf.PI) * circleSize;
                elements[elements.Count - 1].transform.localPosition = new Vector3(x, y, 0);
                elements[elements.Count - 1].staticRadian = startRadian;
                isRolling = false;
            }
        }

        if (isPopping) {
            timer += Time.deltaTime;
            if (timer<appearTime) {
                foreach (PieMenuElement pme in elements) {
                    pme.transform.localPosition = Vector3.Lerp(pme.startPos, pme.endPos, timer/appearTime);
                    // Position moves linearly the whole time, while scale grows only after
                    // poppingShow of appearTime has passed and reaches one at appearTime.
                    if (timer > appearTime* poppingShow) {
                        pme.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, (timer-appearTime*0.7f)/(appearTime - appearTime * 0.7f));
                    }
                }
            }
            else {
                // The last in-range frame stops short of the end values, so they are set exactly
                // here.
                foreach (PieMenuElement pme in elements) {
                    pme.transform.localScale = Vector3.one;
                    pme.transform.localPosition = pme.endPos;
                }
                isPopping = false;
            }

        }

        if (isScaling) {
            timer += Time.deltaTime;
            if (timer < appearTime) {
                foreach (PieMenuElement pme in elements) {
                    // All items grow together; e.g. halfway through appearTime each is at half
                    // scale.
                    pme.transform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, timer/appearTime);
                }
            }
            else {
                foreach (PieMenuElement pme in elements) {
                    pme.transform.localScale = Vector3.one;
                }
                isScaling = false;
            }
        }
	
	}
}
