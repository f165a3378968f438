/*
 * Runs the in-game escape menu, which locks player input while it is open and switches between its
 * load, save, settings and confirm panels. Start shows the load-last button only when a last save
 * can be found, and a short coroutine sets the ending hall button from the current save info.
 * OnContinue releases the input lock, clears SaveController's escShown flag and destroys the menu.
 * Exit and new game go through the confirm panel, which each panel button hides again.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EscapeMenu : MonoBehaviour {
    /// <summary>
    /// KrevetRoot is optional and every use checks it for null; it is shown with the load, save and
    /// confirm panels and hidden only with settings.
    /// </summary>
    public GameObject KrevetRoot;
    public GameObject loadScreen;
    public GameObject saveScreen;
    public GameObject settingsScreen;
    public AudioSource aSource;
    public GameObject loadLastButton;
    public GameObject endingHallButton;
    public GameObject endingHallPrefab;

    public ConfirmScreen confirm;

    void Start()
    {
        // The lock set here is released in OnContinue.
        if (InputKeysController.Instance != null)
            InputKeysController.Instance.inputLocked = true;
        if (loadLastButton != null)
        {
            // The button starts hidden and is shown only when two PlayerPrefs keys exist:
            // last_save_name, and a key named by its value (e.g. if it holds "slot3", key "slot3"
            // must also exist).
            loadLastButton.SetActive(false);
            if (PlayerPrefs.HasKey("last_save_name") && PlayerPrefs.HasKey(PlayerPrefs.GetString("last_save_name")))
                loadLastButton.SetActive(true);
        }

        StartCoroutine(DelayAndCheckEHall());
    }
    IEnumerator DelayAndCheckEHall() {
        yield return new WaitForSeconds(0.03f);
        // The flag is read once, so a later change to enableEndingHall does not update the button
        // while this menu stays open.
        if (SaveController.Instance.CurrentInfo.enableEndingHall == true)
            endingHallButton.SetActive(true);
        else
            endingHallButton.SetActive(false);
    }

    public void OnEndingHallClick() {
        // In the main menu scene the hall is reached through LoadingScene with sceneToLoad set to
        // endingScene; in GlobalMap or LobbyScene it is spawned over this menu; in any other scene
        // the click does nothing.
        if (SceneManager.GetActiveScene().name == "MainMeny") {
            SaveController.Instance.CurrentInfo.isNewLine = false;
            SceneController.Instance.sceneToLoad = SceneToLoad.endingScene;
            SceneManager.LoadScene("LoadingScene");
        }
        else if (SceneManager.GetActiveScene().name == "GlobalMap" || SceneManager.GetActiveScene().name == "LobbyScene")
            InstantiateHall();
    }

    void InstantiateHall() {
        GameObject g = Instantiate(endingHallPrefab);
        // SetParent keeps the world position by default, so position and scale are reset below,
        // and SetAsLastSibling draws the hall above the menu's other children.
        g.transform.SetParent(transform);
        g.transform.SetAsLastSibling();
        g.GetComponent<RectTransform>().sizeDelta = new Vector2(3840,0);
        g.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        g.transform.localScale = Vector3.one;
    }

    public void OnSteamClick()
    {
        // Opens the store page, as a web link when noSteamVersion is set and through the client
        // protocol otherwise.
        if (SteamManager.GetInstance().noSteamVersion)
            Application.OpenURL("http://store.steampowered.com/app/STEAM_APP_ID/Star_Story_The_Horizon_Escape/");
        else
            Application.OpenURL("steam://store/STEAM_APP_ID");
    }
    public void OnMailClick()
    {
        Application.OpenURL("mailto:contact@studio.example");
    }
    public void OnFacebookClick()
    {
        Application.OpenURL("https://www.facebook.com/ExampleStudio");
    }
    public void OnTwitterClick()
    {
        Application.OpenURL("https://twitter.com/ExampleStudio");
    }
    public void OnSteamGroupClick()
    {
        Application.OpenURL("http://steamcommunity.com/groups/ExampleStudio");
    }
    public void OnSiteClick()
    {
        Application.OpenURL("http://studio.example/");
    }


    public void OnContinue()
    {
        if (aSource)
            aSource.Play();
        SaveController.Instance.escShown = false;
        if (InputKeysController.Instance != null)
            InputKeysController.Instance.inputLocked = false;
        Destroy(gameObject);
    }

    public void OnLoadLast() {
        // Loads the save whose name Start checked before showing this button.
        SaveController.Instance.Load(PlayerPrefs.GetString("last_save_name"));
    }

    public void OnLoadClicked()
    {
        // Every panel button hides the confirm panel first, so only one panel shows at a time.
        confirm.gameObject.SetActive(false);
        if (aSource)
            aSource.Play();
        loadScreen.SetActive(true);
        settingsScreen.SetActive(false);
        if (KrevetRoot!=null)
            KrevetRoot.SetActive(true);

        if (saveScreen != null) {
            // The save screen gets OnDontRewriteClicked before it is hidden, here and in
            // OnSettingsClicked.
            saveScreen.GetComponent<SaveGameScreen>().OnDontRewriteClicked();
            saveScreen.SetActive(false);
        }
    }
    public void OnSaveClicked()
    {
        confirm.gameObject.SetActive(false);
        // Without a save screen the click only hides the confirm panel.
        if (saveScreen != null)
        {
            if (aSource)
                aSource.Play();
            loadScreen.SetActive(false);
            settingsScreen.SetActive(false);

            if (KrevetRoot != null)
                KrevetRoot.SetActive(true);
            saveScreen.SetActive(true);
            // SetupSavingScene is called after the screen is activated.
            saveScreen.GetComponent<SaveGameScreen>().SetupSavingScene();
        }
    }

    public void OnSettingsClicked()
    {
        confirm.gameObject.SetActive(false);
        if (aSource)
            aSource.Play();
        settingsScreen.SetActive(true);

        if (KrevetRoot != null)
            KrevetRoot.SetActive(false);
        // If the settings screen has a CanvasGroup, it is made fully visible, interactable and
        // raycast-blocking, whatever state it was left in.
        CanvasGroup cg = settingsScreen.GetComponent<CanvasGroup>();
        if (cg != null)
        {
            cg.alpha = 1.0f;
            cg.interactable = true;
            cg.blocksRaycasts = true;
        }

        loadScreen.SetActive(false);
        if (saveScreen != null)
        {
            saveScreen.GetComponent<SaveGameScreen>().OnDontRewriteClicked();
            saveScreen.SetActive(false);
        }
    }
    public void OnNewGame()
    {
        if (aSource)
            aSource.Play();
        SaveController.Instance.OnStartNewGame();
    }
    public void NewGameConfirm()
    {
        // The confirm panel is given the NewGame type; ExitConfirm does the same with Exit.
        confirm.gameObject.SetActive(true);
        confirm.SetupConfirmScreen(ConfirmType.NewGame);

        loadScreen.SetActive(false);
        if (saveScreen != null)
            saveScreen.SetActive(false);
        settingsScreen.SetActive(false);

        if (KrevetRoot != null)
            KrevetRoot.SetActive(true);
    }


    public void OnExit()
    {
        StartCoroutine(DelayAndExit());
    }
    IEnumerator DelayAndExit() {
        // The analytics end-session call and the LobbyScene autosave under the name "autosave"
        // both run before the 0.4 s wait and the quit.
        if (StarStoryAnalytics.Instance != null)
            StarStoryAnalytics.Instance.SendEndSession();
        if (SceneManager.GetActiveScene().name == "LobbyScene")
            SaveController.Instance.SaveGame(false, "autosave");
        yield return new WaitForSeconds(0.4f);
        Application.Quit();
    }
    public void ExitConfirm()
    {
        confirm.gameObject.SetActive(true);
        confirm.SetupConfirmScreen(ConfirmType.Exit);

        loadScreen.SetActive(false);
        if (saveScreen != null)
            saveScreen.SetActive(false);
        settingsScreen.SetActive(false);

        if (KrevetRoot != null)
            KrevetRoot.SetActive(true);
    }
}
