/*
 * Button handler that sends the configured scene name to the main menu handler.
 */
using UnityEngine;

public class SelectScene : MonoBehaviour {

	public string sceneName = "Scene Name";

	public void OnClick()
	{
		MenuHandlerMainMenu.Instance.SelectScene(sceneName);
	}
}
