/*
 * Collects update components from every registered IUpdateComponentProvider and schedules an
 * automatic check at startup. OnAllSystemInstancesAvailable waits until the package handler is
 * Ready, or until the UI is ready when there is no handler. Then, if the configured interval since
 * the last automatic check has passed, it runs the check on a background thread. That thread
 * collects updates, asks on the main window whether to update when any component recommends it,
 * and records the check time. CollectingUpdates is raised through PropertyChanged, and
 * CheckForUpdateCommand reads it to disable itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Xml.Serialization;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Messages;
using ALDARIO.Combivis.Controls.Dialogs;
using ALDARIO.Combivis.Options;
using Aldario.Common.XmlUtilities;
using ALDARIO.Combivis.Utilities.Update;
using System.Windows.Forms;
using ALDARIO.Combivis.Utilities.Update.GUI;
using ALDARIO.Combivis.Utilities.Update.Dialog;

namespace ALDARIO.Combivis.Utilities.Update
{
  [TypeGuid("{B932FEBC-7653-412E-85B4-A3CA64118C4A}")]
  [SystemInterface("ALDARIO.Combivis.Utilities.Update.IUpdateManager")]
  public class UpdateManager : IUpdateManager
  {
    #region Fields
    /// <summary>
    /// Each collection clears and refills this same list in place, so the instance returned by
    /// UpdateComponents shows the latest results.
    /// </summary>
    private List<IUpdateComponent> _updateComponents = new List<IUpdateComponent>();
    private List<Exception> _updateDetectionExceptions = new List<Exception>();
    private bool _collectingUpdates;
    #endregion

    #region IUpdateManager members
    /// <summary>
    /// Runs on the calling thread and also resets the automatic-check clock, so the next automatic
    /// check waits a full interval from now.
    /// </summary>
    public void StartManualUpdateCheck()
    {
      collectUpdates();
      OptionAccess.UpdateOptions.LastAutoUpdateDateTime = DateTime.Now;
    }

    /// <summary>
    /// Gets all components involved with ALDARIO Suite update
    /// </summary>
    public List<IUpdateComponent> UpdateComponents { get { return _updateComponents; } }

    /// <summary>
    /// Gets all exceptions that has been thrown during update detection
    /// </summary>
    public List<Exception> UpdateDetectionExceptions { get { return _updateDetectionExceptions; } }
    #endregion

    #region Methods
    private void startUpdateCheckIfNeeded()
    {
      if (isUpdateScheduleTimeElapsed())
      {
        // A background thread keeps the check from blocking startup and does not keep the process
        // alive at exit.
        // The main window may close before the check reports (Invoke then throws): nothing is left to report to.
        // Where the update components' WPF images can't be loaded (Mono), the check ends with that error, kept with the
        // detection errors, instead of ending the program.
        Thread updateSchedulerThread = new Thread(new ParameterizedThreadStart((x) => { try { startAutomaticCheck(); } catch (InvalidOperationException) { } catch (TypeLoadException ex) { CollectingUpdates = false; _updateDetectionExceptions.Add(ex); } }));
        updateSchedulerThread.IsBackground = true;
        updateSchedulerThread.Start();
      }
    }

    private void startAutomaticCheck()
    {
      collectUpdates();
      // When no marshaling to the UI thread is needed, the method returns right after collecting:
      // it shows no prompt and leaves LastAutoUpdateDateTime unchanged.
      if (!APEnvironment.FrameForm.InvokeRequired)
        return;

      if (_updateComponents.Any(c => c.UpdateRecommended))
      {
        // Invoke blocks until the dialog closes, so dr holds the user's choice when it is read
        // below.
        ALDARIODialogResult dr = ALDARIODialogResult.Cancel;
        APEnvironment.FrameForm.Invoke(new Action(() => dr = ALDARIODialogs.Show(APEnvironment.FrameForm, ALDARIODialogType.OKCancel, "Update", Properties.Resources.rsUpdateAutoExecuteQuestion, ALDARIODialogImage.Question)));

        if (dr == ALDARIODialogResult.OK)
        {
          APEnvironment.FrameForm.Invoke(new Action(() => UpdateDialog.Start(false)));
        }
        else
        {
          // Declining returns before the check time is recorded, so the schedule still counts as
          // elapsed at the next check.
          return;
        }
      }
      else
      {
        APEnvironment.FrameForm.Invoke(new Action(() => ALDARIOUtilities.MessageHandler.LogMessage(Properties.Resources.rsUpdateAutoCheckNoUpdateAvailable, Severity.Information)));
      }
      // Reached after either the update dialog or the no-update log message.
      OptionAccess.UpdateOptions.LastAutoUpdateDateTime = DateTime.Now;
    }

    private bool isUpdateScheduleTimeElapsed()
    {
      TimeSpan autoCheckTimeSpan = OptionAccess.UpdateOptions.AutoCheckTimeSpan;
      // Example: with a one-day span and a last check 25 hours ago, 25h >= 24h and the check runs.
      // With a last check 23 hours ago, it is skipped.
      return DateTime.Now - OptionAccess.UpdateOptions.LastAutoUpdateDateTime >= autoCheckTimeSpan;
    }

    private void collectUpdates()
    {
      // Both lists are cleared in place before refilling. Each provider adds its components and
      // the detection errors it recorded, and an exception from a provider propagates to the
      // caller.
      CollectingUpdates = true;
      _updateComponents.Clear();
      _updateDetectionExceptions.Clear();
      // ToList takes a snapshot of the providers before iterating.
      var componentProviders = ALDARIOUtilities.GetAllInstancesOfType<IUpdateComponentProvider>().ToList();
      foreach (IUpdateComponentProvider updateComponentProvider in componentProviders)
      {
        List<IUpdateComponent> updateComponents = updateComponentProvider.GetUpdateComponents().ToList();
        _updateComponents.AddRange(updateComponents);
        _updateDetectionExceptions.AddRange(updateComponentProvider.UpdateComponentDetectionExceptions);
      }
      CollectingUpdates = false;
    }
    #endregion

    #region INotifyPropertyChanged members
    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    public virtual void NotifyChanged(params string[] propertyNames)
    {
      foreach (string propertyName in propertyNames)
      {
        this.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(propertyName));
      }
    }

    protected virtual void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
    {
      System.ComponentModel.PropertyChangedEventHandler handler = this.PropertyChanged;
      if (handler != null)
        handler(this, e);
    }

    public bool CollectingUpdates
    {
      get { return _collectingUpdates; }
      set
      {
        // PropertyChanged is raised only when the value actually changes.
        if (_collectingUpdates != value)
        {
          _collectingUpdates = value;
          NotifyChanged("CollectingUpdates");
        }
      }
    }    
    #endregion

    public void OnAllSystemInstancesAvailable()
    {
      //Wait for ALDARIOUtilities to finish initialization in order to perform update detection
      IPackageHandler packageHandler = APEnvironment.PackageHandler;
      if (packageHandler == null)
      {
        // Without a package handler, the check waits for the engine's UIReady event.
        APEnvironment.Engine.UIReady += startUpdateCheckIfNeeded;
      }
      else
      {
        if (packageHandler.CurrentState == PackageHandlerState.Ready)
          startUpdateCheckIfNeeded();
        else
          packageHandler.PropertyChanged += (s, a) =>
          {
            if (a.PropertyName == "CurrentState" && packageHandler.CurrentState == PackageHandlerState.Ready)
              startUpdateCheckIfNeeded();
          };
      }
    }
  }
}
