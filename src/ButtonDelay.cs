/*
 * Locks its Button for a little over half a second after a click, counting the time in Update
 * before re-enabling it, so rapid repeat clicks are dropped.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonDelay : MonoBehaviour {

    private Button button;

    private float timer = 0;
    private bool isDelay = false;

    private void Start() {
        // Needs a Button on the same GameObject; the click listener is attached here.
        button = GetComponent<Button>();
        button.onClick.AddListener(OnClick);
    }

    private void Update() {
        if (isDelay) {
            timer += Time.deltaTime;
            if (timer > 0.5f) {
                isDelay = false;
                button.interactable = true;
            }
        }
    }

    private void OnClick() {
        if (!isDelay) {
            isDelay = true;
            timer = 0;
            button.interactable = false;
        }
    }
}
