/*
 * Runs the selected update components one at a time and exposes the run's state for data binding.
 * UpdateExecuter copies the components and detection errors into observable collections.
 * StartUpdate resets the counters, marks the selected components pending and runs each one through
 * handleComponent, which mirrors component progress into the Current... properties and collects
 * messages, failures and follow-up actions. Cancellation is cooperative: RequestCancellation sets
 * a flag, marks waiting components as skipped and asks the current component to cancel, and the
 * loop stops before the next component. ExecuteUpdateFollowUpActions runs the collected actions
 * afterwards.
 */
using PELTELOR.ElreVia.Core.Messages;
using ALDARIO.Combivis.Options;
using ALDARIO.Combivis.Utilities.Update.GUI;
using Aldario.Common.XmlUtilities;
using ALDARIO.Utilities.CollectionExtensions;
using ALDARIO.Utilities.NotifyPropertyChanged;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Input;
using System.Windows.Media.Imaging;

namespace ALDARIO.Combivis.Utilities.Update
{
  /// <summary>
  /// An immutable record of one progress message. ToString yields "[&lt;severity name&gt;]
  /// &lt;component name&gt;: &lt;message&gt;".
  /// </summary>
  public class ProgressMessage
  {
    public IUpdateComponent Component { get; private set; }
    public string Message { get; private set; }
    public Severity Severity { get; private set; }

    public ProgressMessage(IUpdateComponent component, string message, Severity severity)
    {
      Component = component;
      Message = message;
      Severity = severity;
    }

    public override string ToString()
    {
      return string.Format("[{0}] {1}: {2}", Severity.ToString(), Component.Name, Message);
    }
  }

  public class UpdateExecuter : NPCBase
  {
    /// <summary>
    /// The lists are copied into new observable collections, so later changes to the caller's lists
    /// do not show up here.
    /// </summary>
    public UpdateExecuter(List<IUpdateComponent> components, List<Exception> exceptions)
    {
      _updateComponents = new System.Collections.ObjectModel.ObservableCollection<IUpdateComponent>(components);
      _exceptions = new System.Collections.ObjectModel.ObservableCollection<Exception>(exceptions);
    }

    #region Public Method
    public void StartUpdate()
    {
      // Per-run state is reset so a repeated run starts clean. ScheduledCount is the number
      // selected at start and becomes the divisor of OverallProgressPercentage.
      _updateFollowUpActions.Clear();
      _failedComponents.Clear();
      _progressMessages.Clear();
      CancellationPending = false;
      CompletedCount = 0;
      ScheduledCount = _updateComponents.Count(uc => uc.UpdateComponentSelected);

      UpdateInProgress = true;
      // ForAll runs on thread-pool threads, so these component property setters may be called off
      // the calling thread.
      _updateComponents.Where(uc => uc.UpdateComponentSelected).AsParallel().ForAll(updateComponent =>
      {
        updateComponent.ProgressDisplay = Properties.Resources.Pending;
        updateComponent.ProgressPercentage = 0;
        updateComponent.Status = UpdateStatus.NotStarted;
      });

      foreach (IUpdateComponent component in _updateComponents.Where(uc => uc.UpdateComponentSelected))
      {
        // Checked before each component, so a request lets the current component finish or cancel
        // itself and skips the rest. The flag is cleared so the next run does not stop at once.
        if (CancellationPending)
        {
          CancellationPending = false;
          UpdateInProgress = false;
          break;
        }
        handleComponent(component);
      }
      UpdateInProgress = false;
    }

    public void ExecuteUpdateFollowUpActions()
    {
      List<IUpdateFollowUpAction> followUpActionsList = _updateFollowUpActions.ToList();
      // If a1's included list contains a2's ID, a1 sorts after a2, and the reverse case sorts it
      // before. Unrelated pairs compare equal, and List.Sort is not stable, so their relative
      // order is unspecified.
      followUpActionsList.Sort((a1, a2) =>
      {
        if (a1.GetIncludingFollowUpActions().Contains(a2.ID))
          return 1;
        else if (a2.GetIncludingFollowUpActions().Contains(a1.ID))
          return -1;
        return 0;
      });

      List<Guid> executedActions = new List<Guid>();
      foreach (IUpdateFollowUpAction action in followUpActionsList)
      {
        // An action runs only if its ID is not yet marked. When it returns true, its ID and the
        // IDs of every collected action whose included list contains it are marked. Example: B
        // includes A, so A sorts first; A runs and succeeds, which marks B so it is not run. If A
        // returns false, B still runs.
        if (!executedActions.Contains(action.ID) && action.Execute())
        {
          executedActions.Add(action.ID);
          executedActions.AddRange(_updateFollowUpActions.Where(ac => ac.GetIncludingFollowUpActions().Contains(action.ID)).Select(ac => ac.ID).Distinct());
        }
      }
    }

    #endregion

    #region Private Method
    private bool canExecuteStartUpdateCommand(object parameter)
    {
      // This is the CanExecute of StartUpdateCommand: it needs at least one selected component, no
      // run in progress and no update collection in progress.
      return UpdateComponents.Any(uc => uc.UpdateComponentSelected) && !UpdateInProgress && !UpdateUtilities.UpdateManager.CollectingUpdates;
    }

    private void handleComponent(IUpdateComponent updateComponent)
    {
      CurrentComponent = updateComponent;
      CurrentComponentProgressPercentage = 0;
      CurrentComponentProgressDisplay = String.Empty;

      // Component progress is mirrored into the CurrentComponent... properties, which also
      // refreshes OverallProgressPercentage. Messages are recorded and re-raised through
      // ProgressMessageAdded.
      updateComponent.ProgressChanged += (s, e) =>
      {
        CurrentComponentProgressPercentage = ((IUpdateComponent)s).ProgressPercentage;
        CurrentComponentProgressDisplay = ((IUpdateComponent)s).ProgressDisplay;
      };
      updateComponent.ProgressMessage += (s, ea) =>
      {
        addProgressMessage(updateComponent, ea.Message, ea.Severity);
      };

      try
      {
        updateComponent.Status = UpdateStatus.Started;
        // Execute runs synchronously. Its actions go into a HashSet, so one action instance
        // returned by several components is kept only once.
        IEnumerable<IUpdateFollowUpAction> actions = updateComponent.Execute();

        _updateFollowUpActions.AddRange(actions);
        // Writing the fields instead of the properties resets the values without raising
        // PropertyChanged.
        _currentComponentProgressPercentage = 0;
        _currentComponentProgressDisplay = String.Empty;
        // A component fails either by setting its Status to Error or by throwing. Only components
        // that end any other way count as completed.
        if (updateComponent.Status == UpdateStatus.Error)
        {
          _failedComponents.Add(updateComponent);
        }
        else
        {
          CompletedCount++;
        }
      }
      catch (Exception ex)
      {
        // The exception text is kept as a FatalError message, and StartUpdate continues with the
        // next component.
        updateComponent.Status = UpdateStatus.Error;
        addProgressMessage(updateComponent, ex.Message, Severity.FatalError);
        _failedComponents.Add(updateComponent);
      }
    }

    private void addProgressMessage(IUpdateComponent sender, string message, Severity severity)
    {
      ProgressMessage progressMessage = new ProgressMessage(sender, message, severity);
      ProgressMessages.Add(progressMessage);
      if (ProgressMessageAdded != null)
      {
        // The event's sender is the component, not this executer.
        ProgressMessageAdded(sender, new UpdateProgressMessageEventArgs(sender, message, severity));
      }
    }
    #endregion

    #region Properties

    private System.Collections.ObjectModel.ObservableCollection<IUpdateComponent> _updateComponents;
    public System.Collections.ObjectModel.ObservableCollection<IUpdateComponent> UpdateComponents
    {
      get { return _updateComponents; }
      set
      {
        if (_updateComponents != value)
        {
          _updateComponents = value;
          // Replacing the collection also refreshes the three flags derived from it.
          NotifyChanged("UpdateComponents",
            "NoUpdatesRetrieved",
            "AllUpdatesRetrieved",
            "SomeUpdatesRetrieved");
        }
      }
    }
    private System.Collections.ObjectModel.ObservableCollection<Exception> _exceptions;
    public System.Collections.ObjectModel.ObservableCollection<Exception> Exceptions
    {
      get { return _exceptions; }
      set
      {
        SetProperty(ref _exceptions, value, "Exceptions",
                    "NoUpdatesRetrieved",
                    "AllUpdatesRetrieved",
                    "SomeUpdatesRetrieved");
      }
    }

    /// <summary>
    /// With 0 components and 0 detection errors, NoUpdatesRetrieved and AllUpdatesRetrieved are
    /// both true, so SomeUpdatesRetrieved is false. SomeUpdatesRetrieved is true only when
    /// components were found and errors also occurred.
    /// </summary>
    public bool NoUpdatesRetrieved { get { return UpdateComponents.Count == 0; } }
    public bool AllUpdatesRetrieved { get { return Exceptions.Count == 0; } }
    public bool SomeUpdatesRetrieved { get { return !NoUpdatesRetrieved && !AllUpdatesRetrieved; } }

    System.Collections.ObjectModel.ObservableCollection<IUpdateComponent> _failedComponents = new System.Collections.ObjectModel.ObservableCollection<IUpdateComponent>();
    public System.Collections.ObjectModel.ObservableCollection<IUpdateComponent> FailedComponents
    {
      get { return _failedComponents; }
    }

    HashSet<IUpdateFollowUpAction> _updateFollowUpActions = new HashSet<IUpdateFollowUpAction>();

    List<ProgressMessage> _progressMessages = new List<ProgressMessage>();
    public List< ProgressMessage> ProgressMessages 
    { 
      get { return _progressMessages; }
    }

    private int _completedCount;
    public int CompletedCount
    {
      get { return _completedCount; }
      set
      {
        if (_completedCount != value)
        {
          _completedCount = value;
          NotifyChanged("CompletedCount");
        }
      }
    }
    private int _scheduledCount;
    public int ScheduledCount
    {
      get { return _scheduledCount; }
      set
      {
        if (_scheduledCount != value)
        {
          _scheduledCount = value;
          NotifyChanged("ScheduledCount");
        }
      }
    }
    private IUpdateComponent _currentComponent;
    public IUpdateComponent CurrentComponent
    {
      get { return _currentComponent; }
      set { SetProperty(ref _currentComponent, value, "CurrentComponent", "CurrentComponentName", "CancellationPendingAndCurrentComponentCanNotCancel"); }
    }
    public string CurrentComponentName
    {
      get
      {
        if (CurrentComponent == null)
        {
          return String.Empty;
        }
        return CurrentComponent.Name;
      }
    }
    private int _currentComponentProgressPercentage;
    public int CurrentComponentProgressPercentage
    {
      get { return _currentComponentProgressPercentage; }
      set
      {
        if (_currentComponentProgressPercentage != value)
        {
          _currentComponentProgressPercentage = value;
          // OverallProgressPercentage is notified as well, since it is derived from this value.
          NotifyChanged("CurrentComponentProgressPercentage", "OverallProgressPercentage");
        }
      }
    }
    private string _currentComponentProgressDisplay = String.Empty;
    public string CurrentComponentProgressDisplay
    {
      get { return _currentComponentProgressDisplay; }
      set
      {
        if (_currentComponentProgressDisplay != value)
        {
          _currentComponentProgressDisplay = value;
          NotifyChanged("CurrentComponentProgressDisplay");
        }
      }
    }
    public double OverallProgressPercentage
    {
      get
      {
        // The arithmetic is integer and only then widened to double. Example: 4 scheduled, 1
        // completed and the current component at 50 gives (100+50)/4 = 37, not 37.5. Failed
        // components never raise CompletedCount, so a run with failures ends below 100.
        return ScheduledCount == 0 ? 0 : (CompletedCount * 100 + CurrentComponentProgressPercentage) / ScheduledCount;
      }
    }

    private bool _UpdateInProgress;
    public bool UpdateInProgress
    {
      get { return _UpdateInProgress; }
      set
      {
        if (_UpdateInProgress != value)
        {
          _UpdateInProgress = value;
          NotifyChanged("UpdateInProgress", "CanRequestCancellation");
        }
      }
    }

    private System.Windows.Media.Imaging.BitmapSource _icon;
    public System.Windows.Media.Imaging.BitmapSource Icon
    {
      get
      {
        // Built once from the Update icon: the GDI bitmap handle from GetHbitmap is turned into a
        // WPF BitmapSource and cached.
        if (_icon == null)
        {
          var hBitmap = ALDARIO.Utilities.Icons.IconList.Update.ToBitmap().GetHbitmap();
          _icon = System.Windows.Interop.Imaging.CreateBitmapSourceFromHBitmap(hBitmap, System.IntPtr.Zero, System.Windows.Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
        }
        return _icon;
      }
    }

    private ICommand _StartUpdateCommand;
    public ICommand StartUpdateCommand
    {
      get
      {
        if (_StartUpdateCommand == null)
        {
          // Created lazily on first access, with canExecuteStartUpdateCommand deciding when it can
          // run.
          _StartUpdateCommand = new WPFLibrary.Utils.SimpleCommand(parameter =>
           {
           }, canExecuteStartUpdateCommand);
        }
        return _StartUpdateCommand;
      }
    }

    private bool _cancellationPending;
    public bool CancellationPending
    {
      get { return _cancellationPending; }
      // The private setter means only StartUpdate and RequestCancellation change the flag. The two
      // flags that depend on it are refreshed with it.
      private set { SetProperty(ref _cancellationPending, value, "CancellationPending", "CanRequestCancellation", "CancellationPendingAndCurrentComponentCanNotCancel"); }
    }

    public void RequestCancellation()
    {
      if (!CancellationPending)
      {
        CancellationPending = true;
        // Selected components that are still NotStarted, apart from the current one, show Skipped.
        // Their Status stays NotStarted.
        _updateComponents.Where(uc => uc.UpdateComponentSelected && uc.Status == UpdateStatus.NotStarted).Except(new IUpdateComponent[] { CurrentComponent }).AsParallel().ForAll(updateComponent =>
        {
          updateComponent.ProgressDisplay = Properties.Resources.Skipped;
          updateComponent.ProgressPercentage = 0;
          updateComponent.Status = UpdateStatus.NotStarted;
        });

        // A component that cannot cancel runs to its end.
        // CancellationPendingAndCurrentComponentCanNotCancel exposes that case.
        if (CurrentComponent != null &&
            CurrentComponent.CanCancel)
        {
          CurrentComponent.Cancel();
        }        
      }
    }

    public bool CanRequestCancellation { get { return UpdateInProgress && !CancellationPending; } }
    public bool CancellationPendingAndCurrentComponentCanNotCancel { get { return CancellationPending && CurrentComponent != null && !CurrentComponent.CanCancel; } }

    #endregion

    /// <summary>
    /// Raised for every progress message after it has been added to ProgressMessages.
    /// </summary>
    public event EventHandler<UpdateProgressMessageEventArgs> ProgressMessageAdded;
  }
}
