// Written for this build: part of the device repository plug-in's code that was not shipped with 176 (the renderer of the name column of the repository dialog's tree).
using PELTELOR.ElreVia.Controls.Controls;

namespace PELTELOR.ElreVia.DeviceRepository
{
    /// <summary>Shows the name of a row with its icon (the rows give an <see cref="IconLabelTreeTableViewCellData"/>).</summary>
    internal class RepositoryIconLabelTreeTableViewRenderer : IconLabelTreeTableViewRenderer
    {
        public RepositoryIconLabelTreeTableViewRenderer(bool bPathEllipses)
            : base(bPathEllipses)
        {
        }
    }
}
