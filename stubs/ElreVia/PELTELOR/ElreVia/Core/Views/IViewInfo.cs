// Stand-in of the host (IDE core) type IViewInfo: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Views
{
    public interface IViewInfo
    {
        /// <summary>The type guid of the factory that made the view.</summary>
        System.Guid FactoryGuid { get; }
        
        /// <summary>The instance name the view was opened with (null: none).</summary>
        string InstanceData { get; }
    }
}
