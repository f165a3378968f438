/*
 * Saves and quits in two presses. The first press shows the save-name field. The second saves
 * under the typed name and quits the application. OnBackPressed hides the field and returns to the
 * first stage.
 */
using UnityEngine;
using UnityEngine.UI;

public class SaveExitButton : MonoBehaviour
{
    public GameObject saveName;
    InputField input;
    bool nextPressToExit;

    private void Start()
    {
        input = saveName.GetComponent<InputField>();
    }

    public void OnButtonPressed()
    {
        if (!nextPressToExit)
        {
            saveName.SetActive(true);
            nextPressToExit = true;
        }
        else
        {
            SaveController.Instance.SaveGame(false, input.text);
            Application.Quit();
        }
    }

    public void OnBackPressed()
    {
        saveName.SetActive(false);
        nextPressToExit = false;
    }
}
