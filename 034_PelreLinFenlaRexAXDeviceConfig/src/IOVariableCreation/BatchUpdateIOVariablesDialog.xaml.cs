using System.Windows;
using System.Windows.Controls;
using GalaSoft.MvvmLight.Threading;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Interface.Services;
using PelreLin.FenlaRex.ControlLib;

namespace PelreLin.FenlaRex.AXDeviceConfig.IOVariableCreation
{
	/// <summary>
	/// The IO variable creation dialog.
	/// </summary>
	public partial class IOVariableCreationDialog : AssociatedHelpWindow
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="IOVariableCreationDialog"/> class.
		/// </summary>
		public IOVariableCreationDialog()
		{
			InitializeComponent();
			// DispatcherHelper has to be initialized on the UI thread before any code uses it to
			// marshal work.
			DispatcherHelper.Initialize();
		}

		/// <summary>
		/// Gets the online help service.
		/// </summary>
		/// <value>
		/// The online help service.
		/// </value>
		protected override object OnlineHelpService { get { return APEnvironment.OnlineHelpService; } }
		/// <summary>
		/// Called when [window loaded] is loaded its contents.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
		private void OnWindowLoaded(object sender, RoutedEventArgs e)
		{
		}
	}
}
