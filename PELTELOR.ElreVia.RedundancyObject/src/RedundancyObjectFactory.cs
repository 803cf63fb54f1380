// Written for this build: the factory of the redundancy object (not shipped), with 219's name page as its wizard page.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.Redundancy
{
    /// <summary>Creates the redundancy configuration of an application; its page asks for the name.</summary>
    [TypeGuid("{8B5E2F47-1C93-4D6A-A0E8-3F7D95C24B16}")]
    public class RedundancyObjectFactory : IObjectFactory
    {
        RedundancyObjectWizard _wizard;

        RedundancyObjectWizard Wizard => _wizard ?? (_wizard = new RedundancyObjectWizard());

        /// <summary>The first factory made starts the helper that follows the host's events for the redundancy objects (once).</summary>
        public RedundancyObjectFactory()
        {
            _ = RedundancyObjectHelper.Helper;
        }

        public IObject Create(params string[] arguments)
        {
            return Create();
        }

        public IObject Create()
        {
            return new RedundancyObject();
        }

        public void ObjectCreated(int nProjectHandle, Guid objectGuid)
        {
        }

        public Type ObjectType
        {
            get { return typeof(RedundancyObject); }
        }

        public string Name
        {
            get { return "Redundancy Configuration"; }
        }

        public string Description
        {
            get { return "Creates the redundancy configuration of an application"; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public string ObjectBaseName
        {
            get { return "Redundancy Configuration"; }
        }

        public Guid Namespace
        {
            get { return Guid.Empty; }
        }

        public Control WizardPage
        {
            get { return Wizard; }
        }

        public Control ObjectNameControl
        {
            get { return Wizard.ObjectNameControl; }
        }
    }
}
