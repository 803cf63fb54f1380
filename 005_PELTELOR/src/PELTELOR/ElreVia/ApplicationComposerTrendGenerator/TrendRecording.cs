/*
 * Holds the settings of one trend recording: its name, task, cycle time, file limit, record
 * condition and visu configuration. TrendCreator reads these when it creates the recording objects
 * and their packets. The application and module instance GUIDs start empty and are set afterwards
 * through their setters; TrendCreator resolves ModuleInstanceGuid, so it must be set before
 * generation.
 */
using System;
using PELTELOR.ElreVia.RuntimeStorage;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
    public class TrendRecording : ITrendRecording, ICloneable
    {
        private IFileLimit m_fileLimit;
        private string m_stName;
        private string m_stRecordCondition;
        private string m_stTaskName;
        private TimeSpan m_tsCycleTime;
        private Guid m_gdApp;
        private Guid m_gdMi;
        private ITrendRecordingVisu m_VisuConfig;

        public TrendRecording(string stName, string stTaskName, TimeSpan tsCycleTime, IFileLimit fileLimit, string stRecordCondition, ITrendRecordingVisu visuConfig)
        {
            this.m_stName = stName;
            this.m_stTaskName = stTaskName;
            this.m_tsCycleTime = tsCycleTime;
            this.m_fileLimit = fileLimit;
            this.m_stRecordCondition = stRecordCondition;

            // A null or whitespace-only condition is stored as an empty string, here and in the
            // setter, so RecordCondition never returns null or whitespace.
            if (string.IsNullOrWhiteSpace(this.m_stRecordCondition))
            {
                this.m_stRecordCondition = string.Empty;
            }

            this.m_gdApp = Guid.Empty;
            this.m_gdMi = Guid.Empty;
            this.m_VisuConfig = visuConfig;
        }

        /// <summary>
        /// Convert.ToUInt32(double) rounds to the nearest even integer, so 1.5 ms gives 2 and 2.5
        /// ms also gives 2. Negative values or values above uint.MaxValue throw OverflowException.
        /// </summary>
        public uint CycleTime
        {
            get { return Convert.ToUInt32(m_tsCycleTime.TotalMilliseconds); }
        }

        public string Name
        {
            get { return m_stName; }
        }

        public IFileLimit FileLimit
        {
            get { return m_fileLimit; }
        }

        public string Task
        {
            get { return m_stTaskName; }
        }

        public string RecordCondition
        {
            get
            {
                return m_stRecordCondition;
            }
            set
            {
                if (string.IsNullOrWhiteSpace(value))
                {
                    m_stRecordCondition = string.Empty;
                    return;
                }
                m_stRecordCondition = value;
            }
        }

        public Guid AppGuid
        {
            get { return m_gdApp; }
            set { m_gdApp = value; }
        }

        public Guid ModuleInstanceGuid
        {
            get { return m_gdMi; }
            set { m_gdMi = value; }
        }

        public ITrendRecordingVisu TrendRecordingVisu
        {
            get { return m_VisuConfig; }
        }

        /// <summary>
        /// The copy is made through the constructor, so AppGuid and ModuleInstanceGuid are reset to
        /// empty rather than copied. The same file-limit and visu-configuration references are
        /// passed to the copy.
        /// </summary>
        public object Clone()
        {
            return new TrendRecording(this.Name, this.Task, this.m_tsCycleTime, this.FileLimit, this.RecordCondition, this.TrendRecordingVisu);
        }
    }
}
