/*
 * Persistent settings record for automatically saving trace data to CSV, tied to one trace object
 * through TraceObjectGuid. The storage and serialization attributes on the class and on each
 * setting let the ElreVia object framework store and reload it. The interface members tell the
 * framework that it takes no children, cannot be renamed and may only sit under an application
 * object. Clone copies the stored settings into a new instance.
 */
using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.Trace.Itf;

namespace PelreLin.FenlaRex.Trace
{
    [StorageVersion("1.4.0.0")]
    [TypeGuid("{13CF8DB2-DE91-43C4-BCB3-1C815997E695}")]
    class AutoSaveTraceConfigObject : GenericObject2, IAutoSaveTraceConfigObject
    {
        /// <summary>
        /// Returned by Namespace; it is a different value from the TypeGuid attribute on the class.
        /// </summary>
        private static readonly Guid TYPE_GUID = new Guid("{65550E63-C534-4636-9240-8E9779DBD59D}");

        [StorageVersion("1.4.0.0")]
        [DefaultSerialization("TraceObjectGuid")]
        public Guid TraceObjectGuid { get; set; }

        [StorageVersion("1.4.0.0")]
        [DefaultSerialization("IsAutoSave")]
        public bool IsAutoSave { get; set; }

        [StorageVersion("1.4.0.0")]
        [DefaultSerialization("OutputPath")]
        public string OutputPath { get; set; }

        /// <summary>
        /// Maximum rows per CSV file, used only when IsSamperPerFile is true; otherwise
        /// SizePerFile, counted in units of 1,000,000 bytes, sets the rollover.
        /// </summary>
        [StorageVersion("1.4.0.0")]
        [DefaultSerialization("SamplePerFile")]
        public uint SamplePerFile { get; set; }

        /// <summary>
        /// Written into the CSV header and the low-disk warning; IsOverWrite selects whether that
        /// header line ends in the overwrite or the stop-saving text.
        /// </summary>
        [StorageVersion("1.4.0.0")]
        [DefaultSerialization("FreeSizeLimit")]
        public double FreeSizeLimit { get; set; }

        [StorageVersion("1.4.0.0")]
        [DefaultSerialization("IsSamperPerFile")]
        public bool IsSamperPerFile { get; set; }

        [StorageVersion("1.4.0.0")]
        [DefaultSerialization("SizePerFile")]
        public uint SizePerFile { get; set; }


        [StorageVersion("1.4.0.0")]
        [DefaultSerialization("IsOverWrite")]
        public bool IsOverWrite { get; set; }

        [StorageVersion("1.4.0.0")]
        [DefaultSerialization("InstanceId")]
        public Guid InstanceId { get; set; }

        [StorageVersion("1.4.0.0")]
        [DefaultSerialization("CDSAdvancedTraceSettings")]
        public List<string[]> CDSAdvancedTraceSettings { get; set; }


        #region IGenericObject Members

        public IMetaObject MetaObject { get; set; }

        #endregion

        public Guid Namespace
        {
            get { return TYPE_GUID; }
        }

        #region IObject Members

        public bool CanRename
        {
            get
            {
                return false;
            }
        }

        #endregion

        public IEmbeddedObject[] EmbeddedObjects
        {
            get { return null; }
        }

        public IUniqueIdGenerator UniqueIdGenerator
        {
            get { return null; }
        }

        public bool AcceptsChildObject(Type childObjectType)
        {
            return false;
        }

        /// <summary>
        /// Only application objects may be parents, so the config lives directly under an
        /// application.
        /// </summary>
        public bool AcceptsParentObject(IObject parentObject)
        {
            return parentObject is IApplicationObject;
        }

        /// <summary>
        /// Any name that is not null, empty or whitespace is accepted.
        /// </summary>
        public bool CheckName(string stName)
        {
            return !string.IsNullOrWhiteSpace(stName);
        }

        public int CheckRelationships(IObject parentObject, IObject[] childObjects)
        {
            return 0;
        }

        public string GetContentString(ref long nPosition, ref int nLength, bool bWord)
        {
            return null;
        }

        public string GetPositionText(long nPosition)
        {
            return null;
        }

        public void HandleRenamed()
        {
        }

        /// <summary>
        /// MetaObject is not carried over. The CDS list is rebuilt only when it has entries, so an
        /// empty source list leaves the clone's list null. The new list holds the same string
        /// arrays, not copies of them.
        /// </summary>
        public override object Clone()
        {
            var newObject = new AutoSaveTraceConfigObject
            {
                InstanceId = InstanceId,
                TraceObjectGuid = TraceObjectGuid,
                IsAutoSave = IsAutoSave,
                OutputPath = OutputPath,
                SamplePerFile = SamplePerFile,
                IsSamperPerFile = IsSamperPerFile,
                SizePerFile = SizePerFile,
                FreeSizeLimit = FreeSizeLimit,
                IsOverWrite = IsOverWrite
            };
            if (CDSAdvancedTraceSettings != null && CDSAdvancedTraceSettings.Count > 0)
            {
                newObject.CDSAdvancedTraceSettings = new List<string[]>();
                foreach (var cdsAdvancedTraceSetting in CDSAdvancedTraceSettings)
                {
                    newObject.CDSAdvancedTraceSettings.Add(cdsAdvancedTraceSetting);
                }
            }
            return newObject;
        }
    }
}
