// Missing file of this part (not shipped), written for this build from its callers (CommonSplashFactory, Program).
namespace MasterTool
{
    /// <summary>Makes the splash screen of the product.</summary>
    public interface ISplashFactory
    {
        ISplash CreateSplash();
    }

    /// <summary>A splash screen: shown while the program starts, told the current job and the progress.</summary>
    public interface ISplash
    {
        void ShowSplash();
        void SetStatusInfo(string currentJob, int completedJobs, int totalJobs);
        void CloseSplash();
    }
}
