using System;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

namespace ALDARIO.Combivis.Controls.BreadCrumbBar
{
    /// <summary>
    /// Each setter that affects drawing raises ContentChanged only when the stored value actually
    /// changes. Tag is not drawn and raises nothing.
    /// </summary>
    public class BreadCrumb
    {

        #region Fields
        /// <summary>
        /// Starts as empty rather than null, so ToolTipText falls back to an empty string until a
        /// name is set.
        /// </summary>
        private string _name = string.Empty;
        private bool _enableLink;
        private bool _active;
        private Image _image;
        private string _toolTipText;
        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        public string Name
        {
            get { return _name; }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    OnContentChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the tooltip text.
        /// </summary>
        /// <value>
        /// The tooltip text.
        /// </value>
        public string ToolTipText
        {
            // Only null falls back to Name; an empty string is returned as it is.
            get { return _toolTipText ?? Name; }
            set
            {
                // Compares the stored field, not the fallback. Setting the text equal to Name
                // still raises the event, even though the shown tooltip is unchanged.
                if (_toolTipText != value)
                {
                    _toolTipText = value;
                    OnContentChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets the image.
        /// </summary>
        /// <value>
        /// The image.
        /// </value>
        public Image Image
        {
            get { return _image; }
            set
            {
                // This is a reference comparison. A different Image with the same pixels raises
                // the event, but drawing into the current image does not.
                if (_image != value)
                {
                    _image = value;
                    OnContentChanged();
                }
            }
        }

        /// <summary>
        /// Gets or sets an arbitrary object value that can be used to store custom information about this breadcrumb item.
        /// </summary>
        /// <returns>
        /// An System.Object representing an arbitrary piece of data associated with the breadcrumb item. The default
        /// value is null.
        /// </returns>
        public object Tag { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="BreadCrumb"/> is link enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if enable link; otherwise, <c>false</c>.
        /// </value>
        public bool EnableLink
        {
            get { return _enableLink; }
            set
            {
                if (_enableLink != value)
                {
                    _enableLink = value;
                    OnContentChanged();
                }
            }
        }

        /// <summary>
        /// The property stores if a BreadCrumb is active.
        /// An active BreadCrumb is painted with accent color.
        /// </summary>
        public bool Active
        {
            get { return _active; }
            set
            {
                if (_active != value)
                {
                    _active = value;
                    OnContentChanged();
                }
            }
        }

        #endregion

        #region EventHandling

        /// <summary>
        /// Called when the BreadCrumb content changed e.g. Images.
        /// </summary>
        private void OnContentChanged()
        {
            if (ContentChanged != null)
            {
                // Raised after the field is assigned, so handlers already read the new value. The
                // breadcrumb is passed both as sender and in the event arguments.
                ContentChanged(this, new BreadCrumbEventArgs(this));
            }
        }


        /// <summary>
        /// The event is firered when a property of a BreadCrumb changes which influences how it is drawn.
        /// </summary>
        public event EventHandler<BreadCrumbEventArgs> ContentChanged;

        #endregion

    }
}
