/// <summary>
/// Forwards recording calls to Everyplay; only Record is gated, by the saved RecordGameplay setting
/// (on unless saved as zero or less), while the others always pass through.
/// </summary>
public class EveryplayController : MonoBehaviourSingleton<EveryplayController>
{
    public void Record()
    {
        if (Params.IsRecordGameplay)
        {
            Everyplay.StartRecording();
        }
    }

    public void Stop()
    {
        Everyplay.StopRecording();
    }

    public void Pause()
    {
        Everyplay.PauseRecording();
    }

    public void Resume()
    {
        Everyplay.ResumeRecording();
    }

    public void Play()
    {
        Everyplay.PlayLastRecording();
    }
}
