/*
 * Loops a Spine animation in step with a production timer. StartProduction plays the closing
 * animation, then idle. Update starts the opening animation just before the timer ends, restarts
 * the cycle once the timer passes productionTime, and keeps looping this way. StopProduction shows
 * the open pile and halts the timer.
 */
using UnityEngine;
using Spine.Unity;

public class ScrapPileAnimator : MonoBehaviour
{
    SkeletonAnimation skAnimation;

    [SpineEvent]
    public string footstepEventName = "damage";

    float productionTime;
    float timer;

    bool isProductioning;
    bool isOpening;
    static float garbageOpenTime = 1.833f;
    static float garbageCloseTime = 3f;
    void Start()
    {
        skAnimation = GetComponent<SkeletonAnimation>();
    }

    public void StartProduction(float _productionTime)
    {
        timer = 0;
        isProductioning = true;
        productionTime = _productionTime;
        skAnimation.state.SetAnimation(0, "garbage_closes", false);
        skAnimation.state.AddAnimation(0, "garbage_idle", true, 0);
        isOpening = false;
    }

    public void StopProduction()
    {
        skAnimation.state.SetAnimation(0, "garbage_open", true);
        isProductioning = false;
    }

    private void Update()
    {
        if (isProductioning)
        {
            timer += Time.deltaTime;
            // The restart resets the timer and plays the closing animation again. The return skips
            // the opening check for this frame.
            if (timer>productionTime)
            {
                StartProduction(productionTime);
                return;
            }
            // Example: with productionTime 5, opening starts after 5 - 1.833 - 0.05 = 3.117 s.
            // isOpening limits this to once per cycle.
            if (timer > productionTime - garbageOpenTime - 0.05f && !isOpening)
            {
                isOpening = true;
                skAnimation.state.SetAnimation(0, "garbage_opens", false);
                skAnimation.state.AddAnimation(0, "garbage_open", true, 0);
            }
        }
    }

    public void SetOrderInLayer(int ord)
    {
        // Sets the draw order on the skeleton's MeshRenderer.
        skAnimation.gameObject.GetComponent<MeshRenderer>().sortingOrder = ord;
    }
}
