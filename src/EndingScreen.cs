/*
 * Marks an ending as reached. It blocks the menu, gives the player a resource item with id 514,
 * and fades its CanvasGroup in over one second. Continuing stores this ending's id and the
 * new-line flag in the save for EndingHall, then loads the ending scene through the loading scene.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EndingScreen : MonoBehaviour {

	public int endingResourceID;
	private CanvasGroup cg;
	private float timer = 0;
	
	// Use this for initialization
	void Start () {
		SaveController.Instance.menuBlock = true;
		cg = GetComponent<CanvasGroup> ();

		ItemData data = new ItemData(514, Item.ItemType.Resource, 1);
		EventMapController.Instance.Player.Items.AddEquipment (data);

	}
	
	// Update is called once per frame
	void Update () {
		if (cg != null) {
			timer += Time.deltaTime;
			if (timer < 1.0f) {
				cg.alpha = Mathf.Lerp (0, 1, timer / 1.0f);
			} else {
				cg.alpha = 1;
				// Clearing cg ends all work in Update once the fade is done.
				cg = null;
			}
		}
	}

	public void OnContinueClick(){
		SaveController.Instance.CurrentInfo.enableEndingHall = true;
		SaveController.Instance.CurrentInfo.isNewLine = true;
		SaveController.Instance.CurrentInfo.lastOpenedEndingID = endingResourceID;
		SceneController.Instance.sceneToLoad = SceneToLoad.endingScene;
		SceneManager.LoadScene ("LoadingScene");
	}
}
