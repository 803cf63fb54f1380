/*
 * Keeps the embedded trend visus collected during generation in a static map keyed by application
 * guid and module instance guid, and returns them through the IVisuGeneratorExtender3 hooks; the
 * two other hooks return nothing. Entries build up across calls until ClearVisus empties the map.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Structure;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
  [TypeGuid("{E6505F25-2F86-48C4-8C25-98A3A4484B46}")]
  public class VisuGeneratorExtender : IVisuGeneratorExtender3
  {
    /// <summary>
    /// Tuple keys compare by value, so separately built tuples holding the same two guids reach the
    /// same entry; the static map is shared by every instance.
    /// </summary>
    private static IDictionary<Tuple<Guid, Guid>, ICollection<ITargetEmbeddedVisuInfo>> s_createdVisus =
        new Dictionary<Tuple<Guid, Guid>, ICollection<ITargetEmbeddedVisuInfo>>();

    public static void AddVisu(Guid gdApp, Guid gdModuleInstance, ITargetEmbeddedVisuInfo visuInfo)
    {
      if (s_createdVisus.ContainsKey(new Tuple<Guid, Guid>(gdApp, gdModuleInstance)))
        s_createdVisus[new Tuple<Guid, Guid>(gdApp, gdModuleInstance)].Add(visuInfo);
      else s_createdVisus[new Tuple<Guid, Guid>(gdApp, gdModuleInstance)] = new List<ITargetEmbeddedVisuInfo>() { visuInfo };
    }

    public static void ClearVisus()
    {
      s_createdVisus.Clear();
    }

    public IVisualObject GetAdditionalToblevelTabVisu(Guid gdApp)
    {
      return null;
    }

    /// <summary>
    /// An unknown pair gets a new empty list, never null; a known pair returns the stored
    /// collection itself.
    /// </summary>
    public ICollection<ITargetEmbeddedVisuInfo> GetEmbeddedVisus(Guid gdApp, IModuleInstance moduleInstance)
    {
      if (s_createdVisus.ContainsKey(new Tuple<Guid, Guid>(gdApp, moduleInstance.InstanceGuid)))
        return s_createdVisus[new Tuple<Guid, Guid>(gdApp, moduleInstance.InstanceGuid)];
      else return new List<ITargetEmbeddedVisuInfo>();
    }

    /// <summary>
    /// Always returns false with no page visu and resizing off.
    /// </summary>
    public bool GetPageVisuForInstance(IModuleInstance mi, out IVisualObject vo, out bool bResizePageVisu)
    {
      vo = null;
      bResizePageVisu = false;
      return false;
    }
  }
}
