/*
 * Tells the host which objects the test table editor can open and creates a TestTableEditor view
 * for them. The same resource string serves as both name and description, and one icon is used for
 * both sizes.
 */
using System;
using System.Drawing;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.TestTableObject;

namespace PELTELOR.ElreVia.TestTableEditor
{
    [TypeGuidAttribute("{4700cb08-9c7b-4d0e-867e-c30006773a9b}")]
    public class EditorFactory: IModelessEditorViewFactory
    {
        #region IEditorViewFactory Members

        public IEditorView Create()
        {
            return new TestTableEditor();
        }

        // embedded object types are not accepted
        public bool AcceptsObjectType(Type objectType, Type[] embeddedObjectTypes)
        {
            // For example, a test table object type with no embedded types is accepted, but the
            // same type with one embedded type is rejected; a null array counts as none.
            if( embeddedObjectTypes!=null && embeddedObjectTypes.Length!=0 )
                return  false;
            return (typeof(ITestTableObject).IsAssignableFrom(objectType) );
        }

        public string Description
        {
            get { return Properties.Resources.TestTableObjectEditor; }
        }
        
        public Icon LargeIcon
        {
            get { return SmallIcon; }
        }

        public string Name
        {
            get { return Properties.Resources.TestTableObjectEditor; }
        }

        public Icon SmallIcon
        {
            get { return Properties.Resources.TestTableLogo; }
        }

        #endregion
    }
}
