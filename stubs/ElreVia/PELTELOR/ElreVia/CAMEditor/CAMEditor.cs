// Stand-in of the host (IDE core) type CAMEditor: a plain replacement so the parts compile and run; not the real host.
using System.Windows.Forms;
using PELTELOR.ElreVia.CAMObject;

namespace PELTELOR.ElreVia.CAMEditor
{
    /// <summary>
    /// The CAM editor: the tappet control and the tappet table of a CAM object. The stand-in keeps no copies for
    /// undo; it counts the undo steps saved.
    /// </summary>
    public class CAMEditor : UserControl
    {
        readonly ICAMObject2 _camObject;
        readonly CAMTappetControl _tappetControl = new CAMTappetControl();
        readonly CAMTappetTableWindow _tappetTableWindow = new CAMTappetTableWindow();

        public CAMEditor(ICAMObject2 camObject)
        {
            _camObject = camObject;
            Controls.Add(_tappetControl);
            Controls.Add(_tappetTableWindow);
            UpdateTabWindows();
        }

        public CAMTappetControl TappetControl
        {
            get { return _tappetControl; }
        }

        public CAMTappetTableWindow TappetTableWindow
        {
            get { return _tappetTableWindow; }
        }

        public int UndoSteps { get; private set; }

        internal ICAMObject2 GetCAMObject(bool bToModify)
        {
            return _camObject;
        }

        public void SaveCAMForUndo(ICAMObject2 camObject)
        {
            UndoSteps++;
        }

        /// <summary>Shows the CAM object again in the tappet table and the tappet control.</summary>
        public void UpdateTabWindows()
        {
            _tappetTableWindow.Fill(this, _camObject);
            _tappetControl.UpdateObject();
        }
    }
}
