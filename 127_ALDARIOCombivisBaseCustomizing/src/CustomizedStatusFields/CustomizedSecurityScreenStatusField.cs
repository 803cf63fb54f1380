/*
 * Wraps the host's security screen status field, found through OriginalStatusFieldGuid, and passes
 * drawing, colours, width and the double-click command straight to the original field. Only
 * visibility and redraw change: both also require the studio profile, so outside that profile the
 * field is hidden and never asks for a redraw.
 */
using System;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using ALDARIO.Combivis.Utilities;

using static ALDARIO.Combivis.Utilities.ALDARIOUtilities;

namespace ALDARIO.Combivis.Base.Customizing.CustomizedStatusFields
{
    [TypeGuid("{919B4625-5E38-41A8-9371-60B05048B6A7}")]
    public class CustomizedSecurityScreenStatusField : ICustomizedOwnerDrawnStatusField
    {
        public Guid OriginalStatusFieldGuid => APEnvironment.SecurityScreenStatusFieldTypeGuid;

        public void Draw(IOwnerDrawnStatusField originalStatusField, Graphics g, Rectangle rect)
        {
            originalStatusField.Draw(g, rect);
        }

        public Color GetBackColor(IStatusField originalStatusField)
        {
            return originalStatusField.BackColor;
        }
        public ICommand GetDoubleClickCommand(IStatusField originalStatusField)
        {
            return originalStatusField.DoubleClickCommand;
        }
        public Color GetForeColor(IStatusField originalStatusField)
        {
            return originalStatusField.ForeColor;
        }

        public int GetWidth(IStatusField originalStatusField)
        {
            return originalStatusField.Width;
        }

        public bool IsVisible(IStatusField originalStatusField)
        {
            // The profile flag is checked first, so without the studio profile the original
            // Visible value is never read.
            return Common.StudioProfileEnabled && originalStatusField.Visible;
        }

        public bool NeedsRedraw(IOwnerDrawnStatusField originalStatusField)
        {
            return Common.StudioProfileEnabled && originalStatusField.NeedsRedraw;
        }
    }
}
