using UnityEngine;

public class CivilianNPC : MonoBehaviour
{
	public enum NpcType
	{
		Male,
		Female,
		Chicken
	}

	/// <summary>
	/// The prefab's name, e.g. "civi_1".
	/// </summary>
	public string civId;
	public NpcType npcType;
	public string civName;

	/// <summary>
	/// Started before NameDatabase, it is named by the database's start instead.
	/// </summary>
	void Start()
	{
		GameDirector.instance.civilians.Add(this);
		if (NameDatabase.instance)
			deferredInitName();
	}

	public void deferredInitName()
	{
		civName = NameDatabase.instance.randCivNameForCivilian(this);
	}
}
