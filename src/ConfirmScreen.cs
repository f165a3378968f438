/*
 * Shows a yes/no dialog: SetupConfirmScreen stores the ConfirmType and shows the localized
 * question for it. OnYesClicked later forwards that stored type to the EscapeMenu found on this
 * object or a parent. Either button hides the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class ConfirmScreen : MonoBehaviour {

    public Text question;

    public ConfirmType type;

	public void SetupConfirmScreen(ConfirmType tp) 
    {
        Debug.Log("type confirm " + tp);
        type = tp;
        switch (tp)
        {
            case ConfirmType.NewGame:
                question.text = Language.Get("confirm_question_new");
                break;
            case ConfirmType.Exit:
                question.text = Language.Get("confirm_question_exit");
                break;
        }
	}

    public void OnYesClicked()
    {
        // The Yes action needs an EscapeMenu on this object or one of its ancestors.
        EscapeMenu escapeMenu = GetComponentInParent<EscapeMenu>();
        switch (type)
        {
            case ConfirmType.Exit:
                escapeMenu.OnExit();
                break;

            case ConfirmType.NewGame:
                escapeMenu.OnNewGame();
                break;
        }

        gameObject.SetActive(false);
    }

    public void OnNoClicked()
    {
        gameObject.SetActive(false);
    }
}
