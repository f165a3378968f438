using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The loading screen's script: once the screen has run for its time, it loads the scene that
/// SceneController.sceneToLoad names (its values are the scenes' build indices).
/// </summary>
public class LoadingScene : MonoBehaviour
{
	public float time;

	IEnumerator Start()
	{
		yield return new WaitForSeconds(time);
		SceneManager.LoadScene((int)SceneController.Instance.sceneToLoad);
	}
}
