/*
 * Gives each device under an application's PLC stable generated language-model GUIDs and registers
 * a mapping-adjuster provider for it before that application compiles. Once all system instances
 * are available, the class subscribes to the language model manager's BeforeCompile event. On each
 * compile it builds adjuster factories for the PLC and asks them, device by device, for adjust
 * arguments. Each device that gets arguments has an AdjusterProvider put into the manager. The
 * device-to-GUID table is kept between compiles and rebuilt at the end of each pass.
 */
namespace Protocols.AdjustingMappings
{
  using System;
  using System.Collections.Generic;
  using System.Linq;

  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.LanguageModel;
  using PELTELOR.ElreVia.Core.Objects;

  [TypeGuid("{05589308-300e-4467-9fbd-f9588c75bed9}")]
  [SystemInterface("Protocols.AdjustingMappings.AdjusterMonitor")]
  internal class AdjusterMonitor : ISystemInstanceRequiresInitialization
  {
    /// <summary>
    /// Maps a device object GUID to the GUIDs used for its GVL and MAP function operators, so a
    /// device matched again on a later compile keeps the same generated GUIDs.
    /// </summary>
    private Dictionary<Guid, Dictionary<Operator, Guid>> languageModelGuids = new Dictionary<Guid, Dictionary<Operator, Guid>>();

    public void OnAllSystemInstancesAvailable()
    {
      Protocols.AP.LanguageModelMgr.BeforeCompile += this.OnLanguageModelMgrBeforeCompile;
    }

    private void OnLanguageModelMgrBeforeCompile(object sender, CompileEventArgs e)
    {
      this.AddLanguageModelProvider(e.ApplicationGuid);
    }

    private void AddLanguageModelProvider(Guid applicationGuid)
    {
      IMetaObjectStub appStub = CodeObject.Stubber.ToStub(Protocols.AP.PrimaryProject, applicationGuid);
      IMetaObjectStub plcStub = CodeObject.Finder.GetPlcDeviceFrom(appStub);

      // Factories that return null for this PLC are dropped, and ToArray makes the factory
      // creation run once instead of once per device.
      var adjusterFactories =
        Protocols.AP.MappingAdjusterFactories
                 .Select(f => f.CreateFromReference(plcStub))
                 .Where(f => f != null)
                 .ToArray();

      var newLanguageModelGuids = new Dictionary<Guid, Dictionary<Operator, Guid>>();

      // Iterate over all devices in the project, regardless of group/nest level
      foreach (IMetaObjectStub stub in CodeObject.Finder.GetPlcDevicesFrom(plcStub))
      {
        // Because Select is lazy and FirstOrDefault stops at the first non-null result, factories
        // are asked in list order and later factories are not asked once one answers.
        IMappingAdjustArgs result = adjusterFactories.Select(a => a.CreatesMappingAdjustArguments(stub))
                                                     .Where(r => r != null)
                                                     .FirstOrDefault();

        if (result != null)
        {
          Guid guid = stub.ObjectGuid;

          Dictionary<Operator, Guid> operatorGuids;

          // A device seen on the previous compile reuses its GUID pair, and a newly matched device
          // gets two fresh GUIDs.
          if (!this.languageModelGuids.TryGetValue(guid, out operatorGuids))
          {
            operatorGuids = new Dictionary<Operator, Guid>
            {
              [Operator.ptGVL] = Guid.NewGuid(),
              [Operator.ptMAPFunction] = Guid.NewGuid(),
            };
          }

          var adjusterProvider = new AdjusterProvider(plcStub, applicationGuid, stub, result, operatorGuids);

          Protocols.AP.LanguageModelMgr.PutLanguageModel(adjusterProvider, true);

          // Only devices matched in this pass are recorded, so a device that drops out for one
          // compile and returns later gets new GUIDs.
          newLanguageModelGuids[guid] = operatorGuids;
        }
      }

      // This is here so we don't leak memory across each newly-created languagemodel sub-guid,
      // which we create for the enumerated device objects
      this.languageModelGuids = newLanguageModelGuids;
    }
  }
}
