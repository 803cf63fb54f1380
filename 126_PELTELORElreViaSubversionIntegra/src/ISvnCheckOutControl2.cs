using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.SubversionIntegration
{
    /// <summary>
    /// Implementers must also provide every member of ISvnCheckOutControl and
    /// IHasAssociatedOnlineHelpTopic, since this interface extends both.
    /// </summary>
    [ReleasedInterface]
    public interface ISvnCheckOutControl2 : ISvnCheckOutControl, IHasAssociatedOnlineHelpTopic
    {
        /// <summary>Get or set the value of "Automatically detect type of project" in CheckOut dialog</summary>
        bool AutodetectProjectType
        {
            get;
            set;
        }

    }
}
