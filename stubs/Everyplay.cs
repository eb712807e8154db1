// Stand-in for the Everyplay recorder: a plain recording service that keeps and prints its state.
using UnityEngine;

public static class Everyplay
{
    private static bool recording;
    private static bool paused;
    private static bool recorded;

    public static void StartRecording()
    {
        recording = true;
        paused = false;
        Debug.Log("Everyplay: recording started");
    }

    public static void StopRecording()
    {
        if (recording)
        {
            recording = false;
            paused = false;
            recorded = true;
            Debug.Log("Everyplay: recording stopped");
        }
    }

    public static void PauseRecording()
    {
        if (recording && !paused)
        {
            paused = true;
            Debug.Log("Everyplay: recording paused");
        }
    }

    public static void ResumeRecording()
    {
        if (paused)
        {
            paused = false;
            Debug.Log("Everyplay: recording resumed");
        }
    }

    /// <summary>
    /// Only logs here, whether or not a recording exists; the Everyplay SDK opens its player on the
    /// last recording.
    /// </summary>
    public static void PlayLastRecording()
    {
        Debug.Log(recorded ? "Everyplay: playing the last recording" : "Everyplay: no recording to play");
    }

    public static bool IsRecording()
    {
        return recording;
    }

    public static bool IsPaused()
    {
        return paused;
    }

    public static void Reset()
    {
        recording = false;
        paused = false;
        recorded = false;
    }
}
