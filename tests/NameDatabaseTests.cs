using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class NameDatabaseTests : Scene
{
	List<string> logs = new List<string>();

	public NameDatabaseTests()
	{
		// The GameDirector comes first because civilians register with GameDirector.instance.
		add<GameDirector>();
		Application.RegisterLogCallback((condition, stackTrace, type) => logs.Add(condition));
	}

	static CivilianNPC civilian(string civId, CivilianNPC.NpcType npcType = CivilianNPC.NpcType.Male)
	{
		CivilianNPC civ = new GameObject(civId).AddComponent<CivilianNPC>();
		civ.civId = civId;
		civ.npcType = npcType;
		return civ;
	}

	static NameDatabase startDatabase()
	{
		var db = add<NameDatabase>();
		Player.Frame(0);
		return db;
	}

	[Fact]
	public void civiliansStartedBeforeAndAfterTheDatabaseGetNamesFromTheFile()
	{
		var early = civilian("civi_1");
		// Before the database exists, a civilian stays unnamed. Once it starts, early and late
		// civilians are named on the next frame, in registration order.
		Player.Frame(0);
		Assert.Null(early.civName);

		add<NameDatabase>();
		var late = civilian("soldier_1");
		Player.Frame(0);
		Assert.Contains(early.civName, new[] { "Bob", "Tom", "Walt" });
		Assert.Contains(late.civName, new[] { "Sgt Stone", "Cpl Hicks", "Pvt Lee" });
		Assert.Equal(new[] { early, late }, GameDirector.instance.civilians);
	}

	[Fact]
	public void unregisteredAndMissingCiviliansAndEmptyCaches()
	{
		var db = startDatabase();
		// An unknown prefab id falls back to the GameConstants list for its NpcType. A null
		// civilian gives null.
		Assert.Contains(db.randCivNameForCivilian(civilian("civi_99", CivilianNPC.NpcType.Chicken)), GameConstants.NPC_CIVILIAN_NAMES_CHICKEN);
		Assert.Null(db.randCivNameForCivilian(null));

		// An emptied cache refills with lazyNameGenPerCall names, and one is used right away,
		// leaving lazyNameGenPerCall - 1.
		NameDatabase.g_nameCache["civi_10"].Clear();
		Assert.Contains(db.randCivNameForCivilian(civilian("civi_10")), new[] { "Cliff", "Roy", "Mel" });
		Assert.Equal(db.lazyNameGenPerCall - 1, NameDatabase.g_nameCache["civi_10"].Count);
	}

	[Fact]
	public void dumpsLogTheFileInOrderAndTheCaches()
	{
		var db = startDatabase();
		db.dumpAllNames();
		// There are 36 file entries, each logged as 'name' [id] in file order. Passing ids filters
		// to those ids, e.g. [11] gives three names.
		Assert.Equal(36, logs.Count);
		Assert.Equal(new[] { "'Bob' [1]", "'Sam' [2]" }, logs.GetRange(0, 2));
		Assert.Equal("'Pvt Lee' [12]", logs[35]);

		logs.Clear();
		db.dumpAllNames(new[] { 11 });
		Assert.Equal(new[] { "'Henrietta' [11]", "'Pecky' [11]", "'Goldie' [11]" }, logs);

		logs.Clear();
		db.dumpCached();
		int at = logs.IndexOf("Prefab 'chicken_normal'");
		Assert.Equal(NameDatabase.g_nameCache["chicken_normal"][0], logs[at + 1].Trim().Trim('\''));
		// Each of 12 prefabs logs a header line and then its MAX_NAMES cached names.
		Assert.Equal(12 * (NameDatabase.MAX_NAMES + 1), logs.Count);
	}

	[Fact]
	public void aMissingFileLogsAnErrorAndCiviliansGetDefaultNames()
	{
		string file = Path.Combine(AppContext.BaseDirectory, "Resources", "dynamicData", "names.data");
		// The file is restored in finally so the other tests still find it. Without it, "null
		// names in db" is logged and names come from GameConstants.
		File.Move(file, file + ".away");
		try {
			startDatabase();
			Assert.Contains("null names in db", logs);
			var civ = civilian("civi_2", CivilianNPC.NpcType.Female);
			Player.Frame(0);
			Assert.Contains(civ.civName, GameConstants.NPC_CIVILIAN_NAMES_FEMALE);
		} finally {
			File.Move(file + ".away", file);
		}
	}
}
