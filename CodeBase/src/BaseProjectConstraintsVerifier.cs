// Missing vendor code (CodeBase), written for this build from its callers (the project-constraints verifiers of 166 and 213);
// not the vendor's own file. Compiled into 013_CodeBase.
using System;
using System.Linq;
using CodeBase.DeviceBinding;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;

namespace CodeBase
{
    /// <summary>
    /// The checks a plug-in runs on the primary project before each compile. Once every system instance exists it
    /// attaches to the compile (<see cref="AttachEventManager"/>: the language model's BeforeCompile). Before a compile
    /// it runs the plug-in's own checks (<see cref="Verifier"/>), then verifies every device of the project bound to a
    /// device binding type of the plug-in's assembly; each failed check is a message in the compilation message store.
    /// </summary>
    public abstract class BaseProjectConstraintsVerifier : ISystemInstanceRequiresInitialization
    {
        public virtual void OnAllSystemInstancesAvailable()
        {
            AttachEventManager();
        }

        protected virtual void AttachEventManager()
        {
            SystemInstances.LanguageModelMgr.BeforeCompile += OnBeforeCompile;
        }

        protected virtual void OnBeforeCompile(object sender, CompileEventArgs e)
        {
#pragma warning disable CS0618 // the plug-ins' own checks are still written against the old API
            Verifier();
#pragma warning restore CS0618
            VerifyDeviceBindings();
        }

        /// <summary>The plug-in's own checks of the primary project (none by default).</summary>
        [Obsolete("Old API. Use VerifierFrom()")]
        protected virtual void Verifier()
        {
        }

        /// <summary>Verifies the devices of the primary project bound to the device binding types of this plug-in's assembly.</summary>
        protected void VerifyDeviceBindings()
        {
            var project = SystemInstances.Engine?.Projects?.PrimaryProject;
            Type[] types = DeviceBindingScan.GetTypesFromAssembly(GetType().Assembly).ToArray();
            if (project == null || types.Length == 0)
            {
                return;
            }

            var adapter = new DeviceAdapter(types);
#pragma warning disable CS0618 // the whole project is verified, as the old API loads it
            foreach (IDeviceBinding binding in adapter.LoadDevices(project.Handle).ToList())
#pragma warning restore CS0618
            {
                adapter.Verifier(binding);
            }
        }
    }
}
