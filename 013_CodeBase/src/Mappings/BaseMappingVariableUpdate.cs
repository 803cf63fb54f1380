using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Language;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Log;
using PELTELOR.ElreVia.Core.Message;
using PELTELOR.ElreVia.Core.Object;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Project;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Settings;
using OBVOBEX.Common;
using OBVOBEX.Common.Debug;
using CodeBase;
using CodeBase.DeviceBinding;

namespace CodeBase.Mappings
{
    /// <summary>
    /// Defines a MappingsVariableUpdate base class to update
    /// object(s) via the corresponding mapping variable(s).
    /// </summary>
    /// <seealso cref="PELTELOR.ElreVia.Core.Components.ISystemInstanceRequiresInitialization" />
    public class BaseMappingVariableUpdate : ISystemInstanceRequiresInitialization
    {
        /// <summary>
        /// A boolean for checking whether the update has to be done during applicationlogin.
        /// </summary>
        [Obsolete("Old API. Don't use. Re-evaluate the code.")]
        private bool checkMappings = false;
        
        /// <summary>
        /// Initializes a new instance of the <see cref="BaseMappingVariableUpdate"/> class.
        /// </summary>
        public BaseMappingVariableUpdate()
        {
            // do nothing
        }

        /// <summary>
        /// This method can be used for easy access to all components after loading the system creating instances.
        /// Will be called after vendor OnAllSystemInstancesAvailable methods.
        /// </summary>
        public virtual void OnAllSystemInstancesAvailable()
        {
            // Login is hooked here and compile in AttachEventManager, so both run only after all
            // system instances exist.
            AP.OnlineMgr.BeforeApplicationLogin += new BeforeApplicationLoginEventHandler(OnBeforeApplicationLogin);
            AttachEventManager();
        }


        /// <summary>
        /// Saves the objects "manually" that have mapping variables.
        /// </summary>
        /// <param name="projectHandle">The project handle to use.</param>
        [Obsolete("Old API. Use SaveFrom()")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1804:RemoveUnusedLocals", Justification = "This is necessary to update the property values in the MappingVariable object.")]
        protected void Save(int projectHandle)
        {
            // Save object
            DeviceAdapter adapter = new DeviceAdapter();

            // Add types
            foreach (Type bindingType in DeviceBindingScan.GetTypesFromAssembly(this.GetType().Assembly))
            {
                adapter.AddDeviceBindType(bindingType);
            }

            // Bindings are loaded from the project handle and every loaded binding is inspected
            // before anything is saved.
            IEnumerable<IDeviceBinding> bindings = adapter.LoadDevices(projectHandle, false, true);
            var bindingList = new List<IDeviceBinding>();

            foreach (IDeviceBinding binding in bindings)
            {
                Type bindingType = binding.GetType();

                List<FieldInfo> fields = GetMappingVariables(bindingType);
                if (fields.Count > 0)
                {
                    // Setting this flag is what later lets OnBeforeApplicationLogin save as well;
                    // it stays set for the rest of the session.
                    this.checkMappings = true;

                    foreach (FieldInfo fi in fields)
                    {
                        // "as" returns null for a null field, and the self-assignment that follows
                        // would then throw.
                        MappingVariable var = fi.GetValue(binding) as MappingVariable;
                        // Just like in the original GobalVarListBlockingPLC.xml in
                        // the Version 3.5.7.20.
                        // The use of the mapping panels must be equal to the use of the
                        // IO device panels, due to the deletion of the local mapping variable.
                        var.VariableName = var.VariableName;
                    }

                    // A binding with both single and multi mappings is added twice; the list is
                    // passed to SaveDevices as is.
                    bindingList.Add(binding);
                }

                // Unlike GetMappingVariables, this lookup does not walk base types, so multi
                // mappings declared in a base class are skipped.
                fields = GetMultiMappingVariables(bindingType);
                if (fields.Count > 0)
                {
                    foreach (FieldInfo fi in fields)
                    {
                        MultiMappingVariable mapping = fi.GetValue(binding) as MultiMappingVariable;
                        // Reassigning a fresh array copy forces the setter to run so the stored
                        // values are rewritten.
                        mapping.Variables = mapping.Variables.ToArray();
                    }

                    bindingList.Add(binding);
                }
            }

            // Saves only the bindings that had mappings; the editor is used when possible.
            adapter.SaveDevices(
                 bindingList,
                CodeBase.DeviceBinding.SaveMode.TryUseEditor,
                 false);
        }

        /// <summary>
        /// Saves the objects "manually" that have mapping variables.
        /// </summary>
        /// <param name="referenceStub">DUT POU for data structure.</param>
        protected void SaveFrom(IMetaObjectStub referenceStub)
        {
            // Save object
            DeviceAdapter adapter = new DeviceAdapter();

            // Add types
            foreach (Type bindingType in DeviceBindingScan.GetTypesFromAssembly(this.GetType().Assembly))
            {
                adapter.AddDeviceBindType(bindingType);
            }

            // Same steps as Save, but the bindings come from the given object stub rather than
            // from the whole project.
            IEnumerable<IDeviceBinding> bindings = adapter.LoadDevicesFrom(referenceStub, false, true);
            var bindingList = new List<IDeviceBinding>();

            foreach (IDeviceBinding binding in bindings)
            {
                Type bindingType = binding.GetType();

                List<FieldInfo> fields = GetMappingVariables(bindingType);
                if (fields.Count > 0)
                {
                    this.checkMappings = true;

                    foreach (FieldInfo fi in fields)
                    {
                        MappingVariable var = fi.GetValue(binding) as MappingVariable;
                        // Just like in the original GobalVarListBlockingPLC.xml in
                        // the Version 3.5.7.20.
                        // The use of the mapping panels must be equal to the use of the
                        // IO device panels, due to the deletion of the local mapping variable.
                        var.VariableName = var.VariableName;
                    }

                    bindingList.Add(binding);
                }

                fields = GetMultiMappingVariables(bindingType);
                if (fields.Count > 0)
                {
                    foreach (FieldInfo fi in fields)
                    {
                        MultiMappingVariable mapping = fi.GetValue(binding) as MultiMappingVariable;
                        // Same setter refresh as in Save: the array is copied and assigned back.
                        mapping.Variables = mapping.Variables.ToArray();
                    }

                    bindingList.Add(binding);
                }
            }

            // Saves only the collected bindings, preferring an open editor, as Save does.
            adapter.SaveDevices(
                 bindingList,
                CodeBase.DeviceBinding.SaveMode.TryUseEditor,
                 false);
        }

        /// <summary>
        /// Gets all Mapping Variables
        /// </summary>
        private static List<FieldInfo> GetMappingVariables(Type deviceBindingType)
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            // Static and non-public fields are included, so private mapping fields are found as
            // well.
            fields.AddRange(deviceBindingType.GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => f.FieldType == typeof(MappingVariable)));

            // Recursion climbs the chain up to System.Object, collecting mapping fields declared
            // on each base class.
            if (deviceBindingType.BaseType != null)
            {
                fields.AddRange(GetMappingVariables(deviceBindingType.BaseType));
            }

            return fields;
        }

        /// <summary>
        /// Finds MultiMappingVariable fields on this exact type only; inherited fields are not
        /// collected.
        /// </summary>
        private static List<FieldInfo> GetMultiMappingVariables(Type deviceBindingType)
        {
            List<FieldInfo> fields = new List<FieldInfo>();

            fields.AddRange(deviceBindingType.GetFields(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => f.FieldType == typeof(MultiMappingVariable)));

            return fields;
        }

        /// <summary>
        /// Load and attach event managers.
        /// </summary>
        private void AttachEventManager()
        {
            AP.EventMgr.BeforeCompile += new CompileEventHandler(OnBeforeCompile);
        }

        /// <summary>
        /// Execute actions before the login.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The event data.</param>
        private void OnBeforeApplicationLogin(object sender, OnlineCancelEventArgs e)
        {
            // Login saves only after a compile-time save has found at least one single mapping in
            // this session.
            if (checkMappings)
            {
                Save(AP.Engine.Projects.PrimaryProject.Handle);
            }
        }

        /// <summary>
        /// Execute actions before project compile.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">A <see cref="CompileEventArgs"/> that contains the event data.</param>
        private void OnBeforeCompile(object sender, CompileEventArgs e)
        {
            // Runs on every compile against the primary project, whatever is being compiled.
            Save(AP.Engine.Projects.PrimaryProject.Handle);
        }
    }
}
