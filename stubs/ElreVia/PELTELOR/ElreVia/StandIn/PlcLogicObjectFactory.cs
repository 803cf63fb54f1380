// Stand-in of the host (IDE core) type PlcLogicObjectFactory: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.StandIn
{
    /// <summary>
    /// The host's factory of the PLC logic object, under the guid by which a device description names it as a functional
    /// child object (176's PLC filter knows a controller by it); the device object factory makes the PLC logic through it
    /// when it adds a device whose description names it.
    /// </summary>
    [TypeGuid("{8ceeba4e-ac7a-4fbd-9415-bfb2d98668ab}")]
    public class PlcLogicObjectFactory : IObjectFactory
    {
        public IObject Create(params string[] arguments)
        {
            return Create();
        }

        public IObject Create()
        {
            return new PlcLogicObject();
        }

        public void ObjectCreated(int nProjectHandle, Guid objectGuid)
        {
        }

        public Type ObjectType
        {
            get { return typeof(PlcLogicObject); }
        }

        public string Name
        {
            get { return "PLC Logic"; }
        }

        public string Description
        {
            get { return "The PLC logic of a controller: holds its applications"; }
        }

        public Icon LargeIcon
        {
            get { return null; }
        }

        public string ObjectBaseName
        {
            get { return "Plc Logic"; }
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
