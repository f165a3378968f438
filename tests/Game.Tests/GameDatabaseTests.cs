/*
 * Reads the shipped SQLite database through DataBaseManager, together with the language tables.
 * Checks cover typed rows of each kind, the new-game template, the map's main branch, and every
 * name, description and literal text key resolving to a text. A key with no text comes back
 * unchanged, so any result that still looks like a key marks a missing text. Kinds lists the row
 * kinds to enumerate. The language test restores English in finally so that later tests read
 * English.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The shipped game database (SQLite, read through DataBaseManager) and the text table.
/// </summary>
public class GameDatabaseTests : TestEngine
{
	/// <summary>
	/// Every DataType except ReciepeElement; each must have at least one row, and the text check
	/// skips Dialog as well.
	/// </summary>
	static readonly DataType[] Kinds = ((DataType[])Enum.GetValues(typeof(DataType))).Where(t => t != DataType.ReciepeElement).ToArray();

	[Fact]
	public void GetElementReadsEachKindOfShippedRow()
	{
		// English is set first because the names below are compared as English text.
		Language.SwitchLanguage(LanguageCode.EN);
		var pistol = (Equipment)DataBaseManager.GetElement(38, DataType.Equipment);
		Assert.Equal("Pistol", pistol.GetName());
		// The pistol has exactly one active effect, which deals neutral damage.
		Assert.Equal(UnitParametrs.DamageNeutral, pistol.GetActiveEffects().Single().StatID);
		var rifle = (Equipment)DataBaseManager.GetElement(41, DataType.Equipment);
		Assert.True(rifle.Rechargable);
		Assert.Equal(new[] { 10, 1 }, new[] { rifle.chargeResourceID, rifle.chargeResourceCost });
		var goodwill = (Resource)DataBaseManager.GetElement(175, DataType.Resources);
		Assert.Equal(ResourceSpecialType.character, goodwill.specialType);
		Assert.True(goodwill.specialItem);
		var recipe = (Reciepe)DataBaseManager.GetElement(5, DataType.Reciepe);
		Assert.Equal(new[] { 1, 2 }, recipe.UnlockRequirement);
		// Each cost is formatted as id:count:isEquip. Recipe 5 costs 5 of resource 11 and 1 of
		// equipment 38.
		Assert.Equal(new[] { "11:5:False", "38:1:True" }, recipe.GetResourceCost().Select(p => p.ResourceId + ":" + p.Count + ":" + p.isEquip));
		Assert.Equal(11, ((Program)DataBaseManager.GetElement(1, DataType.Program)).GetResourceCost().Single().ResourceId);
		Assert.Equal(3, ((Gear)DataBaseManager.GetElement(1, DataType.Gear)).MaxCount);
		Assert.Equal(UnitParametrs.HpMax, ((PassiveEffect)DataBaseManager.GetElement(1, DataType.PassiveEffect)).StatID);
		Assert.True(((ActiveEffect)DataBaseManager.GetElement(2, DataType.ActiveEffect)).IsSelf);
		Assert.Equal(BaseImprovementType.MaxKnowledge, ((BaseImprovement)DataBaseManager.GetElement(1, DataType.BaseImprovement)).Type);
		var locked = (Case)DataBaseManager.GetElement(1, DataType.Cases);
		Assert.True(locked.needKey);
		// The drop chances of case 1 add up to 100.
		Assert.Equal(100, locked.canDropList.Sum(i => i.chance));
		Assert.Equal(2, ((InteractiveObject)DataBaseManager.GetElement(2, DataType.InteractiveObject)).canDropList.Count);

		var dialog = (Dialog)DataBaseManager.GetElement(1, DataType.Dialog);
		Assert.IsType<DialogNodeStart>(dialog.FindNode(0));
		Assert.Equal("Only wind and dunes around. Time to go.", ((DialogNodeReplica)dialog.FindNode(1)).Text);
		Assert.Equal("First stop", dialog.Name);

		foreach (DataType kind in Kinds)
			Assert.NotEmpty(DataBaseManager.GetElements(kind));
	}

	[Fact]
	public void NewGameTemplateAndMapLoadAndNameShippedRows()
	{
		// The new-game template: 100 max HP, the pistol as default weapon, and starting items that
		// all resolve to rows with a nonzero ID.
		GlobalGameSettings settings = GlobalGameSettings.Load();
		Assert.Equal(100, settings.Player.UnitParametrs.Single(p => p.Parametrs == UnitParametrs.HpMax).Value);
		Assert.Equal("Pistol", DataBaseManager.GetElement(settings.DefaultWeapon, DataType.Equipment).GetName());
		foreach (ItemData item in settings.Player.TravelItems)
			Assert.NotEqual(0, DataBaseManager.GetElement(item.ItemId, Item.ItemTypeToDataType(item.Type)).GetId());

		List<MapNode> nodes = GlobalMapNew.Load().GetMainBranch().nodeList;
		// The first stop of the main branch is a save point. Every stop's dialog exists, and its
		// name has a text because Get returns a different string.
		Assert.True(nodes[0].isSave);
		foreach (MapNode node in nodes)
		{
			Assert.NotNull(DataBaseManager.GetElement(node.dialogID, DataType.Dialog));
			Assert.NotEqual(node.NodeName, Language.Get(node.NodeName));
		}

		// Every name and description that a shipped row gives, and every key that src/ passes as a
		// literal, has its text: a key without one comes back as it is.
		var texts = Kinds.Where(t => t != DataType.Dialog).SelectMany(t => DataBaseManager.GetElements(t))
			.SelectMany(e => new[] { e.GetName(), e.GetDescription() }).ToList();
		// The src folder is looked up beside whatever path GameHost.FindAssets returns.
		string src = Path.Combine(Path.GetDirectoryName(GameHost.FindAssets()), "src");
		foreach (string file in Directory.GetFiles(src, "*.cs", SearchOption.AllDirectories))
			texts.AddRange(Regex.Matches(File.ReadAllText(file), "Language\\.Get\\s*\\(\\s*\"([^\"]+)\"").Cast<Match>().Select(m => Language.Get(m.Groups[1].Value)));
		// A text counts as an untranslated key when it is lowercase letters and digits with at
		// least one underscore. For example, no_such_key is caught and Main menu is not.
		Assert.DoesNotContain(texts, t => Regex.IsMatch(t, "^[a-z0-9]+_[a-z0-9_]+$"));
	}

	[Fact]
	public void LanguageGivesTextsOfTheCurrentLanguageAndTellsLabels()
	{
		var label = new GameObject("Label");
		label.AddComponent<Text>();
		// UGUILocalizeM2H updates the label on each language switch with no further call.
		label.AddComponent<UGUILocalizeM2H>().key = "menu_button";
		try
		{
			Language.SwitchLanguage(LanguageCode.EN);
			Assert.Equal("Main menu", label.GetComponent<Text>().text);
			Language.SwitchLanguage(LanguageCode.RU);
			Assert.Equal(LanguageCode.RU, Language.CurrentLanguage());
			Assert.Equal("Главное меню", label.GetComponent<Text>().text);
			// Naming the Localisation sheet gives the same text as the plain lookup.
			Assert.Equal("Главное меню", Language.Get("menu_button", "Localisation"));
			Assert.Equal("Вокруг только ветер и дюны. Пора в путь.", ((DialogNodeReplica)((Dialog)DataBaseManager.GetElement(1, DataType.Dialog)).FindNode(1)).Text);
			// A missing key comes back as it is; both empty and null give an empty string.
			Assert.Equal("no_such_key", Language.Get("no_such_key"));
			Assert.Equal(string.Empty, Language.Get(string.Empty));
			Assert.Equal(string.Empty, Language.Get(null));
		}
		finally
		{
			// Runs even when an assertion fails, so later tests still start in English.
			Language.SwitchLanguage(LanguageCode.EN);
		}
	}
}
