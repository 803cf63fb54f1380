/*
 * Supplies fixed initialization data for creating the element that holds a trend's attached
 * element instances. It has the same shape as the trend element's init data but its own identifier
 * and type name. It implements all five IVisualElemInitData interface versions and is visible only
 * within its assembly. Every value is fixed at construction and exposed read-only.
 */
using System;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.VisualObject;
using PELTELOR.ElreVia.VisualElem;

namespace PELTELOR.ElreVia.ApplicationComposerTrendGenerator
{
    internal class VisualElemInitDataTrendAttachedElements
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

        public VisualElemInitDataTrendAttachedElements(int nId, Guid owningObjectGuid, IHotkeysConfiguration hotkeysConfig, int iProjectHandle)
        {
            // Signature and sub-element type stay null and InitByDefault is true, whatever the
            // arguments are.
            m_signature = null;
            // The identifier and type name are literal constants and, apart from the class name,
            // the only values that differ from the trend element's init data.
            m_stIdentifier = "TrendAttachedElements";
            m_owningObjectGuid = owningObjectGuid;
            m_bInitByDefault = true;
            m_subElementType = null;
            m_stType = "TrendFbTrendAttachedElementInstances";
            m_nId = nId;
            // Each instance gets its own newly created hotkeys provider, while the configuration
            // passed in is kept by reference.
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

        /// <summary>
        /// Id is the nId passed to the constructor and is not validated.
        /// </summary>
        public int Id
        {
            get { return m_nId; }
        }

        #endregion

        #region IUnifiedHotkeysProvider Members

        /// <summary>
        /// The hotkey members expose the stored IAvailableHotkeysProvider and IHotkeysConfiguration
        /// typed as object.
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

        public int ProjectHandle
        {
            get { return m_iProjectHandle; }
        }

        #endregion
    }
}
