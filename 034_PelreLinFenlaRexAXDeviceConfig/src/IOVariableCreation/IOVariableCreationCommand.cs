/*
 * Creates I/O variable names for the channels selected in a device's I/O mapping tree, either on a
 * device editor page or in the edit-I/O-mapping view, and reaches that tree's non-public members
 * by reflection. Enabled and IsVisible decide whether the context-menu command is offered.
 * Enabled, and IsInEditIOMappingEditor, also store the current selection in SelectedNodes, which
 * ExecuteBatch reuses later. ExecuteBatch gathers the selected elements that have no variable yet,
 * the names already mapped in the tree, and a target application. It then names each element after
 * its owner object (DEFAULT) or after a prefix typed into a dialog (PREFIX), skips names that are
 * taken, and writes each name back through a reflected SetValue call.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.ApplicationObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.DeviceEditor;
using System.Linq;
using System.Reflection;
using System.Windows.Interop;
using PelreLin.FenlaRex.AXDeviceConfig.Resources;
using PelreLin.FenlaRex.Core.Utilities;

namespace PelreLin.FenlaRex.AXDeviceConfig.IOVariableCreation
{
    [TypeGuid("{B510EE24-7C70-4D52-BF76-5147DA5DDC29}")]
    public class IOVariableCreationCommand : IListCommand
    {
        #region Properties
        /// <summary>
        /// These are the names of fields, properties and methods on the editor and tree types,
        /// which are looked up by reflection, so each string must match the member name exactly.
        /// The _mappingTreeTableView field belongs to the device editor page and the
        /// _mappingTreeTable field belongs to the edit-I/O-mapping view.
        /// </summary>
        private const string MAPPING_TREE_TABLE_VIEW = "_mappingTreeTableView";
        private const string MAPPING_TREE_TABLE = "_mappingTreeTable";
        private const string PAGE_IDENTIFIER = "PageIdentifier";
        private const string IO_MAPPING_EDITOR = "IOMappingEditor";
        private const string GET_SELECTED_NODES = "GetSelectedNodes";
        private const string VALUE = "Value";
        private const string PARENT = "Parent";
        private const string DATA_ELEMENT = "DataElement";
        private const string DESCRIPTION = "Create I/O Variable Command";
        private const string DEFAULT = "DEFAULT";
        private const string PREFIX = "PREFIX";
        /// <summary>
        /// This is the global list that the uniqueness check qualifies each candidate with, as in
        /// IoConfig_Globals_Mapping.Slave_Speed.
        /// </summary>
        private const string IO_CONFIG_GLOBALS_MAPPING = "IoConfig_Globals_Mapping";
        private const string GET_MODEL_NODE = "GetModelNode";
        private const string HAS_CHILDREN = "HasChildren";
        private const string NODES = "Nodes";
        private const string CHILD_NODES = "ChildNodes";
        private const string SET_VALUE = "SetValue";
        private const string ISV_NODE = "ISVNode";
        /// <summary>
        /// The type name is compared exactly, while the application name only has to contain
        /// HIDDEN_ONLINE_CONFIG_MODE_APP; see IsHiddenApplication.
        /// </summary>
        private const string HIDDEN_APP_OBJECT = "HiddenApplicationObject";
        private const string HIDDEN_ONLINE_CONFIG_MODE_APP = "HiddenOnlineConfigModeApp";

        public static Guid TypeGuid
        {
            // Reads the Guid from this class's own TypeGuid attribute; indexing [0] relies on the
            // attribute declared on the class.
            get { return ((TypeGuidAttribute)typeof(IOVariableCreationCommand).GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid; }
        }

        /// <summary>
        /// This holds the tree's selected nodes as returned by the reflected GetSelectedNodes. It
        /// is overwritten each time Enabled or IsInEditIOMappingEditor runs, and BuildUpElements
        /// fetches it only when it is still null.
        /// </summary>
        private object _selectedNodes;
        public object SelectedNodes
        {
            get { return _selectedNodes; }
            set { _selectedNodes = value; }
        }

        private static readonly string[] BATCH_COMMAND = new string[] { "Create I/O Variable Command" };

        public string[] BatchCommand
        {
            get { return BATCH_COMMAND; }
        }

        public Guid Category
        {
            get { return Guid.Empty; }
        }

        public string Description
        {
            get { return DESCRIPTION; }
        }

        public bool Enabled
        {
            get
            {
                // Both editor checks read ActiveView.Control, so a null view has to be rejected
                // first.
                if (SystemInstances.Engine.Frame.ActiveView == null)
                    return false;

                if (IsInIOMappingEditor())
                {
                    // On a device editor page the selection comes from the active child control,
                    // which is cast to IEditorPage3; in the edit view it comes from the view
                    // itself.
                    IEditorPage3 iEditorPage = (((UserControl)SystemInstances.Engine.Frame.ActiveView.Control).ActiveControl) as IEditorPage3;
                    SelectedNodes = ReflectionUtility.InvokeMethod(GET_SELECTED_NODES, iEditorPage, iEditorPage.GetType(), BindingFlags.Instance | BindingFlags.NonPublic, null);
                }
                else if (IsInEditIOMappingEditor())
                {
                    IView iView = SystemInstances.Engine.Frame.ActiveView;
                    SelectedNodes = ReflectionUtility.InvokeMethod(GET_SELECTED_NODES, iView, iView.GetType(), BindingFlags.Instance | BindingFlags.NonPublic, null);
                }
                else
                    return false;

                // Every selected node must qualify. An empty selection skips the loop and enables
                // the command.
                foreach (object node in SelectedNodes as IEnumerable)
                {
                    object value = ReflectionUtility.GetProperty(VALUE, node, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
                    object dataElement = ReflectionUtility.GetProperty(DATA_ELEMENT, value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
                    IParameter param = dataElement as IParameter;
                    // When the element is not a parameter, it must pass the ancestor and
                    // descendant checks and must not already carry a variable in its first
                    // mapping.
                    if (null == param)
                    {
                        if (!DataElementConditionMatch(value, SelectedNodes))
                            return false;

                        IDataElement iDataElement = dataElement as IDataElement;
                        if (iDataElement != null && iDataElement.IoMapping != null && iDataElement.IoMapping.VariableMappings.Count > 0 && !string.IsNullOrEmpty(iDataElement.IoMapping.VariableMappings[0].Variable))
                            return false;

                        // Null or non-IDataElement values also reach this point once
                        // DataElementConditionMatch passes, and they do not disable the command.
                        continue;
                    }

                    // A parameter is rejected when its subtree conflicts with the selection or is
                    // already mapped, or when the parameter itself already has a variable.
                    if (!ParameterConditionMatch(param, value, SelectedNodes))
                        return false;

                    if (param.IoMapping != null && param.IoMapping.VariableMappings.Count > 0 && !string.IsNullOrEmpty(param.IoMapping.VariableMappings[0].Variable))
                        return false;
                }
                return true;
            }
        }

        public System.Drawing.Icon LargeIcon
        {
            get { return null; }
        }

        public string Name
        {
            get { return Resource.IO_VARIABLE_CREATION_CREATE_IO_VARIABLE; }
        }

        public System.Drawing.Icon SmallIcon
        {
            get { return null; }
        }

        public string ToolTipText
        {
            get { return Resource.IO_VARIABLE_CREATION_CREATE_IO_VARIABLE; }
        }

        public string[] Subcommands
        {
            // The order of this array matches the index handled by CreateBatchArguments(int): 0
            // maps to DEFAULT and 1 maps to PREFIX.
            get { return new string[] { Resource.IO_VARIABLE_CREATION_NAME_BY_DEFAULT, Resource.IO_VARIABLE_CREATION_NAME_BY_PREFIX }; }
        }
        #endregion

        #region Methods
        public void AddedToUI()
        {
        }

        public string[] CreateBatchArguments()
        {
            // With no arguments, ExecuteBatch returns at once.
            return new string[0];
        }

        public void ExecuteBatch(string[] arguments)
        {
            // The arguments come from CreateBatchArguments(int). An index other than 0 or 1 gives
            // an empty string, which matches neither branch at the end, so nothing is named.
            if (arguments.Length == 0)
                return;

            IMetaObject iMetaObject = null;
            List<string> tableNameList = new List<string>();
            Dictionary<IDataElement, object[]> elements;
            // On a device editor page, the edited object is the owner of every element, and its
            // name becomes each element's default prefix.
            if (IsInIOMappingEditor())
            {
                iMetaObject = (SystemInstances.Engine.Frame.ActiveView as IEditorView).Editor.GetObjectToRead();
                elements = BuildUpElements(iMetaObject);
                tableNameList = BuildUpTableNameList();
            }
            else
            {
                // In the edit-I/O-mapping view, each element is named after its own host device.
                // The object used for the project lookup is the host of the first selected node
                // that has one.
                elements = BuildUpElements(null, true);
                foreach (object node in SelectedNodes as IEnumerable)
                {
                    object value = ReflectionUtility.GetProperty(VALUE, node, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
                    iMetaObject = GetDeviceNodeHost(value);
                    if (iMetaObject != null)
                        break;
                }
                tableNameList = BuildUpTableNameList(true);
            }

            // Without an owner object, the controller and application cannot be found.
            if (iMetaObject == null)
                return;

            Guid rootControllerGuid = PSHelper.GetRootControllerGuid(iMetaObject.ObjectGuid, iMetaObject.ProjectHandle);
            IList<IPSNode> allObjects = PSHelper.GetAllChildren<IApplicationObject>(iMetaObject.ProjectHandle, rootControllerGuid);
            IPSNode moPlcLogicalObject = null;
            // The loop keeps overwriting moPlcLogicalObject, so the last application under the
            // root controller whose type is not an IHiddenObject becomes the target. Its Guid is
            // used for the precompile uniqueness check.
            foreach (var obj in allObjects)
            {
                if (!typeof(IHiddenObject).IsAssignableFrom(obj.ObjectType))
                    moPlcLogicalObject = obj;
            }
            if (moPlcLogicalObject == null)
                return;

            // The comparison ignores case, so "default" and "prefix" are accepted as well.
            if (arguments[0].Equals(DEFAULT, StringComparison.OrdinalIgnoreCase))
                SetVariable(elements, tableNameList, moPlcLogicalObject.ObjectGuid);
            else if (arguments[0].Equals(PREFIX, StringComparison.OrdinalIgnoreCase))
                SetVariableByPrefix(elements, tableNameList, moPlcLogicalObject.ObjectGuid);
        }

        // This build: the prefix dialog (WPF) in a method of its own, so that the default naming above runs where WPF
        // does not load (Mono loads the dialog's class with the method that creates it).
        private void SetVariableByPrefix(Dictionary<IDataElement, object[]> elements, List<string> tableNameList, Guid appGuid)
        {
                // Modal WPF dialog whose view model supplies the typed prefix.
                IOVariableCreationDialog dialog = new IOVariableCreationDialog();
                // Setting the owner to the main frame's window handle keeps the dialog on top of
                // that window and modal to it.
                new WindowInteropHelper(dialog).Owner = SystemInstances.FrameForm.Handle;
                IOVariableCreationDialogVM viewModel = new IOVariableCreationDialogVM();
                dialog.DataContext = viewModel;
                bool? dialogResult = dialog.ShowDialog();
                // ShowDialog returns a nullable bool. Only an explicit true continues, so
                // cancelling or closing the dialog leaves every element unnamed.
                if (dialogResult.HasValue && dialogResult.Value)
                {
                    string prefix = (dialog.DataContext as IOVariableCreationDialogVM).InputText;
                    // The typed prefix replaces each element's object name as the leading part; an
                    // empty prefix falls back to the object name inside SetVariable.
                    SetVariable(elements, tableNameList, appGuid, prefix);
                }
        }

        public bool IsVisible(bool bContextMenu)
        {
            // The command is hidden when no project is open, when the active application is logged
            // in online, or when a hidden online-config application exists under the active
            // application's root controller.
            if (APEnvironment.Engine.Projects.PrimaryProject == null || IsApplicationOnline() ||
                IsInOnlineConfigMode(PSHelper.GetRootControllerGuid(ActiveApplicationGuid, -1)))
                return false;

            // The command appears only in the context menu, and only in one of the two mapping
            // editors.
            if (bContextMenu)
            {
                if (SystemInstances.Engine.Frame.ActiveView == null)
                    return false;

                if (IsInIOMappingEditor())
                    return true;

                if (IsInEditIOMappingEditor())
                    return true;
            }

            return false;
        }

        public void RemovedFromUI()
        {
        }

        public string[] CreateBatchArguments(int nIndex)
        {
            // Each index yields a single argument that ExecuteBatch reads as arguments[0].
            string[] strArray = new string[1];
            if (nIndex == 0)
            {
                strArray[0] = DEFAULT;
            }
            else if (nIndex == 1)
            {
                strArray[0] = PREFIX;
            }
            else
            {
                strArray[0] = string.Empty;
            }
            return strArray;
        }

        private bool ParameterConditionMatch(IParameter parameter, object node, object selectedNodes)
        {
            // Input channels have no structure restriction and always match.
            if (parameter.ChannelType.Equals(ChannelType.Input))
                return true;

            // The parameter's own element is removed, so only true descendants are checked. The
            // list can hold nulls for nodes without an element, and
            // ContainsIOMappingVariableInDataElement treats a null as unmapped.
            List<IDataElement> descendantDEList = BuildUpDescendantDataElements(node);
            descendantDEList.Remove(parameter);

            List<IDataElement> selectedDEList = new List<IDataElement>();
            foreach (object selectedNode in selectedNodes as IEnumerable)
            {
                object selectedValue = ReflectionUtility.GetProperty(VALUE, selectedNode, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
                IDataElement selectedDataElement = ReflectionUtility.GetProperty(DATA_ELEMENT, selectedValue, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty) as IDataElement;
                if (selectedDataElement != null)
                    selectedDEList.Add(selectedDataElement);
            }

            // Selecting a structured parameter together with any of its descendants is rejected,
            // so that no two variables are created for the same data.
            if (selectedDEList.Count > 0 && selectedDEList.Any(element => descendantDEList.Contains(element)))
                return false;

            // If any descendant already has a variable, the parameter cannot receive one as well.
            if (descendantDEList.Any(item => ContainsIOMappingVariableInDataElement(item)))
                return false;

            return true;
        }

        /// <summary>
        /// Collects the data elements of a node and of all its descendants in post-order, with the
        /// children's elements first and the node's own element last. The HasChildren property must
        /// exist, because its value is cast to bool.
        /// </summary>
        private List<IDataElement> BuildUpDescendantDataElements(object node)
        {
            List<IDataElement> descendantDEList = new List<IDataElement>();
            object nodes = null;
            if ((bool)ReflectionUtility.GetProperty(HAS_CHILDREN, node, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty))
            {
                nodes = ReflectionUtility.GetProperty(NODES, node, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
                // Some node types expose their children as Nodes and others as ChildNodes. When
                // Nodes is null or empty, ChildNodes is used instead.
                if (nodes == null || (nodes as ICollection).Count == 0)
                    nodes = ReflectionUtility.GetProperty(CHILD_NODES, node, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);

                foreach (object n in nodes as IEnumerable)
                {
                    descendantDEList.AddRange(BuildUpDescendantDataElements(n));
                }
            }

            descendantDEList.Add(ReflectionUtility.GetProperty(DATA_ELEMENT, node, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty) as IDataElement);
            return descendantDEList;
        }

        /// <summary>
        /// Walks up the Parent chain as long as each parent exposes a DataElement property, and
        /// records both the parents and their elements. The checks below apply only when some
        /// ancestor is a parameter that is not an input, that is, when the node sits inside a
        /// structured output.
        /// </summary>
        private bool DataElementConditionMatch(object node, object selectedNodes)
        {
            bool containsStructure = false;

            List<object> parents = new List<object>();
            List<IDataElement> dataElementList = new List<IDataElement>();
            object parent = ReflectionUtility.GetProperty(PARENT, node, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
            while (parent != null)
            {
                // The walk ends at the first parent type without a DataElement property, such as
                // the tree's host node.
                if (parent.GetType().GetProperty(DATA_ELEMENT) == null)
                    break;

                IDataElement dataElement = ReflectionUtility.GetProperty(DATA_ELEMENT, parent, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty) as IDataElement;
                if (dataElement != null)
                {
                    IParameter param = dataElement as IParameter;
                    if (param != null)
                    {
                        if (!param.ChannelType.Equals(ChannelType.Input))
                            containsStructure = true;
                    }

                    dataElementList.Add(dataElement);
                }
                parents.Add(parent);

                parent = ReflectionUtility.GetProperty(PARENT, parent, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
            }

            // Inside such a structure, the node is rejected in three cases: one of its ancestors
            // is also selected, an ancestor already has a variable, or one of its own descendants
            // has a variable.
            if (containsStructure && parents.Count > 0)
            {
                foreach (object selectedNode in selectedNodes as IEnumerable)
                {
                    object selectedValue = ReflectionUtility.GetProperty(VALUE, selectedNode, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
                    if (parents.Contains(selectedValue))
                        return false;
                }

                if (dataElementList.Count > 0 && dataElementList.Any(item => ContainsIOMappingVariableInDataElement(item)))
                    return false;

                List<IDataElement> descendantDEList = BuildUpDescendantDataElements(node);
                IDataElement currentDataElement = ReflectionUtility.GetProperty(DATA_ELEMENT, node, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty) as IDataElement;
                // The node's own element is excluded, because its mapping is checked separately in
                // Enabled.
                descendantDEList.Remove(currentDataElement);
                if (descendantDEList.Any(item => ContainsIOMappingVariableInDataElement(item)))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// An element counts as mapped only when its first variable mapping has a non-empty
        /// variable name. A null element, a null mapping, or an empty mapping list counts as
        /// unmapped.
        /// </summary>
        private bool ContainsIOMappingVariableInDataElement(IDataElement dataElement)
        {
            if (dataElement != null && dataElement.IoMapping != null && dataElement.IoMapping.VariableMappings != null && dataElement.IoMapping.VariableMappings.Count > 0 && !string.IsNullOrEmpty(dataElement.IoMapping.VariableMappings[0].Variable))
                return true;

            return false;
        }

        private bool IsInIOMappingEditor()
        {
            // A device editor page counts as the I/O mapping page only when it has a
            // _mappingTreeTableView field and its PageIdentifier equals "IOMappingEditor",
            // ignoring case.
            if (ReflectionUtility.GetField(MAPPING_TREE_TABLE_VIEW, ((UserControl)SystemInstances.Engine.Frame.ActiveView.Control).ActiveControl as IEditorPage3, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField) == null)
                return false;

            if (ReflectionUtility.GetProperty(PAGE_IDENTIFIER, ((UserControl)SystemInstances.Engine.Frame.ActiveView.Control).ActiveControl as IEditorPage3, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty).ToString().Equals(IO_MAPPING_EDITOR, StringComparison.OrdinalIgnoreCase))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Finds the object that owns a tree node by climbing Parent links while the node exposes a
        /// DataElement property. The first node without one is asked for its ISVNode, whose
        /// GetObjectToRead supplies the owner. The method returns null when that node has no
        /// ISVNode or when the chain ends first.
        /// </summary>
        private IMetaObject GetDeviceNodeHost(object node)
        {
            if (node.GetType().GetProperty(DATA_ELEMENT) == null)
            {
                ISVNode nodeISV = ReflectionUtility.GetProperty(ISV_NODE, node, BindingFlags.Instance | BindingFlags.Public) as ISVNode;

                if (nodeISV != null)
                    return nodeISV.GetObjectToRead();
            }
            else
            {
                object pNode = ReflectionUtility.GetProperty(PARENT, node, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
                if (pNode != null)
                    return GetDeviceNodeHost(pNode);
            }

            return null;
        }

        /// <summary>
        /// Each entry's value array holds [0] the tree value that receives the name through
        /// SetValue, [1] the parent's default visible name (empty for parameters), and [2] the
        /// owner object's name. For example, with [1] = "Drive", a default name of "Speed" and [2]
        /// = "Slave", the name part is "Drive_Speed" and the variable is "Slave_Drive_Speed". With
        /// the prefix "ax_" the variable is "ax_Drive_Speed".
        /// </summary>
        private void SetVariable(Dictionary<IDataElement, object[]> elements, List<string> tableNameList, Guid appGuid, string prefix = null)
        {
            foreach (var element in elements)
            {
                string name = string.Empty;
                string iecNameResult = string.Empty;
                string originName = element.Value[1].ToString();

                IDataElement12 iDataElement12 = element.Key as IDataElement12;
                // When the parent name is empty, the element's own default name is used alone.
                // Otherwise the parent name is first made into a valid IEC identifier.
                if (string.IsNullOrEmpty(element.Value[1].ToString()))
                {
                    name = iDataElement12.VisibleNameDefault;
                }
                else if (!IECHelper.IsIECIdentifier(originName))
                {
                    iecNameResult = IECHelper.ReplaceToIECIdentifier(originName);
                }
                else
                {
                    iecNameResult = originName;
                }

                if (string.IsNullOrEmpty(iecNameResult))
                {
                    name = iDataElement12.VisibleNameDefault;
                }
                else
                {
                    // One underscore joins the parts, and none is added when the first part
                    // already ends with one, so "Drive_" plus "Speed" gives "Drive_Speed".
                    name = iecNameResult.EndsWith("_") ? iecNameResult + iDataElement12.VisibleNameDefault : iecNameResult + "_" + iDataElement12.VisibleNameDefault;
                }

                if (!IECHelper.IsIECIdentifier(name))
                    name = IECHelper.ReplaceToIECIdentifier(name);

                string variable = string.Empty;
                if (string.IsNullOrEmpty(prefix))
                {
                    // The owner name or the prefix is joined in the same way. It is not joined
                    // with an extra underscore when the name already starts with one.
                    if (element.Value[2].ToString().EndsWith("_") || name.StartsWith("_"))
                        variable = element.Value[2].ToString() + name;
                    else
                        variable = element.Value[2].ToString() + "_" + name;
                }
                else
                {
                    if (prefix.EndsWith("_") || name.StartsWith("_"))
                        variable = prefix + name;
                    else
                        variable = prefix + "_" + name;
                }

                // Trailing underscores are removed, so a name that ends in "_" does not leave a
                // dangling separator.
                variable = variable.TrimEnd("_".ToCharArray());

                // The renaming state starts over for each element, so every clash starts counting
                // at _1.
                bool benamed = false;
                // A candidate is skipped while it is referenced in the precompile context or
                // already used in the tree or earlier in this run. For example, if "Slave_Speed"
                // is taken, the candidates become "Slave_Speed_1", then "Slave_Speed_2", and so
                // on.
                while (!IsUniqueVariableInPreCompileContext(appGuid, variable) || tableNameList.Contains(variable))
                {
                    variable = RenameVariable(variable, ref benamed).TrimEnd("_".ToCharArray());
                }
                // Recording the chosen name makes later elements in the same run avoid it.
                if (!tableNameList.Contains(variable))
                    tableNameList.Add(variable);

                // SetValue on the tree value receives the column index 0 and the new variable
                // name.
                ReflectionUtility.InvokeMethod(SET_VALUE, element.Value[0], element.Value[0].GetType(), BindingFlags.Instance | BindingFlags.Public, new object[] { 0, variable });
            }
        }

        private bool IsUniqueVariableInPreCompileContext(Guid appGuid, string variable)
        {
            // The name is looked up as a member of the I/O-config global mapping list in the
            // target application's precompile context.
            IIdentifierInfo[] identifierInfoArray = LanguageModelMgr.GetPrecompileContext(appGuid).GetIdentifierInfo(appGuid, $"{IO_CONFIG_GLOBALS_MAPPING}.{variable}");
            if (identifierInfoArray == null || !identifierInfoArray.Any())
                return true;

            // The first match supplies the precompile ids, with -1 standing in for a missing
            // signature or variable.
            int signaturePrecompileId = identifierInfoArray.First().Signature != null ? (identifierInfoArray.First().Signature as ISignature6).PrecompileId : -1;
            int variablePrecompileId = identifierInfoArray.First().Variable != null ? (identifierInfoArray.First().Variable as IVariable4).PrecompileId : -1;
            IList<ICrossReferenceNode> references = null;
            // When there is no variable id, the references are taken for the whole signature;
            // otherwise they are taken for the specific variable inside it.
            if (variablePrecompileId == -1)
                references = PreCompileCrossReferenceService.GetSignatureCrossReferences(signaturePrecompileId);
            else
                references = PreCompileCrossReferenceService.GetVariableCrossReferences(signaturePrecompileId, variablePrecompileId);

            // A name with no cross references counts as free, even if it is already declared.
            if (references == null || !references.Any())
                return true;

            return false;
        }

        /// <summary>
        /// Collects every variable name that is already mapped anywhere in the visible mapping
        /// tree, including nodes that are not selected. The two editors keep the tree in
        /// differently named fields.
        /// </summary>
        private List<string> BuildUpTableNameList(bool isInEditIOMappingPage = false)
        {
            List<string> tableNameList = new List<string>();
            object mappingTreeTableView = null;
            object nodes = null;

            if (isInEditIOMappingPage)
            {
                IView iView = SystemInstances.Engine.Frame.ActiveView;
                mappingTreeTableView = ReflectionUtility.GetField(MAPPING_TREE_TABLE, iView, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField);
            }
            else
            {
                IEditorPage3 iEditorPage = (((UserControl)SystemInstances.Engine.Frame.ActiveView.Control).ActiveControl) as IEditorPage3;
                mappingTreeTableView = ReflectionUtility.GetField(MAPPING_TREE_TABLE_VIEW, iEditorPage, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField);
            }

            nodes = ReflectionUtility.GetProperty(NODES, mappingTreeTableView, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty); ;
            if (nodes == null)
                return tableNameList;

            tableNameList.AddRange(BuildUpNodeNameListRecursive(nodes, mappingTreeTableView, true, isInEditIOMappingPage));

            return tableNameList;
        }

        /// <summary>
        /// Walks the tree and gathers the first mapping variable of every mapped element. In the
        /// edit view, each node is converted to its model node through the table's own GetModelNode
        /// and recursion follows the tree node's Nodes. On the device editor page, only top-level
        /// nodes are converted, through GetModelNode looked up on the table's base type; their
        /// children come from Nodes, and deeper levels read DataElement and ChildNodes directly.
        /// </summary>
        private List<string> BuildUpNodeNameListRecursive(object allNodes, object mappingTreeTable, bool isTopLevel, bool isInEditIOMappingPage = false)
        {
            List<string> tableNameList = new List<string>();

            foreach (object node in allNodes as IEnumerable)
            {
                IDataElement dataElement = null;
                object modelNode = null;
                object nodes = null;
                if (isInEditIOMappingPage)
                {
                    object modelNodeData = ReflectionUtility.InvokeMethod(GET_MODEL_NODE, mappingTreeTable, mappingTreeTable.GetType(), BindingFlags.Instance | BindingFlags.Public, new object[] { node });
                    if (modelNodeData != null && modelNodeData.GetType().GetProperty(DATA_ELEMENT) != null)
                    {
                        dataElement = ReflectionUtility.GetProperty(DATA_ELEMENT, modelNodeData, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty) as IDataElement;
                        if (ContainsIOMappingVariableInDataElement(dataElement))
                            tableNameList.Add(dataElement.IoMapping.VariableMappings[0].Variable);
                    }
                    nodes = ReflectionUtility.GetProperty(NODES, node, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
                }
                else
                {
                    if (isTopLevel)
                    {
                        modelNode = ReflectionUtility.InvokeMethod(GET_MODEL_NODE, mappingTreeTable, mappingTreeTable.GetType().BaseType, BindingFlags.Instance | BindingFlags.Public, new object[] { node });
                        dataElement = ReflectionUtility.GetProperty(DATA_ELEMENT, modelNode, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty) as IDataElement;
                        if ((bool)ReflectionUtility.GetProperty(HAS_CHILDREN, modelNode, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty))
                            nodes = ReflectionUtility.GetProperty(NODES, modelNode, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
                    }
                    else
                    {
                        dataElement = ReflectionUtility.GetProperty(DATA_ELEMENT, node, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty) as IDataElement;
                        if ((bool)ReflectionUtility.GetProperty(HAS_CHILDREN, node, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty))
                            nodes = ReflectionUtility.GetProperty(CHILD_NODES, node, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
                    }
                    if (ContainsIOMappingVariableInDataElement(dataElement))
                        tableNameList.Add(dataElement.IoMapping.VariableMappings[0].Variable);
                }

                if (nodes != null)
                    tableNameList.AddRange(BuildUpNodeNameListRecursive(nodes, mappingTreeTable, false, isInEditIOMappingPage));
            }

            return tableNameList;
        }

        /// <summary>
        /// Builds the elements to name, keyed by data element, with only those elements that have
        /// an I/O mapping whose first variable is empty or missing. Dictionary.Add throws an
        /// ArgumentException if the same element is reached twice.
        /// </summary>
        private Dictionary<IDataElement, object[]> BuildUpElements(IMetaObject metaObj, bool isEditIOMappingByDefault = false)
        {
            Dictionary<IDataElement, object[]> elements = new Dictionary<IDataElement, object[]>();
            // A selection stored earlier by Enabled is reused; one is fetched from the active view
            // only when none is stored.
            if (SelectedNodes == null)
            {
                IView iView = SystemInstances.Engine.Frame.ActiveView;
                SelectedNodes = ReflectionUtility.InvokeMethod(GET_SELECTED_NODES, iView, iView.GetType(), BindingFlags.Instance | BindingFlags.NonPublic, null);
            }

            foreach (object node in SelectedNodes as IEnumerable)
            {
                object value = ReflectionUtility.GetProperty(VALUE, node, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
                string objectName = string.Empty;
                if (isEditIOMappingByDefault)
                {
                    // In the edit view the owner name is resolved per node, so elements of
                    // different devices get different default prefixes. A node without a host gets
                    // an empty name.
                    IMetaObject metaObjectEachNode = GetDeviceNodeHost(value);
                    if (metaObjectEachNode != null)
                        objectName = metaObjectEachNode.Name;
                }
                else
                {
                    objectName = metaObj.Name;
                }
                object dataElement = ReflectionUtility.GetProperty(DATA_ELEMENT, value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
                IParameter param = dataElement as IParameter;
                string visibleNameDefault = string.Empty;
                if (null == param)
                {
                    IDataElement dataElementChild = dataElement as IDataElement;
                    if (dataElementChild != null && dataElementChild.IoMapping != null)
                    {
                        // A non-parameter leaf takes its parent's default visible name as its
                        // middle part. Elements with sub-elements and parameters keep an empty
                        // middle part.
                        if (!dataElementChild.HasSubElements)
                        {
                            object dataElementPrent = ReflectionUtility.GetProperty(PARENT, value, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
                            IDataElement12 iDataElement12 = ReflectionUtility.GetProperty(DATA_ELEMENT, dataElementPrent, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty) as IDataElement12;
                            if (iDataElement12 != null)
                                visibleNameDefault = iDataElement12.VisibleNameDefault;
                        }

                        if (dataElementChild.IoMapping.VariableMappings.Count == 0)
                            elements.Add(dataElementChild, new object[] { value, visibleNameDefault, objectName });
                        else if (string.IsNullOrEmpty(dataElementChild.IoMapping.VariableMappings[0].Variable))
                            elements.Add(dataElementChild, new object[] { value, visibleNameDefault, objectName });
                    }
                }
                else if (param.IoMapping != null)
                {
                    if (param.IoMapping.VariableMappings.Count == 0)
                        elements.Add(param, new object[] { value, visibleNameDefault, objectName });
                    else if (string.IsNullOrEmpty(param.IoMapping.VariableMappings[0].Variable))
                        elements.Add(param, new object[] { value, visibleNameDefault, objectName });
                }
            }

            return elements;
        }

        private bool IsInEditIOMappingEditor()
        {
            // The active view must be the first open view of the customized edit-I/O-mapping
            // factory. As a side effect, the method refreshes SelectedNodes from that view.
            IView[] views = SystemInstances.Engine.Frame.GetViews(CustomizedEditIOMappingFactory.TypeGuid);
            IView activeView = SystemInstances.Engine.Frame.ActiveView;
            if (views == null || views.Length == 0 || views[0] != activeView)
                return false;

            SelectedNodes = ReflectionUtility.InvokeMethod(GET_SELECTED_NODES, activeView, activeView.GetType(), BindingFlags.Instance | BindingFlags.NonPublic, null);
            // Every selected value must expose a DataElement property, which excludes device host
            // nodes. An empty selection returns true.
            foreach (object node in SelectedNodes as IEnumerable)
            {
                object value = ReflectionUtility.GetProperty(VALUE, node, BindingFlags.Instance | BindingFlags.Public | BindingFlags.GetProperty);
                if (value.GetType().GetProperty(DATA_ELEMENT) == null)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// On the first rename it appends "_1". After that it increments the number after the last
        /// underscore, so "X_1" becomes "X_2". bRenamed records that a number has already been
        /// appended.
        /// </summary>
        private string RenameVariable(string name, ref bool bRenamed)
        {
            string result = string.Empty;
            if (!bRenamed)
            {
                result = name + "_1";
            }
            else
            {
                result = name.Substring(0, name.LastIndexOf("_") + 1) + (int.Parse(name.Substring(name.LastIndexOf("_") + 1)) + 1).ToString();
            }
            bRenamed = true;
            return result;
        }

        private bool IsApplicationOnline()
        {
            // The application counts as online only when the online manager knows it and it is
            // logged in.
            IOnlineApplication application = APEnvironment.OnlineMgr.GetApplication(ActiveApplicationGuid);
            return application != null && application.IsLoggedIn;
        }

        private bool IsInOnlineConfigMode(Guid controllerGuid)
        {
            // Checks every application under the given controller, passing -1 as the project
            // handle. Any single hidden online-config application is enough to report config mode.
            IList<IPSNode> allAppNodes = PSHelper.GetAllChildren<IApplicationObject>(-1, controllerGuid);
            if (allAppNodes != null)
            {
                foreach (IPSNode appNode in allAppNodes)
                {
                    Guid appGuid = appNode.ObjectGuid;
                    if (IsHiddenApplication(appGuid))
                        return true;
                }
            }
            return false;
        }

        private bool IsHiddenApplication(Guid appGuid)
        {
            IProject primaryProject = APEnvironment.Engine.Projects.PrimaryProject;
            // The object must exist in the primary project, and its stub must show both the hidden
            // application type name and the config-mode marker in its name.
            if ((primaryProject != null) && APEnvironment.ObjectMgr.ExistsObject(primaryProject.Handle, appGuid))
            {
                IMetaObjectStub stub = APEnvironment.ObjectMgr.GetMetaObjectStub(primaryProject.Handle, appGuid);

                if (stub == null)
                    return false;

                if (stub.ObjectType == null)
                    return false;

                if (!stub.ObjectType.Name.Equals(HIDDEN_APP_OBJECT))
                    return false;

                if (!stub.Name.Contains(HIDDEN_ONLINE_CONFIG_MODE_APP))
                    return false;

                return true;
            }

            return false;
        }
        #endregion

        #region Service
        /// <summary>
        /// Returns Guid.Empty when no primary project is open.
        /// </summary>
        protected Guid ActiveApplicationGuid
        {
            get
            {
                if (APEnvironment.Engine.Projects.PrimaryProject != null)
                    return APEnvironment.Engine.Projects.PrimaryProject.ActiveApplication;

                return Guid.Empty;
            }
        }

        /// <summary>
        /// The following properties forward to the shared APEnvironment services, so each use reads
        /// the current instance.
        /// </summary>
        protected ILanguageModelManager LanguageModelMgr
        {
            get
            {
                return APEnvironment.LanguageModelMgr;
            }
        }

        protected IIECHelper IECHelper
        {
            get
            {
                return APEnvironment.IECHelper;
            }
        }

        protected IPrecompileCrossReferenceService2 PreCompileCrossReferenceService
        {
            get
            {
                return APEnvironment.PrecompileCrossReferenceService;
            }
        }

        protected IProjectStructureHelper PSHelper
        {
            get
            {
                return APEnvironment.PSHelper;
            }
        }
        #endregion
    }
}
