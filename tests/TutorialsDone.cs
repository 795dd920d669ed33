using System.Linq;
using System.Reflection;
using UnityEngine;

// Test setup for the jobs beside the tutorials: the device's save says that every tutorial has
// ended, as for a player who went through them, so that none holds the island's touches.
internal static class TutorialsDone
{
	public static void Mark()
	{
		var tutorials = (Tutorial[])typeof(TutorialController).GetField("TUTORIALS", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
		var save = new TutorialController.SaveData();
		save.ended.AddRange(tutorials.Select(t => t.Name));
		PlayerPrefs.SetString("Tutorial", Nyanko.JSONSerializer.Serialize(save));
	}
}
