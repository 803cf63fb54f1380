// Written for this build: part of the J1939 device editor's code that was not shipped with 024 (its property-grid helper: a grid that can be read-only).
using System.Windows.Forms;

namespace PELTELOR.ElreVia.DeviceEditorJ1939.Controls.PropertyGridHelper
{
    /// <summary>A property grid that, when read-only, shows the rows of its <see cref="PropertyContainer"/> without letting them change.</summary>
    public class RPropertyGrid : PropertyGrid
    {
        private bool _bReadOnly;

        public bool ReadOnly
        {
            get { return _bReadOnly; }
            set
            {
                _bReadOnly = value;
                ApplyReadOnly();
            }
        }

        protected override void OnSelectedObjectsChanged(System.EventArgs e)
        {
            ApplyReadOnly();
            base.OnSelectedObjectsChanged(e);
        }

        private void ApplyReadOnly()
        {
            var container = SelectedObject as PropertyContainer;
            if (container != null)
                container.ShownReadOnly = _bReadOnly;
        }
    }
}
