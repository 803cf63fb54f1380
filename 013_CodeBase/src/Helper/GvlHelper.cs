namespace CodeBase.Helper
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using NetExtensions;

    using PELTELOR.ElreVia.Core.Objects;
    using PELTELOR.ElreVia.GVLObject;
    using PELTELOR.ElreVia.VarDeclObject;
    using PELTELOR.ElreVia.Core.LanguageModel;

    using CodeBase.Extensions;
    using CodeBase.Guids;
    using CodeBase.Gvl;

#pragma warning disable SA1401 // FieldsMustBePrivate

    using static CodeBase.SystemInstances;

#pragma warning restore SA1401 // FieldsMustBePrivate

    /// <summary>
    /// Support for GVL based operations.
    /// </summary>
    public class GvlHelper
    {
        /// <summary>
        /// Pending declarations, keyed by variable name with the declared type text as value. Add
        /// throws on a duplicate name, so one transaction cannot declare the same variable twice.
        /// </summary>
        private Dictionary<string, string> _variables;
        private int _projectHandle;
        private Guid _gvlId;
        private string _gvlName;
        /// <summary>
        /// Set by ClearGvl. CloseTransaction then replaces the whole GVL text with the pending
        /// variables instead of appending to the existing declarations.
        /// </summary>
        private bool _clearGvl;

        /// <summary>
        /// Gets a value indicating whether a transaction is open.
        /// </summary>
        public bool InTransaction { get; private set; }

        #region IGvlWrapperBase

        /// <summary>
        /// Searches the given project for GVL objects and returns the first, where the name property matches the specified name.
        /// </summary>
        /// <param name="projectHandle">The project to search.</param>
        /// <param name="gvlName">The name of the searched GVL as specified during CreateGvl.</param>
        /// <returns>The GVL object or null, if no such GVL exists in the project.</returns>
        [Obsolete("Old API. Use CodeObject.Finder.GetGvlFrom().")]
        public static IGVLObject GetGvl(int projectHandle, string gvlName)
        {
            var gvls = SystemInstances.ObjectMgr.GetAllObjects<IGVLObject>(projectHandle);

            return GetGvl(gvls, gvlName);
        }

        /// <summary>
        /// Searches the given project for GVL objects and returns the first, where the name property matches the specified
        /// name.
        /// </summary>
        /// <param name="projectHandle">Project to search.</param>
        /// <param name="gvlName">Name of the GVL as specified during CreateGvl.</param>
        /// <returns><c>null</c> if no such GVL exists in the project, the gvl object stub otherwise.</returns>
        [Obsolete("Old API. Use CodeObject.Finder.GetGvlFrom().")]
        public static IMetaObjectStub GetGvlObjectAsStub(int projectHandle, string gvlName)
        {
            // Unlike the private GetGvl overload, this lookup ignores case.
            var strcmp = StringComparer.OrdinalIgnoreCase;
            return AP.ObjectMgr.GetAllObjectsAsStub<IGVLObject>(projectHandle)
                .Where((s) => strcmp.Equals(s.Name, gvlName))
                .FirstOrDefault();
        }

        /// <summary>
        /// Gets the guid of the given GVL.
        /// </summary>
        /// <param name="projectHandle">The project containing the GVL.</param>
        /// <param name="gvlName">The name of the GVL.</param>
        /// <returns>The guid of the GVL or Guid.Empty, if no GVL was found.</returns>
        [Obsolete("Old API. Use CodeObject.Finder.GetGvlFrom().")]
        public static Guid GetGvlObjectGuid(int projectHandle, string gvlName) =>
            GetGvlObjectAsStub(projectHandle, gvlName)?.ObjectGuid ?? Guid.Empty;

        /// <summary>
        /// Retrieves a GVL by its GUID.
        /// </summary>
        /// <param name="projectHandle">The project containing the GVL.</param>
        /// <param name="gvlId">The GUID of the GVL.</param>
        /// <returns>The retrieved GVL.</returns>
        public static IGVLObject GetGvl(int projectHandle, Guid gvlId) =>
            SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, gvlId).Object as IGVLObject;

        /// <summary>
        /// Creates a new GVL with the specified name in the given project and returns it.
        /// </summary>
        /// <param name="projectHandle">The project to crate a GVL in.</param>
        /// <param name="applicationGuid">The guid of the application that the new gvl will be placed in.</param>
        /// <param name="gvlName">The name of the new GVL.</param>
        /// <returns>The created GVL.</returns>
        public static IGVLObject CreateGvl(int projectHandle, Guid applicationGuid, string gvlName) =>
            CreateGvl(projectHandle, applicationGuid, Guid.NewGuid(), gvlName);

        /// <summary>
        /// Creates a new GVL with the specified name and the specified guid in the given project and returns it.
        /// </summary>
        /// <param name="projectHandle">The project to crate a GVL in.</param>
        /// <param name="applicationGuid">The guid of the application that the new gvl will be placed in.</param>
        /// <param name="newGvlGuid">The guid for the new GVL.</param>
        /// <param name="gvlName">The name of the new GVL.</param>
        /// <returns>The created GVL.</returns>
        public static IGVLObject CreateGvl(int projectHandle, Guid applicationGuid, Guid newGvlGuid, string gvlName)
        {
            var gvlObject = CreateGvlObject();

            // The index -1 is passed as the position argument. The object is then read back by its
            // guid, because AddObject does not return it.
            SystemInstances.ObjectMgr.AddObject(projectHandle, applicationGuid, newGvlGuid, gvlObject, gvlName, -1);

            return SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, newGvlGuid).Object as IGVLObject;
        }

        /// <summary>
        /// Creates a new GVL with the specified name as child of the specified parent node.
        /// </summary>
        /// <param name="gvlName">The name of the new GVL.</param>
        /// <param name="folderNode">The parent node of the new GVL. This must be a folder node in the devices, applications or libraries tree.</param>
        /// <returns>The created-new GVL in a new IMetaObject.</returns>
        public static IPSNode CreateGvl(string gvlName, IPSNode folderNode) => CreateGvl(Guid.NewGuid(), gvlName, folderNode);

        /// <summary>
        /// Creates a new GVL with the specified name and guid and returns the new metaobject.
        /// </summary>
        /// <param name="gvlId">The guid of the new GVL.</param>
        /// <param name="gvlName">The name of the new GVL.</param>
        /// <param name="folderNode">The parent node of the new GVL. This must be a folder node in the devices, applications or libraries tree.</param>
        /// <returns>The created GVL in a new IMetaObject.</returns>
        public static IPSNode CreateGvl(Guid gvlId, string gvlName, IPSNode folderNode)
        {
            var gvlObject = CreateGvlObject();

            return folderNode.AddNode(gvlId, gvlObject, gvlName, -1);
        }

        /// <summary>
        /// Creates a new GVL with the given name and default guid.
        /// </summary>
        /// <param name="gvlName">Name of the new GVL.</param>
        /// <param name="content">The complete content of the new GVL.</param>
        /// <param name="folderNode">The parent node of the new GVL. This must be a folder node in the devices, applications or libraries tree.</param>
        /// <returns>The created GVL in a new IMetaObject.</returns>
        public static IPSNode CreateGvl(string gvlName, string content, IPSNode folderNode)
        {
            var gvlObject = CreateGvlObject(content);

            return folderNode.AddNode(Guid.NewGuid(), gvlObject, gvlName, -1);
        }

        /// <summary>
        /// Searches for the given GVL in the given project. Creates a new GVL with the specified name when it is not found.
        /// </summary>
        /// <param name="projectHandle">The project to crate a GVL in.</param>
        /// <param name="applicationId">The guid of the application that the new gvl will be placed in.</param>
        /// <param name="gvlName">The name of the new or existing GVL.</param>
        /// <returns>The new or existing GVL.</returns>
        public static IGVLObject GetOrCreateGvl(int projectHandle, Guid applicationId, string gvlName) =>
            GetGvl(projectHandle, gvlName) ?? CreateGvl(projectHandle, applicationId, gvlName);

        /// <summary>
        /// Modifies the GVL content with the specified content.
        /// </summary>
        /// <param name="projectHandle">The project containing the GVL.</param>
        /// <param name="gvlId">The guid of the GVL to modify the content of.</param>
        /// <param name="content">The new GVL content.</param>
        /// <param name="beforeUpdate">An action that is invoked after the editor has been loaded but before the IGVLObject object is updated.
        /// If no actions should be invoked before, null can be given.</param>
        /// <param name="afterUpdate">An action that is invoked after the IGVLObject has been updated and saved but before the editor has been unloaded.
        /// If no actions should be invoked after, null can be given.</param>
        [SuppressMessage("Microsoft.Globalization", "CA1307:SpecifyStringComparison", Justification = "TODO: Fix and remove this when possible.")]
        public static void UpdateGvlContent(int projectHandle, Guid gvlId, string content, Action beforeUpdate, Action afterUpdate) =>
            UpdateGvlContent(EditorHelper.ToGenericEditor(projectHandle, gvlId), content, beforeUpdate, afterUpdate);

        /// <summary>
        /// Modifies the GVL content with the specified content.
        /// </summary>
        /// <param name="projectHandle">The project containing the GVL.</param>
        /// <param name="gvlId">The guid of the GVL to modify the content of.</param>
        /// <param name="content">The new GVL content.</param>
        public static void UpdateGvlContent(int projectHandle, Guid gvlId, string content) => UpdateGvlContent(projectHandle, gvlId, content, null, null);

        /// <summary>
        /// Modifies the content of the GVL referenced by the given editor.
        /// </summary>
        /// <param name="gvlEditor">The editor of GVL.</param>
        /// <param name="content">The new GVL content.</param>
        /// <param name="beforeUpdate">An action that is invoked after the IGVLObject object has been loaded but before it is updated.
        /// If no actions should be invoked before, null can be given.</param>
        /// <param name="afterUpdate">An action that is invoked after the IGVLObject has been updated and saved but before the editor has been unloaded.
        /// If no actions should be invoked after, null can be given.</param>
       public static void UpdateGvlContent(IEditor gvlEditor, string content, Action beforeUpdate, Action afterUpdate)
        {
            // The check runs before the editor is used, so a null editor fails here with its
            // parameter name rather than inside the modify call.
            Contracts.RequireArgNotNull(gvlEditor, nameof(gvlEditor));

            gvlEditor.TryModifyAndSaveObject(editor =>
            {
                try
                {
                    // beforeUpdate runs inside the modify callback. Because of the finally,
                    // afterUpdate runs even if beforeUpdate or the text update throws.
                    beforeUpdate?.Invoke();
                    EmbeddedInterfaceHelper.UpdateText(editor, content);
                }
                finally
                {
                    afterUpdate?.Invoke();
                }
            });
        }

        /// <summary>
        /// Modifies the content of the GVL referenced by the given editor.
        /// </summary>
        /// <param name="gvlEditor">The editor of GVL.</param>
        /// <param name="content">The new GVL content.</param>
        public static void UpdateGvlContent(IEditor gvlEditor, string content)
        {
            Contracts.RequireArgNotNull(gvlEditor, nameof(gvlEditor));

            UpdateGvlContent(gvlEditor, content, null, null);
        }

        /// <summary>
        /// Check if a variable exists.
        /// </summary>
        /// <param name="containerId">The container in where verify if the variable exists.</param>
        /// <param name="preCompileContext">A context for operations on IEC objects. Use the method  <see cref="GetPrecompileContext(int)"/> to receive a context.</param>
        /// <param name="variableName">Variable name.</param>
        /// <returns>True if the variable exists.</returns>
        public static bool ExistsVariable(Guid containerId, IPreCompileContext preCompileContext, string variableName) =>
            GetVariableIdentifierInfo(containerId, preCompileContext, variableName).Type is object;

        /// <summary>
        /// Gets an variable.
        /// </summary>
        /// <param name="containerId">The container in where to get the variable.</param>
        /// <param name="preCompileContext">A context for operations on IEC objects. Use the method  <see cref="GetPrecompileContext(int)"/> to receive a context.</param>
        /// <param name="variableName">Variable name.</param>
        /// <returns>An identifier info for IVariableMemberInstanceInfo or null.</returns>
        public static IIdentifierInfo GetVariableIdentifierInfo(Guid containerId, IPreCompileContext preCompileContext, string variableName)
        {
            if (preCompileContext is null)
            {
                throw new ArgumentNullException(nameof(preCompileContext));
            }

            var idInfo = preCompileContext.GetIdentifierInfo(containerId, variableName);

            // Only the first identifier info is returned. This assumes the context always returns
            // at least one entry.
            return idInfo[0];
        }

        /// <summary>
        /// Gets a context for operations on IEC objects.
        /// </summary>
        /// <param name="projectHandle">The project of the context.</param>
        /// <returns>A context for operations on IEC objects.</returns>
        [Obsolete("Old API. Don't use. This method will be rewritten in branch 'feature_multitarget_2'. Consult the multi-target team for more information.")]
        public static IPreCompileContext GetPrecompileContext(int projectHandle)
        {
            var projectInfo = SystemInstances.Engine.Projects.GetProjectByHandle(projectHandle);
            // The context belongs to the project's active application, not to any specific GVL
            // container.
            var activeApplicationId = projectInfo.ActiveApplication;
            return SystemInstances.LanguageModelMgr.GetPrecompileContext(activeApplicationId);
        }

        #endregion

        #region IGvlWrapper

        /// <summary>
        /// Opens a transaction for the specified GVL. There can be one open transaction per project.
        /// </summary>
        /// <param name="projectHandle">The project containing the gvl.</param>
        /// <param name="gvlId">The gvl to open a transaction for.</param>
        /// <exception cref="OpenedTransactionException">A transaction for this project exists already.</exception>
        public void OpenTransaction(int projectHandle, Guid gvlId)
        {
            // Only one transaction per helper instance. A second OpenTransaction before Close or
            // Rollback throws instead of discarding the pending variables.
            if (!InTransaction)
            {
                var gvl = GetGvl(projectHandle, gvlId);

                _projectHandle = projectHandle;
                _gvlId = gvlId;
                // The name is captured once so that the Create* methods can return
                // "gvlName.variableName" without reading the object again. A rename during the
                // transaction is not reflected.
                _gvlName = gvl.MetaObject.Name;
                // A new dictionary each time, so nothing from an earlier rolled-back or closed
                // transaction leaks in.
                _variables = new Dictionary<string, string>();
                _clearGvl = false;

                InTransaction = true;
            }
            else
            {
                throw new OpenedTransactionException();
            }
        }

        /// <summary>
        /// Closes any open transaction for this project.
        /// </summary>
        /// <exception cref="ClosedTransactionException">There is no transaction for this project.</exception>
        public void CloseTransaction()
        {
            if (InTransaction)
            {
                // The GVL is read again at close time rather than reused from OpenTransaction, so
                // changes made in between are seen before modifying.
                var gvl = GetGvl(_projectHandle, _gvlId);
                var metaObject = gvl.MetaObject;
                if (metaObject != null)
                {
                    var newGvl = metaObject.Object as IGVLObject;
                    var oldContent = (newGvl.Interface as ITextVarDeclObject).TextDocument.Text;

                    var needChange = false;
                    // In clear mode the object is only taken for modification and saved when the
                    // generated text differs from the current text. Closing an unchanged cleared
                    // GVL therefore writes nothing.
                    if (_clearGvl)
                    {
                        // With no pending variables this yields "VAR_GLOBAL\nEND_VAR", an empty
                        // declaration block.
                        var content = GetGvlContent();
                        if (oldContent != content)
                        {
                            needChange = true;
                            // Edits must go to a modify copy of the meta object; the read object
                            // from GetGvl is not written back.
                            metaObject = gvl.MetaObject.GetModifyCopy();
                            newGvl = metaObject.Object as IGVLObject;

                            (newGvl.Interface as ITextVarDeclObject).TextDocument.Text = content;
                        }
                    }
                    else
                    {
                        // In append mode a save happens even when no variables were added, because
                        // needChange is set unconditionally.
                        needChange = true;
                        metaObject = gvl.MetaObject.GetModifyCopy();
                        newGvl = metaObject.Object as IGVLObject;
                        var gvlIface = newGvl.Interface;
                        foreach (var variable in _variables)
                        {
                            var varDeclaration = new GvlVarDeclaration(variable.Key, variable.Value);
                            // Each pending entry is declared through the interface, so existing
                            // declarations stay in place.
                            gvlIface.Declare(varDeclaration);
                        }
                    }

                    if (needChange)
                    {
                        newGvl.MetaObject.Save(needChange, null);
                    }
                }

                // InTransaction is reset only if no exception occurs above. A failing save leaves
                // the transaction open, and the pending variables remain.
                InTransaction = false;
            }
            else
            {
                throw new ClosedTransactionException();
            }
        }

        /// <summary>
        /// Rolls back a open transaction for this project.
        /// </summary>
        /// <exception cref="ClosedTransactionException">There is no transaction for this project.</exception>
        public void RollbackTransaction()
        {
            if (InTransaction)
            {
                // Rollback only drops the pending state; nothing was written to the GVL, because
                // Create* and ClearGvl only record intentions.
                _projectHandle = -1;
                _gvlId = Guid.Empty;
                _gvlName = string.Empty;
                _variables = new Dictionary<string, string>();

                InTransaction = false;
            }
            else
            {
                throw new ClosedTransactionException();
            }
        }

        /// <summary>
        /// Creates a new array declaration based on base type specified. The dimension specifies the arrays dimensions.
        /// Minimum and maximum of the dimension have to be specified. The array length is calculated
        /// maximum - minimum + 1.
        /// Create*() does not actually change the GVL object yet. Use <see cref="OpenTransaction(int, Guid)"/> to enable editing.
        /// </summary>
        /// <param name="arrayName">The name of the array instance.</param>
        /// <param name="type">The base type of the array.</param>
        /// <param name="arrayDimensions">The array dimensions. Use minimum and maximum dimension values to represent an array dimension.</param>
        /// <returns>A compound string of the GVL name and the variable name. The structure is like <c>gvlName.variableName</c>.</returns>
        /// <exception cref="ClosedTransactionException">There is no transaction for this project.</exception>
        public string CreateArray(string arrayName, string type, ArrayDimensionPair[] arrayDimensions)
        {
            if (InTransaction)
            {
                // For example, two dimensions 0..9 and 1..3 with type INT give "ARRAY[<dim0>,
                // <dim1>] OF INT", each part in ArrayDimensionPair.ToString form.
                var arrayType = CreateArrayType(arrayDimensions, type);

                // Throws ArgumentException if arrayName was already added in this transaction.
                _variables.Add(arrayName, arrayType);

                return string.Format(CultureInfo.InvariantCulture, "{0}.{1}", _gvlName, arrayName);
            }
            else
            {
                throw new ClosedTransactionException();
            }
        }

        /// <summary>
        /// Creates a new variable declaration. They type is the typeof the new variable.
        /// Create*() does not actually change the GVL object yet. Use <see cref="OpenTransaction(int, Guid)"/> to enable editing.
        /// </summary>
        /// <param name="variableName">The name of the variable instance.</param>
        /// <param name="type">Type of the variable..</param>
        /// <returns>A compound string of the GVL name and the variable name. The structure is like <c>gvlName.variableName</c>.</returns>
        /// <exception cref="ClosedTransactionException">There is no transaction for this project.</exception>
        public string CreateVariable(string variableName, string type)
        {
            if (InTransaction)
            {
                _variables.Add(variableName, type);

                return string.Format(CultureInfo.InvariantCulture, "{0}.{1}", _gvlName, variableName);
            }
            else
            {
                throw new ClosedTransactionException();
            }
        }

        /// <summary>
        /// Clears the gvl.
        /// Create/Clear*() does not actually change the GVL object yet. Use <see cref="OpenTransaction(int, Guid)"/> to enable editing.
        /// </summary>
        /// <exception cref="ClosedTransactionException">There is no transaction for this project.</exception>
        public void ClearGvl()
        {
            if (InTransaction)
            {
                _clearGvl = true;
            }
            else
            {
                throw new ClosedTransactionException();
            }
        }

        #endregion

        #region HelperFunctions (private)

        /// <summary>
        /// Name comparison here is ordinal and case-sensitive, unlike GetGvlObjectAsStub, which
        /// ignores case. The two lookups can disagree for names that differ only in case.
        /// </summary>
        [Obsolete("Old API. Don't use. Re-evaluate the code.")]
        private static IGVLObject GetGvl(IEnumerable<IGVLObject> gvls, string gvlName) =>
            gvls.FirstOrDefault(gvl => gvl.MetaObject.Name == gvlName);

        private static string CreateArrayType(ArrayDimensionPair[] arrayDimensions, string type)
        {
            // Dimensions are joined with ", " inside one pair of brackets. An empty array gives
            // "ARRAY[] OF type".
            string dim = "[";
            for (int i = 0; i < arrayDimensions.Length; i++)
            {
                dim += arrayDimensions[i].ToString();
                if (i != arrayDimensions.Length - 1)
                {
                    dim += ", ";
                }
            }

            dim += "]";

           return string.Format(CultureInfo.InvariantCulture, "ARRAY{0} OF {1}", dim, type);
        }

        /// <summary>
        /// Creates a new gvl object with default content.
        /// </summary>
        /// <returns>The new GVL object.</returns>
        private static IGVLObject CreateGvlObject()
        {
            var gvl = (IGVLObject)AP.ObjectMgr.ObjectFactoryManager.GetFactory(ObjectGuids.GVLObjectFactoryGuid).Create();
            var gvlIface = gvl.Interface as ITextVarDeclObject;
            // A new GVL gets an empty VAR_GLOBAL block so that later Declare calls have a section
            // to insert into.
            gvlIface.TextDocument.Text = "VAR_GLOBAL\nEND_VAR";

            return gvl;
        }

        /// <summary>
        /// Creates a new gvl object with given content.
        /// </summary>
        /// <param name="content">The content of the GVL.</param>
        /// <returns>The new GVL object.</returns>
        private static IGVLObject CreateGvlObject(string content)
        {
            var gvl = (IGVLObject)AP.ObjectMgr.ObjectFactoryManager.GetFactory(ObjectGuids.GVLObjectFactoryGuid).Create();
            (gvl.Interface as ITextVarDeclObject).TextDocument.Text = content;

            return gvl;
        }

        /// <summary>
        /// Builds the content of the GVL based on current <see cref="_variables"/>.
        /// </summary>
        /// <returns>GVL content in sctructured text.</returns>
        private string GetGvlContent()
        {
            var content = new List<string>();
            content.Add("VAR_GLOBAL");

            foreach (var variable in _variables)
            {
                // Each entry becomes a tab-indented line, for example "\tCounter: INT;".
                content.Add(string.Format(CultureInfo.InvariantCulture, "\t{0}: {1};", variable.Key, variable.Value));
            }

            content.Add("END_VAR");
            return string.Join("\n", content);
        }

        #endregion
    }
}
