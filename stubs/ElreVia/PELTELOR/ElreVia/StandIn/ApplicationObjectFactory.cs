// Stand-in of the host (IDE core) type ApplicationObjectFactory: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The host's factory of the application object. No part names its guid, so the stand-in's is its own, by which the
    /// stand-in's safety unit description (stubs/SafetyDevices) names it as a functional child object; the device object
    /// factory makes the application through it when it adds a device whose description names it.
    /// </summary>
    [TypeGuid("{6D3B0F52-9A1E-4C7B-8E24-1F5A9C3D7B40}")]
    public class ApplicationObjectFactory : IObjectFactory
    {
        public IObject Create(params string[] arguments)
        {
            return Create();
        }

        public IObject Create()
        {
            return new ApplicationObject();
        }

        public void ObjectCreated(int nProjectHandle, Guid objectGuid)
        {
        }

        public Type ObjectType
        {
            get { return typeof(ApplicationObject); }
        }

        public string Name
        {
            get { return "Application"; }
        }

        public string Description
        {
            get { return "An application: holds its POUs and task configuration"; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public string ObjectBaseName
        {
            get { return "Application"; }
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
