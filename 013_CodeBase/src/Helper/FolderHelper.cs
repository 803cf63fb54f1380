using System;
using System.Collections.Generic;
using System.Linq;

using CodeBase.Extensions;

using CodeObject;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace CodeBase.Helper
{
    /// <summary>Holds methods related to folders.</summary>
    public static class FolderHelper
    {
        /// <summary>Creates the folder.</summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="parentObj">The parent object.</param>
        /// <param name="folderName">Name of the folder.</param>
        /// <returns>The node of the created folder.</returns>
        public static IPSNode CreateFolder(int projectHandle, Guid parentObj, string folderName)
        {
            Guid objGuid = Guid.NewGuid();
            var folderObject =
                ComponentManager.Singleton.CreateInstance<IFolderObject>(Guids.ObjectGuids.FolderObjectGuid);

            // FindNode searches recursively; if the parent GUID is not found the chain throws on
            // the null node.
            return AP.GetProjectStructure(projectHandle)
                     .FindNode(parentObj, true)
                     .AddNode(objGuid, folderObject, folderName, -1);
        }

        /// <summary>Updates the name of the folder.</summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="folderId">The folder identifier.</param>
        /// <param name="newFolderName">New name of the folder.</param>
        public static void UpdateFolderName(
            int projectHandle,
            Guid folderId,
            string newFolderName)
        {
            // Renaming goes by object GUID, so it applies to any object, not only folders.
            AP.ObjectMgr.RenameObject(projectHandle, folderId, newFolderName);
        }

        /// <summary>Gets the folder.</summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="folderName">Name of the folder.</param>
        /// <returns>An instance that represents folder object.</returns>
        [Obsolete("Old API. Use FindFolder() or FindFolderFromApplication().")]
        public static IFolderObject GetFolder(
            int projectHandle,
            string folderName)
        {
            var folders = SystemInstances.ObjectMgr.GetAllObjects<IFolderObject>(projectHandle);
            IFolderObject folder = GetFolder(folders, folderName);

            return folder;
        }

        /// <summary>Gets the folder node.</summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="parentObj">The parent object.</param>
        /// <param name="folderName">Name of the folder.</param>
        /// <param name="isCreateIfNotExist"><see cref="bool"/>
        /// <c>true</c> if should create a node when doesn't exist a node with the provided parameters; otherwise <c>false</c>.
        /// </param>
        /// <returns>The folder node of <value>null</value> if no found.</returns>
        public static IPSNode GetFolderNode(
            int projectHandle,
            Guid parentObj,
            string folderName,
            bool isCreateIfNotExist)
        {
            // Only direct children of the parent are searched, and the name must match exactly
            // with case.
            IPSNode folderNode = AP.GetProjectStructure(projectHandle)
                                    .FindNode(parentObj, true)
                                    .GetNodes()
                                    .Where(n => n.IsFolder && n.GetName(true) == folderName)
                                    .FirstOrDefault();

            // A folder is created only when none was found and creation was requested; otherwise
            // null is returned.
            if (folderNode == null && (isCreateIfNotExist == true))
            {
                folderNode = CreateFolder(projectHandle, parentObj, folderName);
            }

            return folderNode;
        }

        /// <summary>Finds the folder.</summary>
        /// <param name="parentStub">The parent stub.</param>
        /// <param name="relativePath">The relative path.</param>
        /// <returns>The folder. Null if not found anything.</returns>
        public static IPSNode FindFolder(IMetaObjectStub parentStub, string relativePath)
        {
            return FindFolder(parentStub.ToPSNode(), relativePath);
        }

        /// <summary>Finds the folder.</summary>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="relativePath">The relative path.</param>
        /// <returns>The folder. Null if not found anything.</returns>
        public static IPSNode FindFolder(IPSNode parentNode, string relativePath)
        {
            // A null parent or a blank path returns null rather than throwing.
            if ((parentNode == null) || string.IsNullOrWhiteSpace(relativePath))
            {
                return null;
            }

            IPSNode rootNode = parentNode;
            IPSNode resultNode = null;
            // Paths use forward slashes; for example "A/B" finds folder B inside folder A below
            // the parent.
            string[] folderArray = relativePath.Split('/');

            for (int folderIndex = 0; folderIndex < folderArray.Length; folderIndex++)
            {
                string folderName = folderArray[folderIndex];
                // Each level looks only at direct children, so every segment of the path must
                // exist in order.
                IPSNode childNode = rootNode.GetNodes()
                                            .Where(c => c.IsFolder && (c.GetName(false) == folderName))
                                            .FirstOrDefault();

                if (childNode != null)
                {
                    rootNode = childNode;
                    resultNode = childNode;
                }
                else
                {
                    // The walk stops at the first missing segment, so a partial match still gives
                    // null.
                    return null;
                }
            }

            return resultNode;
        }

        /// <summary>Finds folder from application.</summary>
        /// <param name="referenceStub">The reference stub.</param>
        /// <param name="relativePath">The relative path.</param>
        /// <returns>The folder node found; otherwise <c>null</c>.</returns>
        public static IPSNode FindFolderFromApplication(IMetaObjectStub referenceStub, string relativePath)
        {
            // The search always starts from the application that contains the reference stub, not
            // from the stub itself.
            IMetaObjectStub appStub = referenceStub.GetApplicationFrom();
            IPSNode appNode = appStub.ToPSNode();
            IPSNode folder = FindFolder(appNode, relativePath);

            return folder;
        }

        /// <summary>Determines whether the specified folder exists.</summary>
        /// <param name="parentStub">The parent stub.</param>
        /// <param name="relativePath">The relative path to folder.</param>
        /// <returns><c>true</c> if the specified folder exists; otherwise, <c>false</c>.</returns>
        public static bool ExistFolder(IMetaObjectStub parentStub, string relativePath)
        {
            return FindFolder(parentStub, relativePath) != null;
        }

        /// <summary>Determines whether the specified folder exists.</summary>
        /// <param name="parentNode">The parent node.</param>
        /// <param name="relativePath">The relative path.</param>
        /// <returns><c>true</c> if the specified folder exists; otherwise, <c>false</c>.</returns>
        public static bool ExistFolder(IPSNode parentNode, string relativePath)
        {
            return FindFolder(parentNode, relativePath) != null;
        }

        /// <summary>Determines whether the folder exists in the application.</summary>
        /// <param name="referenceStub">The reference stub.</param>
        /// <param name="relativePath">The relative path.</param>
        /// <returns><c>true</c> if the specified folder exists; otherwise, <c>false</c>.</returns>
        public static bool ExistFolderFromApplication(IMetaObjectStub referenceStub, string relativePath)
        {
            return FindFolderFromApplication(referenceStub, relativePath) != null;
        }

        /// <summary>Gets the parent folder node from the provided child folder node.</summary>
        /// <param name="childStub">the child stub.</param>
        /// <returns>The parent folder node.</returns>
        public static IPSNode GetParentFolderNode(IMetaObjectStub childStub)
        {
            // A null child stub throws instead of returning null.
            NetExtensions.Contracts.RequireArgNotNull(childStub, nameof(childStub));

            IPSNode childNode = childStub.ToPSNode();
            IPSNode parentNode = childNode?.ParentNode;

            // A parent that exists but is not a folder, such as an application or device, gives
            // null.
            if ((parentNode == null) || parentNode.IsFolder == false)
            {
                return null;
            }

            return parentNode;
        }

        /// <summary>Gets the parent folder name.</summary>
        /// <param name="childStub">The child stub.</param>
        /// <returns>The parent folder name or null.</returns>
        public static string GetParentFolderName(IMetaObjectStub childStub)
        {
            IPSNode parentNode = GetParentFolderNode(childStub);

            return parentNode?.GetName(false);
        }

        /// <summary>Gets the folder.</summary>
        /// <param name="folders">The folders.</param>
        /// <param name="folderName">Name of the folder.</param>
        /// <returns>An instance that represents folder object.</returns>
        private static IFolderObject GetFolder(IEnumerable<IFolderObject> folders, string folderName)
        {
            // The first folder with an exact, case-sensitive name match wins when names repeat.
            return folders.FirstOrDefault(folder => folder.MetaObject.Name == folderName);
        }
    }
}
