/*
 * Declares a storable object type, identified by its TypeGuid and storage version, that fills the
 * cleanup action role. Its Clean method has an empty body, so invoking it changes no state.
 */
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.ComponentModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.POUObject;


using PELTELOR.ElreVia.CFCObject;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.ApplicationComposerCFCGenerator
{
    [TypeGuid("{E4BEA4E1-4776-4B3F-923E-F8FE6C8C2779}")]
    [StorageVersion("3.5.5.0")]
    public class CFCGenCleanUp : GenericObject2, ICleanupAction
    {
        public void Clean()
        {
        }
    }
}
