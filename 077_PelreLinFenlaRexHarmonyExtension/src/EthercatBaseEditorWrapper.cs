using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.HarmonyExtension.EthercatSlaveEditorPagePatch
{
    /// <summary>
    /// Wrapper responsible for encapsulate an instance of EthercatBaseEditor
    /// </summary>
    /// <remarks>
    /// DO NOT CONTAINS TECHNOLOGY SPECIFIC
    /// </remarks>
    internal class EthercatBaseEditorWrapper
    {
        public EthercatBaseEditorWrapper(object editor)
        {
            Editor = editor;
            // The helper is read once here, so the wrapper keeps the editor's XmlHelper instance
            // as it was at construction.
            XmlHelper = new XmlFileHelperWrapper(Reflection.GetProperty(Editor, "XmlHelper"));
        }

        /// <summary>
        /// Instance of the EthercatBaseEditor
        /// </summary>
        private object Editor { get; }

        /// <summary>
        /// Instance of the XMLFileHElper class.
        /// </summary>
        public XmlFileHelperWrapper XmlHelper { get; }

        /// <summary>
        /// TRUE when the editor is online
        /// </summary>
        internal bool IsOnline => (bool)Reflection.GetPrivateProperty(Editor, "IsOnline");
    }
}
