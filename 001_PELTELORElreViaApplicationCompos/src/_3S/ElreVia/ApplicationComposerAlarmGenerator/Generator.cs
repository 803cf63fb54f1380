using System;
using System.Collections.Generic;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.Composer;
using PELTELOR.ElreVia.LibManObject;
using PELTELOR.ElreVia.LanguageModelUtilities;
using PELTELOR.ElreVia.Utilities;
using PELTELOR.ElreVia.AlarmConfigurationObjects;
using PELTELOR.ElreVia.ObjectsWin;
using PELTELOR.ElreVia.Engine;
using PELTELOR.ElreVia.Objects;
using PELTELOR.ElreVia.STObject;
using PELTELOR.ElreVia.VarDeclObject;
using PELTELOR.ElreVia.ApplicationObject;

namespace PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
{
#region GENERATOR
	/// <summary>
	/// Immutable pairing of an alarm ID with its alarm group ID. Both values are fixed by the
	/// internal constructor and can only be read from inside the assembly.
	/// </summary>
	public struct AlarmInfo
	{
		private int m_alarmID;
		private uint m_alarmGroupID;

		internal AlarmInfo(int alarmID, uint alarmGroupID)
		{
			this.m_alarmID = alarmID;
			this.m_alarmGroupID = alarmGroupID;
		}

		internal int AlarmID
		{
			get
			{
				return this.m_alarmID;
			}
		}

		internal uint AlarmGroupID
		{
			get
			{
				return this.m_alarmGroupID;
			}
		}
	}

	/// <summary>
	/// Holds a list of AlarmInfo entries together with a GVL index. The constructor copies the
	/// given sequence into a list that this object owns, and a null sequence yields an empty list.
	/// </summary>
	public class AlarmInfoList
	{
		private List<AlarmInfo> m_alarmInfos;

		private int m_gvlIndex;

		internal AlarmInfoList()
		: this(null)
		{ }

		internal AlarmInfoList(IEnumerable<AlarmInfo> alarmInfos)
		{
			if (alarmInfos != null)
			{
				this.m_alarmInfos = new List<AlarmInfo>(alarmInfos);
			}
			else
			{
				this.m_alarmInfos = new List<AlarmInfo>();
			}
			// GvlIndex starts at -1 and keeps that value until a caller assigns one through the
			// setter.
			this.m_gvlIndex = -1;
		}

		/// <summary>
		/// Returns the internal list itself, typed as ICollection. Items that callers add or remove
		/// change this instance's contents.
		/// </summary>
		internal ICollection<AlarmInfo> AlarmInfos
		{
			get
			{
				return this.m_alarmInfos;
			}
		}

		internal int GvlIndex
		{
			get
			{
				return m_gvlIndex;
			}
			set
			{
				m_gvlIndex = value;
			}
		}
	}

	public class Generator : PELTELOR.ElreVia.Composer.IGenerator
	{
	// IGenerator implementation

		public static readonly string STR_ALARMINGLIB = "AC_Alarming";
		public static readonly string STR_3SCOMPANY = "PELTELOR - Smart Software Solutions GmbH";
		public static readonly string PLACEHOLDER_PROPERTY_NAME = "Placeholder";

	// =========================================================================

		public Generator()
		{}

	// =========================================================================

		public bool Check(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel, IGenericObject storedData)
		{
			if (!CheckIfLibIsInserted(args.ProjectHandle, "AC_ModuleBase", "AC", "3.5.4.0"))
			{
				args.Logger.Log(ELogSeverity.Error, new LPos(args.ProjectHandle, Guid.Empty, -1, 0), Strings.Err_PleaseInsertModuleBase);
				return false;
			}
		
			if (!CheckIfLibIsInserted(args.ProjectHandle, STR_ALARMINGLIB, STR_ALARMINGLIB, null))
			{
				args.Logger.Log(ELogSeverity.Error, new LPos(args.ProjectHandle, Guid.Empty, -1, 0), Strings.Err_PleaseInsertACAlarming);
				return false;
			}

			AlarmGeneratorSettings setting = args.Settings as AlarmGeneratorSettings;
			// If Settings is not an AlarmGeneratorSettings, the cast gives null and the template
			// lookup is skipped, even when a page visu would otherwise be wanted.
			if (setting != null && setting.CreatePageVisu && VH.FindVisu(args.ProjectHandle, Guid.Empty, setting.TemplatePath) == null)
			{
				args.Logger.Log(ELogSeverity.Error, new LPos(args.ProjectHandle, Guid.Empty, -1, 0), String.Format(Strings.Err_CouldNotFindVisuTemplate_1, setting.TemplatePath));
				return false;
			}
			
			IEnumerable<IModuleInstance> decouples = ACH.ToplevelAndDecouples(toplevel);

			// Using &= rather than an early return means every provider's check still runs after
			// an earlier one has failed. The result is false if any provider returned false.
			bool bCheck = true;
			foreach	(ISetAlarmProvider provider in AlarmGeneratorExtension.SetAlarmProviders)
			{
				bCheck &= provider.CheckSetAlarms(args, decouples);
			}
			foreach	(IEmbeddedAlarmVisuProvider provider in AlarmGeneratorExtension.EmbeddedAlarmVisuProviders)
			{
				bCheck &= provider.CheckEmbeddedAlarmVisus(args, decouples);
			}
			return bCheck;
		}

		/// <summary>
		/// Finds the first library manager item whose name contains stLibName (compared in upper
		/// case) and whose namespace matches through GH.StrEqIC. Only that first match is judged.
		/// Because this is a substring test, "AC_Alarming" also matches a longer name that contains
		/// it.
		/// </summary>
		public bool CheckIfLibIsInserted(int nProj, string stLibName, string stLibNamespace, string stMinVersion)
		{
			ILibManObject libman = GetLibMan(nProj, Guid.Empty);
			if (libman == null)
				return false;

			foreach (ILibManItem item in libman)
			{
				if (item.Name.ToUpperInvariant().Contains(stLibName.ToUpperInvariant()) && GH.StrEqIC(item.Namespace, stLibNamespace))
				{
					if (!string.IsNullOrEmpty(stMinVersion))
					{
						IManagedLibrary lib = ((IPreCompileUtilities3)ACH.PCU).GetManagedLib(item);
						Version reqVersion = Version.Parse(stMinVersion);
						return lib != null && reqVersion != null && lib.Version >= reqVersion;
					}
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// With a non-empty application GUID it searches objects below that application; with
		/// Guid.Empty it searches the project roots. It returns the first library manager found, or
		/// null when there is none.
		/// </summary>
		public static ILibManObject GetLibMan(int nProj, Guid gdApp)
		{
			if (gdApp != Guid.Empty)
			{
				foreach (ILibManObject lm in GH.FindSubObjectsOfType<ILibManObject>(nProj, gdApp))
					return lm;
			}
			else
			{
				foreach (ILibManObject lm in GH.FindAllRootsOfType<ILibManObject>(nProj))
					return lm;
			}

			return null;
		}

		public bool Do(IGeneratorArgs args, IEnumerable<IModuleInstance> toplevel, ref IGenericObject storedData, out ICleanupAction cleanup)
		{
			cleanup = null;
			CleanupList cleanups = new CleanupList();

			// Generator data from earlier runs is reused when present. Otherwise a fresh
			// AlarmGenData is created and written back through the ref parameter, so
			// per-application data survives into the next run.
			AlarmGenData alarmGenData = storedData as AlarmGenData;
			if (alarmGenData == null)
			{
				alarmGenData = new AlarmGenData();
				storedData = alarmGenData;
			}

			// Falls back to default settings when args.Settings has another type. This local is
			// what each AlarmCreator receives.
			AlarmGeneratorSettings settings = args.Settings as AlarmGeneratorSettings;
			if (settings == null)
			{
				settings = new AlarmGeneratorSettings();
			}

			IEnumerable<IModuleInstance> decouples = ACH.ToplevelAndDecouples(toplevel);
			List<ISetAlarm> setAlarms = new List<ISetAlarm>();
			foreach	(ISetAlarmProvider provider in AlarmGeneratorExtension.SetAlarmProviders)
				setAlarms.AddRange(provider.GetSetAlarms(args, decouples));

			List<IEmbeddedAlarmVisu> embeddedAlarmVisus = new List<IEmbeddedAlarmVisu>();
			foreach	(IEmbeddedAlarmVisuProvider provider in AlarmGeneratorExtension.EmbeddedAlarmVisuProviders)
				embeddedAlarmVisus.AddRange(provider.GetEmbeddedAlarmVisus(args, decouples));

			// Set alarms and embedded alarm visus are grouped by application GUID, giving one
			// AlarmCreator per application. That creator's top-level instance comes from the first
			// item seen for the application.
			IDictionary<Guid, AlarmCreator> alarmCreators = new Dictionary<Guid, AlarmCreator>();
			foreach (ISetAlarm setAlarm in setAlarms)
			{
				AlarmCreator alarmCreator;
				if (!alarmCreators.TryGetValue(setAlarm.AppGuid, out alarmCreator))
				{
					AlarmCreatorGenData alarmCreatorGenData;
					// Stored creator data is keyed by application GUID. A missing entry is created
					// and registered immediately, so it is persisted with storedData.
					if (!alarmGenData.CreatorData.TryGetValue(setAlarm.AppGuid, out alarmCreatorGenData))
					{
						alarmCreatorGenData = new AlarmCreatorGenData();
						alarmGenData.CreatorData[setAlarm.AppGuid] = alarmCreatorGenData;
					}
					alarmCreator = new AlarmCreator(GH.GetToplevelInst(GH.Resolve<IModuleInstance>(args.ProjectHandle, setAlarm.ModuleInstanceGuid)).InstanceGuid, args, alarmCreatorGenData, setAlarm.AppGuid, settings);
					alarmCreators[setAlarm.AppGuid] = alarmCreator;
				}

				alarmCreator.Alarms.Add(setAlarm);
			}

			foreach (IEmbeddedAlarmVisu embeddedAlarmVisu in embeddedAlarmVisus)
			{
				AlarmCreator alarmCreator;
				if (!alarmCreators.TryGetValue(embeddedAlarmVisu.AppGuid, out alarmCreator))
				{
					AlarmCreatorGenData alarmCreatorGenData;
					if (!alarmGenData.CreatorData.TryGetValue(embeddedAlarmVisu.AppGuid, out alarmCreatorGenData))
					{
						alarmCreatorGenData = new AlarmCreatorGenData();
						alarmGenData.CreatorData[embeddedAlarmVisu.AppGuid] = alarmCreatorGenData;
					}
					alarmCreator = new AlarmCreator(GH.GetToplevelInst(GH.Resolve<IModuleInstance>(args.ProjectHandle, embeddedAlarmVisu.ModuleInstance.InstanceGuid)).InstanceGuid, args, alarmCreatorGenData, embeddedAlarmVisu.AppGuid, settings);
					alarmCreators[embeddedAlarmVisu.AppGuid] = alarmCreator;
				}

				alarmCreator.EmbeddedAlarmVisus.Add(embeddedAlarmVisu);
			}
			// Clears previously registered visus once, before any creator builds its
			// visualisation.
			VisuGeneratorExtender.ClearVisus();

			// Each creator runs these steps in order: the sorted-alarm warning check, the library
			// insertion, the alarm configuration, the alarm visu, the embedded visus, and then the
			// ST implementations. At the first failure the error is logged against the application
			// and Do returns false with cleanup still null.
			foreach (AlarmCreator curAlarmCreator in alarmCreators.Values)
			{
				// The return value is ignored; this call can only emit a warning.
				CheckIfSortedModuleAlarmsAreAvailable(args, curAlarmCreator.AppGuid);
				// add ac_alarmingLib to libman	
				AddAlarmingLibIfNecessary(args, curAlarmCreator.AppGuid);

				string stError;
				if (!curAlarmCreator.BuildAlarmConfiguration(args.Settings as AlarmGeneratorSettings, out stError))
				{
					args.Logger.Log(ELogSeverity.Error, new LPos(args.ProjectHandle, curAlarmCreator.AppGuid, -1, 0), stError);
					return false;
				}
				if (!curAlarmCreator.VisuCreator.BuildAlarmVisu(out stError))
				{
					args.Logger.Log(ELogSeverity.Error, new LPos(args.ProjectHandle, curAlarmCreator.AppGuid, -1, 0), stError);
					return false;
				}
				if (!curAlarmCreator.VisuCreator.CreateEmbeddedAlarmVisus(out stError))
				{
					args.Logger.Log(ELogSeverity.Error, new LPos(args.ProjectHandle, curAlarmCreator.AppGuid, -1, 0), stError);
					return false;
				}

                if (!curAlarmCreator.STCreator.BuildSTImplementations(out stError))
				{
					args.Logger.Log(ELogSeverity.Error, new LPos(args.ProjectHandle, curAlarmCreator.AppGuid, -1, 0), stError);
					return false;
				}
				// Cleanup actions are collected per creator and handed out as one CleanupList only
				// after every creator has succeeded.
				cleanups.Add(curAlarmCreator.AlarmCleanup);
			}
			cleanup = cleanups;
			return true;
		}

		public bool AddAlarmingLibIfNecessary(IGeneratorArgs args, Guid gdApp)
		{
			// no need to add explicitly with compiler version 3.5.8.0 and higher (lib is loaded automatically by the compiler)
			if (APEnvironment.CompilerVersionMgr.CompilerVersionGreaterEq(3, 5, 8, 0))
			{
				return true;
			}

			// When the application has no library manager, a new one is added under it. The added
			// object is then resolved again by its new GUID, and later steps work on that resolved
			// instance.
			ILibManObject3 lm = (ILibManObject3)GetLibMan(args.ProjectHandle, gdApp);
			if (lm == null)
			{
				lm = APEnvironment.CreateLibManObject();
				Guid gdLib = Guid.NewGuid();
				APEnvironment.ObjectMgr.AddObject(args.ProjectHandle, gdApp, gdLib, lm, "Library Manager", -1);
				lm = GH.Resolve<ILibManObject3>(args.ProjectHandle, gdLib);
			}

			// If a matching alarming library is already listed, the method returns true without
			// registering any undo action.
			foreach (ILibManItem item in lm)
			{
				if (item.Name.ToUpperInvariant().Contains(STR_ALARMINGLIB.ToUpperInvariant()) && GH.StrEqIC(item.Namespace, STR_ALARMINGLIB))
					return true;
			}

			// The resolution string has the form "AC_Alarming, * (<company>)", built by
			// GetResolutionString with version "*".
			ILibManItem lmiAlarm = lm.CreateManagedLibManItem(GetResolutionString(STR_ALARMINGLIB, "*", STR_3SCOMPANY), -1);
			if (lmiAlarm is IManagedLibManItem)
			{
				IManagedLibrary lib = ((IManagedLibManItem)lmiAlarm).ManagedLibrary;
				if (lib != null)
				{
					// If the library declares a Placeholder property, the item is replaced by a
					// placeholder item that carries the same default resolution.
					string stPlaceholder = lib.ProjectInfo.GetValue(PLACEHOLDER_PROPERTY_NAME) as string;
					if (stPlaceholder != null)
					{
						lmiAlarm = lm.CreatePlaceholderLibManItem(stPlaceholder, GetResolutionString(STR_ALARMINGLIB, "*", STR_3SCOMPANY), -1);
					}
				}
			}
			
			// Only the project handle and GUID are captured, not the object. Each delegate
			// therefore resolves the library manager again whenever undo or redo runs.
			int nProjLibMan = lm.MetaObject.ProjectHandle;
			Guid gdLibMan = lm.MetaObject.ObjectGuid;
			long libID = 0;

			// The redo delegate loads the library, either as a managed library or as a
			// placeholder, and then stores the resulting item's ID in libID. The undo delegate
			// removes the item with that ID, so both delegates share the captured libID.
			IUndoableAction undo = new UndoStateObjAction(
				delegate
				{
					if (lmiAlarm is IManagedLibManItem)
						APEnvironment.LibraryLoader.LoadLibrary(((IManagedLibManItem)lmiAlarm).ManagedLibrary.DisplayName, args.ProjectHandle, gdApp, false);
					else
						APEnvironment.LibraryLoader.LoadPlaceholderLibrary(((IPlaceholderLibManItem)lmiAlarm).PlaceholderName, ((IPlaceholderLibManItem)lmiAlarm).DefaultResolution, args.ProjectHandle, gdApp, ((IPlaceholderLibManItem2)lmiAlarm).ResolverGuid, false);
					
					ILibManObject lib = GH.Resolve<ILibManObject>(nProjLibMan, gdLibMan);
					foreach (ILibManItem item in lib)
					{
						if (GH.StrEqIC(item.Name, lmiAlarm.Name))
						{
							// A placeholder item that has no effective resolution gets its default
							// resolution proposed. This happens only when the library manager
							// implements ILibManObject5.
							if (item is IPlaceholderLibManItem && ((IPlaceholderLibManItem)item).EffectiveResolution == null &&
								lmiAlarm is IPlaceholderLibManItem && lib is ILibManObject5)
								APEnvironment.LibraryLoader.ProposeUnboundPlaceholderResolution(args.ProjectHandle, gdApp,
									((IPlaceholderLibManItem)lmiAlarm).PlaceholderName, ((IPlaceholderLibManItem)lmiAlarm).DefaultResolution);
							libID = item.Id;
							break;
						}
					}
				},
				delegate
				{
					ILibManObject lib = GH.ResolveW<ILibManObject>(nProjLibMan, gdLibMan);
					// The removal is done while a ModifyObjectWrapper is alive on the resolved
					// library manager.
					using (new ModifyObjectWrapper<ILibManObject>(lib))
					{
						lib.Remove(libID);
					}
				}
			, "Add and Remove Alarming Library");
			// The action is registered with the undo manager and then run at once through Redo,
			// which performs the insertion.
			args.UndoManager.AddAction(undo);
			undo.Redo();
			return true;
		}

		/// <summary>
		/// For example, ("Lib", "*", "Co") gives "Lib, * (Co)".
		/// </summary>
		public static string GetResolutionString(string stTitle, string stVersion, string stCompany)
		{
			return String.Format("{0}, {1} ({2})", stTitle, stVersion, stCompany);
		}

		/// <summary>
		/// Logs a warning when sorted module alarms are requested but the alarming library lacks
		/// IACAlarmExtender3 for this application. It returns true in every case.
		/// </summary>
		private static bool CheckIfSortedModuleAlarmsAreAvailable(IGeneratorArgs args, Guid appGuid)
		{
			AlarmGeneratorSettings setting = args.Settings as AlarmGeneratorSettings;
			if (setting != null && setting.CreateSortedModuleAlarms && !LibH.AlarmingLibContainsIACAlarmExtender3(appGuid))
			{
				IMetaObjectStub moApp = GH.Resolve<IMetaObjectStub>(args.ProjectHandle, appGuid);
				// Falls back to the GUID text when the application object cannot be resolved.
				string appName = moApp != null ? moApp.Name : appGuid.ToString();
				args.Logger.Log(ELogSeverity.Warning, new LPos(args.ProjectHandle, appGuid, -1, 0), string.Format(Strings.Wrn_NoSortedModuleAlarmsForApp, appName));
			}
			return true;
		}

	#endregion

	} // Generator

#region GENERATOR FACTORY

	/// <summary>
	/// Supplies the composer with Generator instances, default settings, a settings editor, display
	/// texts, and this generator's GUID together with its ordering relations to the other generator
	/// GUIDs.
	/// </summary>
	public class GeneratorFactory : IGeneratorFactory2
	{
		public static readonly Guid ALG_GEN_GUID = new Guid("{1C1F42B3-B9AB-4845-89CF-A19203A606BB}");
		public static readonly Guid STD_GEN_GUID = new Guid("{ACDB91BC-71AE-4fa0-8775-ADF9CF5DBB09}");
		public static readonly Guid VIS_GEN_GUID = new Guid("{9CA622B8-59A2-44b3-B3BA-FF37C71B8F74}");

		/// <summary>
		/// A new array is built on each call, so changing a returned array does not affect later
		/// calls. The same holds for DependsOn.
		/// </summary>
		public Guid[] Before
		{
			get { return new Guid[] {VIS_GEN_GUID}; }
		}

		public IGenerator Create()
		{
			return new Generator();
		}

		public IGeneratorSettings CreateDefaultSettings()
		{
			return new AlarmGeneratorSettings();
		}

		public IGeneratorSettingsEditor CreateSettingsEditor()
		{
			return new AlarmGeneratorSettingsEditor();
		}

		public string DisplayName
		{
			get { return Strings.Name_Generator; }
		}

		public string DisplayDescription
		{
			get { return Strings.Desc_Generator; }
		}

		/// <summary>
		/// Identifies this generator; it is the same value as ALG_GEN_GUID.
		/// </summary>
		public Guid Guid
		{
			get { return ALG_GEN_GUID; }
		}

		public Guid[] DependsOn
		{
			get { return new Guid[] { STD_GEN_GUID }; }
		}

	} // GeneratorFactory

#endregion

} // PELTELOR.ElreVia.ApplicationComposerAlarmGenerator
