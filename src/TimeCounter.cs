/*
 * Runs a play timer. While timerStarted is true, Update adds each frame's delta time and rebuilds
 * a TextMeshPro-formatted string. StartTimer and StopTimer pause and resume it without resetting,
 * and PostScoreToGPGS reports a time to a leaderboard.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.SocialPlatforms;


public class TimeCounter : MonoBehaviour
{
    // Singleton instance
    private static TimeCounter instance = null;

    // Getter method
    public static TimeCounter Instance
    {
        get
        {
            return instance;
        }
    }

    public float timer;
    public string timerFormatted;
    public bool timerStarted;

    private void Awake()
    {
        instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        if (timerStarted)
        {
            timer += Time.deltaTime;
            System.TimeSpan t = System.TimeSpan.FromSeconds(timer);
            // Example: timer = 75.4321 gives "01:15" followed by "432" in smaller, raised text.
            // TimeSpan.Minutes wraps at 60, so hours are dropped.
            timerFormatted = string.Format("{0:D2}:{1:D2}<voffset=0.5em><size=60%> {2:D3}", t.Minutes, t.Seconds, t.Milliseconds);
        }
    }

    public void StartTimer()
    {
        timerStarted = true;
    }

    public void StopTimer()
    {
        timerStarted = false;
    }

    public void PostScoreToGPGS(int _leaderboardIDX, float _score)
    {
        // Seconds become thousandths: 12.345 gives 12345; the long cast truncates any remaining
        // fraction.
        float points = _score * 1000;
        Social.ReportScore((long)points, GPGContainer.leaderboards[_leaderboardIDX], success => {}); 
    }
}
