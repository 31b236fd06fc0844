/*
 * Fills the attached Text with an end-of-game message when the scene starts, using the first
 * matching GameManager mode. Score-sent and free-drive games show GameManager.playerTime. Speed
 * parking shows a loss with TimeManager.timer.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOverInfo : MonoBehaviour {

	public const string format = "{0:00}:{1:00}"; 
	private Text label;

	void Start () {

		if (ALRORIOSingleton<GameManager>.I.sendScoreAtFail) {
			label = gameObject.GetComponent<Text> ();
			// Time is rounded up to whole seconds before it is split, e.g. 125.3 becomes 126,
			// giving min 2 and sec 6, shown as "02:06".
			int min = Mathf.FloorToInt (Mathf.Ceil (ALRORIOSingleton<GameManager>.I.playerTime) / 60f);
			int sec = Mathf.FloorToInt (Mathf.Ceil (ALRORIOSingleton<GameManager>.I.playerTime) - (min * 60));
			label.text = "GAME FINISHED\n\nTime played: " + string.Format (format, min, sec)+"\n\n*Submitted to leaderboards";
	
		} else if (ALRORIOSingleton<GameManager>.I.isFreeDrive) {
			label = gameObject.GetComponent<Text> ();
			int min = Mathf.FloorToInt (Mathf.Ceil (ALRORIOSingleton<GameManager>.I.playerTime) / 60f);
			int sec = Mathf.FloorToInt (Mathf.Ceil (ALRORIOSingleton<GameManager>.I.playerTime) - (min * 60));
			label.text = "GAME FINISHED\n\nTime played: " + string.Format (format, min, sec);
		} else if (ALRORIOSingleton<GameManager>.I.isSpeedParking) {
			label = gameObject.GetComponent<Text> ();
			// Here the timer is rounded down instead, so 125.9 shows as "02:05".
			int min = Mathf.FloorToInt (Mathf.Floor(ALRORIOSingleton<TimeManager>.I.timer) / 60f);
			int sec = Mathf.FloorToInt (Mathf.Floor(ALRORIOSingleton<TimeManager>.I.timer) - (min * 60));
			label.text = "YOU LOST :/\n\nTime played: " + string.Format (format, min, sec);
		}

	}
	

}
