/*
 * WPF window that lists detected update components grouped by category, lets the user select and
 * install them, and shows a progress log. Once rendered, it can first run a fresh update check on
 * a pool thread. init then makes a new UpdateExecuter the DataContext, and createGroups groups and
 * filters the grid. Starting runs the update on a pool thread while an engine lengthy-operation
 * indicator is shown; afterwards it rechecks for updates, shows a summary, runs follow-up actions
 * and rebuilds the executer. Log lines go to the list view and, if enabled in the options, to a
 * file.
 */
namespace ALDARIO.Combivis.Utilities.Update.GUI
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using System.Threading;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Data;
	using System.Windows.Input;
	using System.Windows.Interop;
	using System.Windows.Media;

	using PELTELOR.ElreVia.Core;

	using ALDARIO.Combivis.Utilities;
	using ALDARIO.WPFLibrary.Controls;

	using PELTELOR.ElreVia.Core.Messages;
	using ALDARIO.Combivis.Options;

	using ComWindow = System.Windows.Window;
	using UtilitiesResources = ALDARIO.Combivis.Utilities.Properties.Resources;

	/// <summary>
	/// Interaction logic for UpdateDialog.xaml
	/// </summary>
	public partial class UpdateDialog : Window
	{
		/// <summary>
		/// Win32 message that asks a window which input it wants to handle; it is answered in
		/// childHwndSourceHook.
		/// </summary>
		private const int WM_GETDLGCODE = 0x0087;
		/// <summary>
		/// Reply value for WM_GETDLGCODE that says the window wants every key.
		/// </summary>
		private const int DLGC_WANTALLKEYS = 0x0004;

		/// <summary>
		/// Static, so all dialog instances share one lengthy-operation handle; it is only set and
		/// cleared inside primary-thread delegates.
		/// </summary>
		private static IProgressCallback _lengthyOp;
		/// <summary>
		/// Stays null when update logging is disabled; every use checks for null.
		/// </summary>
		private readonly UpdateLogWriter _logWriter;
		private bool _manualUpdateCheck;

		/// <summary>
		/// Category of the last progress line written, so that a "[Category]" header is only
		/// written when the category changes.
		/// </summary>
		private string _lastComponentCategory;

		/// <summary>
		/// Shows the dialog modeless, with its owner set to the main frame form's window handle.
		/// </summary>
		public static void Start(bool manualUpdateCheck)
		{
			var window = new UpdateDialog(manualUpdateCheck);

			var wndHelper = new WindowInteropHelper(window) { Owner = ((System.Windows.Forms.IWin32Window)APEnvironment.FrameForm).Handle };

			window.Show();
		}

		public UpdateDialog(bool manualUpdateCheck)
		{
			// Merges the Aero theme dictionary into this window's resources before
			// InitializeComponent builds the XAML content.
			var rdFluentWhite = (ResourceDictionary)Application.LoadComponent(
				new Uri("PresentationFramework.Aero;V3.0.0.0;31bf3856ad364e35;component\\themes/aero.normalcolor.xaml", UriKind.Relative));

			Resources.MergedDictionaries.Add(rdFluentWhite);

			this.InitializeComponent();

			_manualUpdateCheck = manualUpdateCheck;

			if (OptionAccess.UpdateOptions.LoggingEnabled)
			{
				// The log file path comes from the same update options that switch logging on.
				_logWriter = new UpdateLogWriter(OptionAccess.UpdateOptions.LogFilePath);
			}
		}

		private void Window_Closing(object sender, CancelEventArgs e)
		{
			var executor = this.DataContext as UpdateExecuter;
			// Closing is refused while an update is running, so the executer and log file stay in
			// use until it finishes.
			if(executor != null && executor.UpdateInProgress)
			{
				e.Cancel = true;
				return;
			}

			// The shared lengthy operation is finished on the primary thread, where it was
			// started.
			APEnvironment.Engine.InvokeInPrimaryThread(
				new Action(() =>
				{
					if(_lengthyOp != null)
					{
						_lengthyOp.Finish();
						_lengthyOp = null;
					}
				}), new object[0], false);

			if(_logWriter != null)
			{
				_logWriter.Dispose();
			}
			// Closing hands focus back to the main frame form.
			APEnvironment.Engine.Frame.Form.Focus();
		}

		#region Commands
		/// <summary>
		/// Shows the progress UI and starts a non-abortable lengthy operation, then runs the update
		/// on a pool thread so the window stays responsive. When the update is done, that thread
		/// waits for the indicator to end and logs a summary. It then runs a new update check in
		/// parallel with the summary box, and finally rebuilds the executer and groups.
		/// </summary>
		private void startButton_Click(object sender, RoutedEventArgs e)
		{
			detailsExpander.Visibility = Visibility.Visible;
			progressColumn.Visibility = Visibility.Visible;
			eventLogListView.ClearLog();
			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				writeLog(LogLevel.Verbose, UtilitiesResources.logOutputStarting);
			}));

			// This instance is captured for the pool thread; init later replaces DataContext, but
			// the work below keeps using this executer.
			var executer = (UpdateExecuter)this.DataContext;
			APEnvironment.Engine.InvokeInPrimaryThread(
				new Action(() =>
				{
					_lengthyOp = APEnvironment.Engine.StartLengthyOperation();
					// A single task titled with the window title, with 100 steps and no subtext.
					_lengthyOp.NextTask(this.Title, 100, "");
					_lengthyOp.Abortable = false;
				}), new object[0], false);

			ThreadPool.QueueUserWorkItem(nothing =>
			{
				executer.StartUpdate();
				APEnvironment.Engine.InvokeInPrimaryThread(
				new Action(() =>
				{
					// The Thread.Sleep(1000) here blocks the primary thread for one second before
					// the field is cleared.
					_lengthyOp.Finish();
					Thread.Sleep(1000);
					_lengthyOp = null;
				}), new object[0], false);

				// Polls once a second until the engine reports no lengthy operation, so the
				// summary and the new check only begin after the indicator is gone.
				while(APEnvironment.Engine.LengthyOperationIsActive)
				{
					Thread.Sleep(1000);
				}

				this.Dispatcher.BeginInvoke(new Action(() =>
				{
					// Example: 5 completed and 1 failed fill placeholders 0 and 1 of the finished
					// text with 5 and 1.
					writeLog(LogLevel.Verbose, string.Format(UtilitiesResources.logOutputFinished, executer.CompletedCount, executer.FailedComponents.Count));
					writeLog(LogLevel.Verbose, string.Empty);
				}));

				// Parallel.Invoke returns only after both branches finish: the update check and
				// the message box that queues the follow-up actions.
				System.Threading.Tasks.Parallel.Invoke(
					() =>
					{
						UpdateUtilities.UpdateManager.StartManualUpdateCheck();
					},
					() =>
					{
						// Example: 2 failed of 5 scheduled adds the failed-components line with 2
						// and 5, and the severity becomes Warning. With 0 failed the suffix is
						// empty and the severity is Information.
						string additionalMessage = executer.FailedComponents.Count > 0 ?
							"\n\r" + string.Format(UtilitiesResources.finishedMessageBoxFailedComps, executer.FailedComponents.Count, executer.ScheduledCount) : string.Empty;
						ALDARIOUtilities.MessageHandler.MessageBox(
							UtilitiesResources.finishedMessageBoxStandart + additionalMessage,
							executer.FailedComponents.Count == 0 ? Severity.Information : Severity.Warning);

						// Follow-up actions run on the window's dispatcher, and only then is the
						// component list cleared.
						this.Dispatcher.BeginInvoke(new Action(() =>
						{
							executer.ExecuteUpdateFollowUpActions();
							executer.UpdateComponents.Clear();
						}));
					});

				this.Dispatcher.BeginInvoke(new Action(() =>
					{
						// Detaching the finished executer's handler before init subscribes to the
						// new one keeps old progress events from reaching the log.
						executer.ProgressMessageAdded -= executor_ProgressMessageAdded;
						init();
						createGroups();
					}));
			});
		}

		private void closeButton_Click(object sender, RoutedEventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Clicking a component tile flips its selection, except while an update is running.
		/// </summary>
		private void Border_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
		{
			var component = (IUpdateComponent)((FrameworkElement)sender).DataContext;

			if(!((UpdateExecuter)DataContext).UpdateInProgress)
			{
				component.UpdateComponentSelected = !component.UpdateComponentSelected;
			}
		}

		private void recommendedFilterCheckBox_Click(object sender, RoutedEventArgs e)
		{
			var view = CollectionViewSource.GetDefaultView(componentGrid.ItemsSource);

			if(((CheckBox)sender).IsChecked == true)
			{
				// Non-recommended components are hidden and also deselected, so hidden items are
				// not updated; unchecking only removes the filter and leaves selections unchanged.
				view.Filter = updateRecommendedCheck;
				((UpdateExecuter)DataContext).UpdateComponents.Where(uc => !uc.UpdateRecommended).AsParallel().ForAll(uc => uc.UpdateComponentSelected = false);
			}
			else
			{
				view.Filter = null;
			}

			updateVisibilityOfUpToDateHints();
		}

		private void CheckBox_Click_1(object sender, RoutedEventArgs e)
		{
			// Group header checkbox: every component in that group gets the box's new checked
			// state.
			var newVal = ((CheckBox)sender).IsChecked.Value;
			((CollectionViewGroup)((FrameworkElement)sender).DataContext).Items.AsParallel().ForAll(x => {((IUpdateComponent)x).UpdateComponentSelected = newVal;});
		}
		#endregion

		private void Window_ContentRendered(object sender, EventArgs e)
		{
			// For a manual check, the check runs on a pool thread and the grid is built
			// afterwards. Otherwise the grid is built straight from the components the update
			// manager already holds. In both paths, Start is only enabled after init.
			if(_manualUpdateCheck)
			{
				ThreadPool.QueueUserWorkItem(nothing =>
				{
					UpdateUtilities.UpdateManager.StartManualUpdateCheck();
					this.Dispatcher.BeginInvoke(new Action(() =>
					{
						init();
						createGroups();
						startButton.IsEnabled = true;
					}));
				});
			}
			else
			{
				this.Dispatcher.BeginInvoke(new Action(() =>
				{
					init();
					createGroups();
					startButton.IsEnabled = true;
				}));
			}
		}

		private void executor_ProgressMessageAdded(object sender, UpdateProgressMessageEventArgs e)
		{
			this.Dispatcher.BeginInvoke(new Action(() =>
			{
				LogLevel logLevel;
				// Maps message severity to log level; a severity not listed here throws inside the
				// dispatcher delegate.
				switch(e.Severity)
				{
					case Severity.Information:
					logLevel = LogLevel.Information;
					break;
					case Severity.FatalError:
					logLevel = LogLevel.FatalError;
					break;
					case Severity.Warning:
					logLevel = LogLevel.Warning;
					break;
					case Severity.Error:
					logLevel = LogLevel.Error;
					break;
					case Severity.Text:
					logLevel = LogLevel.Verbose;
					break;
					default:
					throw new ArgumentException("Unknown Severity!");
				}

				// Example: messages for components in categories A, A, B write the header [A]
				// before the first message and [B] before the third.
				if(e.Component.Category != _lastComponentCategory)
				{
					writeLog(LogLevel.Information, (string.Format("[{0}]", e.Component.Category)));
					_lastComponentCategory = e.Component.Category;
				}

				writeLog(logLevel, string.Format("    {0}: {1}", e.Component.Name, e.Message));
			}));
		}

		/// <summary>
		/// Builds a new UpdateExecuter from the update manager's current components and detection
		/// exceptions and subscribes to its progress. It becomes the DataContext that the other
		/// handlers cast to. Then it hides the progress column, logs detection errors and refreshes
		/// the hints.
		/// </summary>
		private void init()
		{
			var executor = new UpdateExecuter(UpdateUtilities.UpdateManager.UpdateComponents, UpdateUtilities.UpdateManager.UpdateDetectionExceptions);
			executor.ProgressMessageAdded += executor_ProgressMessageAdded;
			this.DataContext = executor;

			progressColumn.Visibility = Visibility.Collapsed;

			initUpdateDetectionExceptions();
			updateVisibilityOfUpToDateHints();
		}

		private void updateVisibilityOfUpToDateHints()
		{
			UpdateExecuter executer = (UpdateExecuter)DataContext;
			// Despite its name, this is true when the filter is off or at least one component is
			// recommended, that is, when the grid has items to show; it is false only when the
			// filter hides everything.
			bool isRecommendedFilterActive = !recommendedFilterCheckBox.IsChecked.Value || executer.UpdateComponents.Any(uc => uc.UpdateRecommended);

			// If all updates were retrieved, a green overlay appears only when the filtered grid
			// is empty. Partial retrieval shows the error text above the grid when items exist,
			// otherwise in the overlay. No retrieval always shows the orange-red overlay.
			if (executer.AllUpdatesRetrieved)
			{
				string message = UtilitiesResources.allUpToDate_Text;

				if (isRecommendedFilterActive)
				{
					textBlockErrorRetrievingUpdates.Visibility = Visibility.Collapsed;
					gridOverlay.Visibility = Visibility.Collapsed;
				}
				else
				{
					textBlockErrorRetrievingUpdates.Visibility = Visibility.Collapsed;
					gridOverlay.Foreground = new SolidColorBrush(Colors.Green);
					gridOverlay.Text = message;
					gridOverlay.Visibility = Visibility.Visible;
				}

			}
			else
			{
				if (executer.SomeUpdatesRetrieved)
				{
					string message = UtilitiesResources.SomeUpdatesCouldNotBeRetrieved + " " + UtilitiesResources.SeeDetailsLogForFurtherInformation;

					if (isRecommendedFilterActive)
					{
						gridOverlay.Visibility = Visibility.Collapsed;
						textBlockErrorRetrievingUpdates.Text = message;
						textBlockErrorRetrievingUpdates.Visibility = Visibility.Visible;
					}
					else
					{
						textBlockErrorRetrievingUpdates.Visibility = Visibility.Collapsed;
						gridOverlay.Foreground = new SolidColorBrush(Colors.OrangeRed);
						gridOverlay.Text = message;
						gridOverlay.Visibility = Visibility.Visible;
					}
				}
				else
				{
					string message = UtilitiesResources.UpdatesCouldNotBeRetrieved + " " + UtilitiesResources.SeeDetailsLogForFurtherInformation;
					
					textBlockErrorRetrievingUpdates.Visibility = Visibility.Collapsed;
					gridOverlay.Foreground = new SolidColorBrush(Colors.OrangeRed);
					gridOverlay.Text = message;
					gridOverlay.Visibility = Visibility.Visible;
				}
			}

			// The expander is only shown when the log has entries. It is opened automatically if
			// an entry's LogLevel is at or below Warning in the enum order, and it is never
			// collapsed here.
			detailsExpander.Visibility = eventLogListView.Items.Any() ? Visibility.Visible : Visibility.Collapsed;

			if (!detailsExpander.IsExpanded)
			{
				if (eventLogListView.Items.Any(i => i.LogLevel <= LogLevel.Warning))
				{
					detailsExpander.IsExpanded = true;
				}
			}
		} 

		private void initUpdateDetectionExceptions()
		{
			IEnumerable<Exception> exceptions = ((UpdateExecuter)DataContext).Exceptions;
			if(exceptions.Any())
			{
				// Each detection exception is logged as an Error line with its message only.
				foreach(Exception ex in exceptions)
				{
					writeLog(LogLevel.Error, ex.Message);
				}
			}
		}

		private void createGroups()
		{
			ICollectionView view = CollectionViewSource.GetDefaultView(componentGrid.ItemsSource);

			// Clearing first keeps repeated calls from stacking a second Category grouping.
			view.GroupDescriptions.Clear();
			view.GroupDescriptions.Add(new PropertyGroupDescription("Category"));

			// The view filter is reapplied because init and createGroups may run against a fresh
			// view after the executer is replaced.
			if(recommendedFilterCheckBox.IsChecked == true)
			{
				view.Filter = updateRecommendedCheck;
			}
		}

		private bool updateRecommendedCheck(object item)
		{
			// Any item that is not an IUpdateComponent throws instead of being filtered out.
			if(!(item is IUpdateComponent))
			{
				throw new ArgumentException("Argument musst be a IUpdateComponent");
			}

			return ((IUpdateComponent)item).UpdateRecommended;
		}

		private void writeLog(LogLevel logLevel, string message, IUpdateComponent component = null)
		{
			// When a component is given, its name is prefixed, for example "Name: message".
			if(component != null)
			{
				message = string.Format("{0}: {1}", component.Name, message);
			}

			eventLogListView.WriteLog(logLevel, message, true);
			// The file gets the same text as the list view, but only when logging is enabled.
			if(_logWriter != null)
			{
				_logWriter.WriteLog(logLevel, message);
			}
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			((HwndSource)PresentationSource.FromVisual(this)).AddHook(childHwndSourceHook);
		}

		private IntPtr childHwndSourceHook(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled)
		{
			// Every WM_GETDLGCODE is claimed and answered with want-all-keys; all other messages
			// return zero and are left unhandled.
			if (msg == WM_GETDLGCODE)
			{
				handled = true;
				return new IntPtr(DLGC_WANTALLKEYS);
			}
			return IntPtr.Zero;
		}

		private void cancelButton_Click(object sender, RoutedEventArgs e)
		{
			(DataContext as UpdateExecuter)?.RequestCancellation();
		}
	}
}
