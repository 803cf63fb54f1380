// Missing code of part 141 (library manager editor), written for this build: the dialog that finds a library in the hierarchy of references.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.LibManObject;

namespace PELTELOR.ElreVia.LibManEditor.LibraryFinder
{
    /// <summary>
    /// Lists the libraries of the hierarchy whose display name contains the text typed; "Show" hands every place the
    /// chosen library is referenced at to the consumer (the editor selects them).
    /// </summary>
    public class LibraryFinderDialog : Form
    {
        readonly List<ILibManNode> _allNodes = new List<ILibManNode>();
        readonly ILibraryFinderConsumer _consumer;
        readonly TextBox _textBox = new TextBox();
        readonly ListBox _listBox = new ListBox();
        readonly Button _showButton = new Button();
        readonly Button _closeButton = new Button();

        public LibraryFinderDialog(IEnumerable<ILibManNode> hierarchy, ILibraryFinderConsumer consumer)
        {
            _consumer = consumer;
            Collect(hierarchy);

            Text = Strings.LibraryFinderTitle;
            ClientSize = new Size(420, 320);
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;

            _textBox.SetBounds(8, 8, 404, 20);
            _textBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            _textBox.TextChanged += (s, e) => Fill();
            _listBox.SetBounds(8, 36, 404, 240);
            _listBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _listBox.SelectedIndexChanged += (s, e) => _showButton.Enabled = _listBox.SelectedItem != null;
            _listBox.DoubleClick += (s, e) => ShowOccurrences();
            _showButton.Text = Strings.LibraryFinderShow;
            _showButton.SetBounds(236, 286, 84, 24);
            _showButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _showButton.Enabled = false;
            _showButton.Click += (s, e) => ShowOccurrences();
            _closeButton.Text = Strings.Close;
            _closeButton.SetBounds(328, 286, 84, 24);
            _closeButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            _closeButton.DialogResult = DialogResult.Cancel;
            CancelButton = _closeButton;
            Controls.AddRange(new Control[] { _textBox, _listBox, _showButton, _closeButton });
            Fill();
        }

        /// <summary>The text searched for.</summary>
        public string SearchText
        {
            get { return _textBox.Text; }
            set { _textBox.Text = value; }
        }

        /// <summary>The display names of the libraries found (each once, sorted).</summary>
        public IList<string> Found
        {
            get { return _listBox.Items.Cast<string>().ToList(); }
        }

        /// <summary>Hands the places of the library to the consumer.</summary>
        public void ShowOccurrences(string stDisplayName)
        {
            if (_consumer != null && stDisplayName != null)
                _consumer.ShowOccurrences(_allNodes.Where(node => string.Equals(DisplayName(node), stDisplayName, StringComparison.OrdinalIgnoreCase)).ToList());
        }

        void ShowOccurrences()
        {
            ShowOccurrences(_listBox.SelectedItem as string);
        }

        void Collect(IEnumerable<ILibManNode> nodes)
        {
            if (nodes == null)
                return;
            foreach (ILibManNode node in nodes)
            {
                if (node == null)
                    continue;
                _allNodes.Add(node);
                Collect(node.ChildNodes);
            }
        }

        void Fill()
        {
            string stText = _textBox.Text ?? string.Empty;
            _listBox.BeginUpdate();
            _listBox.Items.Clear();
            foreach (string stName in _allNodes.Select(DisplayName).Where(name => name != null && name.IndexOf(stText, StringComparison.OrdinalIgnoreCase) >= 0)
                .Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(name => name, StringComparer.OrdinalIgnoreCase))
                _listBox.Items.Add(stName);
            _listBox.EndUpdate();
            _showButton.Enabled = _listBox.SelectedItem != null;
        }

        static string DisplayName(ILibManNode node)
        {
            return node.ManagedLibrary == null ? null : node.ManagedLibrary.DisplayName;
        }
    }
}
