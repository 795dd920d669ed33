// Stand-in for the Unity player: the scenes. A scene is a prefab under Assets/Resources/Scenes
// whose children are the scene's root objects; loading it puts those roots into the scene.
using UnityEngine;

namespace Player
{
	public static class Scene
	{
		// Unity's level load, as the game asks for it with Application.LoadLevel.
		public static void Build(string name)
		{
			GameObject template = Resources.Load<GameObject>("Scenes/" + name);
			if (template == null)
			{
				Debug.LogError("Player: no scene " + name);
				return;
			}
			GameObject holder = Object.Instantiate(template);
			foreach (Transform root in holder.transform)
				root.SetParent(null);
			Object.Destroy(holder);
		}

		// The first scene: the game's own scene, as the device starts it.
		public static void Start(string name)
		{
			Engine.LevelLoader = Build;
			Application.loadedLevelName = name;
			Build(name);
		}
	}
}
