/*
 * Plays the death screen. ShowYouDied runs only when no battle is running and the blocker is
 * hidden; it closes the dialog, raises the blocker and starts a timer. Update then fades the
 * screen in over two seconds, and the button's click marks a new line in the save and loads the
 * global map.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class JourneyDeathScript : MonoBehaviour
{
	public Image youDiedBack;
	public GameObject blocker;
	public GameObject youDiedButton;
	public Text youDiedText;

	bool showingDied;
	float youDiedTimer;

	public void OnButtonClick()
	{
		SaveController.Instance.CurrentInfo.isNewLine = true;
		SceneManager.LoadScene("GlobalMap");
	}

	// Update is called once per frame
	void Update()
	{
		if(showingDied)
		{
			youDiedTimer += Time.deltaTime;
			if(youDiedTimer < 2f)
			{
				// Backdrop alpha climbs from 0 to 0.9 over both seconds, but the text only starts
				// at 1 s, so at 1.5 s the backdrop is at 0.675 and the text at 0.5.
				float backAlpha = Mathf.Lerp(0f,0.9f,youDiedTimer/2f);
				youDiedBack.color = new Color(255f,255f,255f,backAlpha);
				if(youDiedTimer > 1f)
				{
					float textAlpha = Mathf.Lerp(0f,1f,youDiedTimer-1f);
					youDiedText.color = new Color(255f,255f,255f,textAlpha);
				}
			}
			else
			{
				// The fade branch never reaches its end values, so they are set exactly here
				// before the flag is cleared.
				youDiedText.color = new Color(255f,255f,255f,1f);
				youDiedButton.SetActive(true);
				youDiedBack.color = new Color(255f,255f,255f,0.9f);
				showingDied = false;
			}
		}
	}

	public void ShowYouDied()
	{
                if (!DialogController.Instance.DialogHud.battleController.IsRunningBattle() && !blocker.activeSelf)
                {
                    DialogController.Instance.DialogHud.answerPanel.ClearAnswers();
		    DialogController.Instance.DialogHud.CloseDialog();
		    youDiedBack.gameObject.SetActive(true);
		    youDiedTimer = 0f;
                    showingDied = true;
                    blocker.SetActive(true);
                    
                    if(StarStoryAnalytics.Instance!=null)
                    {
			StarStoryAnalytics.Instance.SendDeath();
		    }
                }
        }
}
