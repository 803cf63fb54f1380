/*
 * Gives the patch typed access to private members of an editor page through reflection. An
 * instance is created only by IsEthercatSlaveEditorPage, which accepts an IEditorPage that is also
 * a UserControl named EthercatSlaveEditorPage, compared ignoring case. The constructor captures
 * the editor and the controls once. _bReloadActive and _bIsOnline are read or written on the page
 * at every access, and the methods forward calls to the page's private methods.
 */
using System;
using System.Windows.Forms;

using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

using PelreLin.FenlaRex.CommonUtilities;

namespace PelreLin.FenlaRex.HarmonyExtension.EthercatSlaveEditorPagePatch
{
    /// <summary>
    /// Wrapper responsible for encapsulate an instance of EthercatSlaveEditorPage
    /// </summary>
    /// <remarks>
    /// DO NOT CONTAINS TECHNOLOGY SPECIFIC
    /// </remarks>
    internal class EthercatSlaveEditorPageWrapper
    {
        private EthercatSlaveEditorPageWrapper(IEditorPage editorPage)
        {
            EditorPage = editorPage;

            // Wraps the page's private Editor property; EthercatBaseEditorWrapper in turn reads
            // that editor's XmlHelper during its own construction.
            Editor = new EthercatBaseEditorWrapper(Reflection.GetPrivateProperty(EditorPage, "Editor"));

            //Controls
            _rbExplicitDevice = Reflection.GetPrivateFieldValue(EditorPage, "_rbExplicitDevice") as RadioButton;
            // Each control is read once here, and the as casts give null if a field holds another
            // type; later reassignments of the page's fields are not seen by this wrapper.
            _rbDataWord = Reflection.GetPrivateFieldValue(EditorPage, "_rbDataWord") as RadioButton;
            _rbStationAlias = Reflection.GetPrivateFieldValue(EditorPage, "_rbStationAlias") as RadioButton;
            _rbIdentDisabled = Reflection.GetPrivateFieldValue(EditorPage, "_rbIdentDisabled") as RadioButton;
            _ckbOptional = Reflection.GetPrivateFieldValue(EditorPage, "_ckbOptional") as CheckBox;
            _ckbExpert = Reflection.GetPrivateFieldValue(EditorPage, "_ckbExpert") as CheckBox;
            _panelStationAlias = Reflection.GetPrivateFieldValue(EditorPage, "_panelStationAlias") as Panel;
            _numStationAlias = Reflection.GetPrivateFieldValue(EditorPage, "_numStationAlias") as NumericUpDown;
            // Reads the same field as _numStationAlias but keeps it as object; the patch sets its
            // Value and Text through reflection rather than through the typed control.
            _numericUpDownWarningStationAlias = Reflection.GetPrivateFieldValue(EditorPage, "_numStationAlias");
            _numETCAdr = Reflection.GetPrivateFieldValue(EditorPage, "_numETCAdr") as NumericUpDown;
            _numAdo = Reflection.GetPrivateFieldValue(EditorPage, "_numAdo") as NumericUpDown;
            _btWriteEEprom = Reflection.GetPrivateFieldValue(EditorPage, "_btWriteEEprom") as Button;
            _lblActualAddress = Reflection.GetPrivateFieldValue(EditorPage, "_lblActualAddress") as Label;
            _tbActualAddress = Reflection.GetPrivateFieldValue(EditorPage, "_tbActualAddress") as TextBox;
        }

        /// <summary>
        /// Used to target the correct instance of the EthercatSlavePageEditor
        /// </summary>
        private static string EthercatSlaveEditorPageName => "EthercatSlaveEditorPage";

        /// <summary>
        /// Instance of the main class
        /// </summary>
        private IEditorPage EditorPage { get; }

        /// <summary>
        /// Editor instance
        /// </summary>
        internal EthercatBaseEditorWrapper Editor { get; }

        //Controls
        internal RadioButton _rbExplicitDevice { get; }

        internal RadioButton _rbDataWord { get; }

        internal RadioButton _rbStationAlias { get; }

        internal RadioButton _rbIdentDisabled { get; }

        internal CheckBox _ckbOptional { get; }

        internal CheckBox _ckbExpert { get; }

        internal Panel _panelStationAlias { get; }

        internal NumericUpDown _numStationAlias { get; }

        internal object _numericUpDownWarningStationAlias { get; }

        internal NumericUpDown _numETCAdr { get; }

        internal NumericUpDown _numAdo { get; }

        internal Button _btWriteEEprom { get; }

        internal Label _lblActualAddress { get; }

        internal TextBox _tbActualAddress { get; }

        /// <summary>
        /// Reads and writes go straight to the page's field, so the patch's save-and-restore of
        /// this flag changes the page itself.
        /// </summary>
        internal bool _bReloadActive
        {
            get => (bool)Reflection.GetPrivateFieldValue(EditorPage, "_bReloadActive");
            set => Reflection.SetPrivateFieldValue(EditorPage, "_bReloadActive", value);
        }

        /// <summary>
        /// Read live from the page on every access; the patch checks it several times in one
        /// refresh.
        /// </summary>
        internal bool _bIsOnline => (bool)Reflection.GetPrivateFieldValue(EditorPage, "_bIsOnline");

        /// <summary>
        /// Returns true with a wrapper only when the IEditorPage check, the UserControl check and
        /// the name check all pass; otherwise the out value stays null.
        /// </summary>
        internal static bool IsEthercatSlaveEditorPage(object instance, out EthercatSlaveEditorPageWrapper ethercatSlaveEditorPageWrapper)
        {
            ethercatSlaveEditorPageWrapper = null;

            if (instance is IEditorPage editorPage)
            {
                if (instance is UserControl userControl && userControl.Name.Equals(EthercatSlaveEditorPageName, StringComparison.OrdinalIgnoreCase))
                {
                    ethercatSlaveEditorPageWrapper = new EthercatSlaveEditorPageWrapper(editorPage);
                }
            }

            return ethercatSlaveEditorPageWrapper != null;
        }

        #region Methods

        /// <summary>
        /// bModify is passed through unchanged; a result that is not an IParameter becomes null,
        /// which the patch treats like a missing parameter.
        /// </summary>
        internal IParameter GetOptionalParameter(bool bModify)
        {
            return Reflection.InvokePrivateMethod(EditorPage, "GetOptionalParameter", new object[] { bModify }) as IParameter;
        }

        internal IParameter GetDeviceIdentModeParameter(bool bModify)
        {
            return Reflection.InvokePrivateMethod(EditorPage, "GetDeviceIdentModeParameter", new object[] { bModify }) as IParameter;
        }

        internal IParameter GetDeviceIdentADOParameter(bool bModify)
        {
            return Reflection.InvokePrivateMethod(EditorPage, "GetDeviceIdentADOParameter", new object[] { bModify }) as IParameter;
        }

        internal IParameter GetDeviceIdentValueParameter(bool bModify)
        {
            return Reflection.InvokePrivateMethod(EditorPage, "GetDeviceIdentValueParameter", new object[] { bModify }) as IParameter;
        }

        internal void EnableControls()
        {
            // Invoked with an empty argument array, after the patch has set all control states.
            Reflection.InvokePrivateMethod(EditorPage, "EnableControls", Array.Empty<object>());
        }

        #endregion Methods
    }
}
