using Ctrls = System.Windows.Forms;
using System;

using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.IECTextEditor;
using PELTELOR.ElreVia.InputAssistant;
using System.Drawing;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;


namespace PELTELOR.ElreVia.TestTableEditor.TableView
{
	/// <summary>
	/// Base for cells edited as one line of IEC text plus a "..." button that opens the input
	/// assistant. Derived classes supply the categories, the button handler and the completion
	/// lists.
	/// </summary>
	internal abstract class SingleLineIecTVVEditor : ITreeTableViewEditor
	{
		/// <summary>
        /// Gets the input assistant categories that should be provided by this implementation.
        /// </summary>
        /// <returns>An array of input assistance categories.</returns>
        protected abstract IInputAssistantCategory[] GetInputAssistantCategories();

		/// <summary>
        /// This method is called when the IEC textbox control should open the input assistant.
        /// </summary>
        /// <param name="sender">The sender of this event.</param>
        /// <param name="e">Event parameters.</param>
        protected abstract void OnButtonClick(object sender, EventArgs e);

		/// <summary>
        /// This method is caled when the IEC textbox control should calculate intelli sense items.
        /// </summary>
        /// <param name="stAccessPath">The access path.</param>
        /// <param name="icons">The icons to display.</param>
        /// <param name="texts">The texts to display.</param>
        /// <param name="descriptions">The descriptions.</param>
        /// <param name="bIncludeKeywordsIfAppropriate">Returns true if the keywords that would be appropriate in the given position should be added automatically.</param>
        protected abstract void IntelliSenseCallback(string stAccessPath, out Icon[] icons, out String[] texts, out String[] descriptions, out bool bIncludeKeywordsIfAppropriate);


		#region Implementation of ITreeTableViewEditor
		/// <summary>
        /// Creates the control or in this case panel for editing.
        /// </summary>
        /// <param name="node">A node of a TreeTableView.</param>
        /// <param name="nColumnIndex">Index of the column that should be edited.</param>
        /// <param name="cImmediate">The char that started the edit process or '\0' if the edit process was started by an explicit request of the user.</param>
        /// <param name="bEditComplete">Indicates wether edit process is done with that call to <c>BeginEdit</c> and <c>AcceptEdit</c> or more events/calls have to be processed for accomplishing this.</param>
        /// <returns>The Control to be used for editing.</returns>
        /// <exception cref="System.ArgumentNullException">node is null.</exception>
        /// <exception cref="System.ArgumentException">node is not associated with a view.</exception>
        public Ctrls.Control BeginEdit(TreeTableViewNode node, int nColumnIndex, char cImmediate, ref bool bEditComplete)
        {
            if (node == null) throw new System.ArgumentNullException("node");
            if (node.View == null) throw new ArgumentException("The node is not associated with a view.");

            // A cell that holds no string gives null here, so the editor starts empty.
            string stAccessPath = node.CellValues[nColumnIndex] as string;
            TreeTableView parentView = node.View;

            // panel containing the single line editctrl and the button
            Ctrls.Panel panel = new Ctrls.Panel();
            panel.Bounds = node.GetBounds(nColumnIndex, CellBoundsPortion.CellTextZone);

            int dropDownWidth;
            // The button width comes from the measured "..." text plus 10 pixels of padding in the
            // view's font, so it grows with larger fonts.
            using (Graphics gr = parentView.CreateGraphics())
            {
                dropDownWidth = (int)gr.MeasureString("...", parentView.Font).Width + 10;
            }

            Ctrls.Button dropDownButton = new Ctrls.Button();
            dropDownButton.FlatStyle = Ctrls.FlatStyle.Standard;
            dropDownButton.Text = "...";
            dropDownButton.Size = new System.Drawing.Size(dropDownWidth, panel.Bounds.Height);
            // The button is right-aligned and as tall as the cell; the text editor takes the rest
            // of the width.
            dropDownButton.Location = new System.Drawing.Point(panel.Bounds.Width - dropDownButton.Size.Width, 0);
            dropDownButton.Font = parentView.Font;
            dropDownButton.Click += new EventHandler(this.OnButtonClick);

            ISingleLineIECTextEditor cntrl = APEnvironment.CreateSingleLineIECTextEditor();
            cntrl.InputAssistantCategories = GetInputAssistantCategories();
            // A transparent view background becomes white, because the text editor is given an
            // opaque colour.
            cntrl.BackColor = (parentView.BackColor == Color.Transparent) ? Color.White : parentView.BackColor;
            cntrl.Bounds = new System.Drawing.Rectangle(0, 0, panel.Bounds.Width - dropDownButton.Bounds.Width, panel.Bounds.Height);
            cntrl.Font = parentView.Font;
            cntrl.ForeColor = parentView.ForeColor;
            cntrl.Text = stAccessPath;
            cntrl.SetIntelliSenseItemsCallback(IntelliSenseCallback);
            // The whole existing text is selected, so typing replaces it.
            cntrl.SelectAll();

			// ISingleLineIECTextEditor8 available?
			if (cntrl is ISingleLineIECTextEditor8)
				((ISingleLineIECTextEditor8)cntrl).ConsiderIntelliSenseOptions = true;

            // Both the panel and the button carry the editor in their Tag: AcceptEdit reads it
            // from the panel, OpenInputAssistent from the button that sends the click.
            panel.Tag = cntrl;
            dropDownButton.Tag = cntrl;

			// The panel must contain the editor before Focus is called; focusing a control that
			// has no parent has no effect.
			panel.Controls.Add(cntrl.Control);
			panel.Controls.Add(dropDownButton);
            cntrl.Control.Focus();

            return panel;
        }


        /// <summary>
        /// Accepts the value of an control by converting it into the value to be saved in <c>TestTableObject</c>.
        /// </summary>
        /// <param name="node">A node of a TreeTableView.</param>
        /// <param name="control">The control returned by the earlier call to <c>BeginEdit</c> or <c>Bounds_Changed</c>.</param>
        public Object AcceptEdit(TreeTableViewNode node, Ctrls.Control control)
        {
            // The result is always a string, the raw text typed into the editor.
            return ((control as Ctrls.Panel).Tag as ISingleLineIECTextEditor).Text;
        }

		public bool OneClickEdit(TreeTableViewNode node, int nColumnIndex)
		{
			return false;
		}
		#endregion Implementation of ITreeTableViewEditor

		/// <summary>
		/// The parent must carry the text editor in its Tag; if it does not, nothing happens. A
		/// cancelled assistant (null result) keeps the old text, and focus goes back to the editor
		/// either way.
		/// </summary>
		protected void OpenInputAssistent(Ctrls.Control parent, int projectHandle, Guid objectGuid, IInputAssistantCategory[] categories)
        {
            ISingleLineIECTextEditor textBox = parent.Tag as ISingleLineIECTextEditor;
            if (textBox == null) return;
			string stValue;
			stValue = APEnvironment.InputAssistantService.Invoke(categories, null, null, null, null, null, projectHandle, objectGuid, parent);
			if (stValue != null)
			{
            	textBox.Text = stValue;
			}
            textBox.Control.Focus();
        }

        /// <summary>
        /// Builds the three parallel lists of equal length that the completion list needs from
        /// assistant items.
        /// </summary>
        protected void BuildArrayForIntelliSense(IInputAssistantItem[] items, out Icon[] icons, out String[] texts, out String[] descriptions)
        {
            int iSize = items.Length;
            icons = new Icon[iSize];
            texts = new String[iSize];
            descriptions = new String[iSize];
            for (int i = 0; i < items.Length; i++)
            {
                // Every item is assumed to implement IInputAssistantItem2; if one does not, the
                // property reads below throw.
                IInputAssistantItem2 iaItem2 = items[i] as IInputAssistantItem2;
				String stNamespace = null;
                bool isGVL = false;

                if (iaItem2 is IInputAssistantItem5)
                {
                    IInputAssistantItem5 iaItem5 = iaItem2 as IInputAssistantItem5;

                    // use namespaces
                    if (!string.IsNullOrEmpty(iaItem5.Namespace))
                    {
                        stNamespace = iaItem5.Namespace;
                    }

                    // check for GVls
                    if (iaItem5.GetFlag(ItemFlags.FLAG_IAPROV_BITSIZE_DATAREFLIST) && iaItem5.GetFlag(ItemFlags.FLAG_ROWSET) )
                    {
                        // it's a glaobal variable set
                        isGVL = true;
                        if (!string.IsNullOrEmpty(stNamespace))
                        {
                            stNamespace = stNamespace + "." + iaItem5.GVLPrefix;
                        }
                        else
                        {
                            stNamespace = iaItem5.GVLPrefix;
                        }
                    }
                }

                // build name
                string stItem = iaItem2.Name;
                // Items that are not global variable lists keep their bare name, even when they
                // have a namespace.
                if (isGVL && !String.IsNullOrEmpty(stNamespace))
                {
                    stItem = stNamespace + "." + stItem;
                }

                // fill arrays
                icons[i] = iaItem2.Icon;
                texts[i] = stItem;
                descriptions[i] = iaItem2.Comment;
            }
        }

        /// <summary>
        /// A null input gives three null arrays, meaning no completion items.
        /// </summary>
        protected void BuildArrayForSubElements(IIdentifierInfo[] iiis, out Icon[] icons, out String[] texts, out String[] descriptions)
        {
            // build arrays for ctrl intellisense
            if (iiis != null)
            {
                int iSize = iiis.Length;
                icons = new Icon[iSize];
                texts = new String[iSize];
                descriptions = new String[iSize];

                for (int i = 0; i < iiis.Length; i++)
                {
                    icons[i] = Common.GetIcon(iiis[i]);
                    texts[i] = iiis[i].Name;
                    descriptions[i] = iiis[i].Comment;
                }
            }
            else
            {
                icons = null;
                texts = null;
                descriptions = null;
            }
        }
	}
}
