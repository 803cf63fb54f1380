// Stand-in of the host's application composer (an IDE core plug-in, not in the repository), type ModuleDeclObjectFactory: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.ComposerEngine
{
    /// <summary>Makes module declaration objects (with an empty declaration text).</summary>
    [TypeGuid("{E58C2B71-3D06-4F9A-A1E4-5B92C07D6F38}")]
    public class ModuleDeclObjectFactory : IObjectFactory
    {
        public IObject Create(params string[] arguments)
        {
            return Create();
        }

        public IObject Create()
        {
            return new ModuleDeclObject();
        }

        public void ObjectCreated(int nProjectHandle, Guid objectGuid)
        {
        }

        public Type ObjectType
        {
            get { return typeof(ModuleDeclObject); }
        }

        public string Name
        {
            get { return "Module declaration"; }
        }

        public string Description
        {
            get { return "A module of the application composer: its declaration"; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public string ObjectBaseName
        {
            get { return "Module"; }
        }

        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        public Control WizardPage
        {
            get { return null; }
        }

        public Control ObjectNameControl
        {
            get { return null; }
        }
    }
}
