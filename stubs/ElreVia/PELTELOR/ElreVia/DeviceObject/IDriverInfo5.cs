// Stand-in of the host (IDE core) type IDriverInfo5: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.DeviceObject
{
    /// <summary>A later version of the driver information. (Members are added as parts need them.)</summary>
    public interface IDriverInfo5 : IDriverInfo4
    {
        /// <summary>The task whose cycle drives the bus (Guid.Empty: the default task).</summary>
        System.Guid BusCycleTaskGuid { get; set; }

        /// <summary>Whether the I/O is still updated while the application is stopped.</summary>
        bool UpdateIOsInStop { get; set; }
    }
}
