// Missing code of part 141 (library manager editor), written for this build: what the icons of the library tree mean.
using System.Drawing;
using System.Windows.Forms;

namespace PELTELOR.ElreVia.LibManEditor.LibraryStateInfo
{
    /// <summary>Lists the icons of the library tree, each with its explanation.</summary>
    public class LibraryStateInfoDialog : Form
    {
        readonly ListView _listView = new ListView();
        readonly ImageList _images = new ImageList();
        readonly Button _closeButton = new Button();

        public LibraryStateInfoDialog()
        {
            Text = Strings.LibraryStateInfoTitle;
            ClientSize = new Size(520, 300);
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            _listView.View = View.Details;
            _listView.HeaderStyle = ColumnHeaderStyle.None;
            _listView.Columns.Add(string.Empty, 490);
            _listView.SmallImageList = _images;
            _listView.SetBounds(8, 8, 504, 252);
            _listView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _closeButton.Text = Strings.Close;
            _closeButton.SetBounds(428, 268, 84, 24);
            _closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _closeButton.DialogResult = DialogResult.Cancel;
            CancelButton = _closeButton;
            Controls.AddRange(new Control[] { _listView, _closeButton });
        }

        /// <summary>Fills the list: one row per icon of the tree.</summary>
        public void Fill()
        {
            _listView.Items.Clear();
            _images.Images.Clear();
            Add("ManagedLibrary.ico", Strings.IconExplanationUnsigned);
            Add("SignedLibWithDeps.ico", Strings.IconExplanationSigned);
            Add("SignedLibrary.ico", Strings.IconExplanationSignedAtLeastOneUnsignedDependency);
            Add("SignedLegacyLibrary.ico", Strings.IconExplanationSignedLegacy);
            Add("TamperedLibrary.ico", Strings.IconExplanationTampered);
            Add("UnlicensedLibrary.ico", Strings.IconExplanationUnlicensed);
            Add("UnavailableLibrary.ico", Strings.IconExplanationNotAvailable);
            Add("UnavailableOptionalLibrary.ico", Strings.IconExplanationNotAvailableOptional);
        }

        /// <summary>The explanations listed.</summary>
        public string[] Explanations
        {
            get
            {
                var texts = new string[_listView.Items.Count];
                for (int i = 0; i < texts.Length; i++)
                    texts[i] = _listView.Items[i].Text;
                return texts;
            }
        }

        void Add(string stIcon, string stText)
        {
            Icon icon = APEnvironment.Engine.ResourceManager.GetIcon(typeof(LibraryStateInfoDialog), "PELTELOR.ElreVia.LibManEditor.Resources." + stIcon);
            if (icon != null)
                _images.Images.Add(stIcon, icon);
            _listView.Items.Add(new ListViewItem(stText, icon != null ? stIcon : null));
        }
    }
}
