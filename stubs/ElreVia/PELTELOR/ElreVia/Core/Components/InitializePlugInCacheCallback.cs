// Stand-in of the host (IDE core) type InitializePlugInCacheCallback: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Components
{
    /// <summary>Progress of <see cref="ComponentManager.InitializePlugInCache"/>: the plug-in file being read.</summary>
    public delegate void InitializePlugInCacheCallback(string stFileName, int nCurrentPlugIn, int nTotalPlugIns);
}
