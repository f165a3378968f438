/*
 * Queues popup rows and plays them one after another, each rising and fading out. PushDamage
 * builds each row hidden, with timer at zero. ShowDamage marks the queued rows as ready to play.
 * Update then starts the first row at once and starts each later row once the row before it has
 * run longer than minimalPause. Running rows move from positionStart to positionEnd over
 * disappearTime, fade during the last 40 percent of that time, and are destroyed once their timer
 * passes disappearTime. Start must run before any row animates, because it computes both end
 * positions and the fade start.
 */
using System.Collections.Generic;
using UnityEngine;

public class DamagePopup : MonoBehaviour {

    public GameObject contentHolder;
    public GameObject damagePrefab;
    public CanvasGroup canvasGroup;
    public float disappearTime; // Время исчезновения одного элемента
    public float disappearHeight; // Дистанция, которую проходят элементы
    public float minimalPause; // Минимальная пауза перед появлнием следующего элемента
    [HideInInspector]
    public bool isPlayer;

    [HideInInspector]
    Dictionary<ActiveEffect, int> pendingList = new Dictionary<ActiveEffect, int>();
    List<DamageIconElement> messageList = new List<DamageIconElement>();
    List<GameObject> objList = new List<GameObject>();
    private bool isMoving;
    private Vector3 positionStart;
    private Vector3 positionEnd;
    private float timer;
    private float disStartTimer; // Позиция в таймере, когда начнется исчезновение
    void Start()
    {
        // 0.6 leaves the last 40 percent of disappearTime for the fade; e.g. disappearTime 2 fades
        // rows from 1.2 s to 2 s.
        disStartTimer = disappearTime * 0.6f;
        positionStart = contentHolder.transform.localPosition;
        // The end point lies disappearHeight above contentHolder's starting local position.
        positionEnd = positionStart + new Vector3(0, disappearHeight, 0);
    }

    public void PushDamage(ActiveEffect ef, int value)
    {
        GameObject obj = Instantiate(damagePrefab);
        // The row is parented to this object and reset to zero offset, identity rotation and unit
        // scale, so the prefab's own transform does not carry over.
        obj.transform.SetParent(gameObject.transform);
        obj.transform.localPosition = Vector3.zero;
        obj.transform.localRotation = Quaternion.identity;
        obj.transform.localScale = Vector3.one;
        DamageIconElement elem = obj.GetComponent<DamageIconElement>();
        elem.OnCreate(ef, value);

        elem.isShowing = false;
        // The row stays inactive, with isShowing false, so Update skips it until ShowDamage;
        // OnCreate has already zeroed its timer.
        obj.SetActive(false);
        messageList.Add(elem);
    }


    public void ShowDamage()
    {
        // Rows already running are flagged too, which changes nothing for them, since only rows
        // with timer zero check the flag.
        foreach(var it in messageList)
        {
            it.isShowing = true;
        }
    }

    private void StartMovement()
    {
        isMoving = true;
    }
    void Update()
    {
        if (messageList.Count > 0)
        {
            float delta = Time.deltaTime;
            for (int i = 0; i < messageList.Count; i++)
            {
                // Сообщение полностью отыграло, надо удалить
                if (messageList[i].timer > disappearTime)
                {
                    // Removing at i and then decrementing i makes the loop revisit index i, which
                    // now holds the next row.
                    Destroy(messageList[i].gameObject);
                    messageList.RemoveAt(i);
                    i--;
                }
                // Сообщение анимируется, двигаем
                else if (messageList[i].timer > 0)
                {
                    // Once timer is above zero it keeps advancing every frame, regardless of
                    // isShowing.
                    messageList[i].timer += delta;
                    messageList[i].gameObject.transform.localPosition = Vector3.Lerp(positionStart, positionEnd, messageList[i].timer / disappearTime);

                    if (messageList[i].timer > disStartTimer)
                    {
                        // Alpha falls from 1 to 0 over the rest of disappearTime, reaching 0 at
                        // removal.
                        messageList[i].cGroup.alpha = Mathf.Lerp(1, 0, (messageList[i].timer - disStartTimer) / (disappearTime - disStartTimer));
                    }
                }
                else if (messageList[i].timer == 0 && messageList[i].isShowing)
                {
                    // Removals shift the list down, so index 0 is always the oldest row still
                    // present, and it starts at once.
                    if (i == 0)
                    {
                        messageList[i].gameObject.SetActive(true);
                        // Adding delta right away moves timer off zero, so from the next frame
                        // this row takes the animating branch.
                        messageList[i].timer += delta;
                        messageList[i].gameObject.transform.localPosition = Vector3.Lerp(positionStart, positionEnd, messageList[i].timer / disappearTime);
                    }
                    else
                    {
                        // A row with timer zero ahead of this one also blocks it, so rows start
                        // strictly in queue order, each a little over minimalPause after the
                        // previous one.
                        if (messageList[i - 1].timer > minimalPause)
                        {
                            messageList[i].gameObject.SetActive(true);
                            messageList[i].timer += delta;
                            messageList[i].gameObject.transform.localPosition = Vector3.Lerp(positionStart, positionEnd, messageList[i].timer / disappearTime);
                        }
                    }
                }
            }
        }
    }
}
