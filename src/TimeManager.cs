using UnityEngine;
using UnityEngine.UI;
using EVP;

/// <summary>
/// Counts up from the moment the brake is released. With timeToComplete above zero, it also counts
/// down and fails the run at zero.
/// </summary>
public class TimeManager : ALRORIOSingleton<TimeManager>
{

    public const string format = "{0:00}:{1:00}";


    public float timer;
    private float marker;

    public float left;
    public float timeToComplete;
    private float minutes;
    private float seconds;


    public bool isGamePaused;
    private bool hasEnded;


    void Start()
    {
    }

    void Update()
    {
        // The timer stops whenever the run is not active or is paused.
        if (!GameManager.Instance.inGame || isGamePaused) {
            return;
        }

        if (!GameManager.Instance.brakeOnStart) {

            // set our marker = timer to indicate when the timer started
            if (marker == -1)
                marker = timer;

            // Increment timer by deltaTime
            timer += Time.deltaTime;

            // The +1 keeps the floored time from showing 0 for the whole last second. For example,
            // with 30 s given and 29.5 s gone, left = 1.5 and the display shows 1.
            if (timeToComplete > 0)
                left = (timeToComplete - (timer - marker)) + 1;

            // hasEnded makes the fail fire once. Turning this object off also stops Update.
            if (Mathf.FloorToInt(left) <= 0 && timeToComplete > 0 && !hasEnded) {
                left = 0;
                hasEnded = true;

                AdManager.Instance.DisplayBanner();

                GameManager.Instance.EndGame("Fail");
                gameObject.SetActive(false);
            }

            // Now convert the timer float to a minute:second format
            minutes = Mathf.FloorToInt(left / 60F);

            seconds = Mathf.FloorToInt(left - minutes * 60);

        }



        GetFormatedTimeMS();
    }

    /// <summary>
    /// Returns seconds with two decimals, such as "12.34". It returns "0.00" while the start brake
    /// is on. A count-down shows the time left without the +1 that only the floored display needs.
    /// </summary>
    public string GetFormatedTimeMS() {

        float tot = 0;

        if (!ALRORIOSingleton<GameManager>.I.brakeOnStart) {

            if (timeToComplete > 0) {
                tot = Mathf.Max(left - 1, 0);
            }
            else {
                tot = timer;
            }

            minutes = Mathf.FloorToInt(tot / 60F);
            seconds = Mathf.FloorToInt(tot - minutes * 60);

        }

        return tot.ToString("F2");

    }

    // Returns Minutes and Seconds;
    public string GetFormatedTime() {

        float tot = 0;

        if (timeToComplete > 0) {
            tot = left;
        }
        else {
            tot = timer;
        }

        minutes = Mathf.FloorToInt(tot / 60F);
        seconds = Mathf.FloorToInt(tot - minutes * 60);


        return string.Format(format, minutes, seconds);
    }

    public float getTimePassed() {
        return timer;
    }

    /// <summary>
    /// Raising the limit gives more time, since left is worked out from timeToComplete every frame.
    /// </summary>
    public void AddTimeByAIDeath(float amount) {
        timeToComplete += amount;
    }
}
