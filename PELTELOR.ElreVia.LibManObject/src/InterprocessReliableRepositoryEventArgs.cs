// Missing code of parts 146/180 (not shipped): a repository change that another process made, written for this build from its callers.
namespace PELTELOR.ElreVia.LibManObject
{
    /// <summary>A repository change reported by another process: the receiver's cached index of the repository is out of date.</summary>
    public class InterprocessReliableRepositoryEventArgs : ReliableRepositoryEventArgs
    {
        public InterprocessReliableRepositoryEventArgs(string stPath, string stDisplayName)
            : base(stPath, stDisplayName)
        {
        }
    }
}
