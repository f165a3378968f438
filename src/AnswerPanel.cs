/*
 * Runs the dialog answer panel. AddAnswers replaces the answer rows and slides the panel down by a
 * distance set by their line counts. Update then widens every row from 0 to 1553. The slide and
 * the widening run one after the other and share timer, which ShowAllAnswers resets when the slide
 * ends. Rows are instantiated from DialogAnswerRef under DialogAnswerRoot and destroyed by
 * ClearAnswers.
 */
using UnityEngine;
using System.Collections.Generic;

public class AnswerPanel : MonoBehaviour
{
    public Transform DialogAnswerRoot;
    public GameObject DialogAnswerRef;

    bool isMoving;
    bool isAcelerating;
    Vector3 startPos;
    Vector3 endPos;
    float timer;
    float acelerationValue;
    float acelerationTimer;
    bool expandingAnswers;

    [HideInInspector] public List<DialogAnswer> Answers = new List<DialogAnswer>(4);
    [HideInInspector] public bool newDialog;

    /// <summary>
    /// This is the panel's closed position; ResetStartPos returns it here and endPos is measured
    /// from it.
    /// </summary>
    Vector3 startLocalPos = new Vector3(0f, -170f, 0f);
    public float openTime = 0.4f;

    void Start()
    {
        ResetStartPos();
    }

    public void ResetStartPos()
    {
        gameObject.transform.localPosition = startLocalPos;
    }

    public void ClearAnswers()
    {
        // Destroys each row object and empties the list so a new set does not pile up; Destroy
        // takes effect at the end of the frame.
        foreach(DialogAnswer dAnswer in Answers)
        {
            Destroy(dAnswer.gameObject);
        }

        Answers.Clear();
    }

    public void AddAnswers(List<DialogNodeAnswer> answers)
    {
        ClearAnswers();

        float lines = 0;

        foreach(DialogNodeAnswer answer in answers)
        {
            // Null entries are skipped and add neither a row nor lines.
            if(answer != null)
            {
                GameObject go = Instantiate(DialogAnswerRef);
                go.transform.SetParent(DialogAnswerRoot);
                go.transform.localPosition = Vector3.zero;
                go.transform.localRotation = Quaternion.identity;
                go.transform.localScale = Vector3.one;

                DialogAnswer dAnswer = go.GetComponent<DialogAnswer>();
                Answers.Add(dAnswer);
                // A row is available only if all three checks pass: items, gold and parameters.
                bool isAvail = answer.PlayerHaveItems() && answer.HaveGold() && answer.HaveParametrs();
                // The values OnCreate returns are summed as the line count that sets the slide
                // distance.
                lines += dAnswer.OnCreate(answer, isAvail, answer.GetFlags(),answer.NeedItems);
                // Rows start hidden at width 0; they are shown and widened only after the slide
                // ends.
                dAnswer.SetWidth(0f);
                go.SetActive(false);
            }
        }

        // The slide begins from wherever the panel is now, which may be partway through an earlier
        // slide.
        startPos = gameObject.transform.localPosition;
        // Measured from the fixed start, not the current position, e.g. lines = 2 gives y = -170 - 250
        // = -420.
        endPos = startLocalPos - (new Vector3(0f, 125f * lines, 0f));
        StartMovement();
    }

    public void MarkAnswersInactive()
    {
       // Plays a click, then marks every current row inactive.
       EventMapController.Instance.uiSounds.PlayClick();
       foreach(DialogAnswer dAnswer in Answers)
       {
           dAnswer.MarkInactive();
       }
    }

    void ShowAllAnswers(bool show)
    {
        foreach(DialogAnswer dAnswer in Answers)
        {
            dAnswer.gameObject.SetActive(show);
        }
            
        expandingAnswers = true;
        timer = 0f;
    }

    void StartMovement()
    {
        timer = 0f;
        isMoving = true;
        isAcelerating = true;
        acelerationValue = 0f;
        acelerationTimer = 0f;
    }

    void Update()
    {
        if(isMoving)
        {
            timer += Time.deltaTime;
            // Lerps over openTime seconds; with openTime 0.4, at 0.1 s the panel is a quarter of
            // the way down.
            if(timer < openTime)
            {
                gameObject.transform.localPosition = Vector3.Lerp(startPos, endPos, timer/ openTime);
            }
            else
            {
                isMoving = false;
                // Resets timer to 0 and starts widening; in this same frame, the widening block
                // below already adds this frame's deltaTime.
                ShowAllAnswers(true);
                gameObject.transform.localPosition = endPos;
            }
        }

        if(expandingAnswers)
        {
            timer += Time.deltaTime;
            if(timer < 0.25f)
            {
                // Width grows linearly to 1553 over 0.25 s, so at 0.125 s it is 776.5.
                float w = Mathf.Lerp(0f, 1553, timer / 0.25f);
                foreach (DialogAnswer dAnswer in Answers)
                {
                    dAnswer.SetWidth(w);
                }
            }
            else
            {
                expandingAnswers = false;
                timer = 0f;
                foreach(DialogAnswer dAnswer in Answers)
                {
                    // The last frame may stop short of 1553, so narrower rows snap to full width;
                    // rows already at 1500 or more keep their width.
                    if(dAnswer.GetWidth() < 1500f)
                    {
                        dAnswer.SetWidth(1553);
                    }
                }
            }
        }
    }
}
