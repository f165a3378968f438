/*
 * Queues floating notification icons and plays them in turn. Each PushMessage overload creates an
 * inactive prefab instance under this object, fills it through DamageIconElement.OnCreate and adds
 * it to the list. Each frame, Update starts a message when it is first in the list or when the one
 * before it has run longer than minimalPause. A started message rises by disappearHeight over
 * disappearTime and fades near the end. It is destroyed once its timer passes disappearTime.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A plain data holder that groups the text, sprite, count and colour of one message.
/// </summary>
public class MessageJourney
{
    public Sprite image;
    public string text;
    public int count;
    public Color color;

    public MessageJourney(string txt, Sprite img, int value, Color clr)
    {
        image = img;
        text = txt;
        count = value;
        color = clr;
    }
}

public class ResourcePopup : MonoBehaviour
{
    public GameObject damagePrefab;
    public float disappearTime;
    public float minimalPause;
    public float disappearHeight;
    public DamageEffectIcon[] effectIcons;

    bool isMoving = false;

    Vector3 positionStart;
    Vector3 positionEnd;

    float timer;
    float disStartTimer;

    List<DamageIconElement> messageList = new List<DamageIconElement>();

    private void Start()
    {
        // The fade starts at 60% of disappearTime. For example, with disappearTime 2 the fade
        // begins at 1.2 s.
        disStartTimer = disappearTime * .6f;
        positionStart = Vector3.zero;
        // Messages travel in local space from this object's origin straight up by disappearHeight.
        positionEnd = positionStart + new Vector3(0, disappearHeight);
    }

    public void PushMessage(Item it, int value)
    {
        Sprite sprite = Resources.Load<Sprite>(it.ImagePath);
        // The load is done first with the item's path. An empty path swaps in a fixed box icon
        // instead.
        if (string.IsNullOrEmpty(it.ImagePath))
            sprite = Resources.Load<Sprite>("Icons/ItemIcons/box_t_03");
        Color color = new Color(255, 255, 255, 255);
        GameObject go = Instantiate(damagePrefab);
        go.transform.SetParent(this.gameObject.transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        DamageIconElement message = go.GetComponent<DamageIconElement>();
        message.OnCreate(it.GetName(), value, sprite, color);
        // The message stays hidden until Update's scheduling starts it.
        go.SetActive(false);
        messageList.Add(message);
    }

    public void PushMessage(string name, int count, string imgPath)
    {
        Sprite sprite = Resources.Load<Sprite>(imgPath);
        Color color = new Color(255, 255, 255, 255);
        GameObject go = Instantiate(damagePrefab);
        go.transform.SetParent(this.gameObject.transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        DamageIconElement message = go.GetComponent<DamageIconElement>();
        message.OnCreate(name, count, sprite, color);
        go.SetActive(false);
        messageList.Add(message);
    }

    public void PushMessage(UnitParametrs param, int value)
    {
        Sprite sprite = null;
        Color color = new Color(0, 0, 0);

        // The last matching effect icon wins. With no match, the sprite stays null and the text is
        // black.
        foreach (DamageEffectIcon icon in effectIcons)
        {
            if (icon.effect == param)
            {
                color = icon.textColor;
                sprite = icon.icon;
            }
        }

        GameObject go = Instantiate(damagePrefab);
        go.transform.SetParent(this.gameObject.transform);
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        DamageIconElement message = go.GetComponent<DamageIconElement>();
        message.OnCreate(PassiveEffect.GetEffectName(param), value, sprite, color);
        go.SetActive(false);
        messageList.Add(message);

    }

    public void ShowMessages()
    {
    }

    void StartMovement()
    {
        isMoving = true;
        timer = 0;
    }

    private void Update()
    {
        if (messageList.Count > 0)
        {
            float delta = Time.deltaTime;
            for (int i = 0; i < messageList.Count; i++)
            {

                // After removal, i-- makes the element that shifted into index i get handled in
                // the same pass.
                if (messageList[i].timer > disappearTime)
                {
                    Destroy(messageList[i].gameObject);
                    messageList.RemoveAt(i);
                    i--;
                    continue;
                }
                // A positive timer marks a running message. It keeps advancing whatever the other
                // messages are doing.
                if (messageList[i].timer > 0)
                {
                    messageList[i].timer += delta;
                    messageList[i].gameObject.transform.localPosition = Vector3.Lerp(positionStart, positionEnd, messageList[i].timer / disappearTime);

                    if (messageList[i].timer > disStartTimer)
                    {
                        // Alpha falls from 1 to 0 over 0.4 s after disStartTimer, so 0.2 s past
                        // that point gives 0.5. Mathf.Lerp clamps, so alpha then stays at 0.
                        messageList[i].cGroup.alpha = Mathf.Lerp(1f, 0f, (messageList[i].timer - disStartTimer) / 0.4f);
                    }
                }
                else if (messageList[i].timer == 0)
                {
                    // A zero timer means the message is waiting. The head of the list starts at
                    // once.
                    if (i == 0)
                    {
                        messageList[i].gameObject.SetActive(true);
                        messageList[i].timer += delta;
                        messageList[i].gameObject.transform.localPosition = Vector3.Lerp(positionStart, positionEnd, messageList[i].timer / disappearTime);
                        continue;
                    }
                    // Later messages wait until the one before has run longer than minimalPause.
                    // With minimalPause 0.3, each message starts about 0.3 s after its
                    // predecessor.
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
