/*
 * Checks the content database path: each editable kind is added through DataBaseManager, read back
 * from PostgreManager, edited, saved, read again and removed. Global settings and the global map
 * are saved to Postgres, read back raw, and restored in a finally block. A resource edit is then
 * copied into the per-test game database, after first checking that a copy against an unreachable
 * server throws and leaves the game database readable. The constructor copies the shipped assets
 * under persistentPath and resets EngineHost onto that copy, and both it and Dispose clear
 * DataBaseManager.SQLiteManager.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The content database (PostgreSQL, reached through the PG* environment that .ci/run sets): edits
/// through DataBaseManager, and their copy into a temporary copy of the game database.
/// </summary>
public class ContentDatabaseTests : TestEngine
{
	/// <summary>
	/// Theory rows, one per kind. The same eleven kinds are reused after the copy to check that
	/// each one has rows in the game database.
	/// </summary>
	public static IEnumerable<object[]> EditableKinds()
	{
		return new[] { DataType.Resources, DataType.Equipment, DataType.Cases, DataType.InteractiveObject, DataType.Gear, DataType.Reciepe,
			DataType.Program, DataType.PassiveEffect, DataType.BaseImprovement, DataType.ActiveEffect, DataType.Dialog }.Select(t => new object[] { t });
	}

	public ContentDatabaseTests()
	{
		// The game database of this test is a copy: CopyDBToSQLite rewrites it and db_dump.bat writes beside it.
		string shipped = GameHost.FindAssets(), assets = Path.Combine(persistentPath, "Assets");
		foreach (string file in Directory.GetFiles(shipped, "*", SearchOption.AllDirectories))
		{
			// The substring keeps the part of the path below the shipped root, so the copy keeps
			// the same folder tree under assets.
			string copy = assets + file.Substring(shipped.Length);
			Directory.CreateDirectory(Path.GetDirectoryName(copy));
			// File.Copy without overwrite throws if the target already exists.
			File.Copy(file, copy);
		}
		EngineHost.Reset(assets, persistentPath);
		DataBaseManager.SQLiteManager = null;
	}

	public override void Dispose()
	{
		DataBaseManager.SQLiteManager = null;
		base.Dispose();
	}

	/// <summary>
	/// Maps each kind to its PostgreManager getter. Dialogs have no single getter here, so the full
	/// list is searched. When no dialog matches, an empty Dialog is returned so callers still get
	/// an element, and the removal check expects its GetId to read 0.
	/// </summary>
	static IDataBase Read(int id, DataType kind)
	{
		PostgreManager pg = DataBaseManager.PostgreManager;
		switch (kind)
		{
			case DataType.Resources: return pg.GetResource(id);
			case DataType.Equipment: return pg.GetEquipment(id);
			case DataType.Cases: return pg.GetCase(id);
			case DataType.InteractiveObject: return pg.GetInteractiveObject(id);
			case DataType.Gear: return pg.GetGear(id);
			case DataType.Reciepe: return pg.GetReciepe(id);
			case DataType.Program: return pg.GetProgram(id);
			case DataType.PassiveEffect: return pg.GetPassiveEffect(id);
			case DataType.BaseImprovement: return pg.GetBaseImprovement(id);
			case DataType.ActiveEffect: return pg.GetActiveEffect(id);
			// SingleOrDefault throws if two dialogs share the id.
			default: return pg.GetALLDialogs().SingleOrDefault(d => d.Id == id) ?? new Dialog();
		}
	}

	/// <summary>Gives the element the name "edited" (a recipe, which has none, 7 knowledge), and a cost or a drop where it has them.</summary>
	static void Edit(IDataBase element)
	{
		// The first pattern that matches wins. An element that fits more than one case only gets
		// the earlier edit. Each kind that has a list gets exactly one entry added, and the test
		// then expects a count of 1.
		switch (element)
		{
			case Equipment e: e.Name = "edited"; e.AddActiveEffect(new ActiveEffect { EffectID = 1 }); break;
			case Item i: i.Name = "edited"; break;
			case Case c: c.name = "edited"; c.AddCaseItem(new CaseItem { itemType = DataType.Resources, itemID = 10, chance = 100 }); break;
			case InteractiveObject o: o.name = "edited"; o.AddCaseItem(new InteractiveItem { itemType = DataType.Resources, itemID = 10 }); break;
			case Gear g: g.Name = "edited"; break;
			case Reciepe r: r.KnowledgeCost = 7; r.UnlockRequirement.Add(1); r.AddResourceToCost(new ReciepePrice(38, 1, true)); break;
			case Program p: p.Name = "edited"; p.AddResourceToCost(new ReciepePrice(11, 4)); break;
			case PassiveEffect p: p.Name = "edited"; break;
			case BaseImprovement b: b.Name = "edited"; break;
			case ActiveEffect a: a.EffectName = "edited"; break;
			case Dialog d: d.Name = "edited"; break;
		}
	}

	[Theory]
	[MemberData(nameof(EditableKinds))]
	public void ElementIsAddedUpdatedReadBackAndRemoved(DataType kind)
	{
		// AddElement creates the row, and an id of 0 would mean nothing was created.
		int id = DataBaseManager.AddElement(kind).GetId();
		Assert.NotEqual(0, id);
		IDataBase element = Read(id, kind);
		Edit(element);
		DataBaseManager.UpdateElement(element, kind);

		IDataBase back = Read(id, kind);
		// Recipes have no name, so the edit is checked through the knowledge cost, the single
		// unlock requirement, and the cost row for resource 38, which must keep the true flag it
		// was added with.
		if (back is Reciepe recipe)
		{
			Assert.Equal(new[] { 7, 1 }, new[] { recipe.KnowledgeCost, recipe.UnlockRequirement.Single() });
			Assert.True(DataBaseManager.GetElements(recipe.ResourceCostID).Single(p => p.ResourceId == 38).isEquip);
		}
		else
			Assert.Equal("edited", back.GetName());
		// The ?? chain takes the count of the first list that applies to the element's type. For
		// example, a Case gives canDropList.Count, which is expected to be 1 after the one
		// CaseItem. Kinds with no list fall through to the final 1.
		Assert.Equal(1, (back as Equipment)?.GetActiveEffects().Count ?? (back as Case)?.canDropList.Count
			?? (back as InteractiveObject)?.canDropList.Count ?? (back as Program)?.GetResourceCost().Count ?? 1);

		DataBaseManager.RemoveElement(id, kind);
		// After removal, Read is expected to return an element whose id is 0.
		Assert.Equal(0, Read(id, kind).GetId());
	}

	[Fact]
	public void SettingsAndMapSaveToTheContentDatabase()
	{
		// The game database's readers need no setup call first.
		Assert.NotEmpty(DataBaseManager.GetGlobalMap());
		DataBaseManager.Connect();
		PostgreManager pg = DataBaseManager.PostgreManager;
		// Raw snapshots that the finally block writes back, so the content database ends unchanged
		// even when an assertion fails.
		string settingsBefore = pg.GetGlobalSettings(), mapBefore = pg.GetGlobalMap();
		try
		{
			GlobalGameSettings settings = GlobalGameSettings.Load();
			settings.DefaultWeapon = 41;
			settings.Save();
			// Each save gives its connection back, so saving again and again never runs out of them.
			for (int i = 0; i < 100; i++)
				settings.Save();
			// Reads the raw settings from Postgres and deserializes them. This proves the save
			// reached the server and not only the loaded object.
			Assert.Equal(41, GlobalGameSettings.DeSerialize(pg.GetGlobalSettings()).DefaultWeapon);

			GlobalMapNew map = GlobalMapNew.Load();
			// Index 1 needs a main branch with at least two nodes.
			map.GetMainBranch().nodeList[1].isSave = true;
			map.SaveToDB();
			Assert.True(GlobalMapNew.DeSerialize(pg.GetGlobalMap()).GetMainBranch().nodeList[1].isSave);
		}
		finally
		{
			pg.UpdateGlobalSettings(settingsBefore);
			pg.UpdateGlobalMap(mapBefore);
		}
	}

	[Fact]
	public void EditReachesTheGameDatabaseAfterTheCopy()
	{
		var resource = (Resource)DataBaseManager.AddElement(DataType.Resources);
		try
		{
			resource.Name = "copied";
			// The comma and the word SET must come back unchanged after the copy.
			resource.Description = "true or false, SET";
			resource.specialItem = true;
			DataBaseManager.UpdateElement(resource, DataType.Resources);

			// With the server unreachable the copy throws before it empties the game database.
			string port = Environment.GetEnvironmentVariable("PGPORT");
			// Points PGPORT at an unreachable port. The finally block restores it even if the
			// assertion fails.
			Environment.SetEnvironmentVariable("PGPORT", "1");
			try { Assert.Throws<FileNotFoundException>(() => DataBaseManager.CopyDBToSQLite()); }
			finally { Environment.SetEnvironmentVariable("PGPORT", port); }
			// The game database still answers this read, which shows the failed copy did not empty
			// it.
			Assert.Equal(38, DataBaseManager.GetElement(38, DataType.Equipment).GetId());

			DataBaseManager.CopyDBToSQLite();

			// The copied row is found under the External_id it had in the content database.
			var back = (Resource)DataBaseManager.GetElement(resource.External_id, DataType.Resources);
			Assert.Equal("copied", back.Name);
			Assert.Equal("true or false, SET", back.Description);
			Assert.True(back.specialItem);
			// The whole content came across, the XML rows with it.
			foreach (DataType kind in EditableKinds().Select(k => (DataType)k[0]))
				Assert.NotEmpty(DataBaseManager.GetElements(kind));
			Assert.Equal(38, GlobalGameSettings.Load().DefaultWeapon);
			Assert.True(GlobalMapNew.Load().GetMainBranch().nodeList[0].isSave);
			Assert.IsType<DialogNodeStart>(((Dialog)DataBaseManager.GetElement(1, DataType.Dialog)).FindNode(0));
		}
		finally
		{
			// Runs even when an assertion fails, so the added resource never stays in the content
			// database.
			DataBaseManager.RemoveElement(resource.External_id, DataType.Resources);
		}
	}
}
