using UnityEngine;

public class SelectScene : MonoBehaviour {

	public string sceneName = "Scene Name";

	void OnClick()
	{
		// Loads the scene named in the Inspector through the main menu handler.
		MenuHandlerMainMenu.Instance.SelectScene(sceneName);
	}
}
