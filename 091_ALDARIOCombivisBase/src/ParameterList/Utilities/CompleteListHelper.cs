/*
 * Builds the "complete list" of parameter entries for a device configuration in one of three
 * orderings. GetCompleteListSortMode asks the user which ordering to use.
 * CreateCompleteListParameters then dispatches through generateCompleteParameterList to the
 * matching generator and adjusts CANopen addressing to the device's communication mode. Each
 * generator follows the same sequence: password entry, init parameters, start program entry, then
 * a walk over the non-wizard parameter groups, and finally the save parameter. During the walk,
 * runs of indirect-addressed parameters, arrays and structs are expanded into several entries. All
 * members are static, share no state and rebuild their result from
 * ParameterModelUtilities.GetDeviceInfo on each call.
 */
using PELTELOR.ElreVia.Core;
using ALDARIO.Combivis.Base.DeviceCommSettings;
using ALDARIO.Combivis.Base.Properties;
using ALDARIO.Combivis.Controls.Dialogs;
using ALDARIO.ParameterModel;
using ALDARIO.Combivis.ParameterModel.Utilities;
using ALDARIO.ParameterModel.ViewModel;
using ALDARIO.ParameterModel.ViewModel.Parameter; using IXML_DeviceViewModel = ALDARIO.ParameterModel.ViewModel.IXML_DeviceViewModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace ALDARIO.Combivis.Base.ParameterList.Utilities
{
	/// <summary>
	/// Stateless helper; every member is static and works only from its arguments and the device
	/// model looked up by configuration id.
	/// </summary>
	public class CompleteListHelper
	{
		/// <summary>
		/// The result depends only on the device's communication settings: it is true when their
		/// Mode is anything other than its zero value. The configuration id arguments do not enter
		/// the result.
		/// </summary>
		public static bool IsModeIndirectRecommended(ushort deviceReference, int deviceConfigId, int operatorConfigId)
		{
			return DeviceCommSettingsHelper.SettingsProvider.GetCommSettings(deviceReference).Mode != 0;
		}

		/// <summary>
		/// A non-positive id counts as absent. The device configuration is checked first, and the
		/// operator configuration only if the device configuration has no set-programmable
		/// parameter. For example, device id 0 and operator id 5, where 5 has one set-programmable
		/// parameter, gives true.
		/// </summary>
		public static bool IsModeSetsTogetherAvailable(ushort deviceReference, int deviceConfigId, int operatorConfigId)
		{
			if (deviceConfigId <= 0 || !ParameterModelUtilities.GetDeviceInfo(deviceConfigId).Parameters.Any((IXML_ParameterViewModel p) => p.IsSetProgrammable))
			{
				if (operatorConfigId > 0)
				{
					return ParameterModelUtilities.GetDeviceInfo(operatorConfigId).Parameters.Any((IXML_ParameterViewModel p) => p.IsSetProgrammable);
				}
				return false;
			}
			return true;
		}

		/// <summary>
		/// Shows a modal dialog and maps its result code to a sort mode. The codes are 0 for
		/// Indirect, 1 for ParametersTogether and 2 for SetsTogether. Any other code, including 3
		/// from the abort button, throws OperationCanceledException, so callers must catch it to
		/// handle a cancelled choice.
		/// </summary>
		public static CompleteListSortMode GetCompleteListSortMode(ushort deviceReference, int deviceConfigId, int operatorConfigId)
		{
			GenericMultiButtonDialog genericMultiButtonDialog = new GenericMultiButtonDialog(isResetDialog: true);
			Button button = new Button();
			button.Text = Resources.rsIndirect;
			Button button2 = new Button();
			button2.Text = Resources.rsParametersTogether;
			Button button3 = new Button();
			button3.Text = Resources.rsSetsTogether;
			// The sets-together choice is hidden, not just disabled, when neither configuration
			// has set-programmable parameters.
			button3.Visible = CompleteListHelper.IsModeSetsTogetherAvailable(deviceReference, deviceConfigId, operatorConfigId);
			Button button4 = new Button();
			button4.Text = Resources.rsAbort;
			genericMultiButtonDialog.Question = Resources.rsChooseSetOrderForCompleteList;
			genericMultiButtonDialog.Text = Resources.rsCreateCompleteList;
			// When indirect mode is not recommended, its button stays clickable but is drawn in
			// italic grey text.
			if (!CompleteListHelper.IsModeIndirectRecommended(deviceReference, deviceConfigId, operatorConfigId))
			{
				button.Font = new System.Drawing.Font(button.Font, System.Drawing.FontStyle.Italic);
				button.ForeColor = System.Drawing.SystemColors.GrayText;
			}
			// The number passed with each button is the result code read by the switch below. The
			// order in which buttons are added does not change that mapping.
			genericMultiButtonDialog.AddButton(button3, 2, isCancelButton: true);
			genericMultiButtonDialog.AddButton(button2, 1, isCancelButton: true);
			genericMultiButtonDialog.AddButton(button, 0, isCancelButton: true);
			genericMultiButtonDialog.AddButton(button4, 3, isCancelButton: true);
			genericMultiButtonDialog.ShowDialog();
			switch (genericMultiButtonDialog.ResultCode)
			{
			case 0:
				return CompleteListSortMode.Indirect;
			case 1:
				return CompleteListSortMode.ParametersTogether;
			case 2:
				return CompleteListSortMode.SetsTogether;
			default:
				throw new OperationCanceledException();
			}
		}

		/// <summary>
		/// Returns null only when the generator returns null, which happens when the user cancels
		/// the missing-set-pointer warning in indirect mode. Otherwise the list is returned with
		/// its scalar entries adjusted to the current communication mode.
		/// </summary>
		public static List<IParameterListEntry> CreateCompleteListParameters(CompleteListSortMode mode, int cfgId, ushort devRef, bool suppressNoSetPtrWarning)
		{
			List<IParameterListEntry> list = generateCompleteParameterList(mode, cfgId, suppressNoSetPtrWarning, devRef);
			// Read once, so every entry in the list is adjusted for the same mode.
			CommunicationMode mode2 = DeviceCommSettingsHelper.SettingsProvider.GetCommSettings(devRef).Mode;
			if (list != null)
			{
				List<IDefaultParameterListEntry> list2 = list.OfType<IDefaultParameterListEntry>().ToList();
				foreach (IDefaultParameterListEntry item in list2)
				{
					// ARRAY and STRUCT entries keep the subindices already set by
					// getEntriesForArray and getEntriesForStruct and are left untouched here.
					if (item.ListParameter.XML_Parameter.CANopenType != CANopenType.ARRAY && item.ListParameter.XML_Parameter.CANopenType != CANopenType.STRUCT)
					{
						switch (mode2)
						{
						// For the CANopen communication modes, UseCANopenMode is switched off for
						// every scalar entry.
						case CommunicationMode.CanOpen:
						case CommunicationMode.CanOpenOverCan:
						case CommunicationMode.CanOpenSdoOverCanTcp:
							item.UseCANopenMode = false;
							continue;
						// Under SDO, CANopen addressing is used unless the list was built in
						// Indirect order. A set-programmable entry then gets the subindex derived
						// from its set code, and any other entry gets subindex 0. Communication
						// modes not listed here leave the entry unchanged.
						case CommunicationMode.SDO:
							item.UseCANopenMode = (mode != CompleteListSortMode.Indirect);
							if (!item.UseCANopenMode)
							{
								continue;
							}
							if (item.ListParameter.XML_Parameter.IsSetProgrammable)
							{
								item.SubIndex = DeviceCommSettingsHelper.ServiceHelper.ConvertSetCodeToSubIndex(item.SetCode);
							}
							else
							{
								item.SubIndex = 0;
							}
							break;
						}
					}
				}
				return list;
			}
			return null;
		}

		/// <summary>
		/// Dispatches to one generator per sort mode. An enum value outside the three known modes
		/// throws ArgumentException. Only the indirect generator receives suppressNoSetPtrWarning.
		/// </summary>
		private static List<IParameterListEntry> generateCompleteParameterList(CompleteListSortMode mode, int cfgId, bool suppressNoSetPtrWarning, ushort deviceReference)
		{
			switch (mode)
			{
			case CompleteListSortMode.Indirect:
				return generateCompleteParameterList_Indirect(cfgId, suppressNoSetPtrWarning, deviceReference);
			case CompleteListSortMode.ParametersTogether:
				return generateCompleteParameterList_ParametersTogether(cfgId, deviceReference);
			case CompleteListSortMode.SetsTogether:
				return generateCompleteParameterList_SetsTogether(cfgId, deviceReference);
			default:
				throw new ArgumentException("Invalid mode: " + mode.ToString());
			}
		}

		/// <summary>
		/// Writes each parameter set through the set pointer. Each pass i first sets the pointer to
		/// i and then writes that set's parameters. Pass 0 takes every eligible parameter, while
		/// later passes take only set-programmable VAR parameters. The pointer is finally reset to
		/// 0, and all VAR entries end with SetCode 512. Returns null if the user cancels the
		/// missing-pointer warning.
		/// </summary>
		private static List<IParameterListEntry> generateCompleteParameterList_Indirect(int configId, bool suppressNoSetPtrWarning, ushort deviceReference)
		{
			List<IParameterListEntry> list = new List<IParameterListEntry>();
			IXML_DeviceViewModel deviceInfo = ParameterModelUtilities.GetDeviceInfo(configId);
			IDefaultParameterListEntry defaultParameterListEntry = null;
			// The password entry comes first. Its address is remembered so that the group walk
			// below does not write it a second time.
			if (deviceInfo.PasswordAddress > 0)
			{
				defaultParameterListEntry = ParameterListUtilities.CreateParameterEntry(deviceInfo.GetParameter(deviceInfo.PasswordAddress), deviceReference, "");
				defaultParameterListEntry.SetCode = 512;
				list.Add(defaultParameterListEntry);
			}
			list.AddRange(getInitParameters(configId, deviceReference));
			IDefaultParameterListEntry defaultParameterListEntry2 = null;
			// When the device has a set pointer, it is set to 0 before the start program entry and
			// the set passes. Its address is remembered for skipping in the walk.
			if (deviceInfo.SetPointerAddress > 0)
			{
				defaultParameterListEntry2 = ParameterListUtilities.CreateParameterEntry(deviceInfo.GetParameter(deviceInfo.SetPointerAddress), deviceReference, "");
				defaultParameterListEntry2.OfflineValue = 0;
				list.Add(defaultParameterListEntry2);
			}
			else if (!suppressNoSetPtrWarning && deviceInfo.MaxSet > 0 && deviceInfo.Parameters.Any((IXML_ParameterViewModel p) => p.IsSetProgrammable))
			{
				string message = string.Format(Resources.rsSetPointerUndefinedForCfgID, configId) + "\n\r" + Resources.rsIndirectModeMayBeFaulty;
				if (ALDARIODialogs.Show(SystemInstances.FrameForm, ALDARIODialogType.OKCancel, message, ALDARIODialogImage.Warning) != ALDARIODialogResult.OK)
				{
					return null;
				}
			}
			// The start program entry is hidden and carries the configured StartProgram value.
			if (deviceInfo.StartProgramAddress > 0)
			{
				IDefaultParameterListEntry defaultParameterListEntry3 = ParameterListUtilities.CreateParameterEntry(deviceInfo.GetParameter(deviceInfo.StartProgramAddress), deviceReference, "");
				defaultParameterListEntry3.OfflineValue = deviceInfo.StartProgram;
				defaultParameterListEntry3.AccessMode = ParameterAccessModes.HiddenParameter;
				defaultParameterListEntry3.SetCode = 1;
				list.Add(defaultParameterListEntry3);
			}
			// The bound is inclusive, so MaxSet 3 gives four passes, for sets 0, 1, 2 and 3.
			for (int i = 0; i <= deviceInfo.MaxSet; i++)
			{
				// Each pass opens with an empty line and, if present, the set pointer set to i.
				// Both are removed again below if the pass writes nothing.
				list.Add(ParameterListUtilities.CreateEmptyLineEntry(""));
				if (deviceInfo.SetPointerAddress > 0)
				{
					IDefaultParameterListEntry defaultParameterListEntry4 = ParameterListUtilities.CreateParameterEntry(deviceInfo.GetParameter(deviceInfo.SetPointerAddress), deviceReference, "");
					defaultParameterListEntry4.OfflineValue = i;
					list.Add(defaultParameterListEntry4);
				}
				bool flag = false;
				List<IXML_ParameterGroupViewModel> list2 = new List<IXML_ParameterGroupViewModel>(deviceInfo.ParameterGroups);
				foreach (IXML_ParameterGroupViewModel item in list2)
				{
					if (item.IsWizardGroup)
					{
						continue;
					}
					bool flag2 = false;
					// num holds the index of the last parameter of an indirect run already
					// written. Parameters up to that index are skipped because the run's inner
					// loop has covered them.
					int num = -1;
					for (int j = 0; j < item.Parameters.Count; j++)
					{
						IXML_ParameterViewModel iXML_ParameterViewModel = item.Parameters[j];
						if (iXML_ParameterViewModel.IsExcludedFromCompleteList || j <= num)
						{
							continue;
						}
						// Sets above 0 only carry set-programmable VAR parameters. Non-set values,
						// arrays and structs are written once, in pass 0.
						if (i > 0 && !iXML_ParameterViewModel.IsSetProgrammable)
						{
							continue;
						}
						if (i > 0 && iXML_ParameterViewModel.CANopenType != CANopenType.VAR)
						{
							continue;
						}
						if (defaultParameterListEntry != null && iXML_ParameterViewModel.Address == defaultParameterListEntry.Address)
						{
							continue;
						}
						if (defaultParameterListEntry2 != null && iXML_ParameterViewModel.Address == defaultParameterListEntry2.Address)
						{
							continue;
						}
						// An indirect-addressed parameter is a selector for the
						// indirect-addressed, non-excluded parameters directly after it. For each
						// selector value from LowerLimit to UpperLimit, the selector is written
						// with that value, followed by the rest of the run. The selector is then
						// restored to its DefaultValue. For example, limits 0..2 with two
						// followers give 3 × (1 + 2) + 1 = 10 entries.
						if (iXML_ParameterViewModel.IsIndirectAddressedParameter)
						{
							num = j;
							while (num + 1 < item.Parameters.Count)
							{
								IXML_ParameterViewModel iXML_ParameterViewModel2 = item.Parameters[num + 1];
								if (iXML_ParameterViewModel2.IsExcludedFromCompleteList || !iXML_ParameterViewModel2.IsIndirectAddressedParameter)
								{
									break;
								}
								num++;
							}
							for (int k = iXML_ParameterViewModel.LowerLimit; k <= iXML_ParameterViewModel.UpperLimit; k++)
							{
								IDefaultParameterListEntry defaultParameterListEntry5 = ParameterListUtilities.CreateParameterEntry(iXML_ParameterViewModel, deviceReference, "");
								defaultParameterListEntry5.OfflineValue = k;
								list.Add(defaultParameterListEntry5);
								for (int l = j + 1; l <= num; l++)
								{
									// Followers are looked up again by address in the device model
									// rather than taken directly from the group.
									IDefaultParameterListEntry defaultParameterListEntry6 = ParameterListUtilities.CreateParameterEntry(deviceInfo.GetParameter(item.Parameters[l].Address), deviceReference, "");
									list.Add(defaultParameterListEntry6);
								}
							}
							IDefaultParameterListEntry defaultParameterListEntry7 = ParameterListUtilities.CreateParameterEntry(iXML_ParameterViewModel, deviceReference, "");
							defaultParameterListEntry7.OfflineValue = iXML_ParameterViewModel.DefaultValue;
							list.Add(defaultParameterListEntry7);
						}
						else
						{
							switch (iXML_ParameterViewModel.CANopenType)
							{
							case CANopenType.VAR:
								list.Add(ParameterListUtilities.CreateParameterEntry(iXML_ParameterViewModel, deviceReference, ""));
								break;
							case CANopenType.ARRAY:
								list.AddRange(getEntriesForArray(iXML_ParameterViewModel, deviceReference));
								break;
							case CANopenType.STRUCT:
								list.AddRange(getEntriesForStruct(iXML_ParameterViewModel, deviceReference));
								break;
							// Parameters of any other CANopen type are skipped, and the group is
							// not marked as having written anything.
							default:
								continue;
							}
						}
						flag2 = true;
						flag = true;
					}
					// An empty line separates each group that produced at least one entry.
					if (flag2)
					{
						list.Add(ParameterListUtilities.CreateEmptyLineEntry(""));
					}
				}
				// A pass that wrote parameters ends with the save parameter, so the values of that
				// set are stored before the pointer moves on.
				if (flag)
				{
					if (deviceInfo.SaveParameterAddress > 0)
					{
						IDefaultParameterListEntry defaultParameterListEntry8 = ParameterListUtilities.CreateParameterEntry(deviceInfo.GetParameter(deviceInfo.SaveParameterAddress), deviceReference, "");
						defaultParameterListEntry8.OfflineValue = deviceInfo.SaveParameter;
						list.Add(defaultParameterListEntry8);
					}
				}
				else
				{
					// A pass that wrote nothing contains only its opening entries: the optional
					// pointer entry and the empty line. These are popped from the end in reverse
					// order.
					if (deviceInfo.SetPointerAddress > 0)
					{
						list.RemoveAt(list.Count - 1);
					}
					list.RemoveAt(list.Count - 1);
				}
			}
			// The set pointer is left at set 0 after all passes.
			if (deviceInfo.SetPointerAddress > 0)
			{
				IDefaultParameterListEntry defaultParameterListEntry9 = ParameterListUtilities.CreateParameterEntry(deviceInfo.GetParameter(deviceInfo.SetPointerAddress), deviceReference, "");
				defaultParameterListEntry9.OfflineValue = 0;
				list.Add(defaultParameterListEntry9);
			}
			// Every VAR entry, including the password, init parameters and the start program, ends
			// with SetCode 512, overriding earlier values such as the start program's 1. ARRAY and
			// STRUCT entries keep their subindex-based codes.
			foreach (IDefaultParameterListEntry item2 in list.OfType<IDefaultParameterListEntry>())
			{
				if (item2.ListParameter.XML_Parameter.CANopenType == CANopenType.VAR)
				{
					item2.SetCode = 512;
				}
			}
			return list;
		}

		/// <summary>
		/// Makes a single walk over the groups and writes all set values of a parameter next to
		/// each other. A set-programmable VAR parameter gets one entry per set, with a one-bit set
		/// mask as SetCode. The set pointer is never written, and other entries use SetCode 1.
		/// </summary>
		private static List<IParameterListEntry> generateCompleteParameterList_ParametersTogether(int configId, ushort deviceReference)
		{
			List<IParameterListEntry> list = new List<IParameterListEntry>();
			IXML_DeviceViewModel deviceInfo = ParameterModelUtilities.GetDeviceInfo(configId);
			IDefaultParameterListEntry defaultParameterListEntry = null;
			if (deviceInfo.PasswordAddress > 0)
			{
				defaultParameterListEntry = ParameterListUtilities.CreateParameterEntry(deviceInfo.GetParameter(deviceInfo.PasswordAddress), deviceReference, "");
				defaultParameterListEntry.SetCode = 1;
				list.Add(defaultParameterListEntry);
			}
			// Only init parameters that are VAR and not set-programmable are forced to SetCode 1.
			// The others keep the code given by CreateParameterEntry. The sequence is materialised
			// with ToList so these edits land on the entries that are then added.
			List<IDefaultParameterListEntry> list2 = getInitParameters(configId, deviceReference).ToList();
			foreach (IDefaultParameterListEntry item in list2)
			{
				if (item.ListParameter.XML_Parameter.CANopenType == CANopenType.VAR && !item.ListParameter.XML_Parameter.IsSetProgrammable)
				{
					item.SetCode = 1;
				}
			}
			list.AddRange(list2);
			if (deviceInfo.StartProgramAddress > 0)
			{
				IDefaultParameterListEntry defaultParameterListEntry2 = ParameterListUtilities.CreateParameterEntry(deviceInfo.GetParameter(deviceInfo.StartProgramAddress), deviceReference, "");
				defaultParameterListEntry2.OfflineValue = deviceInfo.StartProgram;
				defaultParameterListEntry2.AccessMode = ParameterAccessModes.HiddenParameter;
				defaultParameterListEntry2.SetCode = 1;
				list.Add(defaultParameterListEntry2);
			}
			list.Add(ParameterListUtilities.CreateEmptyLineEntry(""));
			List<IXML_ParameterGroupViewModel> list3 = new List<IXML_ParameterGroupViewModel>(deviceInfo.ParameterGroups);
			int num5 = -1;
			// The set pointer entry is built only to read its address, so the walk can skip that
			// parameter. It is not added to the list. num5 stays -1 when the device has no
			// pointer.
			if (deviceInfo.SetPointerAddress > 0)
			{
				IDefaultParameterListEntry defaultParameterListEntry3 = ParameterListUtilities.CreateParameterEntry(deviceInfo.GetParameter(deviceInfo.SetPointerAddress), deviceReference, "");
				defaultParameterListEntry3.OfflineValue = 0;
				num5 = defaultParameterListEntry3.Address;
			}
			foreach (IXML_ParameterGroupViewModel item2 in list3)
			{
				if (item2.IsWizardGroup)
				{
					continue;
				}
				bool flag = false;
				int num6 = -1;
				for (int i = 0; i < item2.Parameters.Count; i++)
				{
					IXML_ParameterViewModel iXML_ParameterViewModel = item2.Parameters[i];
					if (iXML_ParameterViewModel.IsExcludedFromCompleteList || i <= num6)
					{
						continue;
					}
					if (defaultParameterListEntry != null && iXML_ParameterViewModel.Address == defaultParameterListEntry.Address)
					{
						continue;
					}
					if (iXML_ParameterViewModel.Address == num5)
					{
						continue;
					}
					// Indirect runs are expanded as in the indirect generator, with every entry
					// using SetCode 1. Followers are taken directly from the group.
					if (iXML_ParameterViewModel.IsIndirectAddressedParameter)
					{
						num6 = i;
						while (num6 + 1 < item2.Parameters.Count)
						{
							IXML_ParameterViewModel iXML_ParameterViewModel2 = item2.Parameters[num6 + 1];
							if (iXML_ParameterViewModel2.IsExcludedFromCompleteList || !iXML_ParameterViewModel2.IsIndirectAddressedParameter)
							{
								break;
							}
							num6++;
						}
						for (int j = iXML_ParameterViewModel.LowerLimit; j <= iXML_ParameterViewModel.UpperLimit; j++)
						{
							IDefaultParameterListEntry defaultParameterListEntry4 = ParameterListUtilities.CreateParameterEntry(iXML_ParameterViewModel, deviceReference, "");
							defaultParameterListEntry4.OfflineValue = j;
							defaultParameterListEntry4.SetCode = 1;
							list.Add(defaultParameterListEntry4);
							for (int k = i + 1; k <= num6; k++)
							{
								IDefaultParameterListEntry defaultParameterListEntry5 = ParameterListUtilities.CreateParameterEntry(item2.Parameters[k], deviceReference, "");
								defaultParameterListEntry5.SetCode = 1;
								list.Add(defaultParameterListEntry5);
							}
						}
						IDefaultParameterListEntry defaultParameterListEntry6 = ParameterListUtilities.CreateParameterEntry(iXML_ParameterViewModel, deviceReference, "");
						defaultParameterListEntry6.OfflineValue = defaultParameterListEntry6.ListParameter.XML_Parameter.DefaultValue;
						defaultParameterListEntry6.SetCode = 1;
						list.Add(defaultParameterListEntry6);
					}
					else
					{
						switch (iXML_ParameterViewModel.CANopenType)
						{
						case CANopenType.VAR:
							if (iXML_ParameterViewModel.IsSetProgrammable)
							{
								// One entry per set, 0 through MaxSet, with SetCode 1 << l. For
								// example, MaxSet 3 gives the codes 1, 2, 4 and 8. The mask is
								// narrowed to a byte, so it holds set bits 0 to 7.
								for (int l = 0; l <= deviceInfo.MaxSet; l++)
								{
									byte num = (byte)(1 << l);
									IDefaultParameterListEntry defaultParameterListEntry7 = ParameterListUtilities.CreateParameterEntry(iXML_ParameterViewModel, deviceReference, "");
									defaultParameterListEntry7.SetCode = num;
									list.Add(defaultParameterListEntry7);
								}
							}
							else if (iXML_ParameterViewModel.IsIndirectAddressedParameter)
							{
								num6 = i;
								while (num6 + 1 < item2.Parameters.Count)
								{
									IXML_ParameterViewModel iXML_ParameterViewModel3 = item2.Parameters[num6 + 1];
									if (iXML_ParameterViewModel3.IsExcludedFromCompleteList || !iXML_ParameterViewModel3.IsIndirectAddressedParameter)
									{
										break;
									}
									num6++;
								}
								for (int m = iXML_ParameterViewModel.LowerLimit; m <= iXML_ParameterViewModel.UpperLimit; m++)
								{
									IDefaultParameterListEntry defaultParameterListEntry8 = ParameterListUtilities.CreateParameterEntry(iXML_ParameterViewModel, deviceReference, "");
									defaultParameterListEntry8.OfflineValue = m;
									defaultParameterListEntry8.SetCode = 1;
									list.Add(defaultParameterListEntry8);
									for (int n = i + 1; n <= num6; n++)
									{
										IDefaultParameterListEntry defaultParameterListEntry9 = ParameterListUtilities.CreateParameterEntry(item2.Parameters[n], deviceReference, "");
										defaultParameterListEntry9.SetCode = 1;
										list.Add(defaultParameterListEntry9);
									}
								}
								IDefaultParameterListEntry defaultParameterListEntry10 = ParameterListUtilities.CreateParameterEntry(iXML_ParameterViewModel, deviceReference, "");
								defaultParameterListEntry10.OfflineValue = defaultParameterListEntry10.ListParameter.XML_Parameter.DefaultValue;
								defaultParameterListEntry10.SetCode = 1;
								list.Add(defaultParameterListEntry10);
							}
							else
							{
								// A plain VAR parameter that is not set-programmable is written
								// once, with SetCode 1.
								IDefaultParameterListEntry defaultParameterListEntry11 = ParameterListUtilities.CreateParameterEntry(iXML_ParameterViewModel, deviceReference, "");
								defaultParameterListEntry11.SetCode = 1;
								list.Add(defaultParameterListEntry11);
							}
							break;
						case CANopenType.ARRAY:
							list.AddRange(getEntriesForArray(iXML_ParameterViewModel, deviceReference));
							break;
						case CANopenType.STRUCT:
							list.AddRange(getEntriesForStruct(iXML_ParameterViewModel, deviceReference));
							break;
						// Parameters of other CANopen types are skipped without marking the group
						// as non-empty.
						default:
							continue;
						}
					}
					flag = true;
				}
				if (flag)
				{
					list.Add(ParameterListUtilities.CreateEmptyLineEntry(""));
				}
			}
			// The save parameter is written once at the end and followed by an empty line.
			if (deviceInfo.SaveParameterAddress > 0)
			{
				IDefaultParameterListEntry defaultParameterListEntry12 = ParameterListUtilities.CreateParameterEntry(deviceInfo.GetParameter(deviceInfo.SaveParameterAddress), deviceReference, "");
				defaultParameterListEntry12.OfflineValue = deviceInfo.SaveParameter;
				list.Add(defaultParameterListEntry12);
				list.Add(ParameterListUtilities.CreateEmptyLineEntry(""));
			}
			return list;
		}

		/// <summary>
		/// Yields the entries for an ARRAY parameter. When subindex 0 is writable and the parameter
		/// is not read-only for up/download, the length at subindex 0 is first written as 0 in
		/// flash access mode. Elements 1..ArrayLengthOrStructSize follow, and then subindex 0 is
		/// set to the real length. Otherwise subindices 0..length are written in order. For
		/// example, length 3 and writable gives the sequence 0←0, 1, 2, 3, 0←3.
		/// </summary>
		private static IEnumerable<IParameterListEntry> getEntriesForArray(IXML_ParameterViewModel xmlParameter, ushort deviceReference)
		{
			// This is an iterator, so the type check only fires when the sequence is first
			// enumerated. AddRange enumerates it straight away.
			if (xmlParameter.CANopenType != CANopenType.ARRAY)
			{
				throw new ArgumentException("This method is only valid for ARRAY parameters!!");
			}
			bool handleWriteableSubIndex0 = xmlParameter.SubIndex0Writeable && !xmlParameter.IsReadOnlyForUpDownload;
			if (handleWriteableSubIndex0)
			{
				IDefaultParameterListEntry typedSetEntry = ParameterListUtilities.CreateParameterEntry(xmlParameter.SubParameters[0], deviceReference, "");
				typedSetEntry.SetCode = 0;
				typedSetEntry.AccessMode = ParameterAccessModes.AccessModeFlash;
				typedSetEntry.OfflineValue = 0;
				yield return typedSetEntry;
			}
			for (int subIdx = handleWriteableSubIndex0 ? 1 : 0; subIdx <= xmlParameter.ArrayLengthOrStructSize; subIdx++)
			{
				IDefaultParameterListEntry typedSetEntry2 = ParameterListUtilities.CreateParameterEntry(xmlParameter.SubParameters[subIdx], deviceReference, "");
				typedSetEntry2.SetCode = subIdx;
				// SetCode and SubIndex both equal the element index. Convert.ToByte throws
				// OverflowException if an index exceeds 255.
				typedSetEntry2.SubIndex = Convert.ToByte(subIdx);
				yield return typedSetEntry2;
			}
			if (handleWriteableSubIndex0)
			{
				IDefaultParameterListEntry typedSetEntry3 = ParameterListUtilities.CreateParameterEntry(xmlParameter.SubParameters[0], deviceReference, "");
				typedSetEntry3.SetCode = 0;
				typedSetEntry3.OfflineValue = xmlParameter.ArrayLengthOrStructSize;
				yield return typedSetEntry3;
			}
		}

		/// <summary>
		/// Yields one entry per sub-parameter in order, with SetCode and SubIndex equal to its
		/// position. If the struct is writeable, subindex 0 is written as 0 in flash access mode
		/// before the members. The struct's own entry then sets subindex 0 back to
		/// ArrayLengthOrStructSize. If it is not writeable, subindex 0 simply carries that size.
		/// </summary>
		private static IEnumerable<IParameterListEntry> getEntriesForStruct(IXML_ParameterViewModel xmlParameter, ushort deviceReference)
		{
			if (xmlParameter.CANopenType != CANopenType.STRUCT)
			{
				throw new ArgumentException("This method is only valid for STRUCT parameters!", "xmlParameter");
			}
			byte subIdx = 0;
			foreach (IXML_SubParameterViewModel subParameter in xmlParameter.SubParameters)
			{
				IDefaultParameterListEntry typedSetEntry = ParameterListUtilities.CreateParameterEntry(subParameter, deviceReference, "");
				typedSetEntry.SetCode = subIdx;
				typedSetEntry.SubIndex = subIdx;
				if (subIdx == 0)
				{
					if (xmlParameter.IsWriteable)
					{
						typedSetEntry.AccessMode = ParameterAccessModes.AccessModeFlash;
					}
					typedSetEntry.OfflineValue = (xmlParameter.IsWriteable ? 0 : xmlParameter.ArrayLengthOrStructSize);
				}
				yield return typedSetEntry;
				subIdx = (byte)(subIdx + 1);
			}
			if (xmlParameter.IsWriteable)
			{
				IDefaultParameterListEntry typedSetEntry2 = ParameterListUtilities.CreateParameterEntry(xmlParameter, deviceReference, "");
				typedSetEntry2.SetCode = 0;
				typedSetEntry2.SubIndex = 0;
				typedSetEntry2.OfflineValue = xmlParameter.ArrayLengthOrStructSize;
				yield return typedSetEntry2;
			}
		}

		/// <summary>
		/// Writes the list set by set. Each pass i walks all groups and tags every entry with the
		/// mask 1 &lt;&lt; i instead of moving a set pointer. Pass 0 takes every eligible
		/// parameter, while later passes take only set-programmable VAR parameters. An empty line
		/// closes each group and each pass that produced output.
		/// </summary>
		private static List<IParameterListEntry> generateCompleteParameterList_SetsTogether(int configId, ushort deviceReference)
		{
			List<IParameterListEntry> list = new List<IParameterListEntry>();
			IXML_DeviceViewModel deviceInfo = ParameterModelUtilities.GetDeviceInfo(configId);
			IDefaultParameterListEntry defaultParameterListEntry = null;
			if (deviceInfo.PasswordAddress > 0)
			{
				defaultParameterListEntry = ParameterListUtilities.CreateParameterEntry(deviceInfo.GetParameter(deviceInfo.PasswordAddress), deviceReference, "");
				defaultParameterListEntry.SetCode = 1;
				list.Add(defaultParameterListEntry);
			}
			// Unlike the parameters-together order, any init parameter that is not
			// set-programmable gets SetCode 1, whatever its CANopen type.
			List<IDefaultParameterListEntry> list2 = getInitParameters(configId, deviceReference).ToList();
			foreach (IDefaultParameterListEntry item in list2)
			{
				if (!item.ListParameter.XML_Parameter.IsSetProgrammable)
				{
					item.SetCode = 1;
				}
			}
			list.AddRange(list2);
			if (deviceInfo.StartProgramAddress > 0)
			{
				IDefaultParameterListEntry defaultParameterListEntry2 = ParameterListUtilities.CreateParameterEntry(deviceInfo.GetParameter(deviceInfo.StartProgramAddress), deviceReference, "");
				defaultParameterListEntry2.OfflineValue = deviceInfo.StartProgram;
				defaultParameterListEntry2.AccessMode = ParameterAccessModes.HiddenParameter;
				defaultParameterListEntry2.SetCode = 1;
				list.Add(defaultParameterListEntry2);
			}
			list.Add(ParameterListUtilities.CreateEmptyLineEntry(""));
			List<IXML_ParameterGroupViewModel> list3 = new List<IXML_ParameterGroupViewModel>(deviceInfo.ParameterGroups);
			// As in the parameters-together order, the pointer entry only supplies an address to
			// skip. It is never added, and the value stays -1 without a pointer.
			int num3 = -1;
			if (deviceInfo.SetPointerAddress > 0)
			{
				IDefaultParameterListEntry defaultParameterListEntry3 = ParameterListUtilities.CreateParameterEntry(deviceInfo.GetParameter(deviceInfo.SetPointerAddress), deviceReference, "");
				defaultParameterListEntry3.OfflineValue = 0;
				num3 = defaultParameterListEntry3.Address;
			}
			for (int i = 0; i <= deviceInfo.MaxSet; i++)
			{
				bool flag = false;
				foreach (IXML_ParameterGroupViewModel item2 in list3)
				{
					if (item2.IsWizardGroup)
					{
						continue;
					}
					bool flag2 = false;
					int num4 = -1;
					for (int j = 0; j < item2.Parameters.Count; j++)
					{
						IXML_ParameterViewModel iXML_ParameterViewModel = item2.Parameters[j];
						if (iXML_ParameterViewModel.IsExcludedFromCompleteList || j <= num4 || iXML_ParameterViewModel.IsExcludedFromCompleteList)
						{
							continue;
						}
						if (defaultParameterListEntry != null && iXML_ParameterViewModel.Address == defaultParameterListEntry.ListParameter.XML_Parameter.Address)
						{
							continue;
						}
						if (iXML_ParameterViewModel.Address == num3)
						{
							continue;
						}
						if (i > 0 && !iXML_ParameterViewModel.IsSetProgrammable)
						{
							continue;
						}
						if (i > 0 && iXML_ParameterViewModel.CANopenType != CANopenType.VAR)
						{
							continue;
						}
						if (iXML_ParameterViewModel.IsIndirectAddressedParameter)
						{
							num4 = j;
							while (num4 + 1 < item2.Parameters.Count)
							{
								IXML_ParameterViewModel iXML_ParameterViewModel2 = item2.Parameters[num4 + 1];
								if (iXML_ParameterViewModel2.IsExcludedFromCompleteList || !iXML_ParameterViewModel2.IsIndirectAddressedParameter)
								{
									break;
								}
								num4++;
							}
							for (int k = iXML_ParameterViewModel.LowerLimit; k <= iXML_ParameterViewModel.UpperLimit; k++)
							{
								// For example, pass 2 gives the mask 4, and every entry of the
								// indirect run in that pass carries it.
								uint num = (uint)(1 << i);
								IDefaultParameterListEntry defaultParameterListEntry4 = ParameterListUtilities.CreateParameterEntry(iXML_ParameterViewModel, deviceReference, "");
								defaultParameterListEntry4.OfflineValue = k;
								defaultParameterListEntry4.SetCode = (int)num;
								list.Add(defaultParameterListEntry4);
								for (int l = j + 1; l <= num4; l++)
								{
									IDefaultParameterListEntry defaultParameterListEntry5 = ParameterListUtilities.CreateParameterEntry(item2.Parameters[l], deviceReference, "");
									defaultParameterListEntry5.SetCode = (int)num;
									list.Add(defaultParameterListEntry5);
								}
							}
							IDefaultParameterListEntry defaultParameterListEntry6 = ParameterListUtilities.CreateParameterEntry(iXML_ParameterViewModel, deviceReference, "");
							defaultParameterListEntry6.OfflineValue = iXML_ParameterViewModel.DefaultValue;
							defaultParameterListEntry6.SetCode = 1 << i;
							list.Add(defaultParameterListEntry6);
						}
						else
						{
							switch (iXML_ParameterViewModel.CANopenType)
							{
							case CANopenType.VAR:
								IDefaultParameterListEntry defaultParameterListEntry8 = ParameterListUtilities.CreateParameterEntry(iXML_ParameterViewModel, deviceReference, "");
								defaultParameterListEntry8.SetCode = 1 << i;
								list.Add(defaultParameterListEntry8);
								break;
							case CANopenType.ARRAY:
								// Arrays and structs can only reach this point in pass 0, because
								// later passes admit only VAR parameters. Their entries carry
								// subindex-based codes rather than the set mask.
								list.AddRange(getEntriesForArray(iXML_ParameterViewModel, deviceReference));
								break;
							case CANopenType.STRUCT:
								list.AddRange(getEntriesForStruct(iXML_ParameterViewModel, deviceReference));
								break;
							default:
								continue;
							}
						}
						flag2 = true;
						flag = true;
					}
					if (flag2)
					{
						list.Add(ParameterListUtilities.CreateEmptyLineEntry(""));
					}
				}
				// The extra empty line after a non-empty pass separates sets, in addition to the
				// line after each group.
				if (flag)
				{
					list.Add(ParameterListUtilities.CreateEmptyLineEntry(""));
				}
			}
			// The save parameter is written once, after all set passes, followed by an empty line.
			if (deviceInfo.SaveParameterAddress > 0)
			{
				IDefaultParameterListEntry defaultParameterListEntry7 = ParameterListUtilities.CreateParameterEntry(deviceInfo.GetParameter(deviceInfo.SaveParameterAddress), deviceReference, "");
				defaultParameterListEntry7.OfflineValue = deviceInfo.SaveParameter;
				list.Add(defaultParameterListEntry7);
				list.Add(ParameterListUtilities.CreateEmptyLineEntry(""));
			}
			return list;
		}

		/// <summary>
		/// A lazy sequence that creates an entry for each init parameter of the configuration while
		/// it is being enumerated. Callers that edit SetCode first materialise it with ToList and
		/// add that same list.
		/// </summary>
		private static IEnumerable<IDefaultParameterListEntry> getInitParameters(int configID, int deviceReference)
		{
			foreach (IXML_InitParameterViewModel initParameter in ParameterModelUtilities.GetDeviceInfo(configID).InitParas)
			{
				yield return ParameterListUtilities.CreateParameterEntry(initParameter.Parameter, deviceReference, "");
			}
		}
	}
}
