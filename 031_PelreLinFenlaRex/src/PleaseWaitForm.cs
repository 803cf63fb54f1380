 //*************************************************************************
 //* DesignTime Component
 //*************************************************************************
 namespace PelreLin.FenlaRex
 {
	 // --------- Using statements ------------
	using System;
	using System.Drawing;
	using System.Windows.Forms;
	using System.Reflection;
	using System.Resources;
	using System.Diagnostics.CodeAnalysis;
  // --------- Using statements ------------

   // ---- Class definition for 'PleaseWaitForm' ---- 
  [SuppressMessage("AP.Patterns", "Pat002", Justification="No F1 help required")]
  public class PleaseWaitForm : System.Windows.Forms.Form
  { 
    #region Attributes

    //______________________________________________________________________
    /// <summary>
    /// The images array.
    /// </summary>
    private static readonly System.Drawing.Image[] IMAGES;
    //______________________________________________________________________

    /// <summary>
    /// The Label.
    /// </summary>
    internal System.Windows.Forms.Label _label1;

    /// <summary>
    /// Label.
    /// </summary>
    private System.Windows.Forms.Label _label2;

    //______________________________________________________________________
    /// <summary>
    /// The picture box.
    /// </summary>
    private System.Windows.Forms.PictureBox _pictureBox;
    //______________________________________________________________________

    /// <summary>
    /// The timer.
    /// </summary>
    private System.Windows.Forms.Timer _timer;

    /// <summary>
    /// Text for completing a deferred installation.
    /// </summary>
    internal Label _labelDI;

    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// The <see cref="PleaseWaitForm"/> constructor.
    /// </summary>
    public PleaseWaitForm(): this (false)
    {
    }

    /// <summary>
    /// The <see cref="PleaseWaitForm"/> constructor.
    /// </summary>
    /// <param name="completingDeferredInstall">
    /// Is completing a deferred installation.
    /// </param>
    public PleaseWaitForm(bool completingDeferredInstall = false)
    {
      // Initializes the designer controls.
      InitializeComponent();

      // Depending on the value of completingDeferredInstall show one message or the other.
      _labelDI.Visible = completingDeferredInstall;
      // Exactly one of the two messages is shown; _label2 keeps the visibility set by the designer
      // resources.
      _label1.Visible = !completingDeferredInstall;
    } // PleaseWaitForm()

    /// <summary>
    /// PleaseWaitForm static constructor.
    /// Loads the wait animation images.
    /// </summary>
    static PleaseWaitForm()
    {
      ResourceManager resManager = new ResourceManager(typeof(PleaseWaitForm));
 
      // Frame count for the whole animation: OnTimerTick wraps with IMAGES.Length, so eight frames
      // at the 125 ms timer interval make one full turn per second.
      IMAGES = new System.Drawing.Image[8];
      // The static constructor runs once, so every instance shares these bitmaps and instance
      // disposal must leave them alone. FromHicon turns each icon into a Bitmap that
      // PictureBox.Image accepts.
      IMAGES[0] = Bitmap.FromHicon(global::PelreLin.FenlaRex.Properties.Resources.Spin0.Handle);
      IMAGES[1] = Bitmap.FromHicon(global::PelreLin.FenlaRex.Properties.Resources.Spin1.Handle);
      IMAGES[2] = Bitmap.FromHicon(global::PelreLin.FenlaRex.Properties.Resources.Spin2.Handle);
      IMAGES[3] = Bitmap.FromHicon(global::PelreLin.FenlaRex.Properties.Resources.Spin3.Handle);
      IMAGES[4] = Bitmap.FromHicon(global::PelreLin.FenlaRex.Properties.Resources.Spin4.Handle);
      IMAGES[5] = Bitmap.FromHicon(global::PelreLin.FenlaRex.Properties.Resources.Spin5.Handle);
      IMAGES[6] = Bitmap.FromHicon(global::PelreLin.FenlaRex.Properties.Resources.Spin6.Handle);
      IMAGES[7] = Bitmap.FromHicon(global::PelreLin.FenlaRex.Properties.Resources.Spin7.Handle);
    } // PleaseWaitForm()

    /// <summary>
    /// Loads a named icon from the assembly.
    /// </summary>
    /// <param name="assemblyType">
    /// The type in the assembly.
    /// </param>
    /// <param name="stIconName">
    /// The icon name.
    /// </param>
    /// <returns>
    /// The icon.
    /// </returns>
    private static Icon LoadIcon(
      Type assemblyType, 
      string stIconName)
    {
      // The assembly.
      Assembly theAssembly = Assembly.GetAssembly(assemblyType);

      // The icon stream.
      System.IO.Stream theIconStream = theAssembly.GetManifestResourceStream(stIconName);
      // stIconName must be the full manifest resource name; GetManifestResourceStream returns null
      // when no resource matches.
      Icon theIcon = new Icon(theIconStream);

      return theIcon;
    } // LoadIcon()

    #endregion // Attributes.

    #region Public overridden methods

    //====================================================
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">
    /// Set to true if method is called from external.
    /// </param>
    protected override void Dispose(bool disposing)
    {
      // When disposing is false the call comes from the finalizer, and managed objects such as the
      // container must not be touched.
      if (disposing)
      {
        if (components != null) 
        {
          // The container owns _timer, so this also stops the Tick events that drive the
          // animation.
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    } // Dispose()

    //====================================================
    /// <summary>
    /// Performs additional custom processes when loading this control.
    /// </summary>
    /// <param name="e">
    /// An EventArgs that contains the event data.
    /// </param>
    protected override void OnLoad(EventArgs e)
    {
      // Call parent method.
      base.OnLoad(e);
    } // OnLoad()

    #endregion // Public overridden methods

    #region Private controls system defined  methods
    
    //===********************************************************************
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PleaseWaitForm));
      this._label1 = new System.Windows.Forms.Label();
      this._label2 = new System.Windows.Forms.Label();
      this._pictureBox = new System.Windows.Forms.PictureBox();
      this._timer = new System.Windows.Forms.Timer(this.components);
      this._labelDI = new System.Windows.Forms.Label();
      ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
      this.SuspendLayout();
      // 
      // _label1
      // 
      resources.ApplyResources(this._label1, "_label1");
      this._label1.Name = "_label1";
      // 
      // _label2
      // 
      resources.ApplyResources(this._label2, "_label2");
      this._label2.Name = "_label2";
      // 
      // _pictureBox
      // 
      resources.ApplyResources(this._pictureBox, "_pictureBox");
      this._pictureBox.Image = global::PelreLin.FenlaRex.Properties.Resources.Logo_128;
      this._pictureBox.Name = "_pictureBox";
      this._pictureBox.TabStop = false;
      // 
      // _timer
      // 
      this._timer.Enabled = true;
      this._timer.Interval = 125;
      this._timer.Tick += new System.EventHandler(this.OnTimerTick);
      // 
      // _labelDI
      // 
      resources.ApplyResources(this._labelDI, "_labelDI");
      this._labelDI.Name = "_labelDI";
      // 
      // $this
      // 
      resources.ApplyResources(this, "$this");
      this.BackColor = System.Drawing.Color.White;
      this.ControlBox = false;
      this.Controls.Add(this._labelDI);
      this.Controls.Add(this._pictureBox);
      this.Controls.Add(this._label2);
      this.Controls.Add(this._label1);
      this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "PleaseWaitForm";
      ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
      this.ResumeLayout(false);

    } // InitializeComponent()

    #endregion // Private controls system defined methods

    #region Private system defined  methods

    /// <summary>
    /// Index of the next image to be shown.
    /// </summary>
    private int _nImage = 0;

    //===********************************************************************
    /// <summary>
    /// Handler of the <see cref="Timer.Tick"/> event.
    /// Shows the next wait image, or wraps back to the start if the
    /// index is off the end of the image array.
    /// </summary>
    /// <param name="sender">
    /// The timer.
    /// </param>
    /// <param name="e">
    /// The <see cref="EventArgs"/>.
    /// </param>
    private void OnTimerTick(object sender, EventArgs e)
    {
      // The frame is shown before the index advances, so the first tick shows frame 0 and replaces
      // the logo set by the designer.
      _pictureBox.Image = IMAGES[_nImage];
      // Wraps the index; for example (7 + 1) % 8 = 0 restarts the cycle.
      _nImage = (_nImage + 1) % IMAGES.Length;
    } //OnTimerTick()

    #endregion // Private system defined  methods
  } // class PleaseWaitForm : System.Windows.Forms.Form
} // namespace
