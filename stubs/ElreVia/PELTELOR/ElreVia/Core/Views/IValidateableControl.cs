// Stand-in of the host (IDE core) type IValidateableControl: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;

namespace PELTELOR.ElreVia.Core.Views
{
    /// <summary>A page (e.g. an object factory's page) that checks its input before it is accepted. Implemented by parts: a member added here must be in every implementer.</summary>
    public interface IValidateableControl
    {
        /// <summary>False when the input is not valid: then the message and the control to fix are set.</summary>
        bool Validate(ref string stMessage, ref Control failedControl);
    }
}
