using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

using CodeBase.Extensions;
using CodeBase.Guids;

using CodeObject;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.POUObject;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.VarDeclObject;

using PELTELOR.ElreVia.ImplementationObject;
using PELTELOR.ElreVia;

namespace CodeBase.Helper
{
    /// <summary>Provides methods to help managing POUs.</summary>
    public static class PouHelper
    {
#pragma warning disable CA1823 // Avoid unused private fields
        [SuppressMessage(
            "Microsoft.Performance",
            "CA1823:AvoidUnusedPrivateFields",
            Justification = "Existent code will not be changed, only avoid this implementation in future code.")]
        private static readonly Lazy<IObjectFactory> LazyPouObjectFactory = new Lazy<IObjectFactory>(() =>
            ComponentManager.Singleton.CreateInstance<IObjectFactory>(ObjectGuids.PouObjectFactoryGuid));
#pragma warning restore CA1823 // Avoid unused private fields

        /// <summary>
        /// Creates a new <see cref="ISTImplementationObject"/> instance.
        /// </summary>
        /// <returns>The new <see cref="ISTImplementationObject"/> instance.</returns>
        public static ISTImplementationObject CreateSTImplementationObject()
        {
            // Each call creates a new, unattached structured text implementation object.
            return ComponentManager.Singleton.CreateInstance<ISTImplementationObject>(
                ObjectGuids.STImplementationObjectGuid);
        }

        /// <summary>
        /// Creates a new POU.
        /// </summary>
        /// <param name="parentNode">The parent node instance where the POU will be added.</param>
        /// <param name="pouGuid">The POU unique identifier.</param>
        /// <param name="pouName">The POU name.</param>
        /// <param name="pouInterfaceContent">The POU interface content.</param>
        /// <param name="pouImplementationObject">The POU implementation object.</param>
        /// <param name="initImplementation">An action that represent the method to call in case the <paramref name="pouImplementationObject"/> requires property setting. Can be null.</param>
        /// <returns>The node of the created POU added to the project.</returns>
        public static IPSNode CreatePou(
            IPSNode parentNode,
            Guid pouGuid,
            string pouName,
            string pouInterfaceContent,
            IImplementationObject pouImplementationObject,
            Action initImplementation = null)
        {
            // Arguments are checked before any object is created, so a bad call leaves the project
            // unchanged.
            if (parentNode == null)
            {
                throw new ArgumentNullException(nameof(parentNode));
            }

            // An empty GUID is rejected because the node is added under exactly this identifier.
            if (pouGuid == Guid.Empty)
            {
                throw new ArgumentException("The argument cannot be empty.", nameof(pouGuid));
            }

            // Blank names are rejected as well as null ones.
            if (string.IsNullOrWhiteSpace(pouName))
            {
                throw new ArgumentNullException(nameof(pouName), "The argument cannot be null or empty.");
            }

            // An empty interface text is allowed; only null is rejected.
            if (pouInterfaceContent == null)
            {
                throw new ArgumentNullException(nameof(pouInterfaceContent));
            }

            if (pouImplementationObject == null)
            {
                throw new ArgumentNullException(nameof(pouImplementationObject));
            }

            var pouObject = ComponentManager.Singleton.CreateInstance<IPOUObject>(ObjectGuids.POUObjectGuid);
            (pouObject.Interface as ITextVarDeclObject).TextDocument.Text = pouInterfaceContent;
            // The implementation is attached before the callback runs, so the callback can set its
            // text while it is still outside the project.
            pouObject.Implementation = pouImplementationObject;

            // The callback runs before the node is added, so everything it sets is part of the
            // first stored version.
            initImplementation?.Invoke();

            // The POU is only added to the project at this point, after interface, implementation
            // and callback are all done.
            return parentNode.AddNode(pouGuid, pouObject, pouName, -1);
        }

        /// <summary>
        /// Creates a new POU with specific language and implementation.
        /// </summary>
        /// <param name="parentNode">The parent node instance where the POU will be added.</param>
        /// <param name="pouGuid">The POU unique identifier.</param>
        /// <param name="pouName">The POU name.</param>
        /// <param name="pouInterfaceContent">The POU interface content.</param>
        /// <param name="pouImplementationContent">The POU implementation content.</param>
        /// <returns>The node of the created POU added to the project.</returns>
        public static IPSNode CreatePou(
            IPSNode parentNode,
            Guid pouGuid,
            string pouName,
            string pouInterfaceContent,
            string pouImplementationContent)
        {
            // Empty implementation text is allowed; only null is rejected before the
            // implementation object is created.
            if (pouImplementationContent == null)
            {
                throw new ArgumentNullException(nameof(pouImplementationContent));
            }

            var pouImplementationObject = CreateSTImplementationObject();
            return CreatePou(
                parentNode,
                pouGuid,
                pouName,
                pouInterfaceContent,
                pouImplementationObject,
                initImplementation: () => pouImplementationObject.TextDocument.Text = pouImplementationContent);
        }

        /// <summary>
        /// Creates a new POU with specific language and implementation.
        /// </summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="parentObjectGuid">The parent object unique identifier.</param>
        /// <param name="pouGuid">The POU unique identifier.</param>
        /// <param name="pouName">The POU name.</param>
        /// <param name="pouInterfaceContent">The POU interface content.</param>
        /// <param name="pouImplementationContent">The POU implementation content.</param>
        /// <returns>The project structure node of the created POU added to the project.</returns>
        public static IPSNode CreatePou(
            int projectHandle,
            Guid parentObjectGuid,
            Guid pouGuid,
            string pouName,
            string pouInterfaceContent,
            string pouImplementationContent)
        {
            // The parent is searched recursively in the whole project structure by GUID.
            var parentNode = AP.ObjectMgr.GetProjectStructure(projectHandle).FindNode(parentObjectGuid, true);

            // An unknown parent GUID gives an argument error instead of a null-node failure later.
            if (parentNode == null)
            {
                var message = $"The '{nameof(parentObjectGuid)}' doesn't exist in the project specified by id '{projectHandle}'.";
                throw new ArgumentException(message, nameof(parentObjectGuid));
            }

            return CreatePou(parentNode, pouGuid, pouName, pouInterfaceContent, pouImplementationContent);
        }

        /// <summary>
        /// Creates a new POU with specific language and implementation.
        /// </summary>
        /// <param name="pouGuid">The POU ID GUID.</param>
        /// <param name="pouName">Name of the POU.</param>
        /// <param name="pouInterfaceContent">Content of the POU interface.</param>
        /// <param name="pouImplementationContent">Content of the POU implementation.</param>
        /// <returns>The project structure node that represents the created POU.</returns>
        [Obsolete("Old API. Use PouHelper.CreatePou(IMetaObjectStub,string,string,string).")]
        public static IPSNode CreatePou(
            Guid pouGuid,
            string pouName,
            string pouInterfaceContent,
            string pouImplementationContent)
        {
            // This overload always targets the primary project and its active application.
            IProject resultProject = SystemInstances.Engine.Projects.PrimaryProject;
            int projectHandle = resultProject.Handle;
            Guid applicationGuid = resultProject.ActiveApplication;
            IPSNode applicationNode =
                AP.ObjectMgr.GetProjectStructure(projectHandle).FindNode(applicationGuid, true);

            return CreatePou(applicationNode, pouGuid, pouName, pouInterfaceContent, pouImplementationContent);
        }

        /// <summary>
        /// Creates a new POU with specific language and implementation.
        /// </summary>
        /// <param name="appStub">The application stub instance of where the POU wiil be created.</param>
        /// <param name="pouGuid">The POU ID GUID.</param>
        /// <param name="pouName">Name of the POU.</param>
        /// <param name="pouInterfaceContent">Content of the POU interface.</param>
        /// <param name="pouImplementationContent">Content of the POU implementation.</param>
        /// <returns>The project structure node that represents the created POU.</returns>
        public static IPSNode CreatePou(
            IMetaObjectStub appStub,
            Guid pouGuid,
            string pouName,
            string pouInterfaceContent,
            string pouImplementationContent)
        {
            // The stub must be non-null and an application object, so POUs are only created
            // directly under an application.
            StubContracts.RequireStubNotNullAndOfType<PELTELOR.ElreVia.ApplicationObject.IApplicationObject>(appStub, nameof(appStub));

            IPSNode parentNode = appStub.ToPSNode();
            return CreatePou(parentNode, pouGuid, pouName, pouInterfaceContent, pouImplementationContent);
        }

        /// <summary>
        /// Creates a new POU with specific language and implementation.
        /// </summary>
        /// <param name="pouName">Name of the POU.</param>
        /// <param name="pouInterfaceContent">Content of the POU interface.</param>
        /// <param name="pouImplementationContent">Content of the POU implementation.</param>
        /// <returns>The project structure node that represents the created POU.</returns>
        [Obsolete("Old API. Use PouHelper.CreatePou(IMetaObjectStub,Guid,string,string,string).")]
        public static IPSNode CreatePou(
            string pouName,
            string pouInterfaceContent,
            string pouImplementationContent)
        {
            // A new GUID is generated per call, so repeated calls with one name create separate
            // POUs.
            return CreatePou(
                Guid.NewGuid(),
                pouName,
                pouInterfaceContent,
                pouImplementationContent);
        }

        /// <summary>
        /// Gets the specified POU from the application or creates as necessary.
        /// </summary>
        /// <param name="referenceStub">The reference stub to find the application.</param>
        /// <param name="pouName">Name of the POU.</param>
        /// <returns>
        /// The <see cref="IMetaObjectStub"/> instance of the specified POU.
        /// If the POU doesn't exist, the will be created an empty POU.
        /// </returns>
        public static IMetaObjectStub GetOrCreatePou(IMetaObjectStub referenceStub, string pouName)
        {
            // The application is resolved before the lookup so a missing POU can be created there.
            IMetaObjectStub appStub = referenceStub.GetApplicationFrom();
            // An existing POU is returned unchanged; otherwise one is created with empty interface
            // and implementation text.
            return referenceStub.GetPouFrom(pouName) ??
                   CreatePou(appStub, Guid.NewGuid(), pouName, string.Empty, string.Empty).ToStub();
        }

        /// <summary>Check if a POU already exists.</summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="pouName">Name of the POU.</param>
        /// <returns>True if POU found; otherwise, false.</returns>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1612:ElementParameterDocumentationMustMatchElementParameters", Justification = "TODO: Fix and remove this when possible.")]
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "CS1591:MissingXmlComment", Justification = "TODO: Fix and remove this when possible.")]
        [Obsolete("Old API. Use CodeObjet.Finder.ExistsPouFrom().")]
        public static bool PouExists(int projectHandle, string pouName)
        {
            return AP.ObjectMgr.GetFirstObject<IPOUObject>(projectHandle, pouName) != null;
        }

        /// <summary>Gets the POU object.</summary>
        /// <param name="name">The name.</param>
        /// <returns>The object.</returns>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "TODO: Fix and remove this when possible.")]
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "CS1591:MissingXmlComment", Justification = "TODO: Fix and remove this when possible.")]
        [Obsolete("Old API. Use CodeObjet.Finder.GetPouFrom().")]
        public static IPOUObject GetPOUObject(string name)
        {
            return GetPOUObject(SystemInstances.Engine.Projects.PrimaryProject.Handle, name);
        }

        /// <summary>Gets the POU object.</summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="name">The name.</param>
        /// <returns>The object.</returns>
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "SA1600:ElementsMustBeDocumented", Justification = "TODO: Fix and remove this when possible.")]
        [SuppressMessage("StyleCop.CSharp.DocumentationRules", "CS1591:MissingXmlComment", Justification = "TODO: Fix and remove this when possible.")]
        [Obsolete("Old API. Use CodeObjet.Finder.GetPouFrom().")]
        public static IPOUObject GetPOUObject(int projectHandle, string name)
        {
            return AP.ObjectMgr.GetFirstObject<IPOUObject>(projectHandle, name);
        }

        /// <summary>Edits the pou.</summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="pouInfo">The pou information.</param>
        /// <param name="pouPart">The pou part to edit.</param>
        /// <returns>True if POU was found and edited; otherwise, false.</returns>
        [Obsolete("Old API. Use PouHelper.EditPouFrom().")]
        public static bool EditPou(
            int projectHandle,
            PouContentStructure pouInfo,
            PouContentStructure.PouPart pouPart = PouContentStructure.PouPart.ImplemDeclar)
        {
            // Lookup is by name in the given project; the first match is edited.
            IPOUObject pouObjectStub = GetPOUObject(projectHandle, pouInfo.PouName);
            bool iSuccess = pouObjectStub != null;

            if (pouObjectStub != null)
            {
                // A writable copy is fetched by GUID because the found object is only a read view.
                IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToModify(
                    pouObjectStub.MetaObject.ProjectHandle,
                    pouObjectStub.MetaObject.ObjectGuid);

                var pouObjectModify = metaObject.Object as IPOUObject;
                if (pouPart == PouContentStructure.PouPart.Declaration ||
                    pouPart == PouContentStructure.PouPart.ImplemDeclar)
                {
                    (pouObjectModify.Interface as ITextVarDeclObject).TextDocument.Text = pouInfo.PouDeclaration;
                }

                // The implementation cast assumes structured text; any other implementation type
                // makes the cast null.
                if (pouPart == PouContentStructure.PouPart.Implementation ||
                    pouPart == PouContentStructure.PouPart.ImplemDeclar)
                {
                    (pouObjectModify.Implementation as ISTImplementationObject).TextDocument.Text = pouInfo.PouImplementation;
                }

                // Writing the modified object back is what stores the change; without it the edits
                // are lost.
                SystemInstances.ObjectMgr.SetObject(metaObject, true, null);
            }

            return iSuccess;
        }

        /// <summary>Edits a specific part of a POU.</summary>
        /// <param name="referenceStub">The reference stub instance of the POU to edit.</param>
        /// <param name="pouContent">The new content of the specified POU.</param>
        /// <param name="pouPart">The POU part to edit.</param>
        /// <returns>True if POU was found and edited; otherwise, false.</returns>
        public static bool EditPouFrom(
            IMetaObjectStub referenceStub,
            PouContentStructure pouContent,
            PouContentStructure.PouPart pouPart = PouContentStructure.PouPart.ImplemDeclar)
        {
            IMetaObjectStub pouStub = referenceStub.GetPouFrom(pouContent.PouName);

            if (pouStub == null)
            {
                return false;
            }

            // Any part value outside the three listed leaves the POU unchanged but still reports
            // true.
            switch (pouPart)
            {
                case PouContentStructure.PouPart.Implementation:
                    UpdatePouImplementation(pouStub, pouContent.PouImplementation);
                    break;
                case PouContentStructure.PouPart.Declaration:
                    UpdatePouDeclaration(pouStub, pouContent.PouDeclaration);
                    break;
                case PouContentStructure.PouPart.ImplemDeclar:
                    UpdatePouST(pouStub, pouContent.PouDeclaration, pouContent.PouImplementation);
                    break;
            }

            return true;
        }

        /// <summary>Updates the declaration of the specified POU stub.</summary>
        /// <param name="pouStub">The stub of POU.</param>
        /// <param name="pouDeclarationContent">The new declaration content of the POU.</param>
        public static void UpdatePouDeclaration(IMetaObjectStub pouStub, string pouDeclarationContent)
        {
            StubContracts.RequireStubNotNullAndOfType<IPOUObject>(pouStub, nameof(pouStub));

            // The editor is modified and saved in one step, so declaration text is written only
            // through the editor.
            EditorHelper.ToGenericEditor(pouStub).TryModifyAndSaveObject(editor =>
            {
                EmbeddedInterfaceHelper.UpdateText(editor, pouDeclarationContent);
            });
        }

        /// <summary>Updates the implementation of the specified POU stub.</summary>
        /// <param name="pouStub">The stub of POU.</param>
        /// <param name="pouImplementationContent">The new implementation content of the POU.</param>
        public static void UpdatePouImplementation(IMetaObjectStub pouStub, string pouImplementationContent)
        {
            StubContracts.RequireStubNotNullAndOfType<IPOUObject>(pouStub, nameof(pouStub));

            EditorHelper.ToGenericEditor(pouStub).TryModifyAndSaveObject(editor =>
            {
                EmbeddedImplemetationHelper.UpdateText(editor, pouImplementationContent);
            });
        }

        /// <summary>Updates the POU object of the editor.</summary>
        /// <param name="pouEditor">The POU editor.</param>
        /// <param name="pouInterfaceContent">The POU interface content.</param>
        /// <param name="pouImplementationObject">The POU implementation object.</param>
        public static void UpdatePou(IEditor pouEditor, string pouInterfaceContent, IImplementationObject pouImplementationObject)
        {
            NetExtensions.Contracts.RequireArgNotNull(pouEditor, nameof(pouEditor));

            // The interface text and implementation object are replaced within one modify-and-save
            // call.
            pouEditor.TryModifyAndSaveObject(editor =>
            {
                EmbeddedInterfaceHelper.UpdateText(editor, pouInterfaceContent);
                // The object is taken from the editor as a writable instance so the new
                // implementation sticks.
                var pouObject = pouEditor.GetObject<IPOUObject>(true);
                pouObject.Implementation = pouImplementationObject;
            });
        }

        /// <summary>Updates the ST language POU object of the editor.</summary>
        /// <param name="pouStub">The POU editor.</param>
        /// <param name="pouInterfaceContent">The POU interface content.</param>
        /// <param name="pouImplementationContent">The POU implementation content.</param>
        [Obsolete("Use IPouHelper.UpdateST().")]
        public static void UpdatePouST(IMetaObjectStub pouStub, string pouInterfaceContent, string pouImplementationContent)
        {
            StubContracts.RequireStubNotNullAndOfType<IPOUObject>(pouStub, nameof(pouStub));

            UpdatePouST(pouStub.ProjectHandle, pouStub.ObjectGuid, pouInterfaceContent, pouImplementationContent);
        }

        /// <summary>Updates the ST language POU object of the editor.</summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="pouObjectGuid">The POU editor.</param>
        /// <param name="pouInterfaceContent">The POU interface content.</param>
        /// <param name="pouImplementationContent">The POU implementation content.</param>
        [Obsolete("Use IPouHelper.UpdateST().")]
        public static void UpdatePouST(int projectHandle, Guid pouObjectGuid, string pouInterfaceContent, string pouImplementationContent)
        {
            IEditor pouEditor = EditorHelper.ToGenericEditor(projectHandle, pouObjectGuid);
            UpdatePouST(pouEditor, pouInterfaceContent, pouImplementationContent);
        }

        /// <summary>Updates the ST language POU object of the editor.</summary>
        /// <param name="pouEditor">The POU editor.</param>
        /// <param name="pouInterfaceContent">The POU interface content.</param>
        /// <param name="pouImplementationContent">The POU implementation content.</param>
        [Obsolete("Use IPouHelper.UpdateST().")]
        public static void UpdatePouST(IEditor pouEditor, string pouInterfaceContent, string pouImplementationContent)
        {
            NetExtensions.Contracts.RequireArgNotNull(pouEditor, nameof(pouEditor));

            // Both texts are written in one save, so the declaration and implementation change
            // together.
            pouEditor.TryModifyAndSaveObject(editor =>
            {
                EmbeddedInterfaceHelper.UpdateText(editor, pouInterfaceContent);
                EmbeddedImplemetationHelper.UpdateText(editor, pouImplementationContent);
            });
        }

        /// <summary>Gets the POU by project.</summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="pouName">Name of the POU.</param>
        /// <returns>An instance that represents POU object.</returns>
        [Obsolete("Old API. Use CodeObject.Finder.GetPouFrom().")]
        public static IPOUObject GetPou(int projectHandle, string pouName)
        {
            var pouObjects = SystemInstances.ObjectMgr.GetAllObjects<IPOUObject>(projectHandle);
            IPOUObject pou = GetPou(pouObjects, pouName);

            return pou;
        }

        /// <summary>Gets the pou.</summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="pouId">The pou identifier.</param>
        /// <returns>An instance that represents POU object.</returns>
        public static IPOUObject GetPou(int projectHandle, Guid pouId)
        {
            // A GUID that is not a POU gives null from the cast.
            return SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, pouId).Object as IPOUObject;
        }

        /// <summary>Gets the POU.</summary>
        /// <param name="pous">The POU objects.</param>
        /// <param name="pouName">Name of the POU.</param>
        /// <returns>An instance that represents POU object.</returns>
        [Obsolete("Old API. Use CodeObject.Finder.GetPouFrom().")]
        private static IPOUObject GetPou(IEnumerable<IPOUObject> pous, string pouName)
        {
            // The first POU with an exact, case-sensitive name match wins when names repeat.
            return pous.FirstOrDefault(pou => pou.MetaObject.Name == pouName);
        }
    }
}
