using System;
using System.Drawing;
using System.Collections.Generic;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Views;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
	/// <summary>
	/// Command to show the view with the standard metrics for the current project
	/// and to calculate the standard metrics as well.
	/// </summary>
	[AssociatedOnlineHelpTopic("ELREVIA_Static_Analysis.chm::/sa_view_standard_metrics.htm")]
	[TypeGuid("{4A787366-A156-403A-803C-B2826128B709}")]
	public class ViewStandardMetricsCommand : IStandardCommand, ICommand
	{
		/// <summary>
		/// Must equal the TypeGuid of StaticAnalysisCommandCategory; if they differ, this command
		/// is listed under another category.
		/// </summary>
		private static readonly Guid GUID_STATICANALYSISCOMMANDCATEGORY = new Guid("{B8586CD8-C056-4b29-98BD-7CCC6AD80521}");
		private static readonly string[] BATCH_COMMAND = new string[] { "staticanalysis", "standardmetrics" };
		
		#region ICommand Members
		/// <summary>
		/// Create the batch arguments for this command.
		/// </summary>
		/// <returns>A zero-length sequence</returns>
		public string[] CreateBatchArguments() 
		{
			return new string[0];
		}
		
		/// <summary>
		/// Gets the tooltip text for the command (in fact the same as the command name).
		/// </summary>
		public string ToolTipText
		{
			get { return Name; }
		}
		
		/// <summary>
		/// Is the View standard metrics command visible in the Static Analysis menu and 
		/// in the Standard toolbar. Furthermore the command is visible in the Customize 
		/// dialog box and the command bar manager.
		/// </summary>
		/// <param name="bContextMenu">whether the command is context menu or not</param>
		/// <returns>If license is fine and when no project is open it is invisible, otherwise it's visible</returns>
		public bool IsVisible(bool bContextMenu)
		{
			if (!Common.bLicensed)
			    return false;
			
			return !bContextMenu && (APEnvironment.Engine.Projects.PrimaryProject != null);
		}
		
		/// <summary>
		/// Gets the large icon for the execute metrics command.
		/// This implementation returns the same icon as the small icon.
		/// </summary>
		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}
		
		/// <summary>
		/// Gets the description for the View Standard Metrics command, which is shown in the Customize 
		/// dialog box.
		/// </summary>
		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "StandardMetricsViewFactoryDescription"); }
		}

		/// <summary>
		/// Returns the command name, following which can be an accelerator separated by a tab.
		/// </summary>
		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "StandardMetricsViewFactoryName"); }
		}

		/// <summary>
		/// Is the Standard metrics command enabled in the Static Analysis menu and in the utility bar.
		/// </summary>
		/// <value>If license is fine and when a project is open or a library is compiled,
		/// it is enabled, otherwise it's disabled</value>
		public bool Enabled
		{
			get
			{
				if (!Common.bLicensed)
				    return false;
				
				IProject pro = APEnvironment.Engine.Projects.PrimaryProject;
				
				if (pro == null)
				    return false;
				
				if (Common.IsLibrary(pro))
				    return true;
				
			    return !Guid.Empty.Equals(Common.ActiveApplicationGuid);
			}
		}

		/// <summary>
		/// Executes the command by starting the static analysis engine and initiating the creation of metrics.
		/// </summary>
		/// <param name="arguments">No arguments allowed</param>
		public void ExecuteBatch(string[] arguments)
		{
			if (!Common.bLicensed)
				return;
			
			if (arguments == null)
			    throw new ArgumentNullException("arguments");
			
			if (arguments.Length != 0)
			    throw new BatchTooManyArgumentsException(BATCH_COMMAND, arguments.Length, 0);
			
			// The view needs a frame, so a run without a user interface is refused as interactive
			// only.
			if (APEnvironment.Engine.Frame == null)
			    throw new BatchInteractiveException(BATCH_COMMAND);
			
			// If the view cannot be opened as a StandardMetricsView, the command quietly does
			// nothing.
			StandardMetricsView newView = APEnvironment.Engine.Frame.OpenView(StandardMetricsViewFactory.TypeGuid, null) as StandardMetricsView;
			if (newView == null)
			    return;
			
            APEnvironment.Engine.Frame.ActiveView = newView;
            // Old results are cleared before the rebuild, so a failed run leaves an empty view
            // rather than stale figures.
            newView.Clear();

			// Here Initialise runs before the flag is saved, the reverse of the run command; the
			// value restored is the one after Initialise.
			Common.SAM.Initialise();
			bool bPerformStaticAnalsysis = Common.SAM.PerformStaticAnalysis;
	        try
	        {
	            // Metrics are built without static analysis messages; ExecutingMetricsCommand
	            // marks the build as a metrics run for the rest of the engine.
	            Common.SAM.PerformStaticAnalysis = false;
	            Common.SAM.ExecutingMetricsCommand = true;
				IProject pro = APEnvironment.Engine.Projects.PrimaryProject;
				if (pro != null)
				{
					// Libraries are compiled with an empty guid here, while the run command passes
					// the active application guid.
					if (Common.IsLibrary(pro))
						Common.LMM.Compile(Guid.Empty);
					else
					{
						if (!Guid.Empty.Equals(Common.ActiveApplicationGuid)) 
						{
						    Common.LMM.ForceRebuildAll(Common.ActiveApplicationGuid);
						    Common.LMM.ClearDownloadContext(Common.ActiveApplicationGuid);
						    IStandardCommand generateCodeCommand = APEnvironment.CreateGenerateCodeCommand();
							string[] batchargs = new string[0]; 
				            if (generateCodeCommand != null)
					            generateCodeCommand.ExecuteBatch(batchargs);
						}
					}

					// Each participator adds its results to one shared dictionary, keyed by
					// signature and then by metric guid.
					Dictionary<ISignature, Dictionary<Guid, IMetricResult>> idMetricResults = new Dictionary<ISignature, Dictionary<Guid, IMetricResult>>();
					foreach (IStaticAnalysisParticipator sap in APEnvironment.StaticAnalysisParticipators)
					{
						sap.AddMetricsResults(idMetricResults);
					}
					
					// With no compile context for the active application, for example none active,
					// the view stays cleared.
					ICompileContext context = Common.LMM.GetCompileContext(Common.ActiveApplicationGuid);
					if (context != null) 
					{
						IScope globalIScope = context.CreateGlobalIScope();
						newView.Refill(idMetricResults, globalIScope);
					}
				}
	        }
	        finally
	        {
	            // Both flags are reset even on an exception, so later builds run without metric
	            // collection.
	            Common.SAM.PerformStaticAnalysis = bPerformStaticAnalsysis;
	            Common.SAM.ExecutingMetricsCommand = false;
	        }
		}
		#endregion

		#region IStandardCommand Members
		/// <summary>
		/// <see cref="IStandardCommand.AddedToUI"/>
		/// </summary>
		public void AddedToUI()
		{
		}

		/// <summary>
		/// Gets the small icon for the View Standard Metrics command which is used also for 
		/// the context menu.
		/// </summary>
		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.StaticAnalysisManager.Resources.MetricsSmall.ico"); }
		}

		/// <summary>
		/// <see cref="IStandardCommand.RemovedFromUI"/>
		/// </summary>
		public void RemovedFromUI()
		{
		}

		/// <summary>
		/// <see cref="IStandardCommand.Category"/>
		/// </summary>
		public Guid Category
		{
			get { return GUID_STATICANALYSISCOMMANDCATEGORY; }
		}
		#endregion

		#region IBatchCommand Members
		/// <summary>
		/// Command line command "staticanalysis standardmetrics"
		/// </summary>
		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}
		#endregion
	}
}
