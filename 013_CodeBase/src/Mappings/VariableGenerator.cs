/*
 * Fills empty variable-name properties of a device's bindings with newly generated global
 * variables, declares each one in a named GVL object, and then saves the bindings. Both public
 * generation methods first run MaintainsGvlObject, which finds or creates the GVL and stores its
 * guid. They then run LoadGenerationStorage, which fills the static GenerationStorage with the
 * bindings, the target property and the names already in use. Inside one GvlHelper transaction,
 * each binding whose property is empty and writable gets a name from GetNextVariable and a
 * declaration in the GVL, and the name returned by the helper is written back. A failure rolls the
 * transaction back and skips the save; otherwise every loaded binding is saved.
 */
namespace CodeBase.Mappings
{
    using CodeBase.DeviceBinding;
    using CodeBase.DeviceBinding.SavingDevices;
    using CodeBase.Gvl;
    using CodeBase.Helper;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using PELTELOR.ElreVia;
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.LanguageModel;
    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.Core.Views;
    using PELTELOR.ElreVia.GVLObject;
    using PELTELOR.ElreVia.Redundancy;
    using Utility;

    /// <summary>
    /// Generator of variables.
    /// </summary>
    public class VariableGenerator
    {
        private int _projectHandle;
        private Guid _deviceObjectGuid;
        /// <summary>
        /// Never reset, so numbering keeps rising across every generation call made on the same
        /// instance, and names that are already taken simply advance it further.
        /// </summary>
        private int _counter = 0;
        private string _gvlName;
        private string _modelName;
        private string _type;
        private Guid _gvlId;
        private Guid _applicationGuid;
        private IPreCompileContext _preCompileContext;
        private GvlHelper _helper;

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableGenerator"/> class based on provided parameters.
        /// </summary>
        /// <param name="editor">The connector editor.</param>
        /// <param name="gvlName">The name of the gvl.</param>
        /// <param name="modelName">The name of the model.</param>
        /// <param name="type">The type of the model.</param>
        public VariableGenerator(IEditor editor, string gvlName, string modelName, string type = null)
            : this(editor.ProjectHandle, editor.ObjectGuid, gvlName, modelName, type)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="VariableGenerator"/> class based on provided parameters.
        /// </summary>
        /// <param name="projectHandle">The handle of the connector project.</param>
        /// <param name="deviceObjectGuid">The GUID of the connector object.</param>
        /// <param name="gvlName">The name of the gvl.</param>
        /// <param name="modelName">The name of the model.</param>
        /// <param name="type">The type of the model.</param>
        public VariableGenerator(int projectHandle, Guid deviceObjectGuid, string gvlName, string modelName, string type = null)
        {
            _projectHandle = projectHandle;
            _deviceObjectGuid = deviceObjectGuid;

            // Fetched once here and reused by every existence check and type lookup this instance
            // makes.
            _preCompileContext = GvlHelper.GetPrecompileContext(projectHandle);
            _gvlName = gvlName;
            _modelName = modelName;
            _type = type;

            _helper = new GvlHelper();

            IProject project = SystemInstances.Engine.Projects.GetProjectByHandle(_projectHandle);
            // The application that is active at construction time is where a missing GVL gets
            // created and where access names are resolved.
            _applicationGuid = project.ActiveApplication;
        }

        /// <summary>
        /// Generates a variable based on a mapping variable.
        /// </summary>
        /// <param name="bindingType">The binding type</param>
        /// <param name="propertyName">The name of the variable property</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "General exceptions is appropriate here.")]
        public void GenerateVariablesByMappingVariable(Type bindingType, string propertyName)
        {
            // Stops without generating anything when the GVL name is ambiguous or belongs to a
            // non-GVL object; the user has already been shown an error box by MaintainsGvlObject.
            if (this.MaintainsGvlObject())
            {
                // Must come after MaintainsGvlObject and before the loop, because it replaces the
                // shared mappings, property info and used-name list that the loop reads.
                GenerationStorage.LoadGenerationStorage(this._projectHandle, this._deviceObjectGuid, bindingType, propertyName);
                var mappingsSaved = new List<IDeviceBinding>();
                bool savingSucceeded = true;

                try
                {
                    // All declarations of this run go into one transaction on the GVL whose guid
                    // MaintainsGvlObject has just stored.
                    this._helper.OpenTransaction(this._projectHandle, this._gvlId);
                    var repo = new SavingDeviceRepository();

                    foreach (var mapping in GenerationStorage.Mappings)
                    {
                        var device = mapping;
                        // Each binding must yield an object that can be modified; the first one
                        // that does not rolls back every declaration made so far and leaves
                        // savingSucceeded false, so nothing is saved.
                        savingSucceeded = repo.GetSavingDevice(device, SaveMode.TryUseEditorSave).DeviceEditor.GetObjectToModify() != null;
                        if (!savingSucceeded)
                        {
                            this._helper.RollbackTransaction();
                            break;
                        }

                        // Only empty, writable properties are filled; Convert.ToString turns null
                        // into an empty string, so null counts as empty. Bindings that already
                        // hold a value keep it and are still saved.
                        if (string.IsNullOrEmpty(
                            Convert.ToString(
                                GenerationStorage.PropInfo.GetValue(mapping, null), CultureInfo.InvariantCulture))
                         && !GenerationStorage.IsPropertyReadonly(mapping))
                        {
                            // The returned name is already reserved in UsedNames before any
                            // declaration is made.
                            string nextVariableName = this.GetNextVariable(mapping);

                            var mappingWithVariable = mapping as IMappingVariable;
                            // Access names with no dot, such as 'Motor' rather than 'GVL.Motor',
                            // get VariableName reassigned to itself, which runs the property's
                            // setter once more.
                            if (mappingWithVariable.MappingVariable.AccessName.Split('.').Length <= 1)
                            {
                                mappingWithVariable.MappingVariable.VariableName = mappingWithVariable.MappingVariable.VariableName;
                            }

                            // The declared type comes from resolving the binding's access name;
                            // when no type is resolved, nothing is declared or written back for
                            // this binding.
                            var variableType = GvlHelper.GetVariableIdentifierInfo(this._applicationGuid, this._preCompileContext, mappingWithVariable.MappingVariable.AccessName);
                            if (variableType.Type != null)
                            {
                                var arrayType = variableType.Type as IArrayType;
                                if (arrayType == null)
                                {
                                    // A type given to the constructor overrides the resolved one.
                                    var type = this._type ?? variableType.Type.ToString();
                                    // The name returned by the helper, not the candidate, is what
                                    // gets written into the binding.
                                    nextVariableName = this._helper.CreateVariable(nextVariableName, type);
                                }
                                else
                                {
                                    // Array access names are declared as arrays with the same
                                    // bounds, one pair per dimension.
                                    var arrayDimensionPairs = new ArrayDimensionPair[arrayType.Dimensions.Length];
                                    for (var i = 0; i < arrayType.Dimensions.Length; i++)
                                    {
                                        // Bounds are read from their text form, so ARRAY[1..8]
                                        // gives the pair (1, 8); text that is not a plain integer
                                        // throws, which lands in the catch below and cancels the
                                        // run.
                                        var lowerBound = int.Parse(arrayType.Dimensions[i].LowerBorder.ToString(), CultureInfo.InvariantCulture);
                                        var upperBound = int.Parse(arrayType.Dimensions[i].UpperBorder.ToString(), CultureInfo.InvariantCulture);
                                        arrayDimensionPairs[i] = new ArrayDimensionPair(lowerBound, upperBound);
                                    }

                                    // As with scalars, a constructor type replaces only the
                                    // element type, and the dimensions are kept.
                                    var arrayBaseType = this._type ?? arrayType.Base.ToString();
                                    nextVariableName = this._helper.CreateArray(nextVariableName, arrayBaseType, arrayDimensionPairs);
                                }

                                GenerationStorage.PropInfo.SetValue(mapping, nextVariableName, null);
                            }
                        }

                        // Every binding the loop reaches is collected, changed or not, so the
                        // later save covers all of them.
                        mappingsSaved.Add(device);
                    }
                }
                catch
                {
                    // Any exception discards the whole run: declarations are rolled back and no
                    // binding is saved.
                    savingSucceeded = false;
                    this._helper.RollbackTransaction();
                }
                finally
                {
                    // Runs after normal completion, after a break and after an exception, closing
                    // whatever transaction is still open.
                    if (this._helper.InTransaction)
                    {
                        this._helper.CloseTransaction();
                    }
                }

                if (savingSucceeded)
                {
                    // Reached only when no binding was refused and no exception occurred; the
                    // transaction has already been closed by then.
                    GenerationStorage.Adapter.SaveDevices(mappingsSaved, SaveMode.TryUseEditorSave, true);
                }
            }
        }

        /// <summary>
        /// Generates a variable based on a module register.
        /// </summary>
        /// <param name="bindingType">The binding type</param>
        /// <param name="propertyName">The name of the variable property</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "General exceptions is appropriate here.")]
        public void GenerateVariables(Type bindingType, string propertyName)
        {
            // Same flow as GenerateVariablesByMappingVariable, except that no access name is
            // resolved: every empty, writable property gets a plain variable of the constructor's
            // type.
            if (this.MaintainsGvlObject())
            {
                GenerationStorage.LoadGenerationStorage(this._projectHandle, this._deviceObjectGuid, bindingType, propertyName);
                var mappingsSaved = new List<IDeviceBinding>();
                
                bool savingSucceeded = true;

                try
                {
                    this._helper.OpenTransaction(this._projectHandle, this._gvlId);
                    var repo = new SavingDeviceRepository();

                    foreach (var mapping in GenerationStorage.Mappings)
                    {
                        var device = mapping;
                        savingSucceeded = repo.GetSavingDevice(device, SaveMode.TryUseEditorSave).DeviceEditor.GetObjectToModify() != null;
                        if (!savingSucceeded)
                        {
                            this._helper.RollbackTransaction();
                            break;
                        }

                        if (string.IsNullOrEmpty(
                            Convert.ToString(
                                GenerationStorage.PropInfo.GetValue(mapping, null), CultureInfo.InvariantCulture)) 
                        && !GenerationStorage.IsPropertyReadonly(mapping))
                        {
                            string nextVariableName = this.GetNextVariable(mapping);

                            // _type is passed as given, including null when the constructor
                            // received no type.
                            nextVariableName = this._helper.CreateVariable(nextVariableName, this._type);
                            GenerationStorage.PropInfo.SetValue(mapping, nextVariableName, null);
                        }

                        mappingsSaved.Add(mapping);
                    }
                }
                catch
                {
                    savingSucceeded = false;
                    // Rollback is only attempted while a transaction is open, so an exception
                    // thrown by OpenTransaction itself leads to no rollback call.
                    if (this._helper.InTransaction)
                    {
                        this._helper.RollbackTransaction();
                    }
                }
                finally
                {
                    if (this._helper.InTransaction)
                    {
                        this._helper.CloseTransaction();
                    }
                }

                if (savingSucceeded)
                {
                    GenerationStorage.Adapter.SaveDevices(mappingsSaved, SaveMode.TryUseEditorSave, true);
                }
            }
        }

        /// <summary>
        /// Checks and reserves in one step: a free name is added to UsedNames and false is
        /// returned, so any later check sees it as taken. Contains with a comparer tests each entry
        /// through that comparer's Equals.
        /// </summary>
        private static bool NameInUse(string variableName)
        {
            var comp = new VariableNameEqualityComparer();
            if (!GenerationStorage.UsedNames.Contains(variableName, comp))
            {
                GenerationStorage.UsedNames.Add(variableName);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Ensures that exactly one gvl object with the configured name is available, creating it when missing.
        /// </summary>
        /// <return>true if the gvl object is available, false otherwise</return>
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        private bool MaintainsGvlObject()
        {
            IGVLObject lastGvlObject = null;
            // Looks up project objects by the configured GVL name; two or more is an error because
            // the target would be ambiguous.
            var oGvls = SystemInstances.ObjectMgr.GetAllObjects(this._projectHandle, this._gvlName);
            if (oGvls.Length > 1)
            {
                VeltebexMessageBox.ShowError(string.Format(
                    CultureInfo.InvariantCulture,
                    Strings.VariableGenerator_OnlyOneObject,
                    this._gvlName));

                return false;
            }
            
            // An existing object with this name must be a GVL; any other kind of object under that
            // name is rejected rather than replaced.
            if (oGvls.Length == 1)
            {
                var metaObj = SystemInstances.ObjectMgr.GetObjectToRead(this._projectHandle, oGvls[0]);
                lastGvlObject = metaObj.Object as IGVLObject;
                if (metaObj != null && lastGvlObject == null)
                {
                    VeltebexMessageBox.ShowError(string.Format(
                        CultureInfo.InvariantCulture,
                        Strings.VariableGenerator_IncorrectObjectType,
                        this._gvlName));

                    return false;
                }
            }

            // Reached when no object has that name, so a new GVL is created in the active
            // application.
            if (lastGvlObject == null)
            {
                lastGvlObject = GvlHelper.CreateGvl(this._projectHandle, this._applicationGuid, this._gvlName);
            }

            // Every later transaction and existence check in this instance targets this guid,
            // which is why this method has to run before generation.
            this._gvlId = ((IObject)lastGvlObject).MetaObject.ObjectGuid;

            // Necessário atualizar editor para que ao salvar na GVL a janela do connector sofra as atualizações necessárias.
            var views = SystemInstances.Engine.Frame.GetViews();
            foreach (var view in views)
            {
                var viewType = view.GetType();

                // Views of these classes, matched by type name only, are never reloaded.
                if (viewType.Name.Equals("DiagramEditor")       || 
                    viewType.Name.Equals("MessageView")         || 
                    viewType.Name.Equals("LibraryBrowserWrapper") || 
                    viewType.Name.Equals("NavigatorControl")    || 
                    viewType.Name.Equals("DiagramEditorWrapper")||
                    viewType.Name.Equals("StartPageView"))           
                {
                    continue;
                }

                var editorView = view as IEditorView;
                if (editorView != null)
                {
                    var editorViewMetaObject = SystemInstances.ObjectMgr.GetObjectToRead(editorView.Editor.ProjectHandle, editorView.Editor.ObjectGuid);
                    // Only editors whose object is a redundancy object are reloaded; other editor
                    // views are left as they are.
                    if (editorViewMetaObject != null && ((IMetaObject)editorViewMetaObject).Object is IRedundancyObject)
                    {
                        editorView.Editor.Reload();
                    }
                }
            }

            return true;
        }

        private string GetNextVariable(IDeviceBinding mapping)
        {
            string name = this.GenerateNextName(mapping);
            // A candidate must also be absent from the GVL itself, since UsedNames holds only
            // names taken from the bindings; each retry advances the counter again.
            while (GvlHelper.ExistsVariable(this._gvlId, _preCompileContext, name))
            {
                name = this.GenerateNextName(mapping);
            }

            return name;
        }

        private string GenerateNextName(IDeviceBinding mapping)
        {
            string name = string.Empty;
            do
            {
                this._counter++;

                // Pads the counter to at least four digits, so 7 becomes '0007' and 12345 stays
                // '12345'.
                string counter = this._counter.ToString("0000", CultureInfo.InvariantCulture);
                name = string.Format(
                    CultureInfo.InvariantCulture,
                    "{0}_{1}",
                    this._modelName,
                    counter);

                // The binding's object name is prefixed, so object 'Dev', model 'Model' and
                // counter 7 give the candidate 'Dev_Model_0007'.
                name = string.Format(
                    CultureInfo.InvariantCulture,
                    "{0}_{1}",
                    mapping.MetaObject.Name,
                    name);

            } while (NameInUse(name));

            return name;
        }

        /// <summary>
        /// Scratch state for one generation run. It is static, so it is shared by all
        /// VariableGenerator instances and overwritten by each LoadGenerationStorage call.
        /// </summary>
        private static class GenerationStorage
        {
            public static DeviceAdapter Adapter { get; private set; }

            public static Type BindingType { get; private set; }

            public static System.Reflection.PropertyInfo PropInfo { get; private set; }

            public static List<string> UsedNames { get; private set; }

            public static IEnumerable<IDeviceBinding> Mappings { get; private set; }

            public static IReadOnlyPropertyAttribute[] ReadOnlyAttributes { get; private set; }

            public static bool IsPropertyReadonly(IDeviceBinding deviceBinding)
            {
                // True when any read-only attribute on the property declares this binding
                // read-only; without such attributes it is always false.
                return ReadOnlyAttributes.Any(attrib => attrib.IsReadOnly(deviceBinding));
            }

            public static void LoadGenerationStorage(int projectHandle, Guid deviceObjectGuid, Type bindingType, string propertyName)
            {
                BindingType = bindingType;
                Adapter = new DeviceAdapter();
                Adapter.AddDeviceBindType(BindingType);
                // The lookup also finds non-public and static properties.
                PropInfo = BindingType.GetProperty(
                    propertyName,
                    BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

                Mappings = Adapter.LoadDevices(projectHandle, deviceObjectGuid, false);
                UsedNames = new List<string>();

                // Keeps only the attributes that implement IReadOnlyPropertyAttribute.
                ReadOnlyAttributes = PropInfo.GetCustomAttributes()
                    .Select(attrib => attrib as IReadOnlyPropertyAttribute)
                    .Where(readOnlyAttrib => readOnlyAttrib != null)
                    .ToArray();

                // Seeds UsedNames with every non-empty value already in the property, so generated
                // names avoid them.
                foreach (var mapping in Mappings)
                {
                    var variableName = Convert.ToString(PropInfo.GetValue(mapping, null), CultureInfo.InvariantCulture);
                    if (!string.IsNullOrEmpty(variableName))
                    {
                        UsedNames.Add(variableName);
                    }
                }
            }
        }

        /// <summary>
        /// Two names are equal when the parts after their last dot match exactly, case included, so
        /// 'GVL.Dev_Model_0001' equals 'Dev_Model_0001'.
        /// </summary>
        private class VariableNameEqualityComparer : IEqualityComparer<string>
        {
            [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
            public bool Equals(string x, string y)
            {
                string[] xPart = x.Split('.');
                string[] yPart = y.Split('.');
                return xPart.Last().Equals(yPart.Last());
            }

            public int GetHashCode(string obj)
            {
                return obj.GetHashCode();
            }
        }
    }
}
