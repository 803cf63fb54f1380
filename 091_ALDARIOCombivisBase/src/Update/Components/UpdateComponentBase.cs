using ALDARIO.Combivis.Utilities.Update;
using ALDARIO.Utilities.NotifyPropertyChanged;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Messages;
using ICSharpCode.SharpZipLib.Core;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media.Imaging;

namespace ALDARIO.Combivis.Base.Update.Components
{
    /// <summary>
    /// Generic update compoment.
    /// </summary>
    public abstract class UpdateComponentBase : NPCBase, IUpdateComponent
    {
        /// <summary>
        /// Kept as an int so the comparison in the setter can skip raising change events when the
        /// same percentage is reported again.
        /// </summary>
        private int _progressPercentage;
        private string _progressDisplay;
        private Icon _icon;
        private bool _updateComponentSelected;
        private BitmapSource _img;
        private UpdateStatus _status;

        /// <summary>
        /// Default icon, that is used for updates that provide no icon for themselves.
        /// </summary>
        public static readonly Icon FALLBACKICON = Icon.FromHandle(new Bitmap(1, 1).GetHicon());


        /// <summary>
        /// Returns the associated icon as a <see cref="BitmapSource"/>.
        /// </summary>
        public BitmapSource Image
        {
            get
            {
                // Converted once and cached, so later changes of the icon are not reflected in the
                // image.
                if (_img is null)
                {
                    // The handle from GetHbitmap comes from a new bitmap on every conversion, and
                    // is not released here.
                    IntPtr hicon = Icon.ToBitmap().GetHbitmap();
                    // Int32Rect.Empty takes the whole bitmap, and default size options keep its
                    // native pixel size.
                    _img = Imaging.CreateBitmapSourceFromHBitmap(hicon, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                }
                return _img;
            }
        }

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="category">A category for the component.</param>
        /// <param name="icon">The associated icon.</param>
        /// <param name="name">The name of the component.</param>
        /// <param name="installedVersion">Already installed version of the component.</param>
        /// <param name="availableVersion">Available version of the component.</param>
        /// <param name="hasDetails">Indicate that the component has associated details.</param>
        /// <param name="updateRecommended">Indicate that the update for this component is recommended.</param>
        public UpdateComponentBase(string category, Icon icon, string name, string installedVersion, string availableVersion, bool hasDetails, bool updateRecommended)
        {
            Category = category;
            Icon = icon;
            Name = name;
            InstalledVersionDisplay = installedVersion;
            AvailableVersionDisplay = availableVersion;
            HasDetails = hasDetails;
            UpdateRecommended = updateRecommended;
            // Recommended components start out selected, so an update dialog that uses the
            // defaults installs exactly the recommended set.
            UpdateComponentSelected = UpdateRecommended;
        }

        /// <summary>
        /// Name of the component group.
        /// </summary>
        public string Category { get; private set; }

        /// <summary>
        /// Get the update components icon.
        /// </summary>
        public Icon Icon
        {
            // Falls back to the shared blank icon when the constructor got null, which every
            // provider call in this program passes.
            get { return _icon ?? FALLBACKICON; }
            private set { _icon = value; }
        }

        /// <summary>
        /// Name of the update component.
        /// </summary>
        public string Name { get; private set; }

        /// <summary>
        /// Version information of the installed component.
        /// </summary>
        public string InstalledVersionDisplay { get; private set; }

        /// <summary>
        /// Version information of the available update.
        /// </summary>
        public string AvailableVersionDisplay { get; private set; }

        /// <summary>
        /// Indicates whether the update component has some details.
        /// </summary>
        public bool HasDetails { get; private set; }

        /// <summary>
        /// Indicates that this component is available and recommended for update.
        /// </summary>
        public bool UpdateRecommended { get; private set; }

        /// <summary>
        /// Indicated that this update component is selected on the update dlg.
        /// </summary>
        public bool UpdateComponentSelected
        {
            get { return _updateComponentSelected; }
            // Raises a change notification only on a real change, so setting the same value does
            // not refresh bound views.
            set { if (_updateComponentSelected != value) { _updateComponentSelected = value; NotifyChanged(); } }
        }

        #region progress information

        /// <summary>
        /// For update progress.
        /// The percentage of bytes processed of the overall bytes to process for this compoment.
        /// </summary>
        public int ProgressPercentage
        {
            get { return _progressPercentage; }
            // Notifies bindings first and then bubbles the change up, so a listener on
            // ProgressChanged reads the new value.
            set { if (_progressPercentage != value) { _progressPercentage = value; NotifyChanged(); OnProgressChanged(); } }
        }

        /// <summary>
        /// For group update progress.
        /// Displays the current downloaded file of the overall downloads present in the update group.
        /// </summary>
        public string ProgressDisplay
        {
            get { return _progressDisplay; }
            // Same order as for ProgressPercentage, and both kinds of progress raise the same
            // event.
            set { if (_progressDisplay != value) { _progressDisplay = value; NotifyChanged(); OnProgressChanged(); } }
        }

        /// <summary>
        /// Event that bubbles up changes in the <see cref="ProgressPercentage"/> and <see cref="ProgressDisplay"/>.
        /// </summary>
        public event EventHandler ProgressChanged;

        /// <summary>
        /// Raises the <see cref="ProgressChanged"/> event.
        /// </summary>
        protected void OnProgressChanged()
        {
            // Null-conditional invoke, so raising progress without subscribers is a no-op.
            ProgressChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises the <see cref="ProgressMessage"/> event.
        /// </summary>
        protected void OnProgressMessage(string message, Severity severity)
        {
            ProgressMessage?.Invoke(this, new UpdateProgressMessageEventArgs(this, message, severity));
        }

        /// <summary>
        /// Sets progress display and raises the <see cref="ProgressMessage"/> event.
        /// </summary>
        protected void SetStatusAndMessage(string statusDisplay, Severity severity)
        {
            // Sets the display before raising the message, so a handler of the message already
            // sees the new status text.
            ProgressDisplay = statusDisplay;
            OnProgressMessage(statusDisplay, severity);
        }

        #endregion

        /// <summary>
        /// Extracts a zip archive into the given directory.
        /// </summary>
        /// <param name="srcFile">The zip archive to extract.</param>
        /// <param name="destDir">The target directory.</param>
        /// <param name="autoOverwrite">Overwrite existing files without asking.</param>
        /// <param name="restoreDateTime">Restore the file dates stored in the archive.</param>
        /// <param name="progressHandler">Handler that receives the extraction progress.</param>
        public static void UnZipFile(string srcFile, string destDir, bool autoOverwrite, bool restoreDateTime, ProgressHandler progressHandler)
        {
            // SharpZipLib reports progress at most every 250 ms, which keeps the UI from being
            // flooded by large archives.
            FastZipEvents zipEvents = new FastZipEvents { Progress = progressHandler, ProgressInterval = TimeSpan.FromMilliseconds(250) };
            FastZip fastZip = new FastZip(zipEvents);
            // Without auto overwrite, existing files are kept as they are.
            FastZip.Overwrite overwrite = autoOverwrite ? FastZip.Overwrite.Always : FastZip.Overwrite.Never;
            // The null arguments pass no confirm delegate and no file or directory filters, so
            // every entry is extracted.
            fastZip.ExtractZip(srcFile, destDir, overwrite, null, null, null, restoreDateTime);
        }

        #region to override

        /// <summary>
        /// Opens the details of the component; the matching ShowDetailsCommand is set by derived
        /// types.
        /// </summary>
        public abstract void ShowDetails();

        /// <summary>
        /// Executes the update.
        /// </summary>
        /// <returns>A list of follow up updates.</returns>
        public abstract IEnumerable<IUpdateFollowUpAction> Execute();

        /// <summary>
        /// Raised through OnProgressMessage and SetStatusAndMessage with text and severity for the
        /// log.
        /// </summary>
        public event EventHandler<UpdateProgressMessageEventArgs> ProgressMessage;

        /// <summary>
        /// Indicates if the current update state (Overall state or Update step state) supports cancelling.
        /// </summary>
        public abstract bool CanCancel { get; }

        /// <summary>
        /// Cancel current update step.
        /// </summary>
        public abstract void Cancel();

        #endregion

        #region commands

        /// <summary>
        /// Current status of the update.
        /// </summary>
        public UpdateStatus Status
        {
            get { return _status; }
            // Raises a change notification only when the status really changes.
            set { if (_status != value) { _status = value; NotifyChanged(); } }
        }

        /// <summary>
        /// Command to show the details of the component.
        /// </summary>
        public System.Windows.Input.ICommand ShowDetailsCommand { get; protected set; }

        #endregion
    }
}
