/*
 * Keeps one instance, across scene loads, that holds which scene to load. A later copy destroys
 * its own GameObject in Awake.
 */
using UnityEngine;
using System.Xml.Serialization;
using UnityEngine.SceneManagement;

public class SceneController : MonoBehaviour
{
    public SceneToLoad sceneToLoad = SceneToLoad.globalMap;

    public static SceneController Instance { get; set; }

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
            return;
        }

        DontDestroyOnLoad(this);


        Instance = this;
    }

}
