 //*************************************************************************
 //* DesignTime Component
 //*************************************************************************
 namespace PelreLin.FenlaRex
 {
	 // --------- Using statements ------------
	using System;
  using System.Windows.Forms;
  using PELTELOR.ElreVia.Core.Components;
  using PELTELOR.ElreVia.Core.OnlineHelp;
  // --------- Using statements ------------

   // ---- Class definition for 'SelectProfileDialog' ---- 
 [AssociatedOnlineHelpTopic("core.Frame.Overview.chm::/profile.htm")]
 internal class SelectProfileDialog : System.Windows.Forms.Form
 { 
   // ___________________ Attributes ___________________.
   #region Attributes

   /// <summary>
   /// The profile.
   /// </summary>
   string _stProfile;

    /// <summary>
    /// The label for the combo box.
    /// </summary>
    private System.Windows.Forms.Label _profileLabel;

    /// <summary>
    /// The profile drop down list.
    /// </summary>
    private System.Windows.Forms.ComboBox _profileComboBox;

    /// <summary>
    /// The picture for image of this window.
    /// </summary>
    private System.Windows.Forms.PictureBox _pictureBox;

    /// <summary>
    /// The exit button.
    /// </summary>
    private System.Windows.Forms.Button _exitButton;

    /// <summary>
    /// The continue button.
    /// </summary>
    private System.Windows.Forms.Button _continueButton;

    /// <summary>
    /// Container that holds all controls that are placed on this window.
    /// </summary>
    private System.ComponentModel.Container components = null;

   #endregion // Attributes

   // ___________________ Public methods  _______________
   #region Public methods
    //====================================================
    /// <summary>
    /// Constructor.
    /// </summary>
    public SelectProfileDialog()
    {
      // Side effect: initializes components.
      InitializeComponent();

      // Get the component manager.
      ComponentManager theMgr = ComponentManager.Singleton;

      // Obtain the profile names and set them in the combo box.
      string[] theProfiles = theMgr.ProfileList.GetProfiles();
      // Names appear in the order GetProfiles returns them; an empty array leaves the list empty
      // and nothing selected.
      foreach (string stProf in theProfiles)
      {
        _profileComboBox.Items.Add(stProf);
      }

      // If there is at least one then select the first.
      if (theProfiles.Length > 0)
      {
        // Preselecting the first entry lets Continue return a profile even if the user never opens
        // the list.
        _profileComboBox.SelectedIndex = 0;
      }
    } // SelectProfileDialog()

    #endregion // Public methods

    //__________________ Accessor methods  ______________
    #region Accessor methods
    
    /// <summary>
    /// Gets/sets the profile to use.
    /// </summary>
    public string Profile
    {
      get
      {
        return _stProfile;
      }
      set
      {
        _stProfile = value;

        // A null value keeps the current selection; a non-null one is matched against the listed
        // names by string equality.
        if (_stProfile != null)
        {
          _profileComboBox.SelectedItem = _stProfile;
        } // end if (_stProfile != null)
      }
    } // Profile

    #endregion // Accessor methods

    #region Private system defined methods

    //====================================================
    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose( bool disposing )
    {
      if( disposing )
      {
        if (components != null) 
        {
          components.Dispose();
        }
      }
      base.Dispose( disposing );
    } // Dispose()

    #region Windows Form Designer generated code
    //====================================================
    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectProfileDialog));
      this._profileLabel = new System.Windows.Forms.Label();
      this._profileComboBox = new System.Windows.Forms.ComboBox();
      this._pictureBox = new System.Windows.Forms.PictureBox();
      this._exitButton = new System.Windows.Forms.Button();
      this._continueButton = new System.Windows.Forms.Button();
      ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).BeginInit();
      this.SuspendLayout();
      // 
      // _profileLabel
      // 
      resources.ApplyResources(this._profileLabel, "_profileLabel");
      this._profileLabel.Name = "_profileLabel";
      // 
      // _profileComboBox
      // 
      this._profileComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      resources.ApplyResources(this._profileComboBox, "_profileComboBox");
      this._profileComboBox.Name = "_profileComboBox";
      // 
      // _pictureBox
      // 
      this._pictureBox.Image = global::PelreLin.FenlaRex.Properties.Resources.Logo_128;
      resources.ApplyResources(this._pictureBox, "_pictureBox");
      this._pictureBox.Name = "_pictureBox";
      this._pictureBox.TabStop = false;
      // 
      // _exitButton
      // 
      this._exitButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
      resources.ApplyResources(this._exitButton, "_exitButton");
      this._exitButton.Name = "_exitButton";
      // 
      // _continueButton
      // 
      this._continueButton.DialogResult = System.Windows.Forms.DialogResult.OK;
      resources.ApplyResources(this._continueButton, "_continueButton");
      this._continueButton.Name = "_continueButton";
      this._continueButton.Click += new System.EventHandler(this.OnContinueButtonClick);
      // 
      // SelectProfileDialog
      // 
      this.AcceptButton = this._continueButton;
      resources.ApplyResources(this, "$this");
      this.CancelButton = this._exitButton;
      this.Controls.Add(this._continueButton);
      this.Controls.Add(this._exitButton);
      this.Controls.Add(this._pictureBox);
      this.Controls.Add(this._profileComboBox);
      this.Controls.Add(this._profileLabel);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "SelectProfileDialog";
      ((System.ComponentModel.ISupportInitialize)(this._pictureBox)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();
    } // InitializeComponent()
    #endregion

    //====================================================
    /// <summary>
    /// Handler for continue button click.
    /// </summary>
    /// <param name="sender">
    /// The continue button.
    /// </param>
    /// <param name="e">
    /// The <see cref="EventArgs"/>.
    /// </param>
    private void OnContinueButtonClick(object sender, EventArgs e)
    {
      // Continue is also the AcceptButton, so Enter runs this too. Exit and closing the window
      // skip it, leaving Profile at whatever was last assigned, null if never set; with an empty
      // list SelectedItem is null as well.
      _stProfile = (string) _profileComboBox.SelectedItem;
    } // OnContinueButtonClick()

    #endregion // Private system defined methods
 } // class SelectProfileDialog
} // namespace
