// Stand-in of the host (IDE core) type IWatchListView: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.WatchList
{
    /// <summary>A watch list view (the values of an instance's variables), e.g. shown in place of an editor while online.</summary>
    public interface IWatchListView : IDisposable
    {
        Control Control { get; }

        string InstancePath { get; set; }

        bool ReadOnly { get; set; }

        /// <summary>Where the view keeps its column settings.</summary>
        Guid PersistenceGuid { get; set; }

        /// <summary>Fills the list again.</summary>
        void Refill();

        bool CanExecuteStandardCommand(Guid commandGuid);

        void ExecuteStandardCommand(Guid commandGuid);
    }
}
