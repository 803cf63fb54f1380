namespace PELTELOR.ElreVia.LibManObject
{
    using PELTELOR.ElreVia.Core;
    using PELTELOR.ElreVia.Core.Objects;
    using System;
    using System.Diagnostics;

    /// <summary>
    /// Object merger for Library manager objects.
    /// </summary>
    class LibManObjectMerger : IObjectMerger
    {
        /// <summary>
        /// Merges the <paramref name="sourceObject"/> into the <see cref="ILibManObject"/> described by the 
        /// <paramref name="nTargetProjectHandle"/> and <paramref name="targetObjectGuid"/>.
        /// </summary>
        /// <param name="sourceObject">The source object to merge with.</param>
        /// <param name="nTargetProjectHandle">The target project handle of the target project to merge to.</param>
        /// <param name="targetObjectGuid">The target object GUID of the target object in the target project.</param>
        public void Merge(IObject sourceObject, int nTargetProjectHandle, Guid targetObjectGuid)
        {
            // Save them because we will replace the present object with the new added one.
            IEditor[] editors = APEnvironment.Engine.EditorManager.GetEditors(nTargetProjectHandle, targetObjectGuid);
            // Saving every open editor on the target first means their pending edits are part of
            // the object that is fetched for modification below.
            Debug.Assert(editors != null);
            foreach (IEditor editor in editors)
            {
                editor.Save(true);
            }
            // This is declared outside the try so the finally block can tell whether the object
            // was actually obtained. SetObject is only called for a non-null target.
            IMetaObject modifiableTarget = null;
            try
            {
                // Get the library manager object.
                modifiableTarget = APEnvironment.ObjectMgr.GetObjectToModify(nTargetProjectHandle, targetObjectGuid);
                Debug.Assert(modifiableTarget != null);

                ILibManObject targetDevice = modifiableTarget.Object as ILibManObject;
                Debug.Assert(targetDevice != null);

                // Get the source library manager object.
                ILibManObject libManObject = (ILibManObject)sourceObject;
                ILibManItem[] items = libManObject.GetAllLibraries(false);
                Debug.Assert(items != null);

                // Adds the contained items to the libman object
                foreach (ILibManItem currentItem in items)
                {
                    // Each item is cloned, so the target gets its own copies rather than instances
                    // that still belong to the source object.
                    targetDevice.Add((ILibManItem)currentItem.Clone());
                }
            }
            finally
            {
                // This runs even if adding an item throws, so an object taken for modification is
                // always handed back through SetObject.
                if (modifiableTarget != null)
                {
                    APEnvironment.ObjectMgr.SetObject(modifiableTarget, true, null);
                }
            }
        }
    }
}
