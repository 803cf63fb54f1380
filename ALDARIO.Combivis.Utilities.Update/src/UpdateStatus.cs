// Missing vendor code (ALDARIO.Combivis.Utilities.Update), written for parts 086 and 136: the state of an update component.
namespace ALDARIO.Combivis.Utilities.Update
{
    /// <summary>The state of one update component during an update run.</summary>
    public enum UpdateStatus
    {
        NotStarted,
        Started,
        Error,
        // written for part 091: its components end in SUCCESS or FAILED (= Error)
        SUCCESS = 3,
        FAILED = Error
    }
}
