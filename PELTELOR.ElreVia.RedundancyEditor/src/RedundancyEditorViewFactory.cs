// Written for this build: the editor view factory of the redundancy object (not shipped): it opens 218's redundancy editor.
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.RedundancyObject;

namespace PELTELOR.ElreVia.Redundancy
{
    [TypeGuid("{E2A7C931-5F04-4B8D-96C1-7D3B08E5FA42}")]
    public class RedundancyEditorViewFactory : IModelessEditorViewFactory
    {
        public IEditorView Create()
        {
            return new RedundancyEditor();
        }

        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            return typeof(IRedundancyObject).IsAssignableFrom(objectType);
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public Icon SmallIcon
        {
            get { return null; }
        }

        public string Name
        {
            get { return "Redundancy Configuration"; }
        }

        public string Description
        {
            get { return "Edits the redundancy configuration"; }
        }
    }
}
