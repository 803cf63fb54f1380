// Stand-in of the host (IDE core) type IObjectFactory: a plain replacement so the parts compile and run; not the real host.
namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>Creates objects of one kind for the "add object" dialog. Implemented by many parts: a member added here must be in every implementer. (Members are added as parts need them.)</summary>
    public interface IObjectFactory
    {
        /// <summary>Creates an object of the factory's kind from its arguments (e.g. a device from type, id and version).</summary>
        IObject Create(params string[] arguments);

        /// <summary>Told after the created object was added to the project.</summary>
        void ObjectCreated(int nProjectHandle, System.Guid objectGuid);

        /// <summary>Creates an object of the factory's kind from what its wizard page holds.</summary>
        IObject Create();

        /// <summary>The kind of object (e.g. "Parameter list").</summary>
        /// <summary>The type of the objects the factory creates.</summary>
        System.Type ObjectType { get; }

        string Name { get; }

        string Description { get; }

        System.Drawing.Icon LargeIcon { get; }

        /// <summary>The name a new object gets before it is made unique.</summary>
        string ObjectBaseName { get; }

        /// <summary>The name space in which the names of the objects are unique.</summary>
        System.Guid Namespace { get; }

        /// <summary>The page of the "add object" dialog with the object's settings.</summary>
        System.Windows.Forms.Control WizardPage { get; }

        /// <summary>The control of the wizard page that holds the new object's name.</summary>
        System.Windows.Forms.Control ObjectNameControl { get; }
    }
}
