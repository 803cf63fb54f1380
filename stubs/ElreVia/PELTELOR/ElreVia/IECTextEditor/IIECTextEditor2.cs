// Stand-in of the host (IDE core) type IIECTextEditor2: a plain replacement so the parts compile and run; not the real host.
using System.Drawing;
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.IECTextEditor
{
    /// <summary>Second version: the editor is set up by the object's editor.</summary>
    public interface IIECTextEditor2 : IIECTextEditor
    {
        void Initialize(IEditor editor, Icon smallIcon, Icon largeIcon, ITextDocumentProvider textDocumentProvider, MonitoringMode monitoringMode, bool bAutoDeclare);
    }
}
