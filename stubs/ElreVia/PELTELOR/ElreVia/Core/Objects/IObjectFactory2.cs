// Stand-in of the host (IDE core) type IObjectFactory2: a plain replacement so the parts compile and run; not the real host.
using System;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Objects
{
    /// <summary>A factory whose creation arguments can be read from and written to its wizard page (for batch and test runs).</summary>
    public interface IObjectFactory2 : IObjectFactory
    {
        /// <summary>Told after the created object was added, with the arguments it was created from.</summary>
        void ObjectCreated(int nProjectHandle, Guid objectGuid, string[] arguments);

        /// <summary>The arguments of Create that the wizard page's settings stand for.</summary>
        string[] CreateBatchArgumentsFromWizardPage(Control wizardPage);

        /// <summary>Sets the wizard page's settings from arguments of Create.</summary>
        void AssignBatchArgumentsToWizardPage(Control wizardPage, string[] arguments);
    }
}
