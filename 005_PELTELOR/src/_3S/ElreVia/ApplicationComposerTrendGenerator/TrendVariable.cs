/*
 * Represents one trend variable, first as declared on a module and then, after cloning, as bound
 * to a specific instance. The provider clones each declared variable and then sets
 * TrendRecordingModuleInstance, AppGuid and TrendVariableAccess on the copy; all other values stay
 * read-only.
 */
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.VisualElem;
using System;
using System.Collections.Generic;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
    public class TrendVariable : ITrendVariable, ICloneable
    {
        private ITextRef m_description;
        private int m_iColor;
        private EPenStyle m_lineStyle;
        private EGraphType m_graphType;
        private int m_iLineWidth;
        private string m_stTrendRecording;
        private string m_varAccess;
        private string m_stId;
        private IDictionary<EWarningType, ITrendVariableWarning> m_dictWarnings;
        private Guid m_gdTrendRecordingModuleInstance;
        private Guid m_gdApp;

        public TrendVariable(string varAccess, string stTrendRecording, string stId, ITextRef description, int iColor, EGraphType graphType, int lineWidth, EPenStyle lineStyle, IDictionary<EWarningType, ITrendVariableWarning> warnings)
        {
            m_varAccess = varAccess;
            m_stTrendRecording = stTrendRecording;
            m_description = description;
            m_iColor = iColor;
            m_graphType = graphType;
            m_iLineWidth = lineWidth;
            m_lineStyle = lineStyle;
            m_dictWarnings = warnings;
            m_stId = stId;
            // Both Guids start empty and change only through their setters after construction.
            m_gdTrendRecordingModuleInstance = Guid.Empty;
            m_gdApp = Guid.Empty;
        }

        public Guid TrendRecordingModuleInstance
        {
            get { return m_gdTrendRecordingModuleInstance; }
            set { m_gdTrendRecordingModuleInstance = value; }
        }

        public Guid AppGuid
        {
            get { return m_gdApp; }
            set { m_gdApp = value; }
        }

        public string TrendVariableAccess
        {
            get { return m_varAccess; }
            set { m_varAccess = value; }
        }

        public string TrendRecording
        {
            get { return m_stTrendRecording; }
        }

        public IDictionary<EWarningType, ITrendVariableWarning> TrendWarnings
        {
            get { return m_dictWarnings; }
        }

        public EPenStyle LineStyle
        {
            // An unset style (eElmNull) is reported as solid, while the stored field keeps
            // eElmNull.
            get { return m_lineStyle == EPenStyle.eElmNull ? EPenStyle.eElmSolid : m_lineStyle; }
        }

        public EGraphType GraphType
        {
            // An unset graph type (eElmNone) is reported as a line chart.
            get { return m_graphType == EGraphType.eElmNone ? EGraphType.eElmLineChart : m_graphType; }
        }

        public int LineWidth
        {
            get { return m_iLineWidth; }
        }

        public ITextRef Description
        {
            get { return m_description; }
        }

        public int Color
        {
            get { return m_iColor; }
        }

        public string TrendId
        {
            get { return m_stId; }
        }

        /// <summary>
        /// Copies the raw fields, so the clone's getters apply the same defaults. Because it goes
        /// through the constructor, both Guids reset to Guid.Empty, while the current
        /// TrendVariableAccess is carried over. The description and the warnings dictionary are the
        /// same references in both objects, so a change to the dictionary also affects the
        /// original.
        /// </summary>
        public object Clone()
        {
            return new TrendVariable(m_varAccess, m_stTrendRecording, m_stId, m_description, m_iColor, m_graphType, m_iLineWidth, m_lineStyle, m_dictWarnings);
        }
    }
}
