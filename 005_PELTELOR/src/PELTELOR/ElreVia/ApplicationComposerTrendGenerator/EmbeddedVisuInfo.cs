/*
 * Plain data holders that describe an embedded visualization. EmbeddedVisuInfo stores a target, a
 * visu name and an application GUID; its proxy visu name is always empty and its LinkId is always
 * 0. TargetEmbeddedVisu pairs a placeholder name with one such description.
 */
using System;
using PELTELOR.ElreVia.Composer;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
    public class EmbeddedVisuInfo : IAdditionalEmbeddedVisuInfo, IEmbeddedVisuInfo2
    {
        private string m_stProxyVisuName;
        private string m_stTarget;
        private string m_stVisuName;
        private Guid m_gdApp;

        public EmbeddedVisuInfo(string stTarget, string stVisuName, Guid gdApp)
        {
            m_stTarget = stTarget;
            m_stVisuName = stVisuName;
            // The constructor takes no proxy name, so ProxyVisuName always returns an empty
            // string.
            m_stProxyVisuName = string.Empty;
            m_gdApp = gdApp;
        }

        public uint LinkId => 0;

        public string ProxyVisuName => m_stProxyVisuName;

        public string Target => m_stTarget;

        public string VisuName => m_stVisuName;

        public Guid AppGuid => m_gdApp;
    }

    /// <summary>
    /// Stores the placeholder name alongside the embedded-visu description it refers to, returning
    /// both unchanged.
    /// </summary>
    class TargetEmbeddedVisu : ITargetEmbeddedVisuInfo
    {
        private string m_stPlaceholder;
        private IAdditionalEmbeddedVisuInfo m_embVisuInfo;

        public TargetEmbeddedVisu(string stPlaceholder, IAdditionalEmbeddedVisuInfo embVisuInfo)
        {
            m_stPlaceholder = stPlaceholder;
            m_embVisuInfo = embVisuInfo;
        }

        public IAdditionalEmbeddedVisuInfo EmbeddedVisuInfo => m_embVisuInfo;

        public string Placeholder => m_stPlaceholder;
    }
}
