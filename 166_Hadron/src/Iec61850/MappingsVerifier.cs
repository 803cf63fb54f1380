/*
 * Checks the IEC 61850 server mappings before each compile of a target device application.
 * Mappings are loaded from the project's device bindings, sorted by the IEC 61850 variable's
 * access name, and passed one at a time to a Verifier that remembers the previous name. It reports
 * an error when a name repeats its predecessor and when a name lies outside the application's
 * generated GVL. Errors go to the compilation message store, attached to the mapping's object.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CodeBase.Helper;
using CodeBase.Mappings;
using Hadron.Bindings;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Application;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.Objects;

namespace Hadron.Iec61850
{
    [TypeGuid("{d5ecb5b8-011b-4a16-948c-0c711941536c}")]
    [SystemInterface("Hadron.Iec61850.MappingsVerifier")]
    public class MappingsVerifier
    {
        public MappingsVerifier()
        {
            // Subscribing waits until system instances exist, because the handler attaches to the
            // compile event.
            ComponentManager.Singleton.AllSystemInstancesCreated += OnAllSystemInstancesCreated;
        }

        [Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
        private static IEnumerable<Iec61850ServerMappingBinding> GetMappings(int projectHandle)
        {
            // The adapter is built for the server mapping binding type only, and every loaded
            // binding is explicitly cast to that type.
            var deviceAdapter = new CodeBase.DeviceBinding.DeviceAdapter(new[] { typeof(Iec61850ServerMappingBinding) });
            return deviceAdapter.LoadDevices(projectHandle, false, true).Select(deviceBinding => new { deviceBinding, mapping = (Iec61850ServerMappingBinding)deviceBinding }).Select(a => a.mapping);
        }

        [Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
        private static void VerifyIec61850Mapping()
        {
            var project = SystemInstances.Engine.Projects.PrimaryProject;
            // Needs an active application, because Verifier builds the GVL prefix from that
            // application's name.
            if ((project != null) && (project.ActiveApplication != Guid.Empty))
            {
                var verifier = new Verifier(project);
                // Sorting by access name puts identical names next to each other. That is what
                // lets Verifier catch duplicates by comparing each mapping only with the one
                // before it.
                foreach (var mapping in GetMappings(project.Handle).OrderBy(mapping => mapping.Iec61850MappingVariable.AccessName))
                {
                    verifier.VerifyMapping(mapping);
                }
            }
        }

        private void OnAllSystemInstancesCreated(object sender, EventArgs e)
        {
            AP.EventMgr.BeforeCompile += OnBeforeCompile;
        }

        private void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            var deviceIdentification = CodeObject.Finder.GetPlcDeviceIdentificationFrom(
                CodeObject.Stubber.ToStub(AP.PrimaryProject, e.ApplicationGuid));
            var projectIsDevice = AP.NextoHX.Looks.Target.IsDevice(deviceIdentification);
            if (projectIsDevice)
            {
                VerifyIec61850Mapping();
            }
        }
        private class Verifier
        {
            private readonly string _iec61850GvlName;
            /// <summary>
            /// Starts as null, so the first mapping never counts as a repeat. It is updated after
            /// every non-blank mapping.
            /// </summary>
            private string _lastIec61850VariableName;

            [Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
            public Verifier(IProject project)
            {
                var appMos = SystemInstances.ObjectMgr.GetMetaObjectStub(project.Handle, project.ActiveApplication);
                // Example: an application named 'App' gives 'App.IEC61850_Generated_GVL.', so
                // 'App.IEC61850_Generated_GVL.Temp' passes and 'App.GVL.Temp' is reported.
                _iec61850GvlName = $"{appMos.Name}.IEC61850_Generated_GVL.";
            }

            public void VerifyMapping(Iec61850ServerMappingBinding mapping)
            {
                var iec61850Variable = mapping.Iec61850MappingVariable;
                var originVariable = mapping.OriginMappingVariable;

                var iec61850VariableName = iec61850Variable.AccessName;
                var originVariableName = originVariable.AccessName;

                if (string.IsNullOrWhiteSpace(iec61850VariableName) || string.IsNullOrWhiteSpace(originVariableName))
                {
                    // cannot verify, exit without error
                    // (empty variables may exist as placeholder)
                    return;
                }

                // The comparison ignores case. A blank mapping between two equal names does not
                // break detection, because it returns before _lastIec61850VariableName is updated.
                if (string.Equals(iec61850VariableName, _lastIec61850VariableName, StringComparison.OrdinalIgnoreCase))
                {
                    CreateMessage(mapping, string.Format(CultureInfo.InvariantCulture, Strings.MappingsVerifier_NotRepeatIec61850, iec61850Variable.VariableName), 0);
                }

                _lastIec61850VariableName = iec61850VariableName;

                // This check runs independently of the repeat check, so one mapping can produce
                // two errors.
                if (!iec61850VariableName.StartsWith(_iec61850GvlName, StringComparison.OrdinalIgnoreCase))
                {
                    CreateMessage(mapping, string.Format(CultureInfo.InvariantCulture, Strings.MappingsVerifier_MustBeIec61850, iec61850Variable.VariableName), 0);
                }
            }

            private static void CreateMessage(Iec61850ServerMappingBinding mapping, string errorText, short positionOffset)
            {
                // The message number is 10002 plus the mapping index, so index 3 gives 10005, and
                // both errors for one mapping share that number. Severity is always Error.
                var message = new CodeBase.Messages.Message(mapping.MetaObject.ProjectHandle, mapping.MetaObject.ObjectGuid, errorText, Severity.Error, false, 10002L + mapping.Index, positionOffset, 0);
                CodeBase.Messages.CompilationMessageStore.AddMessage(message);
            }
        }
    }
}
