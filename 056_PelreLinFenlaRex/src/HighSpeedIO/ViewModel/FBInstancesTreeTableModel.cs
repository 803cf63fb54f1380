/*
 * Builds a flat, sorted table of the function block instances required by the enabled logical
 * functions of a high speed IO configuration, and lets the user rename an instance's variable.
 * FBInstancesTreeTableModel walks device objects, then their connectors, required libraries and FB
 * instances. It creates one FBInstanceTreeTableNode per instance and orders the rows by logical
 * function name with FBInstanceComparer. Each node keeps a reference back to the model. A rename
 * in column 0 validates the new name and edits the instance and its IO mapping on the device
 * object obtained for modification. It then calls ReleaseAll on the configuration and rebuilds the
 * whole table through Refresh.
 */
namespace PelreLin.FenlaRex.HighSpeedIO.ViewModel
{
    using System;
    using System.Collections;
    using System.Globalization;
    using System.Windows.Forms;
    using PELTELOR.ElreVia.Controls.Controls;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.DeviceObject;
    using Sdk.ConfigurableComponent;
    using LanguageModel = PELTELOR.ElreVia.Core.LanguageModel;

    /// <summary>
    /// TreeTableModel that contains all FB-instances used in the device (with their logical function name)
    /// </summary>
    public class FBInstancesTreeTableModel : DefaultTreeTableModel
    {
        /// <summary>
        /// Source of the logical functions and of the device objects that are read or modified;
        /// every node reaches it through HighSpeedIOConfig.
        /// </summary>
        private readonly IHighSpeedIOConfig _highSpeedIOConfig;

        /// <summary>
        /// Initializes a new instance of the FBInstancesTreeTableModel class
        /// </summary>
        /// <param name="highSpeedIOConfig">High Speed IO Configuration</param>
        public FBInstancesTreeTableModel(IHighSpeedIOConfig highSpeedIOConfig)
        {
            this._highSpeedIOConfig = highSpeedIOConfig;

            // Columns are added in the order variable, type, logical function, matching the
            // indices 0, 1 and 2 that the nodes use. Only the variable column receives true as the
            // last argument, in line with IsEditable accepting column 0 alone.
            AddColumn(Resources.IEC_OBJECTS_VARIABLE_COLUMN, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,
                       TextBoxTreeTableViewEditor.TextBox, true);
            AddColumn(Resources.IEC_OBJECTS_TYPE_COLUMN, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,
                       TextBoxTreeTableViewEditor.TextBox, false);
            AddColumn(Resources.IEC_OBJECTS_LOGICAL_FUNCTION_COLUMN, HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString,
                       TextBoxTreeTableViewEditor.TextBox, false);
            // Rows are filled at once, so a new model already shows the current instances.
            Refresh();
        }

        /// <summary>
        /// High Speed IO Configuration
        /// </summary>
        public IHighSpeedIOConfig HighSpeedIOConfig
        {
            get { return this._highSpeedIOConfig; }
        }

        #region Public Methods

        /// <summary>
        /// Refresh the TreeTableModel content
        /// </summary>
        public void Refresh()
        {
            // Existing rows are dropped first, so each refresh rebuilds the list from scratch
            // rather than appending to it.
            ClearRootNodes();
            foreach (ILogicalFunction logicalFunction in this._highSpeedIOConfig.LogicalFunctionList)
            {
                // Disabled logical functions contribute no rows.
                if (logicalFunction.Enabled)
                {
                    IDeviceObject instantiatedConstantDeviceObject = this._highSpeedIOConfig.GetDeviceObjectToRead(logicalFunction.FunctionIdentifier, true);
                    AddTreeTableNodes(instantiatedConstantDeviceObject, logicalFunction.FunctionIdentifier, logicalFunction.VisibleName);

                    // Cnt and Po functions also have an axis device object, addressed by the
                    // identifier plus "/Axis". Its rows are labelled with the function's visible
                    // name, then "/", then the axis resource text.
                    if (logicalFunction.FunctionType == LogicalFunctionType.Cnt || logicalFunction.FunctionType == LogicalFunctionType.Po)
                    {
                        IDeviceObject instantiatedAxisDeviceObject = this._highSpeedIOConfig.GetDeviceObjectToRead(logicalFunction.FunctionIdentifier + "/Axis", true);
                        AddTreeTableNodes(instantiatedAxisDeviceObject, logicalFunction.FunctionIdentifier + "/Axis", logicalFunction.VisibleName + "/" + Resources.IEC_OBJECTS_FREEENCODER_AXIS);
                    }
                }
            }
            // Rows are ordered by the logical function name in column 2, so rows of one function
            // end up next to each other.
            Sort(null, false, new FBInstanceComparer());
        }

        #endregion

        /// <summary>
        /// A null device object adds nothing. Otherwise the method searches the required libraries
        /// of every connector that is an IConnector2 with driver info. Each entry that is an
        /// IFbInstance becomes one root row, and items of other types are skipped at every level.
        /// </summary>
        private void AddTreeTableNodes(IDeviceObject deviceObject, string logicalFunctionIdentifier, string logicalFunctionName)
        {
            if (deviceObject == null)
            {
                return;
            }
            foreach (object connector in deviceObject.Connectors)
            {
                IConnector2 connector2 = connector as IConnector2;

                if ((connector2 != null) && (connector2.DriverInfo != null))
                {
                    foreach (object driverLib in connector2.DriverInfo.RequiredLibs)
                    {
                        IRequiredLib requiredLib = driverLib as IRequiredLib;

                        if (requiredLib != null)
                        {
                            foreach (object fbInstance in requiredLib.FbInstances)
                            {
                                IFbInstance fbInst = fbInstance as IFbInstance;
                                if (fbInst != null)
                                {
                                    FBInstanceTreeTableNode node = new FBInstanceTreeTableNode(this, fbInst, logicalFunctionIdentifier, logicalFunctionName);
                                    AddRootNode(node);
                                }
                            }
                        }
                    }
                }
            }
        }
    }

    internal class FBInstanceComparer : IComparer
    {
        internal FBInstanceComparer()
        {
        }

        /// <summary>
        /// Casts both arguments to FBInstanceTreeTableNode, so it only works on this model's rows.
        /// The comparison of the column 2 text is culture-invariant and case-sensitive.
        /// </summary>
        public int Compare(object x, object y)
        {
            FBInstanceTreeTableNode instanceNode1 = (FBInstanceTreeTableNode)x;
            FBInstanceTreeTableNode instanceNode2 = (FBInstanceTreeTableNode)y;

            return string.Compare(instanceNode1.GetValue(FBInstanceTreeTableNode.LOGIC_FUNC_COLUMN_ID).ToString(), instanceNode2.GetValue(FBInstanceTreeTableNode.LOGIC_FUNC_COLUMN_ID).ToString(), StringComparison.InvariantCulture);
        }
    }

    /// <summary>
    /// Node of FBInstancesTreeTableModel containing FB-Instance informations
    /// </summary>
    public class FBInstanceTreeTableNode : ITreeTableNode
    {
        /// <summary>
        /// Column indices read by GetValue and the comparer; they follow the order in which the
        /// model adds its columns.
        /// </summary>
        internal const int VAR_NAME_COLUMN_ID = 0;
        internal const int VAR_TYPE_COLUMN_ID = 1;
        internal const int LOGIC_FUNC_COLUMN_ID = 2;

        private readonly IFbInstance _fbInstance;
        /// <summary>
        /// Text of the type column: the FB name, or the diagnostic FB name chosen in the
        /// constructor.
        /// </summary>
        private readonly string _stType;
        private readonly string _logicalFunctionName;
        /// <summary>
        /// Identifier used to fetch the device object for reading or for modifying; for axis rows
        /// it ends in "/Axis".
        /// </summary>
        private readonly string _logicalFunctionIdentifier;
        /// <summary>
        /// Used to reach the configuration and to rebuild the whole table after a rename.
        /// </summary>
        private readonly FBInstancesTreeTableModel _model;

        internal FBInstanceTreeTableNode(FBInstancesTreeTableModel model, IFbInstance instance , string logicalFunctionIdentifier, string logicalFunctionName)
        {
            this._fbInstance = instance;
            this._stType = instance.FbName;
            this._logicalFunctionIdentifier = logicalFunctionIdentifier;
            this._logicalFunctionName = logicalFunctionName;
            this._model = model;

            // The diagnostic name replaces FbName in the type column only in one case: the
            // function's device object has diagnosis enabled in an IDriverInfo8, and the instance
            // offers a non-empty FbNameDiag. In every other case FbName stays.
            IDeviceObject2 deviceObj = model.HighSpeedIOConfig.GetDeviceObjectToRead(logicalFunctionIdentifier, true) as IDeviceObject2;
            if (deviceObj != null && deviceObj.DriverInfo is IDriverInfo8 && (deviceObj.DriverInfo as IDriverInfo8).EnableDiagnosis)
            {
                string fbNameDiag = (instance as IFbInstance3).FbNameDiag;
                if (!string.IsNullOrEmpty(fbNameDiag))
                {
                    this._stType = fbNameDiag;
                }
            }
        }

        /// <summary>
        /// True if there are children
        /// </summary>
        public bool HasChildren
        {
            get { return false; }
        }

        /// <summary>
        /// Number of children
        /// </summary>
        public int ChildCount
        {
            get { return 0; }
        }

        /// <summary>
        /// Get the value for the column
        /// </summary>
        /// <param name="nColumnIndex">Index of the column</param>
        /// <returns>The value of the given column</returns>
        public object GetValue(int nColumnIndex)
        {
            // Any index outside 0 to 2 throws ArgumentException.
            switch (nColumnIndex)
            {
                case 0:
                    // Column 0 reads the current variable name from the instance; columns 1 and 2
                    // return values captured at construction.
                    return this._fbInstance.Instance.Variable;
                case 1:
                    return this._stType;
                case 2:
                    return this._logicalFunctionName;
                default:
                    throw new ArgumentException("nColumnIndex");
            }
        }

        /// <summary>
        /// Set the value for the given column
        /// </summary>
        /// <param name="nColumnIndex">Index of the column</param>
        /// <param name="value">Value to set in the cell</param>
        public void SetValue(int nColumnIndex, object value)
        {
            switch (nColumnIndex)
            {
                case 0:
                    // Using instantiated device object IF AVAILABLE ONLY
                    // Otherwise the driver name may be different and the parameters couldn't be fetched !
                    IDeviceObject deviceObject = this._model.HighSpeedIOConfig.GetDeviceObjectToModify(this._logicalFunctionIdentifier);

                    if (deviceObject == null)
                    {
                        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, Resources.IEC_OBJECTS_INVALID_LOGICAL_FUNCTION, this._logicalFunctionName));
                    }

                    // The current base name identifies which instance to edit on the modifiable
                    // device object. An instance that is not IFbInstance5 is looked up with an
                    // empty base name.
                    string baseName = this._fbInstance is IFbInstance5 ? ((IFbInstance5)this._fbInstance).BaseName : string.Empty;

                    IFbInstance oldInstance;
                    IIoProvider ioProvider;
                    // The instance found here belongs to the device object obtained for
                    // modification, not the one this row was built from, and the rename is applied
                    // to it. When no match or no IIoProvider is found, ReleaseAll(false) is called
                    // before throwing.
                    if (!IsValidFBInstance(baseName, deviceObject, out oldInstance, out ioProvider) || ioProvider == null)
                    {
                        this._model.HighSpeedIOConfig.ReleaseAll(false);
                        throw new InvalidOperationException(string.Format(CultureInfo.InvariantCulture, Resources.IEC_OBJECTS_INVALID_LOGICAL_FUNCTION, this._logicalFunctionName));
                    }

                    string newName = value?.ToString();
                    string visibleNewName = newName;
                    string visibleOldName = this._fbInstance.Instance.Variable;

                    // newName keeps the "$(DeviceName)" placeholder and becomes the base name.
                    // visibleNewName has the placeholder replaced by the IO provider's meta object
                    // name and becomes the variable name; for example "$(DeviceName)_Cnt" on a
                    // device named Dev1 gives "Dev1_Cnt". Without a device name the two stay
                    // identical.
                    string deviceName = ioProvider.GetMetaObject()?.Name;
                    if (!string.IsNullOrEmpty(deviceName))
                    {
                        visibleNewName = newName?.Replace("$(DeviceName)", deviceName);
                    }

                    // CanRenameIecObject returns true, returns false or throws. Only true leads to
                    // the edit, and every other path has already called ReleaseAll(false).
                    if (CanRenameIecObject(visibleNewName, visibleOldName))
                    {
                        RenameIecObject(deviceObject, oldInstance, ioProvider, newName, visibleNewName, visibleOldName);
                    }

                    break;
                // Other columns are read-only, so writes to them are ignored.
                default:
                    break;
            }
        }

        /// <summary>
        /// Checks run in this order. An unchanged name, compared case-insensitively, silently
        /// cancels. A name that is not exactly one identifier throws FormatException. A name
        /// already declared in a global variable list shows an error message and cancels.
        /// </summary>
        private bool CanRenameIecObject(string newNameString, string oldNameString)
        {
            if (string.Compare(newNameString, oldNameString, StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                this._model.HighSpeedIOConfig.ReleaseAll(false);
                return false;
            }

            if (!IsValidFormat(newNameString))
            {
                this._model.HighSpeedIOConfig.ReleaseAll(false);
                throw new FormatException(Resources.IEC_OBJECTS_INVALID_IDENTIFIER);
            }

            if (IsUsed(newNameString))
            {
                this._model.HighSpeedIOConfig.ReleaseAll(false);
                APEnvironment.Engine.MessageService.Error(string.Format(CultureInfo.CurrentCulture, Resources.IEC_OBJECTS_ALREADY_EXISTS, newNameString));
                return false;
            }

            return true;
        }

        /// <summary>
        /// At the single call site, baseName, newName and oldName receive the raw new name with any
        /// placeholder, the expanded new name and the expanded old name.
        /// </summary>
        private void RenameIecObject(IDeviceObject deviceObject, IFbInstance instance, IIoProvider ioProvider, string baseName, string newName, string oldName)
        {
            int projectHandle = deviceObject.MetaObject.ProjectHandle;
            Guid deviceObjectGuid = deviceObject.MetaObject.ObjectGuid;

            ((IFbInstance5)instance).BaseName = baseName;
            instance.Instance.Variable = newName;

            // Only one parameter is updated: the first whose first variable mapping is an
            // IVariableMapping3 bound to the old instance name. Every occurrence of the old name
            // in its mapped variable text is replaced by the new name, and the loop then stops.
            foreach (object parameterObj in ioProvider.ParameterSet)
            {
                IParameter parameter = parameterObj as IParameter;
                if (parameter != null)
                {
                    // We have to update the IOMapping that use this fb instance
                    if (parameter.IoMapping.VariableMappings.Count > 0
                       && parameter.IoMapping.VariableMappings[0] is IVariableMapping3
                       && (parameter.IoMapping.VariableMappings[0] as IVariableMapping3).IoChannelFBInstance == oldName)
                    {
                        ((IVariableMapping3)parameter.IoMapping.VariableMappings[0]).Variable = parameter.IoMapping.VariableMappings[0].Variable.Replace(oldName, newName);
                        break;
                    }
                }
            }

            // This is the only ReleaseAll call in the class that passes true. Refresh then
            // rebuilds every row, so this node is replaced by a new one showing the new name.
            this._model.HighSpeedIOConfig.ReleaseAll(true);
            this._model.Refresh();
        }

        /// <summary>
        /// Returns true only when a connector yields an instance whose BaseName matches
        /// case-insensitively and that connector is also an IIoProvider. A match on a connector
        /// that is not a provider returns false at once, without trying later connectors.
        /// </summary>
        private bool IsValidFBInstance(string oldName, IDeviceObject deviceObject , out IFbInstance instance , out IIoProvider ioProvider)
        {
            instance = null;
            ioProvider = null;
            foreach (object connector in deviceObject.Connectors)
            {
                IConnector2 connector2 = connector as IConnector2;

                if ((connector2 != null) && (connector2.DriverInfo != null) && GetFbInstance(connector2, oldName, out instance))
                {
                    ioProvider = connector2 as IIoProvider;

                    return ioProvider != null;
                }
            }
            return false;
        }

        /// <summary>
        /// Searches the required libraries of the connector's driver info in order and returns the
        /// first FB instance whose BaseName equals oldName, ignoring case.
        /// </summary>
        private bool GetFbInstance(IConnector2 connector, string oldName, out IFbInstance instance)
        {
            instance = null;
            if (connector == null || connector.DriverInfo == null)
            {
                return false;
            }

            foreach (object driverLib in connector.DriverInfo.RequiredLibs)
            {
                IRequiredLib requiredLib = driverLib as IRequiredLib;
                if (requiredLib != null)
                {
                    foreach (IFbInstance5 fbInstance in requiredLib.FbInstances)
                    {
                        if (string.Compare(fbInstance.BaseName, oldName, StringComparison.InvariantCultureIgnoreCase) == 0)
                        {
                            instance = fbInstance as IFbInstance;
                            return instance != null;
                        }
                    }
                }
            }
            return false;
        }

        private bool IsValidFormat(string newName)
        {
            LanguageModel.IToken token;
            // The scanner matches one IDENT token at the start of the name, and the name is valid
            // only when that match spans the whole string. For example, a match length of 2
            // against a 6-character name fails.
            int matchLength = this.LanguageModelMgr.CreateScanner(newName, false, false, false, false).Match(LanguageModel.TokenType.IDENT, true, out token);

            if (matchLength != newName.Length)
            {
                this._model.HighSpeedIOConfig.ReleaseAll(false);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true on the first global variable, in any pre-compile context, whose original
        /// name equals newName ignoring case; string.Compare with true compares in the current
        /// culture.
        /// </summary>
        private bool IsUsed(string newName)
        {
            foreach (LanguageModel.IPreCompileContext contextObject in LanguageModelMgr.AllPreCompileContexts(true, false))
            {
                // Look in global variables
                foreach (LanguageModel.ISignature gvlListSignature in contextObject.GVLSignatures)
                {
                    foreach (LanguageModel.IVariable2 variable in LanguageModelMgr.GetAllVariables(gvlListSignature as LanguageModel.ISignature2))
                    {
                        if (string.Compare(variable.OrgName, newName, true) == 0)
                        {
                            return true;
                        }
                    }
                }
                // Do not look in POUs because if the variable is defined inside a POU, it can never be used inside it.
            }
            return false;
        }

        /// <summary>
        /// Gets the language model manager.
        /// </summary>
        /// <value>
        /// The language model manager.
        /// </value>
        protected virtual LanguageModel.ILanguageModelManager22 LanguageModelMgr
        {
            // The cast yields null when the system manager does not implement
            // ILanguageModelManager22. The property is virtual, so a derived node can supply
            // another manager.
            get { return SystemInstances.LanguageModelMgr as LanguageModel.ILanguageModelManager22; }
        }

        /// <summary>
        /// Get the index of a given node
        /// </summary>
        /// <param name="node">The node</param>
        /// <returns>The index of the node</returns>
        public int GetIndex(ITreeTableNode node)
        {
            // Rows are leaves of a flat list with no children and no parent, so index lookup
            // returns -1, GetChild returns null and SwapChildren does nothing.
            return -1;
        }

        /// <summary>
        /// Swap nodes
        /// </summary>
        /// <param name="nIndex1">First index</param>
        /// <param name="nIndex2">Last index</param>
        public void SwapChildren(int nIndex1, int nIndex2)
        {
        }

        /// <summary>
        /// Get a node given its index
        /// </summary>
        /// <param name="nIndex">Index of the node</param>
        /// <returns>The node</returns>
        public ITreeTableNode GetChild(int nIndex)
        {
            return null;
        }

        /// <summary>
        /// True if the cell shall be editable (only column 0 is)
        /// </summary>
        /// <param name="nColumnIndex">Index of the column</param>
        /// <returns>True if cell can be edited</returns>
        public bool IsEditable(int nColumnIndex)
        {
            // Matches SetValue, which acts on column 0 only.
            return nColumnIndex == 0;
        }

        /// <summary>
        /// Return the parent node
        /// </summary>
        public ITreeTableNode Parent
        {
            get { return null; }
        }
    }
}
