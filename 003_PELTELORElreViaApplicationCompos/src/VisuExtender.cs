/*
 * Records, per module instance GUID, the Int32 and Guid that locate a visualization already made
 * for it, and returns that visualization to the generator on request. AddVisu and ClearVisus fill
 * and empty one static map shared by all instances. GetPageVisuForInstance returns true only if
 * GH.IsDDGInstance accepts the instance, an entry exists, and ObjectMgr still finds the object.
 */
namespace PELTELOR.ElreVia.ApplicationComposerDeviceDiagnosis
{
  using System;
  using System.Collections.Generic;
  using PELTELOR.ElreVia.Composer;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.LanguageModelUtilities;
  using PELTELOR.ElreVia.VisualElem;
  using PELTELOR.ElreVia.VisualObject;
  using PELTELOR.ElreVia.Core.Objects;

  [TypeGuid("{810CE5EF-3EAB-469E-8105-3881F842C9E9}")]
  public class VisuExtender : PELTELOR.ElreVia.Composer.IVisuGeneratorExtender
  {
    private static IDictionary<Guid, System.Tuple<Int32, Guid>> s_CreatedVisus = new Dictionary<Guid, Tuple<int, Guid>>();

    public static void AddVisu(Guid gdMio, Int32 nProjVisu, Guid gdVisu)
    {
      // Assigns through the indexer, so a second call for the same instance replaces the earlier
      // entry instead of throwing.
      s_CreatedVisus[gdMio] = new Tuple<int, Guid>(nProjVisu, gdVisu);
    }

    public static void ClearVisus()
    {
      s_CreatedVisus.Clear();
    }

    public bool GetPageVisuForInstance(IModuleInstance mi, out IVisualObject vo, out bool bResizePageVisu)
    {
      vo = null;
      bResizePageVisu = false;

      // ContainsKey is checked before the indexer reads, so a missing key never causes
      // KeyNotFoundException. ExistsObject then skips entries whose object no longer exists.
      if (GH.IsDDGInstance(mi) &&
          s_CreatedVisus.ContainsKey(mi.InstanceGuid) &&
          APEnvironment.ObjectMgr.ExistsObject(s_CreatedVisus[mi.InstanceGuid].Item1, s_CreatedVisus[mi.InstanceGuid].Item2))
      {
        vo = GH.Resolve<IVisualObject>(s_CreatedVisus[mi.InstanceGuid].Item1, s_CreatedVisus[mi.InstanceGuid].Item2);

        return true;
      }

      return false;
    }
  }

}
