/*
 * Supplies fixed initialization data for creating a trend visual element: the element type name,
 * an identifier, the owning object's Guid, an id, the project handle and the hotkey settings. The
 * one object implements all five IVisualElemInitData interface versions, so it can be passed
 * wherever any of them is expected. Every value is set in the constructor and exposed read-only.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
    public class VisualElemInitDataTrend
        : IVisualElemInitData5, IVisualElemInitData4, IVisualElemInitData3, IVisualElemInitData2, IVisualElemInitData
    {
        private string m_stType;
        private int m_nId;
        private IAvailableHotkeysProvider m_hotkeysProvider;
        private IHotkeysConfiguration m_hotkeysConfig;
        private ISignature m_signature;
        private string m_stIdentifier;
        private Guid m_owningObjectGuid;
        private bool m_bInitByDefault;
        private ISubElementType m_subElementType;
        private int m_iProjectHandle;

        public VisualElemInitDataTrend(int nId, Guid owningObjectGuid, IHotkeysConfiguration hotkeysConfig, int iProjectHandle)
        {
            // Signature and sub-element type are left null and InitByDefault is true; these are
            // constants, not constructor arguments.
            m_signature = null;
            m_stIdentifier = "Trend";
            m_owningObjectGuid = owningObjectGuid;
            m_bInitByDefault = true;
            m_subElementType = null;
            m_stType = "VisuFbElemTrend";
            m_nId = nId;
            // A new hotkeys provider is created for each instance, while the configuration is the
            // object the caller passed in.
            m_hotkeysProvider = APEnvironment.CreateUnifiingHotkeysProvider();
            m_hotkeysConfig = hotkeysConfig;
            m_iProjectHandle = iProjectHandle;
        }

        #region IVisualElemInitData Members

        public ISignature Signature
        {
            get { return m_signature; }
        }

        public string Identifier
        {
            get { return m_stIdentifier; }
        }

        public Guid OwningObjectGuid
        {
            get
            {
                return m_owningObjectGuid;
            }
        }

        public bool InitByDefault
        {
            get
            {
                return m_bInitByDefault;
            }
        }

        public ISubElementType SubElementType
        {
            get
            {
                return m_subElementType;
            }
        }

        #endregion

        #region IElementFactoryProvider Members

        public string TypeName
        {
            get { return m_stType; }
        }

        #endregion

        #region IElementFactoryInitData Members

        public int Id
        {
            get { return m_nId; }
        }

        #endregion

        #region IUnifiedHotkeysProvider Members

        /// <summary>
        /// Both hotkey members return the stored IAvailableHotkeysProvider and
        /// IHotkeysConfiguration typed as object, so consumers cast them back to use them.
        /// </summary>
        public object AvailableHotkeysProvider
        {
            get { return m_hotkeysProvider; }
        }

        public object HotkeysConfiguration
        {
            get { return m_hotkeysConfig; }
        }

        #endregion

        #region IVisualElemInitData4 Members

        /// <summary>
        /// Returned exactly as passed to the constructor; the object does not check it.
        /// </summary>
        public int ProjectHandle
        {
            get { return m_iProjectHandle; }
        }

        #endregion
    }
}
