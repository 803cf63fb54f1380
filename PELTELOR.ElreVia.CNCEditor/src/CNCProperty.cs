// Written for this build: the CNC program's settings property (119's own, not shipped), from its callers.
using System;
using System.Collections.Generic;
using System.IO;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.CNCEditor
{
    /// <summary>
    /// The settings of a CNC program (compile mode, file name, queue size, start position, default dynamics, offline
    /// values), kept as a property of the program's object.
    /// </summary>
    [TypeGuid("{8E3B2F0A-5C41-4B7E-9D62-1F0A7C3E9B51}")]
    [StorageVersion("3.3.2.0")]
    public class CNCProperty : GenericObject2, ICNCProperty
    {
        /// <summary>The type guid of the property.</summary>
        public static readonly Guid TypeGuid = TypeGuidAttribute.FromType(typeof(CNCProperty)).Guid;

        public CNCProperty()
        {
            m_compileMode = (int)CNCCompileMode.SMC_OUT_QUEUE;
            m_stFileName = string.Empty;
            m_nQueueSize = 100;
            m_startPosition = new CNCPosition();
            m_offlineValues = new List<OfflineVarVal>();
            m_dDefaultVelocity = 1000;
            m_dDefaultAcceleration = 100;
            m_dDefaultDeceleration = 100;
            m_dDefaultVelocityFF = 1000;
            m_dDefaultAccelerationFF = 100;
            m_dDefaultDecelerationFF = 100;
        }

        /// <summary>The property of the object, or (if it has none yet) the defaults; not to be changed.</summary>
        public static ICNCProperty GetCNCPropertyToRead(IMetaObjectStub metaObject)
        {
            CNCProperty property = metaObject == null ? null : metaObject.GetProperty(TypeGuid) as CNCProperty;
            return property ?? new CNCProperty();
        }

        /// <summary>The property of an object got to be modified; one with the defaults is added if it has none.</summary>
        public static CNCProperty GetCNCPropertyToModify(IMetaObject metaObject)
        {
            if (metaObject == null)
                throw new ArgumentNullException("metaObject");
            CNCProperty property = metaObject.GetProperty(TypeGuid) as CNCProperty;
            if (property == null)
            {
                property = new CNCProperty();
                metaObject.AddProperty(property);
            }
            return property;
        }

        /// <summary>Whether the name can name the program's file on the controller: not empty, a plain file name
        /// (no folder), without characters a file name can't have.</summary>
        public static bool IsValidFileName(string stFileName)
        {
            if (string.IsNullOrEmpty(stFileName) || stFileName.Trim().Length == 0)
                return false;
            if (stFileName.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || stFileName.IndexOfAny(new[] { '/', '\\', ':', '*', '?', '"', '<', '>', '|' }) >= 0)
                return false;
            return stFileName != "." && stFileName != "..";
        }

        public CNCCompileMode CompileMode
        {
            get { return (CNCCompileMode)m_compileMode; }
            set { m_compileMode = (int)value; }
        }

        public string FileName
        {
            get { return m_stFileName; }
            set { m_stFileName = value ?? string.Empty; }
        }

        public int QueueSize
        {
            get { return m_nQueueSize; }
            set { m_nQueueSize = value; }
        }

        public CNCPosition StartPosition
        {
            get { return m_startPosition; }
            set { m_startPosition = value ?? new CNCPosition(); }
        }

        public bool StepSuppression
        {
            get { return m_bStepSuppression; }
            set { m_bStepSuppression = value; }
        }

        public List<OfflineVarVal> OfflineValues
        {
            get { return m_offlineValues; }
            set { m_offlineValues = value ?? new List<OfflineVarVal>(); }
        }

        public double DefaultVelocity { get { return m_dDefaultVelocity; } set { m_dDefaultVelocity = value; } }

        public double DefaultAcceleration { get { return m_dDefaultAcceleration; } set { m_dDefaultAcceleration = value; } }

        public double DefaultDeceleration { get { return m_dDefaultDeceleration; } set { m_dDefaultDeceleration = value; } }

        public double DefaultVelocityFF { get { return m_dDefaultVelocityFF; } set { m_dDefaultVelocityFF = value; } }

        public double DefaultAccelerationFF { get { return m_dDefaultAccelerationFF; } set { m_dDefaultAccelerationFF = value; } }

        public double DefaultDecelerationFF { get { return m_dDefaultDecelerationFF; } set { m_dDefaultDecelerationFF = value; } }

        public bool Use3DMode
        {
            get { return m_bUse3DMode; }
            set { m_bUse3DMode = value; }
        }

        [DefaultSerialization("CompileMode")] [DefaultDuplication(DuplicationMethod.Standard)] [StorageVersion("3.3.2.0")]
        private int m_compileMode;
        [DefaultSerialization("FileName")] [DefaultDuplication(DuplicationMethod.Standard)] [StorageVersion("3.3.2.0")]
        private string m_stFileName;
        [DefaultSerialization("QueueSize")] [DefaultDuplication(DuplicationMethod.Standard)] [StorageVersion("3.3.2.0")]
        private int m_nQueueSize;
        [DefaultSerialization("StartPosition")] [DefaultDuplication(DuplicationMethod.Unique)] [StorageVersion("3.3.2.0")]
        private CNCPosition m_startPosition;
        [DefaultSerialization("StepSuppression")] [DefaultDuplication(DuplicationMethod.Standard)] [StorageVersion("3.3.2.0")]
        private bool m_bStepSuppression;
        [DefaultSerialization("OfflineValues")] [DefaultDuplication(DuplicationMethod.Unique)] [StorageVersion("3.4.0.0")]
        private List<OfflineVarVal> m_offlineValues;
        [DefaultSerialization("DefaultVelocity")] [DefaultDuplication(DuplicationMethod.Standard)] [StorageVersion("3.4.0.0")]
        private double m_dDefaultVelocity;
        [DefaultSerialization("DefaultAcceleration")] [DefaultDuplication(DuplicationMethod.Standard)] [StorageVersion("3.4.0.0")]
        private double m_dDefaultAcceleration;
        [DefaultSerialization("DefaultDeceleration")] [DefaultDuplication(DuplicationMethod.Standard)] [StorageVersion("3.4.0.0")]
        private double m_dDefaultDeceleration;
        [DefaultSerialization("DefaultVelocityFF")] [DefaultDuplication(DuplicationMethod.Standard)] [StorageVersion("3.4.0.0")]
        private double m_dDefaultVelocityFF;
        [DefaultSerialization("DefaultAccelerationFF")] [DefaultDuplication(DuplicationMethod.Standard)] [StorageVersion("3.4.0.0")]
        private double m_dDefaultAccelerationFF;
        [DefaultSerialization("DefaultDecelerationFF")] [DefaultDuplication(DuplicationMethod.Standard)] [StorageVersion("3.4.0.0")]
        private double m_dDefaultDecelerationFF;
        [DefaultSerialization("Use3DMode")] [DefaultDuplication(DuplicationMethod.Standard)] [StorageVersion("3.4.0.0")]
        private bool m_bUse3DMode;
    }
}
