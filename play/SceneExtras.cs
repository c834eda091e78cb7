using UnityEngine;

/// <summary>
/// The other components: the swipe length of the characters and the menus, the main menu's
/// turning decoration (RandomRotate) and the debug object (KeyTest, SwipeTester on the menus'
/// swipe detector). The debug object and UIManager's debug text are on when the environment
/// variable UNITY_DEBUG is 1. The touch device is read by the TouchInput object (Scene.cs).
/// </summary>
public static partial class Scene
{
	static partial void Extras(UIManager ui)
	{
		// The inspector's value (inches): the one GameData's default control sensitivity gives.
		foreach (SwipeDetector sd in prefabs.GetComponentsInChildren<SwipeDetector>(true))
			sd.swipeLength = 0.25f;
		ui.guiSwipeDetector.swipeLength = 0.25f;

		Add<RandomRotate>(ui.mainMenuUIState.gameObject, "Decoration").rotateEverySecond = 2;

		bool debug = System.Environment.GetEnvironmentVariable("UNITY_DEBUG") == "1";
		ui.showDebug = debug;
		GameObject go = Node("Debug", root);
		go.SetActive(debug);
		go.AddComponent<KeyTest>();
		go.AddComponent<SwipeTester>().swipeDetector = ui.guiSwipeDetector;
	}
}
