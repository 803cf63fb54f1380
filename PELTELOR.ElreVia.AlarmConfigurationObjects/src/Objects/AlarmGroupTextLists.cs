// Written for this build: part of 101's own code that was not shipped (what the alarm plug-in does when a group is added).
using System;
using System.Linq;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.TextList;

namespace PELTELOR.ElreVia.AlarmConfigurationObjects
{
    /// <summary>
    /// When an alarm group is added to a project: it gets its number in the project (<see cref="AlarmGroupObject.InternalID"/>)
    /// and, when it has no text list yet, a text list of its messages below it (named &lt;group&gt;_Texts; a text list object
    /// of the loaded text list plug-in).
    /// </summary>
    internal static class AlarmGroupTextLists
    {
        static readonly Guid TEXTLIST_TYPE = new Guid("{2C3A8E51-7B94-4D06-A1F8-5E9C0B37D6A2}");

        static IObjectManager s_listened;

        internal static void EnsureListening()
        {
            IObjectManager objectMgr = ComponentManager.Singleton.TryGetSystemInstance<IObjectManager>();
            if (objectMgr == null || objectMgr == s_listened)
                return;
            lock (typeof(AlarmGroupTextLists))
            {
                if (objectMgr == s_listened)
                    return;
                objectMgr.ObjectAdded += OnObjectAdded;
                s_listened = objectMgr;
            }
        }

        static void OnObjectAdded(object sender, ObjectEventArgs e)
        {
            var objectMgr = (IObjectManager)sender;
            var group = objectMgr.GetObjectToRead(e.ProjectHandle, e.ObjectGuid).Object as AlarmGroupObject;
            if (group == null)
                return;
            if (group.InternalID == 0)
            {
                uint nMax = objectMgr.GetAllObjects(e.ProjectHandle).Where(g => g != e.ObjectGuid)
                    .Select(g => objectMgr.GetObjectToRead(e.ProjectHandle, g).Object).OfType<AlarmGroupObject>()
                    .Select(other => other.InternalID).DefaultIfEmpty(0u).Max();
                group.InternalID = nMax + 1;
            }
            if (!group.TextListReference.IsSet)
            {
                var textList = ComponentManager.Singleton.TryCreateInstance<ITextListObject>(TEXTLIST_TYPE);
                if (textList == null)
                    return;
                string stName = objectMgr.GetMetaObjectStub(e.ProjectHandle, e.ObjectGuid).Name + "_Texts";
                objectMgr.AddObject(e.ProjectHandle, e.ObjectGuid, Guid.NewGuid(), textList, stName, -1);
                group.SetTextList(textList);
            }
        }
    }
}
