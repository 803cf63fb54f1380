/*
 * Reads and writes single lines of the DW5 parameter-list format. A line holds comma-separated
 * fields for parameter address, value, mode and set code, followed by ';' and a comment. The
 * static From* methods build that text from list entries, comments and config ids. GetLineType
 * decides what a stored line means, mostly from the mode field, and GetParameterListEntry turns
 * parameter, blank and pause lines back into list entries. The mode numbers written by
 * getModeForEntry must therefore match the ranges tested by GetLineType and the Is* checks, or
 * entries will not round-trip.
 */
using ALDARIO.Combivis.Base.ParameterList.ImExport.LegacyFormats.Base;
using ALDARIO.Combivis.Base.ParameterList.ImExport.LegacyFormats.WR5;
using ALDARIO.Combivis.Base.ParameterList.Utilities;
using static ALDARIO.Combivis.Utilities.ALDARIOUtilities;
using ALDARIO.ParameterModel;
using ALDARIO.Combivis.ParameterModel.Utilities;
using ALDARIO.ParameterModel.ViewModel.Parameter;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ALDARIO.Combivis.Base.ParameterList.ImExport.LegacyFormats.DW5
{
	/// <summary>
	/// A line with DW5 content
	/// </summary>
	public class DW5Line : CV5Line
	{
		/// <summary>
		/// Field positions, in the order FromParameterListEntry writes them; that format string
		/// does not use these constants, so the two must be kept in step by hand.
		/// </summary>
		public const int COLUMN_INDEX_PARMETERADDRESS = 0;
        public const int COLUMN_INDEX_VALUE = 1;
        public const int COLUMN_INDEX_MODE = 2;
        public const int COLUMN_INDEX_SETCODE = 3;

        /// <summary>
        /// Maximum number of columns a dw5 file can have
        /// </summary>
        public const int COLUMN_COUNT_MAX = 4;

        /// <summary>
        /// Create a new DW5 Line (will be initialized in a second step)
        /// </summary>
        public DW5Line()
		{
		}

        /// <summary>
        /// Create a new DW5 Line
        /// </summary>
        /// <param name="content"></param>
		public DW5Line(string content)
			: base(content)
		{
		}

        /// <summary>
        /// Static Constructor (from an entry)
        /// </summary>
        /// <param name="entry"></param>
        /// <returns></returns>
        public static DW5Line FromParameterListEntry(IParameterListEntry entry)
        {
            // The three local helpers each switch on entry.Type and throw ArgumentException for
            // any other type, so an unsupported entry fails before any text is built.
            int parameterAddress = getParameterAddressForEntry(entry);
            int parameterValue = getParameterValueForEntry(entry);
            int mode = getModeForEntry(entry);
            int setCode = getSetCodeForEntry(entry, 0);
            string comment = getCommentForEntry(entry);
            return new DW5Line(string.Format(
                "{0},{1},{2},{3};{4}",
                parameterAddress,
                parameterValue,
                mode,
                setCode,
                comment
            ));
        }

        /// <summary>
        /// Packs the entry kind and access mode into one number: 5 for an empty line and 10 for a
        /// delay. For a parameter it is 1, 2 or 3 for Read, WriteAlways or Write, plus 200 in
        /// CANopen mode. Any other access mode gives only the offset, 0 or 200, which
        /// GetParameterListEntry reads back as ParameterAccessModes.None. Example: a CANopen
        /// parameter with AccessMode Write gives 3 + 200 = 203.
        /// </summary>
        private static int getModeForEntry(IParameterListEntry entry)
        {
            switch (entry.Type)
            {
                case SpecialListParameterType.EmptyLine:
                    return 5;
                case SpecialListParameterType.Delay:
                    return 10;
                case SpecialListParameterType.Parameter:
                    IDefaultParameterListEntry dEntry = (IDefaultParameterListEntry)entry;
                    int canOpenOffset = dEntry.UseCANopenMode ? 200 : 0;
                    if (dEntry.AccessMode == ParameterAccessModes.Read)
                    {
                        return 1 + canOpenOffset;
                    }
                    if (dEntry.AccessMode == ParameterAccessModes.WriteAlways)
                    {
                        return 2 + canOpenOffset;
                    }
                    if (dEntry.AccessMode == ParameterAccessModes.Write)
                    {
                        return 3 + canOpenOffset;
                    }
                    return canOpenOffset;

                default:
                    throw new ArgumentException("Invalid type: " + entry.Type);
            }
        }

        /// <summary>
        /// Empty lines store 0. A delay stores its OfflineValue, which GetParameterListEntry hands
        /// back to CreateDelayEntry. A parameter's offline value first passes through
        /// SignCorrectedValue together with its XML parameter.
        /// </summary>
        private static int getParameterValueForEntry(IParameterListEntry entry)
        {
            switch (entry.Type)
            {
                case SpecialListParameterType.EmptyLine:
                    return 0;

                case SpecialListParameterType.Delay:
                    IDelayParameterListEntry delayEntry = (IDelayParameterListEntry)entry;
                    return delayEntry.OfflineValue;

                case SpecialListParameterType.Parameter:
                    IDefaultParameterListEntry dEntry = (IDefaultParameterListEntry)entry;
                    return ALDARIOParameterAlgorithms.SignCorrectedValue(dEntry.ListParameter.XML_Parameter, dEntry.OfflineValue);
                default:
                    throw new ArgumentException("Invalid type: " + entry.Type);
            }
        }

        /// <summary>
        /// Empty lines and delays write address 0, because GetLineType identifies them by their
        /// mode field alone.
        /// </summary>
        private static int getParameterAddressForEntry(IParameterListEntry parameter)
        {
            switch (parameter.Type)
            {
                case SpecialListParameterType.EmptyLine:
                    return 0;
                case SpecialListParameterType.Delay:
                    return 0;
                case SpecialListParameterType.Parameter:
                    return ((IDefaultParameterListEntry)parameter).Address;
                default:
                    throw new ArgumentException("Invalid type: " + parameter.Type);
            }
        }

        /// <summary>
		/// Static constructor for a comment (crates 1 or more DW5 lines!)
		/// </summary>
		/// <param name="comment"></param>
		/// <returns></returns>
		public static IEnumerable<DW5Line> FromComment(string comment)
		{
			// Each of the four separators ends a part, so "a\r\nb" yields ";a" and ";b". The
			// leading ';' makes GetLineType classify each of them as GlobalComment, and
			// GetGlobalComment joins them again with "\r\n".
			int count = 0;
			foreach (string commentPart in comment.Split(new string[] { "\n\r", "\r\n", "\r", "\n" }, StringSplitOptions.None))
			{
				count++;
				yield return new DW5Line(";" + commentPart);
			}

            if (count == 0)
            {
                yield return new DW5Line(";");
            }
		}

        /// <summary>
        /// Static Constructor (from deviceConfig-Id)
        /// </summary>
        /// <param name="deviceConfigId"></param>
        /// <returns></returns>
        public static DW5Line FromDeviceConfigId(int deviceConfigId)
        {
            // Mode 100 makes GetLineType report InverterSoftwareId, the type
            // DW5File.GetInverterConfigId searches for before reading the id from the value field.
            return new DW5Line(
                string.Format(
                    "0,{0},100,0;",
                    deviceConfigId
                )
            );
        }

        /// <summary>
        /// Static Constructor (from operatorConfig-Id)
        /// </summary>
        /// <param name="operatorConfigId"></param>
        /// <returns></returns>
        public static DW5Line FromOperatorConfigId(int operatorConfigId)
        {
            // Mode 103 maps to OperatorSoftwareId, which DW5File.GetOperatorConfigId uses to
            // recover the id from the value field.
            return new DW5Line(
                string.Format(
                    "0,{0},103,0;",
                    operatorConfigId
                )
            );
        }

        /// <summary>
		/// Determine content-type of line
		/// </summary>
		/// <returns></returns>
		public DW5LineType GetLineType()
        {
            if (string.IsNullOrEmpty(_content))
            {
                return DW5LineType.None;
            }
            // A leading ';' is checked before any field is parsed, so comment text never has to
            // contain valid numbers.
            if (_content.StartsWith(";"))
            {
                return DW5LineType.GlobalComment;
            }

            // Only the mode field is parsed here. When int.Parse fails on bad text, null or an
            // out-of-range number, the line becomes Invalid instead of throwing, so callers can
            // filter lines by type without handling exceptions.
            int modeValue = -1;
            try
            {
                modeValue = GetMode();
            }
            catch (FormatException)
            {
                return DW5LineType.Invalid;
            }
            catch (ArgumentNullException)
            {
                return DW5LineType.Invalid;
            }
            catch (OverflowException)
            {
                return DW5LineType.Invalid;
            }
            switch (modeValue)
            {
                case 5:
                    return DW5LineType.BlankLine;
                case 10:
                    return DW5LineType.PauseUserInput;
                case 100:
                    return DW5LineType.InverterSoftwareId;
                case 101:
                    return DW5LineType.ColumnFormat;
                case 102:
                    return DW5LineType.OperatorListIdentifier;
                case 103:
                    return DW5LineType.OperatorSoftwareId;
                default:

                    // Modes 0 to 3 and their CANopen forms 200 to 203 are parameter lines. Any
                    // other code not listed above, for example 4 or 204, is Invalid.
                    if ((modeValue >= 0x0000 && modeValue <= 0x0003) || (modeValue >= 200 && modeValue <= 203))
                    {
                        return DW5LineType.ParameterEntry;
                    }

                    return DW5LineType.Invalid;
            }
        }

        /// <summary>
        /// Get the parameter value
        /// </summary>
        /// <returns></returns>
        public int GetValue()
        {
            // Unlike GetLineType, this lets int.Parse exceptions reach the caller.
            string content = getParameterValueString();
            return int.Parse(content);
        }

        /// <summary>
        /// Get the access mode
        /// </summary>
        /// <returns></returns>
        public int GetMode()
        {
            string content = getModeString();
            return int.Parse(content);
        }

        /// <summary>
        /// Matches exactly the modes that getModeForEntry wrote with the 200 CANopen offset.
        /// </summary>
        public override bool IsCANopenMode()
        {
            int mode = GetMode();
            return (mode >= 200 && mode <= 203);
        }

        /// <summary>
        /// Returns the CANOpen subIndex for this parameter (only if the line is in CANOpen mode)
        /// </summary>
        /// <returns></returns>
        public byte GetSubIndex()
        {
            // In CANopen mode the set-code field holds the sub-index. The byte cast keeps only the
            // low 8 bits of the parsed number.
            if (!IsCANopenMode())
            {
                throw new InvalidOperationException("SubIndex is not available!");
            }
            return (byte)GetSetCode();
        }

        /// <summary>
        /// Each of the four Is* checks accepts a plain mode and its CANopen form 200 higher, so
        /// together they cover every ParameterEntry mode.
        /// </summary>
        public bool IsReadWrite()
        {
            int mode = GetMode();
            return (mode == 0x0000 || mode == 200);
        }

        public bool IsReadOnly()
        {
            int mode = GetMode();
            return (mode == 0x0001 || mode == 201);
        }

        public bool IsWriteAlways()
        {
            int mode = GetMode();
            return (mode == 0x0002 || mode == 202);
        }

        public bool IsWriteOnly()
        {
            int mode = GetMode();
            return (mode == 0x0003 || mode == 203);
        }

		/// <summary>
		/// Returns the IParameterListEntry for this Line, parameter may be looked up in deviceConfig (if not operatorConfig)
		/// </summary>
		/// <param name="deviceReference"></param>
		/// <param name="deviceConfigId"></param>
		/// <param name="operatorConfigId"></param>
		/// <returns></returns>
        public IParameterListEntry GetParameterListEntry(ushort deviceReference, int deviceConfigId, int operatorConfigId)
		{
			DW5LineType lineType = GetLineType();
			switch (lineType)
			{
				case DW5LineType.ParameterEntry:
					int address = this.GetParameterAddress();
					IXML_ParameterViewModel parameter;
					// The operator config is used when its id is above 0 and it defines this
					// address; otherwise the device config is used. The Any check keeps
					// GetParameter from being asked for an address the operator config lacks.
					if (operatorConfigId > 0 && ParameterModelUtilities.GetDeviceInfo(operatorConfigId).Parameters.Any(p => p.Address == address))
					{
						parameter = ParameterModelUtilities.GetDeviceInfo(operatorConfigId).GetParameter(address);
					}
					else
					{
						parameter = ParameterModelUtilities.GetDeviceInfo(deviceConfigId).GetParameter(address);
					}

					IDefaultParameterListEntry entry = ParameterListUtilities.CreateParameterEntry(
						parameter,
                        (int)deviceReference,
						GetValue(),
						this.GetComment()
					);
					// CANopen lines read a sub-index from the set-code field. Other lines decode a
					// set code: an indirect set gives 512, an active set gives 256, and otherwise
					// the direct set code is used.
					if (this.IsCANopenMode())
					{
						entry.SubIndex = this.GetSubIndex();
						entry.UseCANopenMode = true;
					}
					else
					{
						entry.SetCode = (IsIndirectSet()) ? 512 : ((IsActiveSet()) ? 256 : GetDirectSetCode());
						entry.UseCANopenMode = false;
					}
					// Mode 0 or 200 becomes ParameterAccessModes.None, the counterpart of
					// getModeForEntry writing only the offset. Because the line is a
					// ParameterEntry, one of the four branches always applies.
					if (this.IsReadWrite())
					{
						entry.AccessMode = ParameterAccessModes.None;
					}
					else if (this.IsReadOnly())
					{
						entry.AccessMode = ParameterAccessModes.Read;
					}
					else if (this.IsWriteAlways())
					{
						entry.AccessMode = ParameterAccessModes.WriteAlways;
					}
					else if (this.IsWriteOnly())
					{
						entry.AccessMode = ParameterAccessModes.Write;
					}
					
					return entry;

				case DW5LineType.BlankLine:
					return ParameterListUtilities.CreateEmptyLineEntry(this.GetComment());

				case DW5LineType.PauseUserInput:
					return ParameterListUtilities.CreateDelayEntry(GetValue(), GetComment());

				// Comment, config-id, column-format, operator-list and invalid lines have no list
				// entry, so asking for one throws.
				default:
					throw new InvalidOperationException(
						"Conversion to 'IKEBListParameter' not possible for line of type " + GetLineType());
			}
		}

        /// <summary>
        /// These overrides give the base class the DW5 positions of the address and set-code
        /// fields; the private getters serve GetValue and GetMode.
        /// </summary>
        protected override string getParameterAddressString()
        {
            return this.getContentPart(COLUMN_INDEX_PARMETERADDRESS);
        }

        private string getParameterValueString()
        {
            return this.getContentPart(COLUMN_INDEX_VALUE);
        }

        private string getModeString()
        {
            return this.getContentPart(COLUMN_INDEX_MODE);
        }

        protected override string getSetCodeString()
        {
            return this.getContentPart(COLUMN_INDEX_SETCODE);
        }
	}
}
