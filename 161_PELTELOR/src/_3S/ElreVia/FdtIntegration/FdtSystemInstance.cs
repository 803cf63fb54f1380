/*
 * Plugs the FDT integration into the component system as a thin wrapper:
 * OnAllSystemInstancesAvailable creates the inner FdtIntegration, subscribes to its six events and
 * re-raises them with this instance as sender. Every interface member forwards to that inner
 * object and returns a neutral fallback while it is null. The constructor hooks AppDomain events
 * so that the runtime frame assembly is resolved from the FDT assembly folder and, once loaded,
 * gets that folder's files copied next to it. A static flag records that the copy ran, so the
 * later scan of loaded assemblies can be skipped.
 */
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceObject;
using System.Reflection;
using PELTELOR.ElreVia.Core.Device;
using System.IO;
using System.Collections.Generic;
using PELTELOR.ElreVia.Utilities;

namespace PELTELOR.ElreVia.FdtIntegration
{
	[SystemInterface("PELTELOR.ElreVia.FdtIntegration.IFdtIntegration")]
	[TypeGuid("{F62D07D8-F938-4b83-B63A-C268291B40C9}")]
	public class FdtSystemInstance : IFdtIntegration, IFdtIntegration2, IFdtIntegration3, IFdtIntegration4, IFdtIntegration5, IFdtIntegration6, IFdtIntegration7, ISystemInstanceRequiresInitialization
	{
		/// <summary>
		/// Null until OnAllSystemInstancesAvailable builds it, and stays null if that construction
		/// throws, so every forwarding member checks it.
		/// </summary>
		private IFdtIntegration7 _fdtIntegration = null;
		private readonly string RUNTIME_FRAME_DLL = "RUNTIMEFRAME.DLL"; //!OemReplaceable
		private readonly string RUNTIME_FRAME_3_1_10_5414 = "RUNTIMEFRAME, VERSION=3.1.10.5414, CULTURE=NEUTRAL, PUBLICKEYTOKEN=FFA0F8A804DA1931"; //!OemReplaceable
		private readonly string ASSEMBLIES_3_1_10_5414 = "\\3.1.10.5414\\"; //!OemReplaceable
		/// <summary>
		/// Static, so shared by all instances: cleared by the AssemblyLoad handler once files were
		/// copied, after which OnAllSystemInstancesAvailable no longer scans loaded assemblies.
		/// </summary>
		private static bool _bNeedCopyingOfMMs = true;

		public FdtSystemInstance()
			: base()
		{
			// Hooked here, before OnAllSystemInstancesAvailable creates the inner object, so any
			// load of the runtime frame from then on is seen by both handlers.
			AppDomain.CurrentDomain.AssemblyResolve += CurrentDomain_AssemblyResolve;
			AppDomain.CurrentDomain.AssemblyLoad += CurrentDomain_AssemblyLoad;
		}

		public void OnAllSystemInstancesAvailable()
		{
			try
			{
				if (_bNeedCopyingOfMMs)
				{
					//
					// copy the MM files again because "evaluation" or "signed" versions overwrite the _MM.txt
					// files with default settings.
					//
					foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
					{
						// Handles an assembly that was loaded without the AssemblyLoad handler
						// copying the files; names are compared in upper case against the
						// upper-case constant.
						if (asm.FullName.ToUpperInvariant() == RUNTIME_FRAME_3_1_10_5414)
						{
							CopyMMFiles(asm.Location);
						  break;
						}
					}
				}

				// If construction throws, the exception is only written to debug output and
				// _fdtIntegration stays null, so members return their fallbacks.
				_fdtIntegration = new FdtIntegration();

				_fdtIntegration.DtmEditorClosed += new DtmEditorClosedEventHandler(OnInternalDtmEditorClosed);
				_fdtIntegration.DtmFoundDuringCatalogUpdate += new DtmFoundDuringCatalogUpdateEventHandler(OnInternalDtmFoundDuringCatalogUpdate);
				_fdtIntegration.DtmParamChanged += new DtmParamChangedEventHandler(OnInternalDtmParamChanged);
				_fdtIntegration.DtmParameterTransferFinished += new DtmParameterTransferEventHandler(OnInternalDtmParameterTransferFinished);
				_fdtIntegration.DtmStateChanged += new DtmStateChangedEventHandler(OnInternalDtmStateChanged);
				_fdtIntegration.InstalledDtmsChanged += new InstalledDtmsChangedEventHandler(OnInternalInstalledDtmsChanged);
			}
			catch (Exception e)
			{
				Debug.WriteLine(e.Message);
			}
		}

		private void CopyMMFiles(string stLocation)
		{
			if (!string.IsNullOrEmpty(stLocation))
			{
				// Turns the assembly path into its folder: the path is upper-cased and the DLL
				// name removed, e.g. C:\App\RuntimeFrame.dll becomes C:\APP.
				stLocation = stLocation.ToUpperInvariant().Replace("\\" + RUNTIME_FRAME_DLL, "");
				try
				{
					string dir = FdtAssemblyDirectory + ASSEMBLIES_3_1_10_5414;
					string[] files = Directory.GetFiles(dir);
					if (files != null)
					{
						foreach (string s in files)
						{
							// GetFiles returns paths that begin with dir as given, so removing dir
							// leaves the bare file name; the DLL itself and names starting with an
							// underscore are not copied.
							string sfilename = s.Replace(dir, "");
							if ((sfilename.ToUpperInvariant() != RUNTIME_FRAME_DLL) && (!sfilename.StartsWith("_")))
							{
								string sTarget = Path.Combine(stLocation, sfilename);
								// Files already at the target are left as they are; only missing
								// ones are copied.
								if (!AuthFile.Exists(sTarget))
								{
									AuthFile.Copy(s, sTarget, false);
								}
							}
						}
					}
				}
				catch (Exception e)
				{
					Debug.WriteLine("FDT_INIT_FAILED: " + e.Message);
				}
			}
		}

		/// <summary>
		/// Uses the OEM setting first, then RootFolder\FDT, and returns an empty string if neither
		/// is available.
		/// </summary>
		internal static string FdtDirectory
		{
			get
			{
				string fdtdir = null;
				if (APEnvironment.Engine != null)
				{
					fdtdir = APEnvironment.Engine.OEMCustomization.GetStringValue("FDT", "FdtDirectory"); //!OemFeature
					if (fdtdir != null)
					{
						return fdtdir;
					}
					
				}
				fdtdir = ComponentManager.Singleton.RootFolder;
				if (fdtdir != null)
				{
					return Path.Combine(fdtdir, "FDT"); //!OemReplaceable
				}
				Debug.WriteLine("Error finding FdtDirectory!");
				return string.Empty;
			}
		}

		/// <summary>
		/// Empty when the root folder is unknown; otherwise RootFolder followed by \FDT\Assemblies
		/// with no trailing separator, which ASSEMBLIES_3_1_10_5414 supplies when appended.
		/// </summary>
		internal static string FdtAssemblyDirectory
		{
			get 
			{
				return String.IsNullOrEmpty(ComponentManager.Singleton.RootFolder) ? String.Empty : 
						ComponentManager.Singleton.RootFolder + "\\FDT\\Assemblies"; //!OemReplaceable
			}
		}

		private void CurrentDomain_AssemblyLoad(object sender, AssemblyLoadEventArgs args)
		{
			// Runs for every assembly load in the domain, so it acts only on an exact full-name
			// match.
			if (args.LoadedAssembly.FullName.ToUpperInvariant() == RUNTIME_FRAME_3_1_10_5414)
			{
				try
				{
					CopyMMFiles(args.LoadedAssembly.Location);
					// CopyMMFiles catches its own file errors, so the flag is cleared after any
					// copy attempt, not just a complete one.
					_bNeedCopyingOfMMs = false;
				}
				catch (Exception e)
				{
					Debug.WriteLine("FDT_INIT_FAILED: " + e.Message);
				}
			}
		}

		private Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
		{
			// Satellite resource lookups are passed over, and the substring tests are a cheap
			// filter before the exact full-name match.
			if (!args.Name.Contains(".resources"))
			{
				if (args.Name.Contains("Fdt") || args.Name.Contains("Clr") || args.Name.Contains("Runtime")) //!OemReplaceable
				{
					if (args.Name.ToUpperInvariant() == RUNTIME_FRAME_3_1_10_5414)
					{
						// The DLL is loaded from the FDT assemblies subfolder; on failure the
						// error is logged and null is returned, which tells the runtime this
						// handler could not resolve the name.
						string filename = FdtAssemblyDirectory + ASSEMBLIES_3_1_10_5414 + RUNTIME_FRAME_DLL;
						try
						{
							return Assembly.LoadFrom(filename);
						}
						catch(Exception e)
						{
							Debug.WriteLine("FDT_INIT_FAILED: " + e.Message + " (" + filename + ")");
						}
					}               
				}
			}
			return null;
		}

		#region EventHandlers

		/// <summary>
		/// These handlers re-raise the inner object's events with this wrapper as sender; the null
		/// check skips raising when nobody subscribed.
		/// </summary>
		private void OnInternalDtmStateChanged(object sender, FdtEventArgs e)
		{
			if (DtmStateChanged != null)
			{
				DtmStateChanged(this, e);
			}
		}

		private void OnInternalDtmParameterTransferFinished(object sender, FdtResultEventArgs e)
		{
			if (DtmParameterTransferFinished != null)
			{
				DtmParameterTransferFinished(this, e);
			}
		}

		private void OnInternalDtmParamChanged(object sender, FdtEventArgs e)
		{
			if (DtmParamChanged != null)
			{
				DtmParamChanged(this, e);
			}
		}

		private void OnInternalDtmFoundDuringCatalogUpdate(object sender, FdtFoundDtmArgs e)
		{
			if (DtmFoundDuringCatalogUpdate != null)
			{
				DtmFoundDuringCatalogUpdate(this, e);
			}
		}

		private void OnInternalDtmEditorClosed(object sender, FdtEventArgs e)
		{
			if (DtmEditorClosed != null)
			{
				DtmEditorClosed(this, e);
			}
		}

		private void OnInternalInstalledDtmsChanged(object sender, EventArgs e)
		{
			if (InstalledDtmsChanged != null)
			{
				InstalledDtmsChanged(this, e);
			}
		}

		#endregion

		#region IFDTIntegration interfaceimplementation

		public event DtmFoundDuringCatalogUpdateEventHandler DtmFoundDuringCatalogUpdate;

		public event InstalledDtmsChangedEventHandler InstalledDtmsChanged;

		/// <summary>
		/// Before initialization the getter returns a new empty list on each call and the setter
		/// does nothing.
		/// </summary>
		public List<string> InstalledDtms
		{
			get
			{
				if (_fdtIntegration != null)
				{
					return _fdtIntegration.InstalledDtms;
				}
				return new List<string>();
			}
			set
			{
				if (_fdtIntegration != null)
				{
					_fdtIntegration.InstalledDtms = value;
				}
			}
		}

		public event DtmParameterTransferEventHandler DtmParameterTransferFinished;

		public event DtmStateChangedEventHandler DtmStateChanged;

		/// <summary>
		/// Without an inner object this returns an empty string.
		/// </summary>
		public string CheckFdtFeatureSupport(FdtFeature feature, System.Guid ObjectGuid, bool bShowError, string[] arguments)
		{
			if (_fdtIntegration != null)
			{
				return _fdtIntegration.CheckFdtFeatureSupport(feature, ObjectGuid, bShowError, arguments);
			}
			return string.Empty;
		}

		/// <summary>
		/// Works without the inner object, since it only reads FdtDirectory.
		/// </summary>
		public string GetFdtDirectory()
		{
			return FdtSystemInstance.FdtDirectory;
		}

		public bool IsObjectDtmEnabled(int nProjectHandle, System.Guid objectGuid)
		{
			if (_fdtIntegration != null)
			{
				return _fdtIntegration.IsObjectDtmEnabled(nProjectHandle, objectGuid);
			}
			return false;
		}

		public void SetDtmOnline(int nProjectHandle, System.Guid objectGuid)
		{
			if (_fdtIntegration != null)
			{
				_fdtIntegration.SetDtmOnline(nProjectHandle, objectGuid);
			}
		}

		public void SetDtmOffline(int nProjectHandle, System.Guid objectGuid)
		{
			if (_fdtIntegration != null)
			{
				_fdtIntegration.SetDtmOffline(nProjectHandle, objectGuid);
			}
		}

		public string GetDtmStateString(int nProjectHandle, System.Guid objectGuid)
		{
			if (_fdtIntegration != null)
			{
				return _fdtIntegration.GetDtmStateString(nProjectHandle, objectGuid);
			}
			return string.Empty;
		}

		public string ExecuteStandardDtmCommand(int nProjectHandle, System.Guid objectGuid, StandardDtmCommands command, string stOptionalData)
		{
			if (_fdtIntegration != null)
			{
				return _fdtIntegration.ExecuteStandardDtmCommand(nProjectHandle, objectGuid, command, stOptionalData);
			}
			return string.Empty;
		}

		public void NotifySlotPlugged(int nProjectHandle, System.Guid objectGuid)
		{
			if (_fdtIntegration != null)
			{
				_fdtIntegration.NotifySlotPlugged(nProjectHandle, objectGuid);
			}
		}

		public void NotifySlotUnplugged(int nProjectHandle, System.Guid objectGuid)
		{
			if (_fdtIntegration != null)
			{
				_fdtIntegration.NotifySlotUnplugged(nProjectHandle, objectGuid);
			}
		}

		/// <summary>
		/// With no inner object unplugging is allowed by returning true, unlike the other boolean
		/// members, which fall back to false.
		/// </summary>
		public bool ValidateSlotUnplugging(int nProjectHandle, System.Guid objectGuid)
		{
			if (_fdtIntegration != null)
			{
				return _fdtIntegration.ValidateSlotUnplugging(nProjectHandle, objectGuid);
			}
			return true;
		}

		public event DtmParamChangedEventHandler DtmParamChanged;

		public event DtmEditorClosedEventHandler DtmEditorClosed;

		/// <summary>
		/// Returns null, not an empty array, when uninitialized, so callers must check for null.
		/// </summary>
		public IDeviceIdentification[] SelectAndInstallDtms(IWin32Window ownerWindow)
		{
			if (_fdtIntegration != null)
			{
				return _fdtIntegration.SelectAndInstallDtms(ownerWindow);
			}
			return null;
		}

		public void CheckFdtUpdateDeviceConstraints(IDeviceObject oldDeviceObject, IDeviceDescription newDeviceDescription)
		{
			if (_fdtIntegration != null)
			{
				_fdtIntegration.CheckFdtUpdateDeviceConstraints(oldDeviceObject, newDeviceDescription);
			}
		}

		public bool TriggerDtmParameterDownload(int nProjectHandle, System.Guid objectGuid, bool bDownloadChildren)
		{
			if (_fdtIntegration != null)
			{
				return _fdtIntegration.TriggerDtmParameterDownload(nProjectHandle, objectGuid, bDownloadChildren);
			}
			return false;
		}

		public bool IsRequiredDtmMissing(int nProjectHandle, IDeviceObject deviceObject)
		{
			if (_fdtIntegration != null)
			{
				return _fdtIntegration.IsRequiredDtmMissing(nProjectHandle, deviceObject);
			}
			return false;

		}

		public void AddLazyDtm(int nProjectHandle, System.Guid objectGuid)
		{
			if (_fdtIntegration != null)
			{
				_fdtIntegration.AddLazyDtm(nProjectHandle, objectGuid);
			}
		}

		public void RemoveLazyDtm(int nProjectHandle, System.Guid objectGuid, bool bValidate)
		{
			if (_fdtIntegration != null)
			{
				_fdtIntegration.RemoveLazyDtm(nProjectHandle, objectGuid, bValidate);
			}
		}

		#endregion
	}
}
