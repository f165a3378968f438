/*
 * Shows a dialog's character line as a popping, typewriter-style box and then hands control to the
 * Dialog object. The skip button is rewired at each stage. During typing it completes the text.
 * After typing it either shows the dialog image or starts the dialog. Clicking the image starts
 * the dialog too. A parallel path types the dialog's final line and, once closed, asks the event
 * map to show its next-node button. Update drives the box's pop-in scale and the image's floating
 * and glow from a shared timer.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class DialogController : MonoBehaviour 
{
    public static DialogController Instance
    {
        get;
        set;
    }
    public HudDialogController DialogHud;
    public Dialog CurrentDialog;
    public int TestDialog;
    private SpriteRenderer glowImage;
    private bool isFloating = false;
    private bool isPopping = false;
    private float timer = 0;

    void Awake()
    {
        // The most recently awoken controller becomes the static Instance.
        Instance = this;
    }

    void Start()
    {
        // A nonzero TestDialog id loads that dialog from the database at start, which allows
        // trying one dialog without the normal flow.
        if (TestDialog != 0)
        {
            IDataBase el = DataBaseManager.GetElement(TestDialog, DataType.Dialog, false);
            SetDialog(el as Dialog); 
        }
    }
                        
    public void SetDialog(Dialog dialog)    
    {
        CurrentDialog = dialog;
        
        DialogHud.CharReplicaLabel.text = string.Empty;
        // An empty replica skips the box entirely and starts the dialog at once.
        if (!string.IsNullOrEmpty(CurrentDialog.CharacterReplica))
        {
			if(EventMapController.Instance.journeyCharAnimator != null){
				EventMapController.Instance.journeyCharAnimator.StopFlying();
			}
            // Restarting the timer makes Update scale the box from 0 up to full size.
            isPopping = true;
            timer = 0;
            DialogHud.skipCharReplicaButton.gameObject.SetActive(true);
            StartCoroutine(TypeText());
        }
        else
        {
            CurrentDialog.OnStartDialog();
        }
    }
    IEnumerator TypeText()
    {
        // The listener is added first, so a click during typing jumps straight to the full text.
        DialogHud.skipCharReplicaButton.onClick.AddListener(SkipReplica);
        foreach (char letter in CurrentDialog.CharacterReplica.ToCharArray()) {
            DialogHud.CharReplicaLabel.text += letter;
            // Each letter takes 0.035 seconds, so a 40-character line takes about 1.4 seconds.
            yield return new WaitForSeconds(0.035f);
        }
        SkipReplica();
    }

    public void SkipReplica()
    {
        // Stops the typing coroutine, so when this runs from a click, no more letters are appended
        // after the full text is set.
        StopAllCoroutines();
        DialogHud.CharReplicaLabel.text = CurrentDialog.CharacterReplica;
        DialogHud.skipCharReplicaButton.onClick.RemoveAllListeners();
        if (!string.IsNullOrEmpty(CurrentDialog.DialogImagePath))
        {
            DialogHud.CharDialogImage.sprite = Resources.Load<Sprite>(CurrentDialog.DialogImagePath);
            // After the listeners are cleared, the next click on the skip button shows the image
            // rather than skipping again.
            DialogHud.skipCharReplicaButton.gameObject.GetComponent<Button>().onClick.AddListener(ShowDialogImage);
        }
        else
        {
            CurrentDialog.OnStartDialog();
        }
    }

    private void ShowDialogImage()
    {
        DialogHud.CharReplicaRoot.localScale = new Vector3(0, 0, 0);
        DialogHud.skipCharReplicaButton.gameObject.SetActive(false);
        DialogHud.skipCharReplicaButton.onClick.RemoveAllListeners();
        DialogHud.CharDialogImage.gameObject.SetActive(true);
        glowImage = DialogHud.CharDialogImageGlow;
        DialogHud.CharDialogImage.gameObject.GetComponent<Button>().onClick.AddListener(OnImageClick);
        isFloating = true;
    }

    private void OnImageClick()
    {
        isFloating = false;
        DialogHud.CharDialogImage.gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
        DialogHud.CharDialogImage.gameObject.SetActive(false);
        timer = 0;
        CurrentDialog.OnStartDialog();
    }
    void Update()
    {
        if (isFloating)
        {
            timer += Time.deltaTime;
            // Adds an offset to the current y every frame rather than to a fixed base, so the
            // image moves by the running sum of sin(2t)/3.
            float y = (DialogHud.CharDialogImage.gameObject.transform.localPosition.y + Mathf.Sin(timer * 2) / 3);
            float x = DialogHud.CharDialogImage.gameObject.transform.localPosition.x;
            DialogHud.CharDialogImage.gameObject.transform.localPosition = new Vector3(x, y, 0);
            // The glow's alpha pulses between 0 and 1 at twice the speed of the bob.
            float v = Mathf.Abs(Mathf.Sin(timer * 4));
            glowImage.color = new Color(255, 255, 255, v);
        }

        if (isPopping)
        {
            timer += Time.deltaTime;
            if (timer < 0.4f)
            {
                // The scale grows linearly over 0.4 seconds. For example, at timer 0.1 the scale
                // is 0.25, and at 0.4 or later it is fixed at 1.
                float k = Mathf.Lerp(0, 1, timer / 0.4f);
                DialogHud.CharReplicaRoot.localScale = new Vector3(k, k, 1);
            }
            else
            {
                isPopping = false;
                DialogHud.CharReplicaRoot.localScale = new Vector3(1, 1, 1);
            }
        }
    }

    public void ShowFinalReplica()
    {
        isPopping = true;
        timer = 0;
        DialogHud.CharReplicaLabel.text = string.Empty;

        DialogHud.skipCharReplicaButton.gameObject.SetActive(true);
        StartCoroutine(TypeFinalText());
    }

    IEnumerator TypeFinalText()
    {
        DialogHud.skipCharReplicaButton.onClick.AddListener(SkipFinalReplica);
        foreach (char letter in CurrentDialog.finalReplica.ToCharArray())
        {
            DialogHud.CharReplicaLabel.text += letter;
            yield return new WaitForSeconds(0.035f);
        }
        SkipFinalReplica();
    }

    public void SkipFinalReplica()
    {
        StopAllCoroutines();
        DialogHud.CharReplicaLabel.text = CurrentDialog.finalReplica;
        DialogHud.skipCharReplicaButton.onClick.RemoveAllListeners();
        // Once the final line is fully shown, the next click closes the box.
        DialogHud.skipCharReplicaButton.gameObject.GetComponent<Button>().onClick.AddListener(CloseFinalReplica);
    }

    public void CloseFinalReplica()
    {
        DialogHud.CharReplicaRoot.localScale = new Vector3(0, 0, 0);
        DialogHud.skipCharReplicaButton.gameObject.SetActive(false);
        DialogHud.skipCharReplicaButton.onClick.RemoveAllListeners();
        EventMapController.Instance.ShowNextNodeButton();
    }
}
