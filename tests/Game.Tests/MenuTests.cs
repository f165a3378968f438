using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuTests : TestEngine
{
	static void Click(string path)
	{
		GameObject.Find(path).GetComponent<Button>().onClick.Invoke();
	}

	static void StoreSave(string name, SceneToLoad toLoad)
	{
		var info = new PlayerSaveInfo { SaveName = name, activeNodeName = name, toLoad = toLoad };
		var writer = new StringWriter();
		new XmlSerializer(typeof(PlayerSaveInfo)).Serialize(writer, info);
		PlayerPrefs.SetString(name, writer.ToString());
		var list = new StringWriter();
		List<string> saves = PlayerPrefs.HasKey("Saves")
			? (List<string>)new XmlSerializer(typeof(List<string>)).Deserialize(new StringReader(PlayerPrefs.GetString("Saves")))
			: new List<string>();
		saves.Add(name);
		new XmlSerializer(typeof(List<string>)).Serialize(list, saves);
		PlayerPrefs.SetString("Saves", list.ToString());
	}

	[Fact]
	public void FirstStartPicksTheLargestDisplayAndLoadsTheAutosave()
	{
		Display.displays = new[] { new Display(1680, 1050), new Display(2560, 1440) };
		StoreSave("autosave", SceneToLoad.lobby);

		EngineHost.LoadScene("MainMeny");
		EngineHost.RunFrames(2);

		Assert.Equal(2560, Screen.width);
		Assert.True(Screen.fullScreen);
		Assert.True(PlayerPrefs.HasKey("very_first_run"));
		Assert.Equal(LanguageCode.RU, Language.CurrentLanguage());
		Assert.Equal("StarStoryEn", DataBaseManager.GetDBName());
		Assert.Equal("autosave", SaveController.Instance.CurrentInfo.SaveName);

		// A later start keeps the resolution the player has.
		Display.displays = new[] { new Display(1280, 1024) };
		Screen.SetResolution(1920, 1080, false);
		GameHost.Setup(persistentPath);
		EngineHost.LoadScene("MainMeny");
		EngineHost.RunFrames(2);
		Assert.Equal(1920, Screen.width);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void SaveListLoadsAndRemovesSaves()
	{
		StoreSave("first", SceneToLoad.lobby);
		StoreSave("second", SceneToLoad.globalMap);
		EngineHost.LoadScene("MainMeny");
		EngineHost.RunFrame();

		Click("Canvas/Menu/KrevetRoot/Saves");
		EngineHost.RunFrame();
		Transform root = GameObject.Find("Canvas/SavesRoot").transform;
		Assert.Equal(new[] { "first", "second" }, root.GetComponentsInChildren<SaveElement>().Select(e => e.Label.text));

		root.GetChild(0).Find("Remove").GetComponent<Button>().onClick.Invoke();
		EngineHost.RunFrame();
		Assert.False(PlayerPrefs.HasKey("first"));
		Assert.Equal(new[] { "second" }, root.GetComponentsInChildren<SaveElement>().Select(e => e.Label.text));

		root.GetChild(0).GetComponent<Button>().onClick.Invoke();
		EngineHost.RunFrame();
		Assert.Equal("LoadingScene", SceneManager.GetActiveScene().name);
		Assert.Equal("second", SaveController.Instance.CurrentInfo.SaveName);
		Assert.Equal(SceneToLoad.globalMap, SceneController.Instance.sceneToLoad);
		Assert.Empty(EngineHost.Exceptions);
	}

	[Fact]
	public void NewGameAsksThenStartsTheTemplateOnTheMap()
	{
		EngineHost.LoadScene("MainMeny");
		EngineHost.RunFrame();

		Click("Canvas/Menu/KrevetRoot/NewGame");
		ConfirmScreen confirm = Object.FindObjectOfType<ConfirmScreen>();
		Assert.Equal(Language.Get("confirm_question_new"), confirm.question.text);
		Click("Canvas/Menu/Confirm/Yes");
		EngineHost.RunFrame();
		Assert.Equal("LoadingScene", SceneManager.GetActiveScene().name);

		Assert.True(EngineHost.RunUntil(() => SceneManager.GetActiveScene().name == "GlobalMap", 200));
		PlayerSaveInfo template = GlobalGameSettings.Load().Player;
		PlayerSaveInfo current = SaveController.Instance.CurrentInfo;
		Assert.Equal(template.TravelItems.Select(i => i.ItemId), current.TravelItems.Select(i => i.ItemId));
		Assert.Equal(template.UnitParametrs.Count, current.UnitParametrs.Count);
	}
}
