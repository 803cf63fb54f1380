/*
 * Reads and writes the FDT integration's user settings in a user-level option subkey. When a key
 * is missing or holds a value of another type, each getter falls back to a default. Most switches
 * default to false. The DTM limit, the editor-unlock switch and the undo switch fall back to OEM
 * customization values, and the instance-count switch depends on the OEM product name.
 */
#region Using directives

using PELTELOR.ElreVia.Core.Options;
using PELTELOR.ElreVia.FdtIntegration;

#endregion

namespace PELTELOR.ElreVia.FdtIntegration
{
	internal abstract class FdtOptionHelper
	{
		#region Key Strings
		/// <summary>
		/// Value names under the FDT subkey. Renaming one makes settings stored under the old name
		/// fall back to their defaults.
		/// </summary>
		private static readonly string CLOSE_DTM_FUNCTIONS_WITH_EDITOR		= "CloseDtmFunctionsWithEditor";
		private static readonly string CREATE_TEMP_DEVDESC_FILES			= "CreateTempDevdescFiles";
		private static readonly string VERBOSE_MODE							= "VerboseMode";
		private static readonly string CREATE_FDT_USER_MANAGEMENT			= "UseFdtUserManagement";
		private static readonly string DOWNLOAD_DTMS_BEFORE_LOGIN			= "DownloadDtmsBeforeLogins";
		private static readonly string SET_DTMS_OFFLINE_AFTER_LOGOUT		= "SetDtmsOfflineAfterLogout";
		private static readonly string ENABLE_DTM_ERROR_POPUPS				= "EnableDtmErrorPopups";
		private static readonly string OPEN_DEFAULT_DTM_FUNC_WITH_EDITOR	= "OpenDefaultDtmFuncWithEditor";
		private static readonly string UNLOCK_WHEN_EDITOR_IS_CLOSED			= "UnlockWhenEditorIsClosed";
		private static readonly string DISABLE_UNDO_WHEN_DELETING_DTMS		= "DisableUndoWhenDeletingDtms";
		private static readonly string RESTRICT_DTM_INSTANCE_COUNT			= "RestrictDtmInstanceCount";
		private static readonly string MAX_NUMBER_OF_DTMS					= "MaxNumberOfDtms";
		private static readonly string MIN_MEMORY							= "MinMemory";
		#endregion Key Strings

		#region Members
		/// <summary>
		/// Name of the user-level subkey that holds every key below.
		/// </summary>
		internal static readonly string FDT_KEY = "{C1C52F1C-FD9D-40cd-8E62-D1512B6171C7}";

		/// <summary>
		/// Upper bound for the OEM-supplied DTM limit, and also its fallback.
		/// </summary>
		private static readonly int	MAX_DTMS = 255;
		#endregion Members

		#region Properties
		/// <summary>
		/// A stored user value is returned as is, without the 1 to 255 clamp that applies to the
		/// OEM value.
		/// </summary>
		internal static int MaxNumberOfDtms
		{
			get
			{
				if(OptionKeyUser.HasValue(MAX_NUMBER_OF_DTMS, typeof(int)))
					return (int) OptionKeyUser[MAX_NUMBER_OF_DTMS];
				else
					return GetOemMaxNumberOfDtms();
			}
			set
			{
				OptionKeyUser[MAX_NUMBER_OF_DTMS] = value;
			}
		}
		
		/// <summary>
		/// In megabytes, read by DtmInstanceController; returns 256 when no integer is stored.
		/// </summary>
		internal static int MinMemory
		{
			get
			{
				if(OptionKeyUser.HasValue(MIN_MEMORY, typeof(int)))
					return (int) OptionKeyUser[MIN_MEMORY];
				else
					return 256;
            }
            set
            {
                OptionKeyUser[MIN_MEMORY] = value;
            }
        }
		/// <summary>
		/// Without a stored value, this defaults to true only when the OEM product name equals the
		/// constant checked below.
		/// </summary>
		internal static bool RestrictDtmInstanceCount
		{
			get
			{
                if (OptionKeyUser.HasValue(RESTRICT_DTM_INSTANCE_COUNT, typeof(bool)))
					return (bool) OptionKeyUser[RESTRICT_DTM_INSTANCE_COUNT];
                else if (FdtHelper.GetOemProductName() == FdtConstants.OEM_NAME_SOMACHINE)
                    return true;
                else
                    return false;
			}
			set
			{
				OptionKeyUser[RESTRICT_DTM_INSTANCE_COUNT] = value;
			}
		}

		/// <summary>
		/// The &amp;&amp; short-circuit keeps the cast from running unless a bool is stored, so a
		/// missing key reads as false. The other plain switches below follow the same pattern.
		/// </summary>
		internal static bool OpenDefaultDtmFuncWithEditor
		{
			get
			{
				return OptionKeyUser.HasValue(OPEN_DEFAULT_DTM_FUNC_WITH_EDITOR, typeof(bool)) && (bool) OptionKeyUser[OPEN_DEFAULT_DTM_FUNC_WITH_EDITOR];
			}
			set
			{
				OptionKeyUser[OPEN_DEFAULT_DTM_FUNC_WITH_EDITOR] = value;
			}
		}

		/// <summary>
		/// Uses the stored user value first, then the OEM value if the customization defines one,
		/// and otherwise false.
		/// </summary>
		internal static bool DisableUndoWhenDeletingDtms
		{
			get
			{
				if(OptionKeyUser.HasValue(DISABLE_UNDO_WHEN_DELETING_DTMS, typeof(bool)))
					return (bool) OptionKeyUser[DISABLE_UNDO_WHEN_DELETING_DTMS];
				else
				{
					//check Oem Option
					bool bValue;
					if(UseOemValueForDisablingUndoWhenDeletingDtms(out bValue))
						return bValue;
					else
						return false;
				}
			}
			set
			{
				OptionKeyUser[DISABLE_UNDO_WHEN_DELETING_DTMS] = value;
			}
		}

		internal static bool EnableDtmErrorPopups
		{
			get
			{
				return OptionKeyUser.HasValue(ENABLE_DTM_ERROR_POPUPS, typeof(bool)) && (bool) OptionKeyUser[ENABLE_DTM_ERROR_POPUPS];
			}
			set
			{
				OptionKeyUser[ENABLE_DTM_ERROR_POPUPS] = value;
			}
		}

		/// <summary>
		/// Falls back to the OEM value, which itself defaults to true.
		/// </summary>
		internal static bool UnlockWhenEditorIsClosed
		{
			get
			{
				if(OptionKeyUser.HasValue(UNLOCK_WHEN_EDITOR_IS_CLOSED, typeof(bool)))
					return (bool) OptionKeyUser[UNLOCK_WHEN_EDITOR_IS_CLOSED];
				else
					return GetOemUnlockEditorWhenClosed();
            }
            set
            {
                OptionKeyUser[UNLOCK_WHEN_EDITOR_IS_CLOSED] = value;
            }
        }

		internal static bool CloseDtmFunctionsWithEditor
		{
			get
			{
				return OptionKeyUser.HasValue(CLOSE_DTM_FUNCTIONS_WITH_EDITOR, typeof(bool)) && (bool) OptionKeyUser[CLOSE_DTM_FUNCTIONS_WITH_EDITOR];
			}
			set
			{
				OptionKeyUser[CLOSE_DTM_FUNCTIONS_WITH_EDITOR] = value;
			}
		}

		internal static bool CreateTempDevdescFiles
		{
			get
			{
				return OptionKeyUser.HasValue(CREATE_TEMP_DEVDESC_FILES, typeof(bool)) && (bool) OptionKeyUser[CREATE_TEMP_DEVDESC_FILES];
			}
			set
			{
				OptionKeyUser[CREATE_TEMP_DEVDESC_FILES] = value;
			}
		}

		public static bool VerboseMode
		{
			get
			{
				return OptionKeyUser.HasValue(VERBOSE_MODE, typeof(bool)) && (bool) OptionKeyUser[VERBOSE_MODE];
			}
			set
			{
				OptionKeyUser[VERBOSE_MODE] = value;
			}
		}

		internal static bool UseFdtUserManagement
		{
			get
			{
				return OptionKeyUser.HasValue(CREATE_FDT_USER_MANAGEMENT, typeof(bool)) && (bool) OptionKeyUser[CREATE_FDT_USER_MANAGEMENT];
			}
			set
			{
				OptionKeyUser[CREATE_FDT_USER_MANAGEMENT] = value;
			}
		}

		internal static bool DownloadDtmsBeforeLogin
		{
			get
			{
				return OptionKeyUser.HasValue(DOWNLOAD_DTMS_BEFORE_LOGIN, typeof(bool)) && (bool) OptionKeyUser[DOWNLOAD_DTMS_BEFORE_LOGIN];
			}
			set
			{
				OptionKeyUser[DOWNLOAD_DTMS_BEFORE_LOGIN] = value;
			}
		}

		internal static bool SetDtmsOfflineAfterLogout
		{
			get
			{
				return OptionKeyUser.HasValue(SET_DTMS_OFFLINE_AFTER_LOGOUT, typeof(bool)) && (bool) OptionKeyUser[SET_DTMS_OFFLINE_AFTER_LOGOUT];
			}
			set
			{
				OptionKeyUser[SET_DTMS_OFFLINE_AFTER_LOGOUT] = value;
			}
		}
		#endregion Properties

		#region Private Properties
		/// <summary>
		/// Calls CreateSubKey on every access, so each read or write goes through the user root key
		/// and the FDT subkey afresh.
		/// </summary>
		private static IOptionKey OptionKeyUser
		{
			get
			{
				return APEnvironment.OptionStorage.GetRootKey(OptionRoot.User).CreateSubKey(FDT_KEY);
			}
		}
		#endregion Private Properties
				#region Private Methods
		
		/// <summary>
		/// Returns false only when the OEM value exists and is the bool false; a missing or
		/// non-bool value gives true.
		/// </summary>
		private static bool GetOemUnlockEditorWhenClosed()
		{
			object value = APEnvironment.Engine.OEMCustomization.GetValue("FDT", "UnlockDtmEditorWhenClosed");

			return value == null || value.GetType() != typeof(bool) || (bool) value;
		}

		/// <summary>
		/// An integer OEM value is used only if it lies within 1 to 255; anything else gives 255.
		/// Examples: 8 gives 8, 0 gives 255, 300 gives 255, and a string value gives 255.
		/// </summary>
		private static int GetOemMaxNumberOfDtms()
		{
			object value = APEnvironment.Engine.OEMCustomization.GetValue("FDT", "MaxNumberOfDtms");

			if (value != null && value.GetType() == typeof(int))
			{
				int nMaxDTMsInOem = (int) value;
				if (nMaxDTMsInOem < 1 || nMaxDTMsInOem > MAX_DTMS)
				{
					return MAX_DTMS;
				}
				else
				{
					return nMaxDTMsInOem;
				}
			}
			else
				return MAX_DTMS;
		}

		/// <summary>
		/// Returns whether the OEM customization defines the value, and passes the value itself in
		/// the out parameter. When the value is absent, the out value is false.
		/// </summary>
		private static bool UseOemValueForDisablingUndoWhenDeletingDtms(out bool bDisableUndo)
		{
			bool bUseOemValue = false;
			bDisableUndo = false;

			if(APEnvironment.Engine.OEMCustomization.HasValue("FDT", "DisableUndoWhenDeletingDtms"))
			{
				bUseOemValue = true;
				bDisableUndo = APEnvironment.Engine.OEMCustomization.GetBoolValue("FDT", "DisableUndoWhenDeletingDtms");
			}

			return bUseOemValue;
		}
		#endregion Private Methods
	}
}
