/*
 * On scene load, turns on the texture manager's editor unload flag and clears the renderable
 * cache.
 */
using UnityEngine;
using pumpkin.swf;

public class SceneDetectAwake : MonoBehaviour
{
	void Awake()
	{
		TextureManager.allowEditorUnload = true;
		ZombieRenderableComponent.clearCache();
	}
}
