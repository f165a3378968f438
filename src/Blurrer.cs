/*
 * Switches the lobby between its station panels and the plain lobby view. Each Open method hides
 * the other panels reached through mainClock and shows its own. It also blocks the lobby buttons,
 * shows the close buttons and starts two timed effects that Update advances every frame: a blur
 * ramp on blurrredBack's material and a dark fade on background. OnClose, which Update also calls
 * on Escape, hides the panels, clears both effects and re-enables the lobby buttons. Most Open
 * methods also send the animator a trigger from currentPosition to their own station, so the
 * character's animation follows the chain of opened panels.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Blurrer : MonoBehaviour {

    /// <summary>
    /// Receives both the station the character leaves (currentPosition) and the one it heads for
    /// through SetAnimationTrigger.
    /// </summary>
    public LobbyCharAnimator animator;

    /// <summary>
    /// Raycasts are blocked while a panel is open so clicks reach only the panel; OnClose restores
    /// them.
    /// </summary>
    public CanvasGroup buttonGroup;
    public Clock mainClock;
    public JourneyGate journeyGate;
    /// <summary>
    /// Overlay whose black alpha fades from 0 to maxAlpha on each open and is set fully transparent
    /// on close.
    /// </summary>
    public Image background;

    public GameObject closeButton;
    public GameObject closeButtonCross;
    /// <summary>
    /// Its material's _Size property is the blur strength that Update ramps.
    /// </summary>
    public Image blurrredBack;

    public Transform workbrenchAnchor;
    public Transform scrapPileAnchor;
    public Transform droidBayAnchor;
    public Transform generatorAnchor;
    public Transform inventoryAnchor;

    public float MoveTime = 1.0f;

    /// <summary>
    /// Station the character animation last went to. The Open methods that animate pass it as the
    /// start and then overwrite it; OpenCaseOpener, OpenInventory and OnClose leave it unchanged.
    /// </summary>
    private LobbyObjects currentPosition = LobbyObjects.workbench;

    /// <summary>
    /// blurTime is the ramp length in seconds; maxBlurValue is the _Size reached at its end.
    /// </summary>
    public float blurTime;
    public float maxBlurValue;
    /// <summary>
    /// Once the blur has finished, reopening a panel does not restart it; a close clears this
    /// flag and stops a blur in progress.
    /// </summary>
    private bool alreadyBlurred = false;
    private bool isBlurring = false;
    private float blurTimer;

    /// <summary>
    /// Seconds the overlay takes to reach maxAlpha.
    /// </summary>
    public float fadeTime;
    [Range(0, 1.0f)]
    public float maxAlpha;
    /// <summary>
    /// True while the overlay fades in; OnClose, and so Escape, does nothing during this time.
    /// </summary>
    private bool isFading = false;

    private Vector3 startPoint;
    private Vector3 target;

    private float timer = 0;
    private float fadeTimer = 0;
    public tooltipcontroller tooltipController;

    private void Start() {
        // The lobby starts unblurred.
        blurrredBack.material.SetFloat("_Size", 0);
    }

    /// <summary>
    /// Restarts the ramp from _Size 0, even mid-ramp; calls made after a finished blur and before a
    /// close do nothing, so switching panels keeps the blur.
    /// </summary>
    private void BlurBackground() {
        if (!alreadyBlurred) {
            blurrredBack.material.SetFloat("_Size", 0);
            blurTimer = 0;
            isBlurring = true;
        } 
    }

    private void CancelBlur() {
        // A close during a running blur stops it too, so the lobby is not left blurred.
        isBlurring = false;
        blurrredBack.material.SetFloat("_Size", 0);
        alreadyBlurred = false;
    }

    public void OnClose() {
        // Without this guard a close during the fade would set alpha to 0, and Update would keep
        // raising it again.
        if (!isFading) {
            CancelBlur();
            buttonGroup.blocksRaycasts = true;
            closeButton.gameObject.SetActive(false);
            closeButtonCross.gameObject.SetActive(false);
            // Transparent black, the same 0 alpha the next fade starts from.
            background.color = new Color(0, 0, 0, 0);
            mainClock.workbrench.HideTechnologyTree();
            mainClock.workbrench.menu.CloseWorkbrench();
            mainClock.workbrench.SetVisible(false);
            mainClock.droidBay.SetVisible(false);
            mainClock.droidCraft.SetVisible(false);
            mainClock.inventory.SetVisible(false);
            mainClock.scrapPile.SetVisible(false);
            mainClock.paramHolder.SetVisible(false);
            mainClock.generator.SetVisible(false);
            mainClock.caseOpener.HideOpenCaser();
            journeyGate.CloseJourneyGate();

            // Sends the character back to the generator anchor; the animator and currentPosition
            // are not touched here.
            MoveChar(generatorAnchor.position);
        }
    }

    /// <summary>
    /// Only resets timer and stores the clock's current position as startPoint with the new target;
    /// no movement happens in this method.
    /// </summary>
    private void MoveChar(Vector3 _target) {
        timer = 0;
        startPoint = mainClock.gameObject.transform.position;
        target = _target;
    }

    private void Update() {
        // Escape takes the same path as the close button, including the fade guard.
        if (Input.GetKeyDown(KeyCode.Escape)) {
            OnClose();
        }

        // _Size = maxBlurValue * blurTimer / blurTime. With blurTime 1 and maxBlurValue 4, half a
        // second in gives 2. From 1 second on, the exact maximum is written once, the ramp stops
        // and alreadyBlurred is set.
        if (isBlurring) {
            blurTimer += Time.deltaTime;
            if (blurTimer < blurTime) {
                if (!alreadyBlurred) {
                    var lerpValue = Mathf.Lerp(0, maxBlurValue, blurTimer / blurTime);
                    blurrredBack.material.SetFloat("_Size", lerpValue);
                }
            } else {
                isBlurring = false;
                if (!alreadyBlurred) {
                    blurrredBack.material.SetFloat("_Size", maxBlurValue);
                    alreadyBlurred = true;
                }
            }
        }

        // alpha = maxAlpha * fadeTimer / fadeTime, clamped by Lerp; fadeTime 0.5 and maxAlpha 0.6
        // give 0.3 at 0.25 s. Once fadeTimer reaches fadeTime, alpha equals maxAlpha exactly and
        // the next frame's comparison ends the fade.
        if (isFading) {
            fadeTimer += Time.deltaTime;
            if (background.color.a != maxAlpha) {
                var lerpValue = Mathf.Lerp(0, maxAlpha, fadeTimer / fadeTime);
                background.color = new Color(0, 0, 0, lerpValue);
            } else {
                isFading = false;
            }
        }
    }

    /// <summary>
    /// Shows the workbench with its menu open and its technology tree hidden.
    /// </summary>
    public void OpenWorkbrench() {
        BlurBackground();
        buttonGroup.blocksRaycasts = false;
        closeButton.gameObject.SetActive(true);
        closeButtonCross.gameObject.SetActive(true);
        mainClock.workbrench.SetVisible(true);
        mainClock.workbrench.menu.OpenWorkbrench();
        mainClock.workbrench.HideTechnologyTree();
        mainClock.droidBay.SetVisible(false);
        mainClock.droidCraft.SetVisible(false);
        mainClock.scrapPile.SetVisible(false);
        mainClock.paramHolder.SetVisible(false);
        mainClock.generator.SetVisible(false);
        mainClock.scrapPile.HidePieMenu();
        mainClock.caseOpener.HideOpenCaser();

        // Resetting fadeTimer makes each open fade from alpha 0 again, even if the overlay was
        // already dark.
        isFading = true;
        fadeTimer = 0;

        // Triggers the animation from the previous station before recording this one, so the next
        // open animates from here.
        animator.SetAnimationTrigger(currentPosition, LobbyObjects.workbench);
        currentPosition = LobbyObjects.workbench;
    }

    /// <summary>
    /// Sends no animation trigger, so currentPosition keeps the last animated station.
    /// </summary>
    public void OpenCaseOpener() {
        BlurBackground();
        buttonGroup.blocksRaycasts = false;
        mainClock.generator.SetVisible(false);
        closeButton.gameObject.SetActive(true);
        closeButtonCross.gameObject.SetActive(true);
        mainClock.workbrench.SetVisible(false);
        mainClock.workbrench.menu.CloseWorkbrench();
        mainClock.workbrench.HideTechnologyTree();
        mainClock.droidBay.SetVisible(false);
        mainClock.droidCraft.SetVisible(false);
        mainClock.scrapPile.SetVisible(false);
        mainClock.paramHolder.SetVisible(false);
        mainClock.caseOpener.ShowOpenCaser();
        mainClock.scrapPile.HidePieMenu();

        MoveChar(workbrenchAnchor.position);
        isFading = true;
        fadeTimer = 0;
    }

    public void OpenGenerator() {
        BlurBackground();
        buttonGroup.blocksRaycasts = false;
        closeButton.gameObject.SetActive(true);
        closeButtonCross.gameObject.SetActive(true);
        mainClock.workbrench.SetVisible(false);
        mainClock.generator.SetVisible(true);
        mainClock.workbrench.menu.CloseWorkbrench();
        mainClock.workbrench.HideTechnologyTree();
        mainClock.droidBay.SetVisible(false);
        mainClock.droidCraft.SetVisible(false);
        mainClock.scrapPile.SetVisible(false);
        mainClock.paramHolder.SetVisible(false);
        mainClock.caseOpener.HideOpenCaser();
        mainClock.scrapPile.HidePieMenu();

        
        MoveChar(workbrenchAnchor.position);

        animator.SetAnimationTrigger(currentPosition, LobbyObjects.generator);
        currentPosition = LobbyObjects.generator;

        isFading = true;
        fadeTimer = 0;
    }

    /// <summary>
    /// Changes only the character animation and currentPosition; no panel, blur or fade is touched.
    /// </summary>
    public void WalkToGenerator() {
        animator.SetAnimationTrigger(currentPosition, LobbyObjects.generator);
        currentPosition = LobbyObjects.generator;
    }

    /// <summary>
    /// Shows the workbench with its menu closed and the technology tree open in its place.
    /// </summary>
    public void OpenTechnology() {
        BlurBackground();
        buttonGroup.blocksRaycasts = false;
        closeButton.gameObject.SetActive(true);
        closeButtonCross.gameObject.SetActive(true);
        mainClock.workbrench.SetVisible(true);
        mainClock.generator.SetVisible(false);
        mainClock.workbrench.menu.CloseWorkbrench();
        mainClock.workbrench.ShowTechnologyTree();
        mainClock.droidBay.SetVisible(false);
        mainClock.droidCraft.SetVisible(false);
        mainClock.scrapPile.SetVisible(false);
        mainClock.paramHolder.SetVisible(false);
        mainClock.caseOpener.HideOpenCaser();
        mainClock.scrapPile.HidePieMenu();

        MoveChar(generatorAnchor.position);

        animator.SetAnimationTrigger(currentPosition, LobbyObjects.generator);
        currentPosition = LobbyObjects.generator;

        isFading = true;
        fadeTimer = 0;
    }

    /// <summary>
    /// Activates the journey gate object and loads its inventory; OnClose later closes it through
    /// CloseJourneyGate.
    /// </summary>
    public void OpenJourneyGate() {
        BlurBackground();
        buttonGroup.blocksRaycasts = false;
        closeButton.gameObject.SetActive(true);
        closeButtonCross.gameObject.SetActive(true);
        mainClock.workbrench.SetVisible(false);
        mainClock.droidBay.SetVisible(false);
        mainClock.droidCraft.SetVisible(false);
        mainClock.scrapPile.SetVisible(false);
        mainClock.paramHolder.SetVisible(false);
        journeyGate.gameObject.SetActive(true);
        mainClock.generator.SetVisible(false);
        mainClock.caseOpener.HideOpenCaser();
        journeyGate.LoadInventory();
        mainClock.scrapPile.HidePieMenu();

        isFading = true;
        fadeTimer = 0;

        animator.SetAnimationTrigger(currentPosition, LobbyObjects.bike);
        currentPosition = LobbyObjects.bike;
    }

    /// <summary>
    /// The droid bay and droid crafting panels are shown together.
    /// </summary>
    public void OpenDroidBay() {
        BlurBackground();
        buttonGroup.blocksRaycasts = false;
        closeButton.gameObject.SetActive(true);
        closeButtonCross.gameObject.SetActive(true);
        mainClock.workbrench.SetVisible(false);
        mainClock.droidBay.SetVisible(true);
        mainClock.droidCraft.SetVisible(true);
        mainClock.scrapPile.SetVisible(false);
        mainClock.paramHolder.SetVisible(false);
        mainClock.inventory.SetVisible(false);
        mainClock.caseOpener.HideOpenCaser();
        mainClock.generator.SetVisible(false);
        mainClock.scrapPile.HidePieMenu();

        MoveChar(droidBayAnchor.position);
        isFading = true;
        fadeTimer = 0;

        animator.SetAnimationTrigger(currentPosition, LobbyObjects.droid);
        currentPosition = LobbyObjects.droid;
    }

    /// <summary>
    /// Like OpenCaseOpener, this sends no animation trigger.
    /// </summary>
    public void OpenInventory() {
        BlurBackground();
        buttonGroup.blocksRaycasts = false;
        closeButton.gameObject.SetActive(true);
        closeButtonCross.gameObject.SetActive(true);
        mainClock.workbrench.HideTechnologyTree();
        mainClock.workbrench.menu.CloseWorkbrench();
        mainClock.workbrench.SetVisible(false);
        mainClock.droidBay.SetVisible(false);
        mainClock.droidCraft.SetVisible(false);
        mainClock.scrapPile.SetVisible(false);
        mainClock.paramHolder.SetVisible(false);
        mainClock.caseOpener.HideOpenCaser();
        mainClock.inventory.SetVisible(true);
        mainClock.generator.SetVisible(false);

        MoveChar(inventoryAnchor.position);
        isFading = true;
        fadeTimer = 0;
    }

    /// <summary>
    /// Shows the scrap pile panel and opens its pie menu.
    /// </summary>
    public void OpenScrapPile() {
        BlurBackground();
        buttonGroup.blocksRaycasts = false;
        closeButton.gameObject.SetActive(true);
        closeButtonCross.gameObject.SetActive(true);
        mainClock.workbrench.SetVisible(false);
        mainClock.droidBay.SetVisible(false);
        mainClock.droidCraft.SetVisible(false);
        mainClock.scrapPile.SetVisible(true);
        mainClock.scrapPile.ShowPieMenu();
        mainClock.paramHolder.SetVisible(false);
        mainClock.inventory.SetVisible(false);
        mainClock.caseOpener.HideOpenCaser();
        mainClock.generator.SetVisible(false);

        MoveChar(scrapPileAnchor.position);
        isFading = true;
        fadeTimer = 0;

        animator.SetAnimationTrigger(currentPosition, LobbyObjects.pile);
        currentPosition = LobbyObjects.pile;
    }
}
