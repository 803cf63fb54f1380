/*
 * Installs device descriptions interactively. When the feature setting allows, executing only
 * opens the repository dialog. Otherwise it collects the file filters of all converter factories,
 * lets the user pick one file, converts it with the factory behind the chosen filter, and imports
 * each resulting description into the repository's first source. Afterwards the converter is
 * cleaned up and the device cache is saved once.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Common;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.Commands;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.OnlineHelp;
using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.Utilities;
namespace PELTELOR.ElreVia.DeviceRepository
{
	#region DeviceRepositoryCommand
	[AssociatedOnlineHelpTopic("core.DeviceRepository.Devices.chm::/Device_Repository....htm")]
	[TypeGuid("{9790AD8B-5ECD-4840-8CCE-BE68AAF1D5E9}")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/_cds_cmd_device_repository.htm")]
	[AssociatedOnlineHelpTopic("elrevia.chm::/Device_Repository.htm")]
	public class DeviceRepositoryCommand : IStandardCommand
	{
		public string[] CreateBatchArguments()
		{
			return new string[0];
		}
		
		public void AddedToUI()
		{
		}
		
		public void RemovedFromUI()
		{
		}
		
		public Guid Category
		{
			get { return DeviceCommandCategory.TypeGuid; }
		}
		
		public string Name
		{
			get
			{
				// Name and description follow the same feature setting that decides which dialog
				// ExecuteBatch shows.
				if (EnableRepositoryDialog)
					return Strings.DeviceRepositoryCommandName;
				
				return Strings.InstallDeviceCommandName;
			}
		}
		
		public string Description
		{
			get
			{
				if (EnableRepositoryDialog)
					return Strings.DeviceRepositoryCommandDescription;
				
				return Strings.InstallDeviceCommandDescription;	
			}
		}
		
		public string ToolTipText
		{
			get { return Name; }
		}
		
		public System.Drawing.Icon SmallIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceRepository.Images.DeviceIconSmall.ico");}
		}
		
		public System.Drawing.Icon LargeIcon
		{
			get { return APEnvironment.Engine.ResourceManager.GetIcon(GetType(), "PELTELOR.ElreVia.DeviceRepository.Images.DeviceIconLarge.ico"); }
		}
		
		public bool Enabled
		{
			get { return true;	}
		}
		
		public bool IsVisible(bool bContextMenu)
		{
			// Offered in menus and toolbars only, never in a context menu.
			return ! bContextMenu;			
		}
		
		static readonly string[] BATCH_COMMAND = new string[] { "installation", "devicerepository" };
		
		public string[] BatchCommand
		{
			get { return BATCH_COMMAND; }
		}
		
		/// <summary>
		/// Accepts no arguments and needs the main frame, because both paths show a dialog.
		/// </summary>
		public void ExecuteBatch(string[] arguments)
		{
			if (arguments == null)
				throw new ArgumentNullException("arguments");
			if (arguments.Length > 0)
				throw new BatchTooManyArgumentsException(BatchCommand, arguments.Length, 0);
			if (APEnvironment.Engine.Frame == null)
				throw new BatchInteractiveException(BatchCommand);
			
			if (EnableRepositoryDialog)
			{
				DeviceRepositoryDialog dlgDeviceRepo = new DeviceRepositoryDialog();
				dlgDeviceRepo.ShowDialog(APEnvironment.FrameForm);
				return;
			}
			
			OpenFileDialog dlg = new OpenFileDialog();
			
			dlg.DefaultExt = "devdesc.xml";
			// Keys are "description|pattern" pairs. A factory filter "A files|*.a|B files|*.b"
			// adds two keys for the same factory, and an odd trailing field is ignored. The list
			// stays sorted by key, so the dialog shows the filters in key order.
			LSortedList<string,IDeviceDescriptionConverterFactory> liInstStati = new LSortedList<string,IDeviceDescriptionConverterFactory>();
			foreach (IDeviceDescriptionConverterFactory factory in APEnvironment.CreateDeviceDescriptionConverterFactories())
			{
				try
				{
					string[] filter = factory.FileFilter.Split('|');
					for (int j = 0; j < filter.Length / 2; j++)
					{
						// A duplicate key throws on Add, and the catch drops that factory's
						// remaining pairs.
						liInstStati.Add(filter[j*2] + "|" + filter[j*2+1], factory);
					}
				}
				catch
				{
					// avoid crash when two factories have identical filters	
				}
			}
			
			// FilterIndex is 1-based. It defaults to the first filter or points at the last key
			// containing "devdesc.xml"; a devdesc key at sorted index 2 gives FilterIndex 3.
			int nStandardIndex = 1;	
			{
				LStringBuilder liFilter = new LStringBuilder();
				foreach (KeyValuePair<string, IDeviceDescriptionConverterFactory> it in liInstStati)
				{
					if (it.Key.Contains("devdesc.xml"))
						nStandardIndex = liInstStati.IndexOfKey(it.Key) + 1;
					liFilter.Append(it.Key);
					liFilter.Append("|");					
				}	
				dlg.FilterIndex = nStandardIndex;
				// Every pair is followed by '|', and Trim removes the trailing one.
				dlg.Filter = liFilter.ToString().Trim('|');
			}
			dlg.Title = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "InstallDeviceDescriptionTitle");
			dlg.Multiselect = false;
			{ // read and store last directory
				Guid id = new Guid("{E841843B-387A-4658-9C67-D72235315AF8}");
				// The stored dialog state is restored and saved under a fixed guid. Cancelling
				// returns before anything is converted or saved.
				FileDialogHelper.RestoreState(dlg, id);
				if (dlg.ShowDialog(APEnvironment.FrameForm) == DialogResult.OK)
				{
					FileDialogHelper.StoreState(dlg, id);
				}
				else
				{
					return;
				}
			}
			
			// The chosen filter index maps back to its factory because keys and values keep the
			// same sorted order.
			IDeviceDescriptionConverterFactory identFact = liInstStati.Values[dlg.FilterIndex - 1];
			System.Diagnostics.Debug.Assert(identFact != null);
			IDeviceDescriptionConverter conv = identFact.Create();
			IDeviceDescriptionConverter2 conv2 = (conv as IDeviceDescriptionConverter2);
			if (conv != null)
			{
				int nNumImport = 0;
				FileStream fs = null;
				try
				{
					fs = File.OpenRead(dlg.FileName);
					
					// A file ending in devdesc.xml is always converted by
					// NativeDeviceDescriptionConverter. For any other file, a native converter
					// returned by the factory is replaced by a new one from the same factory's
					// Create.
					bool bTryToImportNativeDescriptionFirst = dlg.FileName.ToLowerInvariant().EndsWith("devdesc.xml");
					if (bTryToImportNativeDescriptionFirst)
					{
						// maybe the user uses the wrong converter, so always
						// switch to the native converter to import all *devdesc.xml 
						// files, if there is any other converter active.
						if (!(conv is NativeDeviceDescriptionConverter))
						{
							conv = new NativeDeviceDescriptionConverter();
							conv2 = conv as IDeviceDescriptionConverter2;
						}	
					}
					else
					{
						if (conv is NativeDeviceDescriptionConverter)
						{
							conv = identFact.Create();
							conv2 = conv as IDeviceDescriptionConverter2;
						}	
					}
						
					// Converters that support IDeviceDescriptionConverter2 get
					// NotificationHandler, which shows each notification as a warning.
					if (conv2 != null)
						conv2.Import(fs, dlg.FileName, NotificationHandler);
					else
						conv.Import(fs, dlg.FileName);
					
					for (int i = 0; i < conv.DeviceDescriptionCount; i++)
					{
						ChunkedMemoryStream stream = new ChunkedMemoryStream();						
						conv.GetDeviceDescription(i, stream);
						// The converter leaves Position at the written length. The copy is limited
						// to those bytes, and an empty result is skipped.
						ChunkedMemoryStream cms = new ChunkedMemoryStream(stream.ToArray(), 0, (int)stream.Position);
						if (cms.Length != 0)
						{
							// The repository is given the chosen factory's type guid before each
							// import.
							APEnvironment.DeviceRepository.ConverterFactoryGuid = ((TypeGuidAttribute)identFact.GetType().GetCustomAttributes(typeof(TypeGuidAttribute), false)[0]).Guid;
							
							// Each description goes to Sources[0], with the chosen file's
							// directory as source path; only non-null identifications are counted.
							IDeviceIdentification identification = APEnvironment.DeviceRepository.ImportDevice(cms, APEnvironment.DeviceRepository.Sources[0], Path.GetDirectoryName(dlg.FileName));
							((Stream)stream).Close();
							if (identification != null)
								nNumImport++;
						}
					}

					// One import gives the singular message and more give the count; when nothing
					// was imported, no message is shown.
					if (nNumImport == 1)
						APEnvironment.MessageService.Information(Strings.DeviceInstalledSuccessfully,
																"DeviceInstalledSuccessfully");
					else if (nNumImport > 1)
						APEnvironment.MessageService.Information(string.Format(Strings.DevicesInstalledSuccessfully, nNumImport),
																"DevicesInstalledSuccessfully");
				}
				catch (Exception ex)
				{
					// Any exception ends the loop and reports the file name and the exception
					// text; descriptions imported before it stay in place.
					string stFormat =
						APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CannotImportDeviceDescription");
					string stMessage = string.Format(stFormat, dlg.FileName, ex.Message);
					APEnvironment.MessageService.Error(stMessage,
													"Exception");
				}
				finally
				{
					if (fs != null)
						fs.Close();
				}
			}
			// Clean-up and saving run after success and after failure alike, but not after a
			// cancelled dialog.
			if (conv2 != null)
				conv2.CleanUp();
			APEnvironment.DeviceRepository.SaveDeviceCache();
		}
		
		void NotificationHandler(object sender, DeviceConverterNotificationEventArgs e)
		{
			string stFormat = 
				APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "ImportDeviceDescriptionNotification");
			string stMessage = string.Format(stFormat, e.FileName, e.Message);
			APEnvironment.MessageService.Warning(stMessage, "NotifcationMessage");
		}
		
		public static bool EnableRepositoryDialog
		{
			get
			{
				IFeatureSettingsManager featureSettingsManager = APEnvironment.FeatureSettingsMgrOrNull;
				
				// Without a feature settings manager, the dialog is enabled; otherwise the setting
				// decides, with true as its default.
				return featureSettingsManager == null || featureSettingsManager.GetFeatureSettingValue("device-management", "enable-repository-dialog", true);
			}
		}
	}
	#endregion
}
