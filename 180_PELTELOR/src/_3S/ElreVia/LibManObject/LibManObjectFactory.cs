/*
 * Registers the library manager object type with the object framework: the display texts and icons
 * come from embedded resources, one wizard page is created per factory instance and shared by the
 * wizard accessors, and Create always returns a new empty LibManObject. Whether a parent object
 * may hold one is decided by a common helper using the primary project's handle.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Text;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.CompressionUtil;
using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.LibManObject
{
    [TypeGuid("{0D8EDE18-D6B2-4ca1-B541-41D7623886A8}")]
    public class LibManObjectFactory : IObjectFactory
    {
        #region private data
        /// <summary>
        /// Created with the factory and returned on every access, so all wizard uses of this
        /// factory share the same page.
        /// </summary>
        private LibManWizardPage _wizardPage = new LibManWizardPage();
        #endregion

        #region IObjectFactory Members

        public Guid Namespace
        {
            get
            {
                // Guid.Empty is returned as the namespace.
                return Guid.Empty;
            }
        }

        public string Name
        {
            get
            {
                // Localized name looked up from the string resources each time it is read.
                return APEnvironment.Engine.ResourceManager.GetString(typeof (Strings), "LibManObjectName");
            }
        }

        public string Description
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LibManObjectDescription");
            }
        }

        public Icon SmallIcon
        {
            get
            {
                // Icons are loaded from resources embedded in this type's assembly.
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.LibManObject.Resources.LibManObjectSmall.ico");
            }
        }

        public Icon LargeIcon
        {
            get
            {
                return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.LibManObject.Resources.LibManObjectLarge.ico");
            }
        }

        public Control WizardPage
        {
            get
            {
                return _wizardPage;
            }
        }

        public Control ObjectNameControl
        {
            get
            {
                // The name control belongs to the shared wizard page.
                return _wizardPage.ObjectNameControl;
            }
        }

        public IObject Create()
        {
            // Returns a new object each call with no further setup.
            LibManObject libManObject = new LibManObject();

            return libManObject;
        }

        public IObject Create(string[] stBatchArguments)
        {
            // Batch arguments are ignored and creation is the same as without them.
            return Create();
        }

        /// <summary>
        /// Nothing is done after an object is created.
        /// </summary>
        public void ObjectCreated(int nProjectHandle, Guid guidObject)
        {
        }

        public bool AcceptsParentObject(IObject parentObject)
        {
            // The decision uses the primary project's handle rather than anything taken from the
            // parent object's own project.
            return Common.AcceptsParentObject(APEnvironment.Engine.Projects.PrimaryProject.Handle, parentObject);
        }

        public Type ObjectType
        {
            get
            {
                return typeof(LibManObject);
            }
        }

        public Type[] EmbeddedObjectTypes
        {
            get
            {
                // Null is returned rather than an empty array.
                return null;
            }
        }

        public string ObjectBaseName
        {
            get
            {
                // The base name for new objects is the same localized display name.
                return Name;
            }
        }
        #endregion
    }
}
