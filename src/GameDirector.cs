using System.Collections.Generic;
using UnityEngine;

public class GameDirector : MonoBehaviour
{
	public static GameDirector instance;

	/// <summary>
	/// Civilians that have started, in order.
	/// </summary>
	public List<CivilianNPC> civilians = new List<CivilianNPC>();

	void Awake()
	{
		instance = this;
	}
}
