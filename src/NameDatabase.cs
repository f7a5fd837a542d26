/*
 * Picks NPC names out of a raw byte table loaded as a resource, where each entry is a ',' byte, a
 * one-byte character id and the name bytes that run up to the next ','. On start it loads the
 * table and registers prefab names against character ids, and registration fills a per-prefab
 * queue of up to about MAX_NAMES names. randCivNameForCivilian takes names from the front of that
 * queue, refilling it a few names at a time when it runs dry and falling back to fixed name lists
 * when nothing matches. The prefab map and name queues are static, while the scan position of the
 * last match is kept on the instance.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using pumpkin.core.resources;

public class NameDatabase : CoreComponentBehaviour
{
	/// <summary>
	/// Raw name table; reloadNames replaces it with a one-byte array if the resource is missing, so
	/// scans still have something to index.
	/// </summary>
	public byte[] nameRawData;
	/// <summary>
	/// Registration asks for this many names, and genNamesForPrefab stops adding once a queue holds
	/// more than this.
	/// </summary>
	public static int MAX_NAMES = 128;
	
	// Mapping between prefab unique IDs and character IDs.
	public static Dictionary<string, int> g_PrefabCharIdMap = new Dictionary<string, int>();
	
	// Cache of pre-generated names that are ready to be assigned to NPCs.
	public static Dictionary<string, List<string>> g_nameCache = new Dictionary<string, List<string>>();
	
	/// <summary>
	/// Number of names generated at once when a queue is found empty.
	/// </summary>
	public int lazyNameGenPerCall = 4;
	/// <summary>
	/// Index of the character id byte of the last match, which genNamesForPrefab uses as the next
	/// start.
	/// </summary>
	private int last_randNameForCharId_pos = -1;
	public static NameDatabase instance;
	
	public override IEnumerator OnComponentStart() // NameDatabase
	{
		instance = this;
		reloadNames();
		
		registerPrefab(GameConstants.CIV_CHARID_1, new string[] { "civi_1" });
		registerPrefab(GameConstants.CIV_CHARID_2, new string[] { "civi_2" });
		registerPrefab(GameConstants.CIV_CHARID_3, new string[] { "civi_3" });
		registerPrefab(GameConstants.CIV_CHARID_4, new string[] { "civi_4" });
		registerPrefab(GameConstants.CIV_CHARID_5, new string[] { "civi_5" });
		registerPrefab(GameConstants.CIV_CHARID_6, new string[] { "civi_6" });
		registerPrefab(GameConstants.CIV_CHARID_7, new string[] { "civi_7" });
		registerPrefab(GameConstants.CIV_CHARID_8, new string[] { "civi_8" });
		registerPrefab(GameConstants.CIV_CHARID_9, new string[] { "civi_9" });
		registerPrefab(GameConstants.CIV_CHARID_10, new string[] { "civi_10" });
		registerPrefab(GameConstants.CIV_CHARID_11, new string[] { "chicken_normal" });
		registerPrefab(GameConstants.CIV_CHARID_12, new string[] { "soldier_1" });
		
		// Civilians that already exist get their names now, because the name queues have only just
		// been filled.
		if (GameDirector.instance)
		{
			for(int i=0; i<GameDirector.instance.civilians.Count; i++)
				GameDirector.instance.civilians[i].deferredInitName();
		}
		
		yield break;
	}
	
	public void reloadNames()
	{
		byte[] bytes = (byte[])CoreResources.Load("dynamicData/names.data", typeof(byte[]));
		if (bytes == null) Debug.LogError("null names in db");
		nameRawData = bytes != null ? bytes : new byte[1];
	}
	

	/// <summary>
	/// Logs names in batches of up to 17 through getNames, optionally keeping only the given
	/// character ids, and stops after the first short batch, which means the table has run out.
	/// </summary>
	public void dumpAllNames(int[] charIdFilter = null)
	{
		int readPos = 8 + 1;
		
		while (true)
		{
			int preferedResultCnt = 16 + 1;
			List<string> result = new List<string>();
			List<int> charIds = new List<int>();
			readPos = instance.getNames(readPos, preferedResultCnt, result, charIds);
			
			for (int i=0; i<result.Count; i++)
			{
				if (charIdFilter != null && Array.IndexOf(charIdFilter, charIds[i]) == -1)
					continue;
				
				Debug.Log("'"+result[i]+"' ["+charIds[i]+"]");
			}
			
			if (result.Count < preferedResultCnt)
				break;
		}
	}

	public void dumpCached()
	{
		foreach(string prefabName in g_nameCache.Keys)
		{
			List<string> names = g_nameCache[prefabName];
			Debug.Log("Prefab '"+prefabName+"'");
			for(int i=0; i<names.Count; i++)
				Debug.Log("  '"+names[i]+"'");
		}
	}


	private static byte[] getBytes(string str)
	{
		byte[] bytes = new byte[str.Length * sizeof(char)];
		System.Buffer.BlockCopy(str.ToCharArray(), 0, bytes, 0, bytes.Length);
		return bytes;
	}

	/// <summary>
	/// Each prefab name maps to charId and gets a fresh queue, so registering a name again drops
	/// the names it had queued.
	/// </summary>
	public void registerPrefab(int charId, string[] prefabNames)
	{
		for (int i=0; i<prefabNames.Length; i++)
		{
			string name = prefabNames[i];
			g_PrefabCharIdMap[name] = charId;
			g_nameCache[name] = new List<string>();
			
			genNamesForPrefab(MAX_NAMES, name);
		}
	}

	/// <summary>
	/// Unknown civIds and queues that stay empty after a lazy refill both fall back to
	/// defaultNameForCiv.
	/// </summary>
	public string randCivNameForCivilian(CivilianNPC civ)
	{
		if (!civ) return null;
		string civId = civ.civId;
		
		if ( ! g_PrefabCharIdMap.ContainsKey(civId))
			return defaultNameForCiv(civ.npcType);
		
		List<string> localNameCache = g_nameCache[civId];
		
		if (localNameCache.Count <= 0) {
			genNamesForPrefab(lazyNameGenPerCall, civId); // LAZY GEN
			if (localNameCache.Count <= 0)
				return defaultNameForCiv(civ.npcType);
		}
		
		// Names come from the front of the queue and are removed, so no queued name is handed out
		// twice.
		string name = localNameCache[0];
		localNameCache.RemoveAt(0);
		
		return name;
	}

	/// <summary>
	/// Each name after the first starts scanning at the previous match's position, so a batch comes
	/// out as a run of consecutive matches that begins at a random point. Returns how many names
	/// were added.
	/// </summary>
	public int genNamesForPrefab(int cnt, string prefabName)
	{
		int charId = g_PrefabCharIdMap[prefabName];
		List<string> localNameCache = g_nameCache[prefabName];
		
		int genCount = 0;
		int lastReadPos = -1;
		for(int i = 0; i < cnt; i++) {
			string ns = randNameForCharId(charId, lastReadPos);
			// A failed lookup still uses up one of the cnt attempts.
			if (string.IsNullOrEmpty(ns))
				continue;
			if (localNameCache.Count > MAX_NAMES)
				break;
			
			localNameCache.Add(ns);
			genCount++;
			lastReadPos = last_randNameForCharId_pos;
		}
		return genCount;
	}

	public string defaultNameForCiv(CivilianNPC.NpcType npcType)
	{
		string name;
		
		if (npcType == CivilianNPC.NpcType.Male)
			name = GameConstants.NPC_CIVILIAN_NAMES_MALE[UnityEngine.Random.Range(0, GameConstants.NPC_CIVILIAN_NAMES_MALE.Length)];
		else if (npcType == CivilianNPC.NpcType.Female)
			name = GameConstants.NPC_CIVILIAN_NAMES_FEMALE[UnityEngine.Random.Range(0, GameConstants.NPC_CIVILIAN_NAMES_FEMALE.Length)];
		else if (npcType == CivilianNPC.NpcType.Chicken)
			name = GameConstants.NPC_CIVILIAN_NAMES_CHICKEN[UnityEngine.Random.Range(0, GameConstants.NPC_CIVILIAN_NAMES_CHICKEN.Length)];
		else
			name = "Dave";
		
		return name;
	}

	/// <summary>
	/// Scans from randSeek, or from a random index in 1 through length-1 when it is negative, for
	/// an entry whose id byte equals matchCharId, wrapping to index 0 at the end. For example, the
	/// bytes ',', 3, 'A', 'n', 'n', ',' give "Ann" when matchCharId is 3. Returns null after
	/// wrapping twice without a match.
	/// </summary>
	public string randNameForCharId(int matchCharId, int randSeek = -1)
	{
		char lookForSep = ',';
		

		int scanStart = 1; // skip length
		int dataLen = nameRawData.Length;

		if (randSeek < 0)
			randSeek = UnityEngine.Random.Range(scanStart, nameRawData.Length);
		
		int seekCheckCount = 0;
		
		// seekCheckCount counts wraps to the start, which bounds the scan when the table has no
		// entry for this id.
		while (seekCheckCount < 2)
		{
			if (randSeek >= dataLen)
			{
				randSeek = 0;
				seekCheckCount++;
				continue;
			}
			
			byte b = nameRawData[randSeek];
			if (b == lookForSep)
			{
				randSeek++;
				if (randSeek >= dataLen)
				{
					randSeek = 0;
					seekCheckCount++;
					continue;
				}
				
				int c = nameRawData[randSeek];
				// On a mismatch randSeek stays on the id byte, and the next pass steps over it as
				// a non-separator byte.
				if (c != matchCharId)
					continue;

				string name = string.Empty;
				// A name holds at most 127 bytes, and each byte becomes one char.
				for (int i = randSeek+1; i < randSeek+128; i++)
				{
					if (i >= dataLen) { name = null; break; }
					if (nameRawData[i] == lookForSep)
						break;
					name += (char)nameRawData[i];
				}
				
				// A name that reaches the end of the data without a closing ',' is dropped, and
				// the scan wraps.
				if (name == null) {
					randSeek = 0;
					seekCheckCount++;
					continue;
				}

				last_randNameForCharId_pos = randSeek;
				return name;
			}
			else
			{
				randSeek++;
				if (randSeek >= nameRawData.Length)
				{
					randSeek = 0;
					seekCheckCount++;
					continue;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Reads entries in order from just after lastReadPos, adding each name and its id until cnt
	/// names are collected or the data ends. It returns the id-byte index of the last entry read,
	/// so passing that back continues with the next entry.
	/// </summary>
	public int getNames(int lastReadPos, int cnt, List<string> result, List<int> charIds)
	{
		char lookForSep = ',';
		
		int dataLen = nameRawData.Length;
		int lookingAt = lastReadPos;
		

		int seekCheckCount = 0;
		
		while (seekCheckCount < 2)
		{
			// Pre-increments, so the byte at lastReadPos itself is never looked at again.
			lookingAt++;
			if (lookingAt >= dataLen)
			{
				seekCheckCount++;
				break;
			}
			
			byte b = nameRawData[lookingAt];
			if (b == lookForSep)
			{
				lookingAt++;
				if (lookingAt >= dataLen)
				{
					seekCheckCount++;
					break;
				}

				int charId = nameRawData[lookingAt];
				
				//
				// Skip now and grab up to 128 bytes or until next separator
				//				
				string name = string.Empty;
				for (int i = lookingAt+1; i < lookingAt+128; i++)
				{
					if (i >= dataLen) { name = null; break; }
					if (nameRawData[i] == lookForSep)
						break;
					name += (char)nameRawData[i];
				}
				
				if (name == null) {
					seekCheckCount++;
					break;
				}
				

				result.Add(name);
				charIds.Add(charId);
				
				if (result.Count >= cnt) // Done
					return lookingAt;
			}
		}
		
		return lookingAt;
	}
}
