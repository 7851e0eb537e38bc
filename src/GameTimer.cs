/*
 * Each frame, counts a time limit down as minutes and seconds while startCounter is set and adds
 * up elapsed time while startTime is set; the two run independently. ConvertSecondsToMinutes loads
 * the countdown, and reaching zero sets failed.
 */
using UnityEngine;

// The mission's countdown, kept as minutes and seconds, and the time taken.
public class GameTimer : MonoBehaviour {

    public float minutes, seconds;
    public string timerText = "00 : 00";
    public float _thetimetaken;
    public bool startCounter, startTime, failed;

    void Update()
    {
        if (startTime)
        {
            _thetimetaken = _thetimetaken + Time.deltaTime;
        }
        if (startCounter)
        {
            seconds = seconds - Time.deltaTime;
            // Borrows from minutes, so a minute added by ContinueTime counts.
            if (seconds < 0 && minutes > 0)
            {
                minutes = minutes - 1;
                seconds = seconds + 60;
            }
            // At zero, both parts are clamped to 0 and counting stops. ResetTImer leaves failed
            // and both flags as they are.
            if (seconds <= 0 && minutes <= 0)
            {
                minutes = 0;
                seconds = 0;
                failed = true;
                startCounter = false;
            }
        }
    }

    public void ConvertSecondsToMinutes(float total)
    {
        // Example: 150 gives minutes 2 and seconds 30, shown as "02 : 30".
        minutes = (int)(total / 60);
        seconds = total - minutes * 60;
        ReturnSecondsToMinutes();
    }

    public string ReturnSecondsToMinutes()
    {
        // The casts truncate, so 29.7 seconds shows as 29.
        timerText = string.Format("{0:00} : {1:00}", (int)minutes, (int)seconds);
        return timerText;
    }

    public void ResetTImer()
    {
        minutes = 0;
        seconds = 0;
        _thetimetaken = 0;
        ReturnSecondsToMinutes();
    }
}
