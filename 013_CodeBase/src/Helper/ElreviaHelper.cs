using System;
using System.Collections.Generic;

using CodeBase.Extensions;
using CodeBase.Guids;

using CodeObject;

using PELTELOR.ElreVia;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Devices;
using PELTELOR.ElreVia.DUTObject;
using PELTELOR.ElreVia.Online;
using PELTELOR.ElreVia.TaskConfig;
using PELTELOR.ElreVia.VarDeclObject;

namespace CodeBase.Helper
{
    /// <summary>Provides methods to help managing Elrevia projects.</summary>
    public static class ElreviaHelper
    {
        /// <summary>Adds a Data Unit Type to a project.</summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="applicationGuid">The application guid.</param>
        /// <param name="dutName">Name of data unit type.</param>
        /// <param name="content">The content of object.</param>
        public static void AddDutToProject(
            int projectHandle,
            Guid applicationGuid,
            string dutName,
            string content)
        {
            // The object is added under the application and read back before its declaration text
            // is set, so the name must be accepted by the object manager first.
            IMetaObject dut = CreateAndAddObject(
                projectHandle,
                ObjectGuids.DutObjectFactoryGuid,
                applicationGuid,
                dutName);

            // Edits go through a modify copy; the stub returned by the add call is read-only and
            // changing it directly would not persist.
            IDUTObject dutObject = dut.GetModifyCopy().Object as IDUTObject;
            (dutObject.Interface as ITextVarDeclObject).TextDocument.Text = content;
            // Saving the copy's meta object writes the new declaration back into the project.
            dutObject.MetaObject.Save();
        }

        /// <summary>Creates the and add object.</summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <param name="objectFactoryGuid">The object factory GUID.</param>
        /// <param name="applicationGuid">The application guid.</param>
        /// <param name="objectName">The object name.</param>
        /// <returns>The created object.</returns>
        public static IMetaObject CreateAndAddObject(
            int projectHandle,
            Guid objectFactoryGuid,
            Guid applicationGuid,
            string objectName)
        {
            // The factory is looked up by GUID, so an unregistered factory GUID fails here before
            // anything is added.
            IObjectFactory factory = SystemInstances.ObjectMgr.ObjectFactoryManager.GetFactory(objectFactoryGuid);
            IObject obj = factory.Create();
            // A fresh GUID per call means two calls with the same name produce two distinct
            // objects rather than reusing one.
            Guid guid = Guid.NewGuid();

            // The last argument of -1 leaves the insertion position to the object manager.
            SystemInstances.ObjectMgr.AddObject(
                projectHandle,
                applicationGuid,
                guid,
                obj,
                objectName,
                -1);

            // The object is read back by the new GUID so callers get the stored instance, not the
            // unattached factory result.
            IMetaObject metaObject = SystemInstances.ObjectMgr.GetObjectToRead(projectHandle, guid);

            return metaObject;
        }

        /// <summary>Clears the language model.</summary>
        public static void ClearLanguageModel()
        {
            // The force flag lets the clean-all command run in batch mode without asking for
            // confirmation.
            SystemInstances.Engine.CommandManager.GetCommand(CommandGuids.CleanAllCommandGuid)
                .ExecuteBatch(new[] { "--force" });
        }

        /// <summary>Gets the task container of project.</summary>
        /// <param name="projectHandle">The project handle.</param>
        /// <returns>An instance that represents task container.</returns>
        [Obsolete("Old API. Use 'CodeObject.Finder.GetTaskConfigFrom()'.")]
        public static IMetaObjectStub GetTaskContainer(int projectHandle)
        {
            Guid[] objectsGuids = SystemInstances.ObjectMgr.GetAllObjects(projectHandle);
            foreach (Guid guid in objectsGuids)
            {
                IMetaObjectStub taskConfigStub = SystemInstances.ObjectMgr.GetMetaObjectStub(projectHandle, guid);

                // The first object in project order whose type implements the task configuration
                // interface wins; later ones are ignored.
                if (typeof(ITaskConfigObject).IsAssignableFrom(taskConfigStub.ObjectType))
                {
                    return taskConfigStub;
                }
            }

            // Reaching here means no object in the project matched, so callers always get a stub
            // or an exception, never null.
            throw new InvalidOperationException("The project has no task container.");
        }

        /// <summary>Gets the tasks.</summary>
        /// <param name="taskContainer">The task container.</param>
        /// <returns>An instance that represents tasks.</returns>
        public static IEnumerable<ITaskObject> GetTasks(IMetaObjectStub taskContainer)
        {
            // A null container yields an empty sequence instead of throwing.
            if (taskContainer != null)
            {
                foreach (var guid in taskContainer.SubObjectGuids)
                {
                    IMetaObject task = SystemInstances.ObjectMgr.GetObjectToRead(taskContainer.ProjectHandle, guid);
                    string taskName = task.Name;
                    // Children with these names or prefixes are skipped, so only the remaining
                    // user tasks are returned; all comparisons are ordinal and case-sensitive.
                    if ((string.CompareOrdinal(taskName, "Configuration") != 0) &&
                        !taskName.StartsWith("ATModbus", StringComparison.Ordinal) &&
                        !taskName.StartsWith("ATPid11efa6fa_", StringComparison.Ordinal) &&
                        !taskName.Equals("VISU_TASK", StringComparison.Ordinal) &&
                        !taskName.Equals("AlarmManagerTask", StringComparison.Ordinal))
                    {
                        // A child that is not a task object yields null here rather than being
                        // skipped.
                        yield return task.Object as ITaskObject;
                    }
                }
            }
        }
    }
}
