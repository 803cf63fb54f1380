using System;
using System.Drawing;

using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Views;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.OnlineHelp;

namespace PELTELOR.ElreVia.StaticAnalysisManager
{
	/// <summary>
	/// Command to run the static analysis engine and create the static analysis messages.
	/// </summary>
	[AssociatedOnlineHelpTopic("ElreVia_Static_Analysis.chm::/sa_run_static_analysis.htm")]
	[TypeGuid("{AE97B6F4-DC9A-480E-AAC8-6061E684F3C0}")]
	public class RunStaticAnalysisCommand : IStandardCommand, ICommand
	{
		private static readonly string[] BATCH_COMMAND = new string[] { "staticanalysis", "run" };
		
		#region ICommand Members
		/// <summary>
		/// This implementation doesn't do anything.
		/// </summary>
		public void AddedToUI()
		{
		}

		/// <summary>
		/// This implementation doesn't do anything.
		/// </summary>
		public void RemovedFromUI()
		{
		}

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
		/// Returns the guid of the static analysis command category.
		/// </summary>
		public Guid Category
		{
			get { return StaticAnalysisCommandCategory.Guid; }
		}

		/// <summary>
		/// Gets the large icon for the run static analysis command.
		/// This implementation returns the same icon as the small icon.
		/// </summary>
		public Icon LargeIcon
		{
			get { return SmallIcon; }
		}
		
		/// <summary>
		/// Gets the description for the run static analysis command, which is shown in the Customize 
		/// dialog box.
		/// </summary>
		public string Description
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RunStaticAnalysisCommand_Description"); }
		}

		/// <summary>
		/// Is the run static analysis command visible in the Static Analysis menu and 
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
		/// Returns the command name, following which can be an accelerator separated by a tab.
		/// </summary>
		public string Name
		{
			get { return APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "RunStaticAnalysisCommand_Name"); }
		}

		/// <summary>
		/// Is the run static analysis command enabled in the Static Analysis menu and in the utility bar.
		/// </summary>
		/// <value>If license is fine and when a project is open, it is enabled, otherwise it's disabled</value>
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
		/// Executes the command by starting the static analysis engine and initiating 
		/// the creation of static analysis messages as well as the creation of the metrics.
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
			
			// The previous flag is saved before Initialise so the finally block can put it back
			// whichever branch runs or throws.
			bool bPerformStaticAnalsysis = Common.SAM.PerformStaticAnalysis;
	        Common.SAM.Initialise();

	        try 
	        {
	        	IProject pro = APEnvironment.Engine.Projects.PrimaryProject;
				if (pro != null)
				{
					// The message view is brought forward first so the findings show up where the
					// user is looking.
					CommandHelper.ActivateMessageView();
					
					// All language model projects are loaded and open editors saved before
					// compiling, so unsaved edits and referenced libraries are part of the check.
					CommandHelper.CompleteLanguageModel();
					
					if (Common.IsLibrary(pro))
					{
					    // Analysis is switched on only for the length of this compile; the finally
					    // block restores the earlier value.
					    Common.SAM.PerformStaticAnalysis = true;
		            	Common.LMM.Compile(Common.ActiveApplicationGuid);
						// A library has no download context, so a compile is enough and the code
						// generation below is skipped.
						return;
					}
					
					// With no active application there is nothing to build and the command ends
					// without messages, matching Enabled.
					if (!Guid.Empty.Equals(Common.ActiveApplicationGuid)) 
					{
					    Common.SAM.PerformStaticAnalysis = true;
			            // A forced full rebuild with a cleared download context makes code
			            // generation go over every object, so findings are not limited to changed
			            // code.
			            Common.LMM.ForceRebuildAll(Common.ActiveApplicationGuid);
			            Common.LMM.ClearDownloadContext(Common.ActiveApplicationGuid);
			            IStandardCommand generateCodeCommand = APEnvironment.CreateGenerateCodeCommand();
						string[] batchargs = new string[0]; 
			            // Code generation runs through the same command the environment offers; if
			            // it is not available, no analysis takes place.
			            if (generateCodeCommand != null)
			                generateCodeCommand.ExecuteBatch(batchargs);
					}
				}
	        }
	        finally 
	        {
	            // Restores the flag even when the build throws, so later ordinary builds do not
	            // pick up analysis.
	            Common.SAM.PerformStaticAnalysis = bPerformStaticAnalsysis;
	        }
		}
		#endregion

		#region IStandardCommand Members
		/// <summary>
		/// Gets the small icon for the run static analysis command which is used also for 
		/// the context menu.
		/// </summary>
		public Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.StaticAnalysisManager.Resources.StaticAnalysisSmall.ico"); }
		}
		#endregion

		#region IBatchCommand Members
		/// <summary>
		/// Command line command "staticanalysis run"
		/// </summary>
		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}
		#endregion
	}
}
