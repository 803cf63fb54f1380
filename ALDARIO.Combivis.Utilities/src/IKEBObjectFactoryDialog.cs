// Missing vendor code (ALDARIO.Combivis.Utilities), written for part 086: the "add object" dialog.
using System;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Objects;

namespace ALDARIO.Combivis.Utilities
{
    /// <summary>
    /// The "add object" dialog of the ALDARIO objects: shows an object factory's page, checks that
    /// the name is unique and adds the object (part 086, ALDARIOObjectFactoryDialog).
    /// </summary>
    public interface IKEBObjectFactoryDialog
    {
        /// <summary>Shows the factory's page with the proposed name (made unique); the object is added below the parent when the dialog closes with OK and <paramref name="addAutomatically"/>.</summary>
        void Init(IObjectFactory factory, string proposedName = "", Guid parentObjectGuid = default(Guid), bool addAutomatically = false, bool openEditor = false);

        DialogResult ShowDialog(IWin32Window parent);

        /// <summary>The node of the object that was added.</summary>
        IPSNode AddedIPSNode { get; }

        Guid AddedObjectGuid { get; }
    }
}
