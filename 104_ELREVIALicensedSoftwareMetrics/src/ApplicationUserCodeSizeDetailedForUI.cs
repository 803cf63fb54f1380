/*
 * Holds one application's or object's user code size as a UI metric and arranges such entries into
 * a tree. The storage code sets CodeSize and CompileContext together, and Size reports bytes only
 * while a compile context is attached. DetermineSubMetrics receives the whole map of entries and
 * rebuilds this node's child list from the entries whose project object has this node as its
 * parent. It recurses into each child, so one call on a root rebuilds the full subtree below it.
 */
using System;
using System.Diagnostics;
using System.Collections.Generic;
using System.Drawing;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.LicenseManagement;

namespace ELREVIA.LicensedSoftwareMetrics
{
    [DebuggerDisplay("CodeSize: {" + nameof(CodeSize) + "}")]
    internal class ApplicationUserCodeSizeDetailedForUI : ILicensedSoftwareMetric
    {
        /// <summary>
        /// Child metrics of this node, filled only by DetermineSubMetrics.
        /// </summary>
        private readonly List<ILicensedSoftwareMetric> _lstSubMetrics = new List<ILicensedSoftwareMetric>();

        public string Description { get; set; } = string.Empty;

        internal ApplicationUserCodeSizeDetailedForUI(Guid gdApplication)
        {
            ObjectGuid = gdApplication;
        }

        public Icon Icon => Utils.GetIcon("ApplicationSmall");

        public ulong? Size
        {
            get
            {
                // With no compile context the size is unknown, so null is returned; the storage
                // clears CodeSize and the context together.
                if (CompileContext is null)
                    return null;

                return (ulong)CodeSize.Value;
            }
        }

        public string Unit => "Byte";

        public Guid ObjectGuid { get; private set; }

        public IEnumerable<ILicensedSoftwareMetric> SubMetrics => _lstSubMetrics;

        internal ILMCompiledApplicationSet CompileContext { get; set; }

        internal int? CodeSize { get; set; }

        internal void DetermineSubMetrics(System.Guid gdParentApp, int iProjectHandle, IEnumerable<KeyValuePair<Guid, ApplicationUserCodeSizeDetailedForUI>> htUserCodeSizes)
        {
            // Clearing first means that repeated calls never add the same child twice.
            _lstSubMetrics.Clear();

            foreach (KeyValuePair<Guid, ApplicationUserCodeSizeDetailedForUI> kvpUserCodeSize in htUserCodeSizes)
            {
                Guid gdObject = kvpUserCodeSize.Key;
                // Entries for objects no longer in the project are skipped, and so is any entry
                // whose object has a different parent. For example, an application nested under
                // another one appears only under its direct parent.
                if (APEnvironment.ObjectMgr.ExistsObject(iProjectHandle, gdObject))
                {
                    PELTELOR.ElreVia.Core.Objects.IMetaObjectStub mo = APEnvironment.ObjectMgr.GetMetaObjectStub(iProjectHandle, gdObject);
                    if (gdParentApp == mo.ParentObjectGuid)
                    {
                        kvpUserCodeSize.Value.Description = mo.Name;
                        // Recursing with the child as the new parent attaches the child's own
                        // children before the child is added here.
                        kvpUserCodeSize.Value.DetermineSubMetrics(gdObject, iProjectHandle, htUserCodeSizes);
                        _lstSubMetrics.Add(kvpUserCodeSize.Value);
                    }
                }
            }
        }
    }
}
