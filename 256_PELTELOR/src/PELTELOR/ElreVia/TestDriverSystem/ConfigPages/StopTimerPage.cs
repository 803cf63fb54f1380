/*
 * Edits the stop-timer settings of a test action through a WinForms page, keeping each control in
 * step with a named string entry in the action's data store. The constructor fills the preset
 * format lists, gets the IEC converter and aligns the layout. Reload copies the stored keys into
 * checkboxes, text boxes and radio buttons, then runs the Update helpers to set which controls are
 * enabled and to refresh the previews. Nearly every input control's Validating event calls
 * OnValidating_SaveAndValidate: Save writes all values back, then Validate asks the action for
 * messages and matches each message name to a control. Save removes a key whenever its checkbox is
 * cleared, so Reload rebuilds each checkbox from whether its key exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.TestManager;
using PELTELOR.ElreVia.TestManager.Editor;
using PELTELOR.ElreVia.TestManager.Storage;
using PELTELOR.ElreVia.TestManager.Validation;

namespace PELTELOR.ElreVia.TestDriverSystem.ConfigPages
{
  /// <summary>
  /// Page for editing the configuration of a "Stop timer" system action.
  /// </summary>
  [AssociatedOnlineHelpTopic("elrevia_test_manager.chm::/_tm_test_action_system_stoptimer.htm")]
  public class StopTimerPage : UserControl, ITestCaseConfiguratorPage2
  {
    #region Initialization

    /// <summary>
    /// Initializes a new instance of the <see cref="StopTimerPage"/> class.
    /// </summary>
    public StopTimerPage()
    {
      // Creates every child control; the action-bound constructor chains here, so the designer
      // fields are set before it uses them.
      this.InitializeComponent();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="StopTimerPage"/> class.
    /// </summary>
    public StopTimerPage(ITestAction action)
      : this()
    {
      // Reload and Validate use the action itself; the data accessor created next handles all key
      // reads and writes in Reload and Save.
      _action = action;
      _dataAccess = Helpers.CreateTestDataAccess(action);

      // Fills the own-format combo boxes with preset patterns; Save stores whatever text these
      // combos hold as OwnTimeFormat or DurationOwnTimeSpan.
      _timeFormatPreviewComboBox.Items.AddRange(Utilities.DATE_TIME_FORMATS);
      _timeSpanPreviewComboBox.Items.AddRange(Utilities.TIME_SPAN_FORMATS);

      // The "as" cast gives null when the converter does not implement IConverterToIEC2; both
      // preview methods then return at once, so the error icons set below are the only feedback on
      // the preview boxes.
      _converter = SystemInstances.LanguageModelMgr.GetConverterToIEC(true, true, DisplayMode.Classic) as IConverterToIEC2;
      if (_converter == null)
      {
        // A negative padding draws the icon over the right edge of the control instead of beside
        // it.
        _errorProvider.SetIconPadding(_timeFormatPreviewTextBox, -20);
        _errorProvider.SetError(_timeFormatPreviewTextBox, Strings.Error_NoInstanceOfIConverterToIEC2);
        _errorProvider.SetIconPadding(_timeSpanPreviewTextBox, -20);
        _errorProvider.SetError(_timeSpanPreviewTextBox, Strings.Error_NoInstanceOfIConverterToIEC2);
      }

      // set column widths of all tables equal. FlowLayoutPanel need a manually width, because
      // TableLayoutPanel uses only preferred width of the controls. However, FlowLayoutPanel
      // should use maximum width or use more than one row. Both is currently not possible, so
      // the FlowLayoutPanel must be excluded and use a manually width.
      this.SuspendLayout();
      // The four tables added here get matching column widths when Update runs; SuspendLayout and
      // ResumeLayout around this block hold back layout until the widths are set.
      ISyncControlWidth sync = ComponentManager.Singleton.CreateInstance<ISyncControlWidth>(Guids.SyncControlWidth);
      sync.AddTable(_tableLayoutPanel);
      sync.AddTable(_logToFileTableLayoutPanel);
      sync.AddTable(_variableTableLayoutPanel);
      sync.AddTable(_durationVariableTableLayoutPanel);
      sync.ExcludeControl(flowLayoutPanel1);
      sync.ExcludeControl(flowLayoutPanel2);
      sync.Update();
      this.ResumeLayout();

      // ErrorProvider: Improve icon position
      _errorProvider.SetIconPadding(_timerNameTextBox, -20);
      // The combo boxes below get a larger negative offset than the text boxes.
      _errorProvider.SetIconPadding(_failIfGreaterThanTextBox, -20);
      _errorProvider.SetIconPadding(_logToFileTextBox, -20);
      _errorProvider.SetIconPadding(_endTimeVariableTextBox, -20);
      _errorProvider.SetIconPadding(_timeFormatPreviewComboBox, -30);
      _errorProvider.SetIconPadding(_durationVariableTextBox, -20);
      _errorProvider.SetIconPadding(_timeSpanPreviewComboBox, -30);
    }
    #endregion Initialization

    #region ITestCaseConfiguratorPage members

    /// <summary>
    /// Not implemented
    /// </summary>
    public string PageName
    {
      // Always null for this page.
      get { return null; }
    }

    /// <summary>
    /// Gets the <see cref="Control"/> object for this page.
    /// Must return the current instance.
    /// </summary>
    public Control Control
    {
      // The framework hosts the page through this property, so it must be the page itself.
      get { return this; }
    }

    /// <summary>
    /// Called by the framework to load the current state of the configuration
    /// </summary>
    public void Reload()
    {
      // Timer name
      _timerNameTextBox.Text = _dataAccess.ReadString("TimerName", string.Empty);

      // Fail if greater than
      _failIfGreaterThanCheckBox.Checked = _dataAccess.Exists("MaxExpectedDuration");
      // The text box is filled only when the key exists; otherwise it keeps its earlier text,
      // which Save ignores while the checkbox is cleared.
      if (_failIfGreaterThanCheckBox.Checked) _failIfGreaterThanTextBox.Text = _dataAccess.ReadString("MaxExpectedDuration", string.Empty);
      // Called directly because setting Checked to its current value raises no CheckedChanged
      // event, so the enabled state could otherwise stay stale.
      UpdateFailIfGreater();

      // Log to file
      _logToFileCheckBox.Checked = _dataAccess.Exists("LogFile");
      if (_logToFileCheckBox.Checked) _logToFileTextBox.Text = _dataAccess.ReadString("LogFile", string.Empty);
      UpdateLogToFile();

      // End time
      _endTimeVariableCheckBox.Checked = _dataAccess.Exists("OutputVariable");
      if (_endTimeVariableCheckBox.Checked)
      {
        _endTimeVariableTextBox.Text = _dataAccess.ReadString("OutputVariable", string.Empty);
        // Format
        DateTimeFormat dateTimeFormat;
        // A missing TimeFormat key defaults to dotNetDateTime. A stored text that is not a known
        // name makes TryParse fail and selects Own format. Parsing is case-sensitive, and a
        // numeric text such as "7" parses even when no member has that value.
        if (Enum.TryParse(_dataAccess.ReadString("TimeFormat", DateTimeFormat.dotNetDateTime.ToString()), out dateTimeFormat))
        {
          switch (dateTimeFormat)
          {
            // The default label shares this branch, so a parsed value that matches no case, such
            // as an undefined number, selects the .NET radio button.
            case DateTimeFormat.dotNetDateTime:
            default:
              _timeFormatDotNetRadioButton.Checked = true;
              break;
            case DateTimeFormat.IECDateAndTime:
              _timeFormatIecDateAndTimeRadioButton.Checked = true;
              break;
            case DateTimeFormat.IECTimeOfDay:
              _timeFormatIecTimeOfDayRadioButton.Checked = true;
              break;
            case DateTimeFormat.OwnFormat:
              _timeFormatOwnFormatRadioButton.Checked = true;
              break;
          }
        }
        else
        {
          _timeFormatOwnFormatRadioButton.Checked = true;
        }
        // OwnTimeFormat is read only in Own format mode, which matches Save writing it only then.
        if (_timeFormatOwnFormatRadioButton.Checked)
          _timeFormatPreviewComboBox.Text = _dataAccess.ReadString("OwnTimeFormat", string.Empty);
      }
      // Both run even when the checkbox is cleared. UpdateEndTimeVariable sets the whole group's
      // Enabled state, then UpdateEndTimeFormat narrows the combo to Own format only and refreshes
      // the preview, so the order matters.
      UpdateEndTimeVariable();
      UpdateEndTimeFormat();

      // Duration
      _durationVariableCheckBox.Checked = _dataAccess.Exists("DurationVariable");
      if (_durationVariableCheckBox.Checked)
      {
        _durationVariableTextBox.Text = _dataAccess.ReadString("DurationVariable", string.Empty);
        // Format
        TimeSpanFormat timeSpanFormat;
        // Same scheme as the end time: a missing key means dotNetTimeSpan, and an unknown name
        // selects Own format.
        if (Enum.TryParse(_dataAccess.ReadString("DurationTimeSpan", TimeSpanFormat.dotNetTimeSpan.ToString()), out timeSpanFormat))
        {
          switch (timeSpanFormat)
          {
            case TimeSpanFormat.dotNetTimeSpan:
            default:
              _timeSpanDotNetRadioButton.Checked = true;
              break;
            case TimeSpanFormat.IECTime:
              _timeSpanIecTimeRadioButton.Checked = true;
              break;
            case TimeSpanFormat.IECLTime:
              _timeSpanIecLTimeRadioButton.Checked = true;
              break;
            case TimeSpanFormat.OwnFormat:
              _timeSpanOwnFormatRadioButton.Checked = true;
              break;
          }
        }
        else
        {
          _timeSpanOwnFormatRadioButton.Checked = true;
        }
        // The own pattern is loaded only when Own format ended up selected, including after a
        // failed parse.
        if (_timeSpanOwnFormatRadioButton.Checked)
        {
          _timeSpanPreviewComboBox.Text = _dataAccess.ReadString("DurationOwnTimeSpan", string.Empty);
        }
      }
      // Same order as for the end time: group enable first, then the combo's narrower rule and the
      // preview.
      UpdateDurationVariable();
      UpdateDurationFormat();

      // Force config of default values to the action.
      if (_action.Configuration.Count == 0)
        this.Save();

      // If Save ran just above because Configuration was empty, it wrote TimerName from the text
      // box and removed each key whose checkbox is cleared. Validation here only paints error
      // icons; its result, message and control are discarded.
      string stMessage;
      Control failedControl;
      this.Validate(out stMessage, out failedControl);
    }

    /// <summary>
    /// Performs the last individual check on the saved configuration.
    /// If successful this method should return <c>true</c>. If false
    /// is returned, the framework will display the <paramref name="stMessage"/>
    /// (if not <c>null</c>) in the "Parameters" to the user. The framework will
    /// then select the control <paramref name="failedControl"/> (if not <c>null</c>)
    /// to the user.
    /// </summary>
    /// <param name="stMessage">[out] message text, can be set to <c>null</c> for no error message</param>
    /// <param name="failedControl">[out] the control that contains the incorrect value</param>
    /// <returns></returns>
    public bool SaveAndValidate(out string stMessage, out Control failedControl)
    {
      stMessage = null;
      failedControl = null;

      // Save has to come first, because Validate inspects the action rather than the controls.
      this.Save();

      return this.Validate(out stMessage, out failedControl);
    }

    /// <summary>
    /// Method to query the availability of an individual <paramref name="commandGuid"/> command.
    /// Return <c>true</c> if the <c>commandGuid</c> command is supported and available
    /// or <c>false</c> if this command is not supported.
    /// If <c>false</c> is returned the <see cref="ExecuteStandardCommand"/> method
    /// willsubsequently not be called with this command by default framework implementations.
    /// </summary>
    /// <param name="commandGuid"></param>
    /// <returns></returns>
    public bool CanExecuteStandardCommand(Guid commandGuid)
    {
      // Returning false means the framework is not expected to call ExecuteStandardCommand, which
      // throws if it is called.
      return false;
    }

    /// <summary>
    /// This method is called by the framework when the <paramref name="commandGuid"/> command was
    /// triggered by the user. This method should return after the command was processed.
    /// </summary>
    /// <param name="commandGuid"></param>
    public void ExecuteStandardCommand(Guid commandGuid)
    {
      throw new InvalidOperationException(Strings.Error_NotSupported);
    }

    #endregion

    #region Execution / End time

    private void _endTimeVariableCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      UpdateEndTimeVariable();
    }

    /// <summary>
    /// Shared by all four time-format radio buttons. CheckedChanged fires for the button being
    /// cleared as well as the one being set, so switching formats rebuilds the preview twice.
    /// </summary>
    private void OnCheckedChanged_TimeFormat(object sender, EventArgs e)
    {
      this.UpdateEndTimeFormat();
    }

    /// <summary>
    /// Fires on every keystroke and on picking a preset, and also when Reload sets Text, so the
    /// preview follows the pattern as it is typed.
    /// </summary>
    private void _timeFormatPreviewComboBox_TextChanged(object sender, EventArgs e)
    {
      this.UpdateEndTimePreview();
    }

    

    #endregion Execution

    #region Duration

    private void _durationVariableCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      UpdateDurationVariable();
    }
    /// <summary>
    /// Shared by all four duration-format radio buttons, with the same double firing on each
    /// switch.
    /// </summary>
    private void OnCheckedChanged_TimeSpan(object sender, EventArgs e)
    {
      UpdateDurationFormat();
    }

    private void _timeSpanPreviewComboBox_TextChanged(object sender, EventArgs e)
    {
      UpdateDurationPreview();
    }

    /// <summary>
    /// Enables every end-time control, the own-format combo included, exactly when the checkbox is
    /// set; Reload then calls UpdateEndTimeFormat to narrow the combo.
    /// </summary>
    private void UpdateEndTimeVariable()
    {
      bool bChecked = _endTimeVariableCheckBox.Checked;
      _endTimeVariableTextBox.Enabled = bChecked;
      _timeFormatDotNetRadioButton.Enabled = bChecked;
      _timeFormatIecDateAndTimeRadioButton.Enabled = bChecked;
      _timeFormatIecTimeOfDayRadioButton.Enabled = bChecked;
      _timeFormatOwnFormatRadioButton.Enabled = bChecked;
      _timeFormatPreviewComboBox.Enabled = bChecked;
      _timeFormatPreviewTextBox.Enabled = bChecked;
    }

    private void UpdateEndTimeFormat()
    {
      // Editable only when both conditions hold; for example, with the checkbox set and IEC
      // date-and-time selected, the combo is disabled.
      _timeFormatPreviewComboBox.Enabled = _endTimeVariableCheckBox.Checked && _timeFormatOwnFormatRadioButton.Checked;
      UpdateEndTimePreview();
    }

    /// <summary>
    /// Updates the text of the end time preview.
    /// </summary>
    private void UpdateEndTimePreview()
    {
      // Without the converter no preview is produced; the constructor has already put an error on
      // this box.
      if (_converter == null) return;

      try
      {
        object result = null;
        // Get selected format
        if (_timeFormatDotNetRadioButton.Checked)
        {
          // Each built-in format converts the current local time, so the preview shows a new value
          // every time it is refreshed.
          result = TestActionBase.ConvertDateTime(_converter, DateTime.Now, DateTimeFormat.dotNetDateTime, null);
        }
        else if (_timeFormatIecDateAndTimeRadioButton.Checked)
        {
          result = TestActionBase.ConvertDateTime(_converter, DateTime.Now, DateTimeFormat.IECDateAndTime, null);
        }
        else if (_timeFormatIecTimeOfDayRadioButton.Checked)
        {
          result = TestActionBase.ConvertDateTime(_converter, DateTime.Now, DateTimeFormat.IECTimeOfDay, null);
        }
        else if (_timeFormatOwnFormatRadioButton.Checked)
        {
          // Try to parse
          if (!string.IsNullOrEmpty(_timeFormatPreviewComboBox.Text))
          {
            // The combo text is passed as the pattern; if the conversion throws, the catch below
            // shows the exception message as an error icon.
            result = TestActionBase.ConvertDateTime(_converter, DateTime.Now, DateTimeFormat.OwnFormat, _timeFormatPreviewComboBox.Text);
          }
          else
          {
            // An empty pattern is not converted; the hint text goes into the preview box and the
            // error icon is cleared.
            result = Strings.Error_SpecifyYourOwnDateTimeFormat;
          }
        }
        else
        {
          // Reached only when none of the four radio buttons is checked.
          result = string.Empty;
        }
        // Strings are shown as they are and other results through ToString; a null result would
        // throw here and be reported by the catch.
        _timeFormatPreviewTextBox.Text = (result is string) ? (string)result : result.ToString();
        // A successful refresh clears any earlier format error on the preview box.
        _errorProvider.SetError(_timeFormatPreviewTextBox, string.Empty);
      }
      catch (Exception e)
      {
        // The exception message is added to the localized prefix, so the user sees why the pattern
        // failed.
        _errorProvider.SetIconPadding(_timeFormatPreviewTextBox, -20);
        _errorProvider.SetError(_timeFormatPreviewTextBox, Strings.Error_FormatDateTime + e.Message);
      }
    }

    /// <summary>
    /// Duration counterpart of UpdateEndTimeVariable, with the same rule that every control follows
    /// the checkbox.
    /// </summary>
    private void UpdateDurationVariable()
    {
      bool bChecked = _durationVariableCheckBox.Checked;
      _durationVariableTextBox.Enabled = bChecked;
      _timeSpanDotNetRadioButton.Enabled = bChecked;
      _timeSpanIecTimeRadioButton.Enabled = bChecked;
      _timeSpanIecLTimeRadioButton.Enabled = bChecked;
      _timeSpanOwnFormatRadioButton.Enabled = bChecked;
      _timeSpanPreviewComboBox.Enabled = bChecked;
      _timeSpanPreviewTextBox.Enabled = bChecked;
    }

    private void UpdateDurationFormat()
    {
      // Same rule as the end time: the combo is editable only with the checkbox set and Own format
      // selected.
      _timeSpanPreviewComboBox.Enabled = _durationVariableCheckBox.Checked && _timeSpanOwnFormatRadioButton.Checked;
      UpdateDurationPreview();
    }

    /// <summary>
    /// Updates the text of the duration preview.
    /// </summary>
    private void UpdateDurationPreview()
    {
      // Returns early without a converter, as the end-time preview does.
      if (_converter == null) return;

      try
      {
        object result = null;
        // Get selected format
        if (_timeSpanDotNetRadioButton.Checked)
        {
          // Every duration format previews the fixed _previewTimeSpan rather than a live value, so
          // this text changes only when the format or pattern changes.
          result = TestActionBase.ConvertTimeSpan(_converter, _previewTimeSpan, TimeSpanFormat.dotNetTimeSpan, null);
        }
        else if (_timeSpanIecTimeRadioButton.Checked)
        {
          result = TestActionBase.ConvertTimeSpan(_converter, _previewTimeSpan, TimeSpanFormat.IECTime, null);
        }
        else if (_timeSpanIecLTimeRadioButton.Checked)
        {
          result = TestActionBase.ConvertTimeSpan(_converter, _previewTimeSpan, TimeSpanFormat.IECLTime, null);
        }
        else if (_timeSpanOwnFormatRadioButton.Checked)
        {
          // Try to parse
          if (!string.IsNullOrEmpty(_timeSpanPreviewComboBox.Text))
          {
            // The typed pattern is applied to the 13 min 24 s sample; a conversion failure is
            // shown through the catch below.
            result = TestActionBase.ConvertTimeSpan(_converter, _previewTimeSpan, TimeSpanFormat.OwnFormat, _timeSpanPreviewComboBox.Text);
          }
          else
          {
            // An empty pattern shows the hint text instead of converting.
            result = Strings.Error_SpecifyYourOwnTimeSpanFormat;
          }
        }
        else
        {
          result = string.Empty;
        }
        // Same display rule as the end-time preview: strings as they are, anything else through
        // ToString.
        _timeSpanPreviewTextBox.Text = (result is string) ? (string)result : result.ToString();
        _errorProvider.SetError(_timeSpanPreviewTextBox, string.Empty);
      }
      catch (Exception e)
      {
        _errorProvider.SetIconPadding(_timeSpanPreviewTextBox, -20);
        // The localized prefix plus the exception message becomes the icon's tooltip on the
        // preview box.
        _errorProvider.SetError(_timeSpanPreviewTextBox, Strings.Error_FormatTimeSpan + e.Message);
      }
    }
    #endregion Duration

    #region Other

    private void _failIfGreaterThanCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      UpdateFailIfGreater();
    }

    private void UpdateFailIfGreater()
    {
      // The threshold text box is editable only while its checkbox is set; Save ignores its text
      // otherwise.
      _failIfGreaterThanTextBox.Enabled = _failIfGreaterThanCheckBox.Checked;
    }

    private void _logToFileCheckBox_CheckedChanged(object sender, EventArgs e)
    {
      UpdateLogToFile();
    }

    /// <summary>
    /// Updates the Log to file options
    /// </summary>
    private void UpdateLogToFile()
    {
      // Both the path box and the browse button follow the checkbox.
      _logToFileTextBox.Enabled = _logToFileCheckBox.Checked;
      _logToFileButton.Enabled = _logToFileCheckBox.Checked;
    }

    private void _logToFileButton_Click(object sender, EventArgs e)
    {
      OpenFileDialog dialog = new OpenFileDialog();
      dialog.Filter = Strings.FileFilter_LogToFile;
      // Pre-fills the dialog with the current path so it opens on that file.
      if (!string.IsNullOrEmpty(_logToFileTextBox.Text))
        dialog.FileName = _logToFileTextBox.Text;
      
      // The application's frame form is the dialog's owner.
      if (dialog.ShowDialog(SystemInstances.FrameForm) == DialogResult.OK)
      {
        _logToFileTextBox.Text = dialog.FileName;
        // Setting Text in code raises no Validating event, so the save and validation are
        // triggered here; otherwise the chosen file would stay unsaved until focus leaves the text
        // box.
        OnValidating_SaveAndValidate(this, new CancelEventArgs());
      }
    }
    #endregion Other

    #region Save and validate configuration
    /// <summary>
    /// Saves all values to the configuration.
    /// </summary>
    public void Save()
    {
      // Timer name
      _dataAccess.UpdateString("TimerName", _timerNameTextBox.Text);

      // Fail if greater than
      if (_failIfGreaterThanCheckBox.Checked)
        _dataAccess.UpdateString("MaxExpectedDuration", _failIfGreaterThanTextBox.Text);
      else
        _dataAccess.Remove("MaxExpectedDuration");

      // Log to file
      if (_logToFileCheckBox.Checked)
        _dataAccess.UpdateString("LogFile", _logToFileTextBox.Text);
      else
        _dataAccess.Remove("LogFile");

      // Get end time
      if (_endTimeVariableCheckBox.Checked)
      {
        // The variable name is written even when empty; validation is left to report it.
        _dataAccess.UpdateString("OutputVariable", _endTimeVariableTextBox.Text);
        // Get selected format
        DateTimeFormat result = DateTimeFormat.OwnFormat;
        // Each branch assigns the enum, and with no button checked the final else falls back to
        // dotNetDateTime, so the OwnFormat starting value is always overwritten.
        if (_timeFormatDotNetRadioButton.Checked)
        {
          result = DateTimeFormat.dotNetDateTime;
        }
        else if (_timeFormatIecDateAndTimeRadioButton.Checked)
        {
          result = DateTimeFormat.IECDateAndTime;
        }
        else if (_timeFormatIecTimeOfDayRadioButton.Checked)
        {
          result = DateTimeFormat.IECTimeOfDay;
        }
        else if (_timeFormatOwnFormatRadioButton.Checked)
        {
          result = DateTimeFormat.OwnFormat;
        }
        else
        {
          result = DateTimeFormat.dotNetDateTime;
        }
        // Stored as the enum name, for example "IECTimeOfDay", which Reload's Enum.TryParse reads
        // back.
        _dataAccess.UpdateString("TimeFormat", result.ToString());
        // Own format
        if (result == DateTimeFormat.OwnFormat)
        {
          // With any other format selected this key is neither written nor removed, and Reload
          // then ignores it.
          _dataAccess.UpdateString("OwnTimeFormat", _timeFormatPreviewComboBox.Text);
        }
      }
      else
      {
        // Clearing the checkbox removes the variable and both format keys, so Reload finds no
        // OutputVariable and leaves the checkbox cleared.
        _dataAccess.Remove("OutputVariable");
        _dataAccess.Remove("TimeFormat");
        _dataAccess.Remove("OwnTimeFormat");
      }

      // Get duration
      if (_durationVariableCheckBox.Checked)
      {
        // Written even when empty, as OutputVariable is.
        _dataAccess.UpdateString("DurationVariable", _durationVariableTextBox.Text);
        // Get selected format
        TimeSpanFormat result = TimeSpanFormat.OwnFormat;
        // Same mapping as the end time; with no button checked, dotNetTimeSpan is stored.
        if (_timeSpanDotNetRadioButton.Checked)
        {
          result = TimeSpanFormat.dotNetTimeSpan;
        }
        else if (_timeSpanIecTimeRadioButton.Checked)
        {
          result = TimeSpanFormat.IECTime;
        }
        else if (_timeSpanIecLTimeRadioButton.Checked)
        {
          result = TimeSpanFormat.IECLTime;
        }
        else if (_timeSpanOwnFormatRadioButton.Checked)
        {
          result = TimeSpanFormat.OwnFormat;
        }
        else
        {
          result = TimeSpanFormat.dotNetTimeSpan;
        }
        // Stored as the enum name, such as "IECLTime", for Reload to parse.
        _dataAccess.UpdateString("DurationTimeSpan", result.ToString());
        // Own format
        if (result == TimeSpanFormat.OwnFormat)
        {
          _dataAccess.UpdateString("DurationOwnTimeSpan", _timeSpanPreviewComboBox.Text);
        }
      }
      else
      {
        // All three duration keys are removed together, so a later Reload shows the duration group
        // as off.
        _dataAccess.Remove("DurationVariable");
        _dataAccess.Remove("DurationTimeSpan");
        _dataAccess.Remove("DurationOwnTimeSpan");
      }
    }

    /// <summary>
    /// Property on wheter the save operation is allowed or not.
    /// If it returns <c>false</c>, the save operation will be cancelled after this page.
    /// If it returns <c>true</c>, further pages and controls will be asked by the framework if saving is allowed.
    /// </summary>
    public bool CanSave
    {
      // Always true, so this page never blocks a save.
      get { return true; }
    }

    /// <summary>
    /// Validate the configuration of this dialog against <see cref="ITestAction.Validate"/> or <see cref="TestRunner.ValidateConfiguration(ITestAction)"/>.
    /// </summary>
    /// <param name="stMessage">If validation fails, an error message is returned.</param>
    /// <param name="failedControl">If validation fails, the input Control is returned.</param>
    /// <returns>TRUE: Validation succeeded.<br/>FALSE: Validation failed and the error message and the failing control is returned in the output parameter.</returns>
    private bool Validate(out string stMessage, out Control failedControl)
    {
      // Both outputs stay null unless a message maps to a control below.
      stMessage = null;
      failedControl = null;

      // clear all errors
      _errorProvider.SetError(_timerNameTextBox, "");
      _errorProvider.SetError(_failIfGreaterThanTextBox, "");
      _errorProvider.SetError(_logToFileTextBox, "");
      _errorProvider.SetError(_endTimeVariableTextBox, "");
      _errorProvider.SetError(_timeFormatOwnFormatRadioButton, "");
      _errorProvider.SetError(_timeFormatPreviewComboBox, "");
      _errorProvider.SetError(_durationVariableTextBox, "");
      _errorProvider.SetError(_timeSpanOwnFormatRadioButton, "");
      _errorProvider.SetError(_timeSpanPreviewComboBox, "");

      ICollection<IMessage> validationMessages;


      // Actions that implement IValidateableObject validate themselves and expose their messages;
      // any other action is checked through the shared TestRunner instance.
      IValidateableObject validateableObject = _action as IValidateableObject;
      if (validateableObject != null)
      {
        validateableObject.Validate();
        validationMessages = validateableObject.ValidationMessages;
      }
      else
      {
        validationMessages = TestRunner.Instance.ValidateConfiguration(_action);
      }

      // Null and empty both count as success, which leaves every icon cleared above.
      if (validationMessages == null || validationMessages.Count == 0)
      {
        return true;
      }
      else
      {
        foreach (IMessage message in validationMessages)
        {
          // Messages that are not IConfigurationMessage are skipped, as are names that match no
          // case below; neither affects the result.
          IConfigurationMessage ctmMessage = message as IConfigurationMessage;
          if (ctmMessage == null) continue;
          // Name carries the configuration key that Save writes, so each case sends the message to
          // the control that holds that key's value.
          switch (ctmMessage.Name)
          {
            // Timer name
            case "TimerName":
              {
                // Only the first mapped message fills stMessage and failedControl, but every
                // mapped message sets its icon; if one control gets two messages, the later text
                // replaces the earlier one.
                if (failedControl == null)
                {
                  stMessage = ctmMessage.Text;
                  failedControl = _timerNameTextBox;
                }
                _errorProvider.SetError(_timerNameTextBox, ctmMessage.Text);
              }
              break;
            // Fail if greater than
            case "MaxExpectedDuration":
              {
                if (failedControl == null)
                {
                  stMessage = ctmMessage.Text;
                  failedControl = _failIfGreaterThanTextBox;
                }
                _errorProvider.SetError(_failIfGreaterThanTextBox, ctmMessage.Text);
              }
              break;
            // Log to file
            case "LogFile":
              {
                if (failedControl == null)
                {
                  stMessage = ctmMessage.Text;
                  failedControl = _logToFileTextBox;
                }
                _errorProvider.SetError(_logToFileTextBox, ctmMessage.Text);
              }
              break;
            // End time
            case "OutputVariable":
              {
                if (failedControl == null)
                {
                  stMessage = ctmMessage.Text;
                  failedControl = _endTimeVariableTextBox;
                }
                _errorProvider.SetError(_endTimeVariableTextBox, ctmMessage.Text);
              }
              break;
            case "TimeFormat":
              {
                if (failedControl == null)
                {
                  stMessage = ctmMessage.Text;
                  // Format-choice errors are shown on the Own format radio button, whichever
                  // format is selected.
                  failedControl = _timeFormatOwnFormatRadioButton;
                }
                _errorProvider.SetError(_timeFormatOwnFormatRadioButton, ctmMessage.Text);
              }
              break;
            case "OwnTimeFormat":
              {
                if (failedControl == null)
                {
                  stMessage = ctmMessage.Text;
                  failedControl = _timeFormatPreviewComboBox;
                }
                _errorProvider.SetError(_timeFormatPreviewComboBox, ctmMessage.Text);
              }
              break;
            // Duration
            case "DurationVariable":
              {
                if (failedControl == null)
                {
                  stMessage = ctmMessage.Text;
                  failedControl = _durationVariableTextBox;
                }
                _errorProvider.SetError(_durationVariableTextBox, ctmMessage.Text);
              }
              break;
            case "DurationTimeSpan":
              {
                if (failedControl == null)
                {
                  stMessage = ctmMessage.Text;
                  // As for the end time, duration-format errors are shown on the Own format radio
                  // button.
                  failedControl = _timeSpanOwnFormatRadioButton;
                }
                _errorProvider.SetError(_timeSpanOwnFormatRadioButton, ctmMessage.Text);
              }
              break;
            case "DurationOwnTimeSpan":
              {
                if (failedControl == null)
                {
                  stMessage = ctmMessage.Text;
                  failedControl = _timeSpanPreviewComboBox;
                }
                _errorProvider.SetError(_timeSpanPreviewComboBox, ctmMessage.Text);
              }
              break;
          }
        }
        // Fails only when at least one message mapped to a control. For example, two messages
        // whose names match no case give true.
        return failedControl == null;
      }

    }

    /// <summary>
    /// Event handler to save the configuration when the user is leaving the control.
    /// This performs the inline-validation.
    /// </summary>
    private void OnValidating_SaveAndValidate(object sender, CancelEventArgs e)
    {
      // The result and outputs are discarded; any error appears only as an icon through the error
      // provider.
      string stMessage; Control failedControl;
      this.SaveAndValidate(out stMessage, out failedControl);
      // This is an inline-validation. There's no need to set e.Cancel to false
    }
    #endregion

    #region Private

    /// <summary>
    /// A fixed sample of 13 minutes 24 seconds, used only by the duration preview.
    /// </summary>
    private readonly TimeSpan _previewTimeSpan = new TimeSpan(0, 13, 24);

    private readonly ITestAction _action;
    private readonly ITestDataAccess _dataAccess;
    /// <summary>
    /// Assigned only in the constructor; null turns off both previews.
    /// </summary>
    private IConverterToIEC2 _converter;
    #endregion Private

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      // components owns the ErrorProvider and ToolTip created in InitializeComponent, so disposing
      // it releases them.
      if (disposing && (components != null))
        components.Dispose();
      base.Dispose(disposing);
    }

    #region Designer-generated code

    /// <summary>
    /// Builds the control tree. Every input control except the browse button and the read-only
    /// preview boxes has its Validating event wired to OnValidating_SaveAndValidate, and both Own
    /// format radio buttons start checked.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(StopTimerPage));
      this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this._nameLlabel = new System.Windows.Forms.Label();
      this._timerNameTextBox = new System.Windows.Forms.TextBox();
      this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
      this._toolTip = new System.Windows.Forms.ToolTip(this.components);
      this._mainPanel = new System.Windows.Forms.Panel();
      this._logToFileTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this._logToFileCheckBox = new System.Windows.Forms.CheckBox();
      this._logToFileTextBox = new System.Windows.Forms.TextBox();
      this._logToFileButton = new System.Windows.Forms.Button();
      this._failIfGreaterThanTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this._failIfGreaterThanCheckBox = new System.Windows.Forms.CheckBox();
      this._failIfGreaterThanTextBox = new System.Windows.Forms.TextBox();
      this._durationGroupBox = new System.Windows.Forms.GroupBox();
      this._durationVariableTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this._durationVariableCheckBox = new System.Windows.Forms.CheckBox();
      this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
      this._timeSpanDotNetRadioButton = new System.Windows.Forms.RadioButton();
      this._timeSpanIecTimeRadioButton = new System.Windows.Forms.RadioButton();
      this._timeSpanIecLTimeRadioButton = new System.Windows.Forms.RadioButton();
      this._timeSpanOwnFormatRadioButton = new System.Windows.Forms.RadioButton();
      this._timeSpanPreviewComboBox = new System.Windows.Forms.ComboBox();
      this._timeSpanPreviewTextBox = new System.Windows.Forms.TextBox();
      this._durationVariableTextBox = new System.Windows.Forms.TextBox();
      this._timeSpanPreviewLabel = new System.Windows.Forms.Label();
      this._endTimeGroupBox = new System.Windows.Forms.GroupBox();
      this._variableTableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
      this._endTimeVariableCheckBox = new System.Windows.Forms.CheckBox();
      this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
      this._timeFormatDotNetRadioButton = new System.Windows.Forms.RadioButton();
      this._timeFormatIecDateAndTimeRadioButton = new System.Windows.Forms.RadioButton();
      this._timeFormatIecTimeOfDayRadioButton = new System.Windows.Forms.RadioButton();
      this._timeFormatOwnFormatRadioButton = new System.Windows.Forms.RadioButton();
      this._timeFormatPreviewComboBox = new System.Windows.Forms.ComboBox();
      this._timeFormatPreviewTextBox = new System.Windows.Forms.TextBox();
      this._endTimeVariableTextBox = new System.Windows.Forms.TextBox();
      this._timeFormatPreviewLabel = new System.Windows.Forms.Label();
      this._tableLayoutPanel.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
      this._mainPanel.SuspendLayout();
      this._logToFileTableLayoutPanel.SuspendLayout();
      this._failIfGreaterThanTableLayoutPanel.SuspendLayout();
      this._durationGroupBox.SuspendLayout();
      this._durationVariableTableLayoutPanel.SuspendLayout();
      this.flowLayoutPanel2.SuspendLayout();
      this._endTimeGroupBox.SuspendLayout();
      this._variableTableLayoutPanel.SuspendLayout();
      this.flowLayoutPanel1.SuspendLayout();
      this.SuspendLayout();
      // 
      // _tableLayoutPanel
      // 
      resources.ApplyResources(this._tableLayoutPanel, "_tableLayoutPanel");
      this._tableLayoutPanel.Controls.Add(this._nameLlabel, 0, 0);
      this._tableLayoutPanel.Controls.Add(this._timerNameTextBox, 1, 0);
      this._tableLayoutPanel.Name = "_tableLayoutPanel";
      // 
      // _nameLlabel
      // 
      resources.ApplyResources(this._nameLlabel, "_nameLlabel");
      this._nameLlabel.Name = "_nameLlabel";
      // 
      // _timerNameTextBox
      // 
      resources.ApplyResources(this._timerNameTextBox, "_timerNameTextBox");
      this._timerNameTextBox.Name = "_timerNameTextBox";
      this._timerNameTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
      // 
      // _errorProvider
      // 
      this._errorProvider.BlinkStyle = System.Windows.Forms.ErrorBlinkStyle.NeverBlink;
      this._errorProvider.ContainerControl = this;
      // 
      // _mainPanel
      // 
      resources.ApplyResources(this._mainPanel, "_mainPanel");
      this._mainPanel.Controls.Add(this._logToFileTableLayoutPanel);
      this._mainPanel.Controls.Add(this._failIfGreaterThanTableLayoutPanel);
      this._mainPanel.Controls.Add(this._tableLayoutPanel);
      this._mainPanel.Name = "_mainPanel";
      // 
      // _logToFileTableLayoutPanel
      // 
      resources.ApplyResources(this._logToFileTableLayoutPanel, "_logToFileTableLayoutPanel");
      this._logToFileTableLayoutPanel.Controls.Add(this._logToFileCheckBox, 0, 0);
      this._logToFileTableLayoutPanel.Controls.Add(this._logToFileTextBox, 1, 0);
      this._logToFileTableLayoutPanel.Controls.Add(this._logToFileButton, 2, 0);
      this._logToFileTableLayoutPanel.Name = "_logToFileTableLayoutPanel";
      // 
      // _logToFileCheckBox
      // 
      resources.ApplyResources(this._logToFileCheckBox, "_logToFileCheckBox");
      this._logToFileCheckBox.Name = "_logToFileCheckBox";
      this._logToFileCheckBox.UseVisualStyleBackColor = true;
      this._logToFileCheckBox.CheckedChanged += new System.EventHandler(this._logToFileCheckBox_CheckedChanged);
      this._logToFileCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
      // 
      // _logToFileTextBox
      // 
      resources.ApplyResources(this._logToFileTextBox, "_logToFileTextBox");
      this._logToFileTextBox.Name = "_logToFileTextBox";
      this._logToFileTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
      // 
      // _logToFileButton
      // 
      resources.ApplyResources(this._logToFileButton, "_logToFileButton");
      this._logToFileButton.Name = "_logToFileButton";
      this._logToFileButton.UseVisualStyleBackColor = true;
      this._logToFileButton.Click += new System.EventHandler(this._logToFileButton_Click);
      // 
      // _failIfGreaterThanTableLayoutPanel
      // 
      resources.ApplyResources(this._failIfGreaterThanTableLayoutPanel, "_failIfGreaterThanTableLayoutPanel");
      this._failIfGreaterThanTableLayoutPanel.Controls.Add(this._failIfGreaterThanCheckBox, 0, 0);
      this._failIfGreaterThanTableLayoutPanel.Controls.Add(this._failIfGreaterThanTextBox, 1, 0);
      this._failIfGreaterThanTableLayoutPanel.Name = "_failIfGreaterThanTableLayoutPanel";
      // 
      // _failIfGreaterThanCheckBox
      // 
      resources.ApplyResources(this._failIfGreaterThanCheckBox, "_failIfGreaterThanCheckBox");
      this._failIfGreaterThanCheckBox.Name = "_failIfGreaterThanCheckBox";
      this._failIfGreaterThanCheckBox.UseVisualStyleBackColor = true;
      this._failIfGreaterThanCheckBox.CheckedChanged += new System.EventHandler(this._failIfGreaterThanCheckBox_CheckedChanged);
      this._failIfGreaterThanCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
      // 
      // _failIfGreaterThanTextBox
      // 
      resources.ApplyResources(this._failIfGreaterThanTextBox, "_failIfGreaterThanTextBox");
      this._failIfGreaterThanTextBox.Name = "_failIfGreaterThanTextBox";
      this._failIfGreaterThanTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
      // 
      // _durationGroupBox
      // 
      resources.ApplyResources(this._durationGroupBox, "_durationGroupBox");
      this._durationGroupBox.Controls.Add(this._durationVariableTableLayoutPanel);
      this._durationGroupBox.Name = "_durationGroupBox";
      this._durationGroupBox.TabStop = false;
      // 
      // _durationVariableTableLayoutPanel
      // 
      resources.ApplyResources(this._durationVariableTableLayoutPanel, "_durationVariableTableLayoutPanel");
      this._durationVariableTableLayoutPanel.Controls.Add(this._durationVariableCheckBox, 0, 0);
      this._durationVariableTableLayoutPanel.Controls.Add(this.flowLayoutPanel2, 0, 1);
      this._durationVariableTableLayoutPanel.Controls.Add(this._timeSpanPreviewComboBox, 1, 2);
      this._durationVariableTableLayoutPanel.Controls.Add(this._timeSpanPreviewTextBox, 1, 3);
      this._durationVariableTableLayoutPanel.Controls.Add(this._durationVariableTextBox, 1, 0);
      this._durationVariableTableLayoutPanel.Controls.Add(this._timeSpanPreviewLabel, 0, 2);
      this._durationVariableTableLayoutPanel.Name = "_durationVariableTableLayoutPanel";
      // 
      // _durationVariableCheckBox
      // 
      resources.ApplyResources(this._durationVariableCheckBox, "_durationVariableCheckBox");
      this._durationVariableCheckBox.Name = "_durationVariableCheckBox";
      this._durationVariableCheckBox.UseVisualStyleBackColor = true;
      this._durationVariableCheckBox.CheckedChanged += new System.EventHandler(this._durationVariableCheckBox_CheckedChanged);
      this._durationVariableCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
      // 
      // flowLayoutPanel2
      // 
      resources.ApplyResources(this.flowLayoutPanel2, "flowLayoutPanel2");
      this._durationVariableTableLayoutPanel.SetColumnSpan(this.flowLayoutPanel2, 2);
      this.flowLayoutPanel2.Controls.Add(this._timeSpanDotNetRadioButton);
      this.flowLayoutPanel2.Controls.Add(this._timeSpanIecTimeRadioButton);
      this.flowLayoutPanel2.Controls.Add(this._timeSpanIecLTimeRadioButton);
      this.flowLayoutPanel2.Controls.Add(this._timeSpanOwnFormatRadioButton);
      this.flowLayoutPanel2.Name = "flowLayoutPanel2";
      // 
      // _timeSpanDotNetRadioButton
      // 
      resources.ApplyResources(this._timeSpanDotNetRadioButton, "_timeSpanDotNetRadioButton");
      this._timeSpanDotNetRadioButton.Name = "_timeSpanDotNetRadioButton";
      this._timeSpanDotNetRadioButton.UseVisualStyleBackColor = true;
      this._timeSpanDotNetRadioButton.CheckedChanged += new System.EventHandler(this.OnCheckedChanged_TimeSpan);
      this._timeSpanDotNetRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
      // 
      // _timeSpanIecTimeRadioButton
      // 
      resources.ApplyResources(this._timeSpanIecTimeRadioButton, "_timeSpanIecTimeRadioButton");
      this._timeSpanIecTimeRadioButton.Name = "_timeSpanIecTimeRadioButton";
      this._timeSpanIecTimeRadioButton.UseVisualStyleBackColor = true;
      this._timeSpanIecTimeRadioButton.CheckedChanged += new System.EventHandler(this.OnCheckedChanged_TimeSpan);
      this._timeSpanIecTimeRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
      // 
      // _timeSpanIecLTimeRadioButton
      // 
      resources.ApplyResources(this._timeSpanIecLTimeRadioButton, "_timeSpanIecLTimeRadioButton");
      this._timeSpanIecLTimeRadioButton.Name = "_timeSpanIecLTimeRadioButton";
      this._timeSpanIecLTimeRadioButton.UseVisualStyleBackColor = true;
      this._timeSpanIecLTimeRadioButton.CheckedChanged += new System.EventHandler(this.OnCheckedChanged_TimeSpan);
      this._timeSpanIecLTimeRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
      // 
      // _timeSpanOwnFormatRadioButton
      // 
      resources.ApplyResources(this._timeSpanOwnFormatRadioButton, "_timeSpanOwnFormatRadioButton");
      this._timeSpanOwnFormatRadioButton.Checked = true;
      this._timeSpanOwnFormatRadioButton.Name = "_timeSpanOwnFormatRadioButton";
      this._timeSpanOwnFormatRadioButton.TabStop = true;
      this._timeSpanOwnFormatRadioButton.UseVisualStyleBackColor = true;
      this._timeSpanOwnFormatRadioButton.CheckedChanged += new System.EventHandler(this.OnCheckedChanged_TimeSpan);
      this._timeSpanOwnFormatRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
      // 
      // _timeSpanPreviewComboBox
      // 
      resources.ApplyResources(this._timeSpanPreviewComboBox, "_timeSpanPreviewComboBox");
      this._timeSpanPreviewComboBox.FormattingEnabled = true;
      this._timeSpanPreviewComboBox.Name = "_timeSpanPreviewComboBox";
      this._timeSpanPreviewComboBox.TextChanged += new System.EventHandler(this._timeSpanPreviewComboBox_TextChanged);
      this._timeSpanPreviewComboBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
      // 
      // _timeSpanPreviewTextBox
      // 
      resources.ApplyResources(this._timeSpanPreviewTextBox, "_timeSpanPreviewTextBox");
      this._timeSpanPreviewTextBox.Name = "_timeSpanPreviewTextBox";
      this._timeSpanPreviewTextBox.ReadOnly = true;
      // 
      // _durationVariableTextBox
      // 
      resources.ApplyResources(this._durationVariableTextBox, "_durationVariableTextBox");
      this._durationVariableTextBox.Name = "_durationVariableTextBox";
      this._durationVariableTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
      // 
      // _timeSpanPreviewLabel
      // 
      resources.ApplyResources(this._timeSpanPreviewLabel, "_timeSpanPreviewLabel");
      this._timeSpanPreviewLabel.Name = "_timeSpanPreviewLabel";
      // 
      // _endTimeGroupBox
      // 
      resources.ApplyResources(this._endTimeGroupBox, "_endTimeGroupBox");
      this._endTimeGroupBox.Controls.Add(this._variableTableLayoutPanel);
      this._endTimeGroupBox.Name = "_endTimeGroupBox";
      this._endTimeGroupBox.TabStop = false;
      // 
      // _variableTableLayoutPanel
      // 
      resources.ApplyResources(this._variableTableLayoutPanel, "_variableTableLayoutPanel");
      this._variableTableLayoutPanel.Controls.Add(this._endTimeVariableCheckBox, 0, 0);
      this._variableTableLayoutPanel.Controls.Add(this.flowLayoutPanel1, 0, 1);
      this._variableTableLayoutPanel.Controls.Add(this._timeFormatPreviewComboBox, 1, 2);
      this._variableTableLayoutPanel.Controls.Add(this._timeFormatPreviewTextBox, 1, 3);
      this._variableTableLayoutPanel.Controls.Add(this._endTimeVariableTextBox, 1, 0);
      this._variableTableLayoutPanel.Controls.Add(this._timeFormatPreviewLabel, 0, 2);
      this._variableTableLayoutPanel.Name = "_variableTableLayoutPanel";
      // 
      // _endTimeVariableCheckBox
      // 
      resources.ApplyResources(this._endTimeVariableCheckBox, "_endTimeVariableCheckBox");
      this._endTimeVariableCheckBox.Name = "_endTimeVariableCheckBox";
      this._endTimeVariableCheckBox.UseVisualStyleBackColor = true;
      this._endTimeVariableCheckBox.CheckedChanged += new System.EventHandler(this._endTimeVariableCheckBox_CheckedChanged);
      this._endTimeVariableCheckBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
      // 
      // flowLayoutPanel1
      // 
      resources.ApplyResources(this.flowLayoutPanel1, "flowLayoutPanel1");
      this._variableTableLayoutPanel.SetColumnSpan(this.flowLayoutPanel1, 2);
      this.flowLayoutPanel1.Controls.Add(this._timeFormatDotNetRadioButton);
      this.flowLayoutPanel1.Controls.Add(this._timeFormatIecDateAndTimeRadioButton);
      this.flowLayoutPanel1.Controls.Add(this._timeFormatIecTimeOfDayRadioButton);
      this.flowLayoutPanel1.Controls.Add(this._timeFormatOwnFormatRadioButton);
      this.flowLayoutPanel1.Name = "flowLayoutPanel1";
      // 
      // _timeFormatDotNetRadioButton
      // 
      resources.ApplyResources(this._timeFormatDotNetRadioButton, "_timeFormatDotNetRadioButton");
      this._timeFormatDotNetRadioButton.Name = "_timeFormatDotNetRadioButton";
      this._timeFormatDotNetRadioButton.UseVisualStyleBackColor = true;
      this._timeFormatDotNetRadioButton.CheckedChanged += new System.EventHandler(this.OnCheckedChanged_TimeFormat);
      this._timeFormatDotNetRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
      // 
      // _timeFormatIecDateAndTimeRadioButton
      // 
      resources.ApplyResources(this._timeFormatIecDateAndTimeRadioButton, "_timeFormatIecDateAndTimeRadioButton");
      this._timeFormatIecDateAndTimeRadioButton.Name = "_timeFormatIecDateAndTimeRadioButton";
      this._timeFormatIecDateAndTimeRadioButton.UseVisualStyleBackColor = true;
      this._timeFormatIecDateAndTimeRadioButton.CheckedChanged += new System.EventHandler(this.OnCheckedChanged_TimeFormat);
      this._timeFormatIecDateAndTimeRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
      // 
      // _timeFormatIecTimeOfDayRadioButton
      // 
      resources.ApplyResources(this._timeFormatIecTimeOfDayRadioButton, "_timeFormatIecTimeOfDayRadioButton");
      this._timeFormatIecTimeOfDayRadioButton.Name = "_timeFormatIecTimeOfDayRadioButton";
      this._timeFormatIecTimeOfDayRadioButton.UseVisualStyleBackColor = true;
      this._timeFormatIecTimeOfDayRadioButton.CheckedChanged += new System.EventHandler(this.OnCheckedChanged_TimeFormat);
      this._timeFormatIecTimeOfDayRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
      // 
      // _timeFormatOwnFormatRadioButton
      // 
      resources.ApplyResources(this._timeFormatOwnFormatRadioButton, "_timeFormatOwnFormatRadioButton");
      this._timeFormatOwnFormatRadioButton.Checked = true;
      this._timeFormatOwnFormatRadioButton.Name = "_timeFormatOwnFormatRadioButton";
      this._timeFormatOwnFormatRadioButton.TabStop = true;
      this._timeFormatOwnFormatRadioButton.UseVisualStyleBackColor = true;
      this._timeFormatOwnFormatRadioButton.CheckedChanged += new System.EventHandler(this.OnCheckedChanged_TimeFormat);
      this._timeFormatOwnFormatRadioButton.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
      // 
      // _timeFormatPreviewComboBox
      // 
      resources.ApplyResources(this._timeFormatPreviewComboBox, "_timeFormatPreviewComboBox");
      this._timeFormatPreviewComboBox.FormattingEnabled = true;
      this._timeFormatPreviewComboBox.Name = "_timeFormatPreviewComboBox";
      this._timeFormatPreviewComboBox.TextChanged += new System.EventHandler(this._timeFormatPreviewComboBox_TextChanged);
      this._timeFormatPreviewComboBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
      // 
      // _timeFormatPreviewTextBox
      // 
      resources.ApplyResources(this._timeFormatPreviewTextBox, "_timeFormatPreviewTextBox");
      this._timeFormatPreviewTextBox.Name = "_timeFormatPreviewTextBox";
      this._timeFormatPreviewTextBox.ReadOnly = true;
      // 
      // _endTimeVariableTextBox
      // 
      resources.ApplyResources(this._endTimeVariableTextBox, "_endTimeVariableTextBox");
      this._endTimeVariableTextBox.Name = "_endTimeVariableTextBox";
      this._endTimeVariableTextBox.Validating += new System.ComponentModel.CancelEventHandler(this.OnValidating_SaveAndValidate);
      // 
      // _timeFormatPreviewLabel
      // 
      resources.ApplyResources(this._timeFormatPreviewLabel, "_timeFormatPreviewLabel");
      this._timeFormatPreviewLabel.Name = "_timeFormatPreviewLabel";
      // 
      // $this
      // 
      resources.ApplyResources(this, "$this");
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.Controls.Add(this._durationGroupBox);
      this.Controls.Add(this._endTimeGroupBox);
      this.Controls.Add(this._mainPanel);
      this.Name = "StopTimerPage";
      this._tableLayoutPanel.ResumeLayout(false);
      this._tableLayoutPanel.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
      this._mainPanel.ResumeLayout(false);
      this._mainPanel.PerformLayout();
      this._logToFileTableLayoutPanel.ResumeLayout(false);
      this._logToFileTableLayoutPanel.PerformLayout();
      this._failIfGreaterThanTableLayoutPanel.ResumeLayout(false);
      this._failIfGreaterThanTableLayoutPanel.PerformLayout();
      this._durationGroupBox.ResumeLayout(false);
      this._durationGroupBox.PerformLayout();
      this._durationVariableTableLayoutPanel.ResumeLayout(false);
      this._durationVariableTableLayoutPanel.PerformLayout();
      this.flowLayoutPanel2.ResumeLayout(false);
      this.flowLayoutPanel2.PerformLayout();
      this._endTimeGroupBox.ResumeLayout(false);
      this._endTimeGroupBox.PerformLayout();
      this._variableTableLayoutPanel.ResumeLayout(false);
      this._variableTableLayoutPanel.PerformLayout();
      this.flowLayoutPanel1.ResumeLayout(false);
      this.flowLayoutPanel1.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    /// <summary>
    /// Container that owns the ErrorProvider and the ToolTip.
    /// </summary>
    private System.ComponentModel.IContainer components;
    private System.Windows.Forms.TableLayoutPanel _tableLayoutPanel;
    private System.Windows.Forms.Label _nameLlabel;
    private System.Windows.Forms.TextBox _timerNameTextBox;
    /// <summary>
    /// Shows the validation and preview errors for each control, with blinking turned off.
    /// </summary>
    private System.Windows.Forms.ErrorProvider _errorProvider;
    private System.Windows.Forms.ToolTip _toolTip;
    private System.Windows.Forms.GroupBox _durationGroupBox;
    private System.Windows.Forms.TableLayoutPanel _durationVariableTableLayoutPanel;
    private System.Windows.Forms.CheckBox _durationVariableCheckBox;
    /// <summary>
    /// Holds the four duration-format radio buttons; the constructor leaves it out of the
    /// column-width sync.
    /// </summary>
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
    private System.Windows.Forms.RadioButton _timeSpanDotNetRadioButton;
    private System.Windows.Forms.RadioButton _timeSpanIecTimeRadioButton;
    private System.Windows.Forms.RadioButton _timeSpanIecLTimeRadioButton;
    private System.Windows.Forms.RadioButton _timeSpanOwnFormatRadioButton;
    private System.Windows.Forms.ComboBox _timeSpanPreviewComboBox;
    private System.Windows.Forms.TextBox _timeSpanPreviewTextBox;
    private System.Windows.Forms.TextBox _durationVariableTextBox;
    private System.Windows.Forms.Label _timeSpanPreviewLabel;
    private System.Windows.Forms.GroupBox _endTimeGroupBox;
    private System.Windows.Forms.TableLayoutPanel _variableTableLayoutPanel;
    private System.Windows.Forms.CheckBox _endTimeVariableCheckBox;
    /// <summary>
    /// Holds the four end-time format radio buttons; the constructor also leaves it out of the
    /// width sync.
    /// </summary>
    private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
    private System.Windows.Forms.RadioButton _timeFormatDotNetRadioButton;
    private System.Windows.Forms.RadioButton _timeFormatIecDateAndTimeRadioButton;
    private System.Windows.Forms.RadioButton _timeFormatIecTimeOfDayRadioButton;
    private System.Windows.Forms.RadioButton _timeFormatOwnFormatRadioButton;
    private System.Windows.Forms.ComboBox _timeFormatPreviewComboBox;
    private System.Windows.Forms.TextBox _timeFormatPreviewTextBox;
    private System.Windows.Forms.TextBox _endTimeVariableTextBox;
    private System.Windows.Forms.Label _timeFormatPreviewLabel;
    private System.Windows.Forms.Panel _mainPanel;
    private System.Windows.Forms.TableLayoutPanel _logToFileTableLayoutPanel;
    private System.Windows.Forms.CheckBox _logToFileCheckBox;
    private System.Windows.Forms.TextBox _logToFileTextBox;
    private System.Windows.Forms.Button _logToFileButton;
    private System.Windows.Forms.TableLayoutPanel _failIfGreaterThanTableLayoutPanel;
    private System.Windows.Forms.CheckBox _failIfGreaterThanCheckBox;
    private System.Windows.Forms.TextBox _failIfGreaterThanTextBox;
    #endregion
  }
}
