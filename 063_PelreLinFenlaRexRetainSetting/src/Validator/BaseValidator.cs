/*
 * Shared base for retain-setting validators. It decides which devices they apply to, offers
 * per-variable checks for data type, address format, overlap and range, and merges the collected
 * messages into a validation result. A subclass fills a Message list by calling the Validate
 * methods for each assigned variable, then passes the list to MergeMessages, which drops
 * duplicates and forwards the rest to the validation helper. ValidateAddressOutOfRange also
 * records IsVarOutOfRange as state that subclasses can read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Messages;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using PelreLin.FenlaRex.Devices.Interface;
using PelreLin.FenlaRex.RetainSetting.DDFWrapper;
using PelreLin.FenlaRex.RetainSetting.Resources;

namespace PelreLin.FenlaRex.RetainSetting.Validator;

public abstract class BaseValidator : IValidator
{
    private readonly Utilities _utilities = new();
    private readonly RetainSettingHelper _retainSettingHelper = new();

    /// <summary>
    /// These are virtual, so a subclass can supply its own helpers; by default each validator
    /// instance owns one of each.
    /// </summary>
    protected virtual Utilities Utilities => _utilities;
    protected virtual RetainSettingHelper RetainSettingHelper => _retainSettingHelper;

    protected IValidationHelper2? ValidationHelper => APEnvironment.ValidationHelper as IValidationHelper2;

    /// <summary>
    /// Only ValidateAddressOutOfRange sets this, and only to true, so once any variable falls
    /// outside the range it stays true for the rest of this instance's life.
    /// </summary>
    protected bool IsVarOutOfRange { get; private set; }

    /// <summary>
    /// Returns MatchCode.Type only when the device's properties are found, its product type is Dva
    /// and the retain-setting DDF wrapper accepts the device.
    /// </summary>
    public MatchCode GetMatch(IDeviceIdentification id)
    {
        if (!APEnvironment.DiaDeviceRepo.GetDeviceProperty(id, out var deviceProperty))
        {
            return MatchCode.Unknown;
        }

        if (deviceProperty.Id.ProductType != ProductType.Dva)
        {
            return MatchCode.Unknown;
        }

        RetainSettingDDFWrapper ddfWrapper = new RetainSettingDDFWrapper();
        if (!ddfWrapper.IsTargetDevice(id))
        {
            return MatchCode.Unknown;
        }

        return MatchCode.Type;
    }

    public void MergeMessages(IValidationResult result, IEnumerable<Message> messages)
    {
        // Messages with the same object, position and text collapse to the first one, which
        // removes the identical warnings that ValidateAddressOverlap emits for one variable
        // overlapping several others. Sorting is by the string PouName + Position, so in a POU
        // named Main a position of 12 gives Main12, which sorts before Main9.
        foreach (var msg in messages.GroupBy(m =>
                                         new { m.ObjectGuid, m.SourcePosition.Position, m.Msg })
                                     .Select(m => m.First())
                                     .ToList()
                                     .OrderBy(m => m.PouName + m.SourcePosition.Position))
        {
            ValidationHelper.AddMessage(result,
                msg.Error, msg.Msg, msg.ObjectGuid, msg.SourcePosition.Position,
                msg.SourcePosition.PositionOffset, msg.SourcePosition.Length);
        }
    }

    protected void ValidateVarDataType(IDeviceObject deviceObj, ICollection<Message>? messages,
        RetainSettingHelper.VarAssignedMemory? assigned)
    {
        if (RetainSettingHelper.IsDUTSupported(deviceObj))
        {
            return;
        }

        if (assigned == null || messages == null)
        {
            return;
        }

        if (assigned.CompiledType.DeRefType.Class == TypeClass.Userdef)
        {
            // AX3 DUT未支持
            messages.Add(new Message(Severity.Error, Resource.AX3_DUT_ERROR, assigned.ObjectGuid,
                assigned.SourcePosition, assigned.PouName));
        }
    }

    protected void ValidateAddressFormat(ICollection<Message>? messages,
        RetainSettingHelper.VarAssignedMemory? assigned)
    {
        if (assigned == null || messages == null)
        {
            return;
        }

        if (string.IsNullOrWhiteSpace(assigned.Address) || string.IsNullOrWhiteSpace(assigned.DisplayAddress))
        {
            return;
        }

        // %MX is the IEC 61131-3 memory bit prefix, so a non-bit variable shown at such an address
        // is reported as an error; a blank address skips the check.
        if (!assigned.IsBitAddress && assigned.DisplayAddress.StartsWith("%MX"))
        {
            var msg = string.Format(Resource.ADDRESS_FORMAT_ERROR, assigned.CompiledType,
                assigned.DisplayAddress);
            messages.Add(new Message(Severity.Error, msg, assigned.ObjectGuid,
                assigned.SourcePosition, assigned.PouName));
        }
    }

    protected void ValidateAddressOverlap(IEnumerable<RetainSettingHelper.VarAssignedMemory> assginedMemories,
        ICollection<Message>? messages, RetainSettingHelper.VarAssignedMemory? assigned)
    {
        if (assigned == null || messages == null)
        {
            return;
        }

        // The variable is compared with every other assigned variable, and each overlapping
        // partner adds one warning. The message names only the current variable, so the warnings
        // have the same text.
        var varAssignedMemories = assginedMemories.Except(new[] { assigned });

        foreach (var otherVar in varAssignedMemories)
        {
            // Ends are inclusive: StartPos 10 with Length 4 ends at 13.
            var assignedVarEnd = assigned.StartPos + assigned.Length - 1;
            var otherVarEnd = otherVar.StartPos + otherVar.Length - 1;

            if (IsOverlapAddress(assigned, otherVar, assignedVarEnd, otherVarEnd))
            {
                string message;
                // The bit-specific text is used only for Bool variables that carry a bit offset;
                // all others report the byte range.
                if (!assigned.BitOffset.HasValue || !assigned.CompiledType.Class.Equals(TypeClass.Bool))
                {
                    message = string.Format(Resource.RETAIN_SETTING_OVERLAP, assigned.PouName, assigned.Name,
                        assigned.StartPos, assignedVarEnd);
                }
                else
                {
                    message = string.Format(Resource.RETAIN_SETTING_OVERLAP_BIT_TYPE, assigned.PouName, assigned.Name,
                        assigned.DisplayAddress, assigned.DisplayAddress);
                }

                messages.Add(new Message(Severity.Warning, message,
                    assigned.ObjectGuid, assigned.SourcePosition, assigned.PouName));
            }
        }
    }

    protected void ValidateAddressOutOfRange(uint startAddr, uint endAddr, ICollection<Message>? messages,
        RetainSettingHelper.VarAssignedMemory? assigned, string resMessage)
    {
        if (assigned == null || messages == null)
        {
            return;
        }

        if (!RetainSettingHelper.IsPersistentRetainVar(assigned.Flags))
        {
            return;
        }

        // The range is inclusive on both ends. With 100..199, StartPos 196 and Length 4 give 196 +
        // 4 = 200, which is not above 200, so the variable fits; Length 5 gives 201 and is
        // reported.
        if (assigned.StartPos < startAddr || assigned.StartPos > endAddr ||
            assigned.StartPos + assigned.Length > endAddr + 1)
        {
            IsVarOutOfRange = true;

            var message = string.Format(resMessage, assigned.PouName, assigned.Name, startAddr, endAddr);
            messages.Add(new Message(Severity.Error, message,
                assigned.ObjectGuid, assigned.SourcePosition, assigned.PouName));
        }
    }

    /// <summary>
    /// After the single-byte bit check, the three tests cover every way two inclusive ranges can
    /// intersect: start inside the other, end inside the other, or this range enclosing the other.
    /// For 10..13 against 12..20, the first test fails and the second matches.
    /// </summary>
    private static bool IsOverlapAddress(RetainSettingHelper.VarAssignedMemory assigned,
        RetainSettingHelper.VarAssignedMemory otherVar, long assignedVarEnd, long otherVarEnd)
    {
        //檢查是否有Bit Address卻Offset 沒填的問題
        if (IsBitTypeOffsetOverlap(assigned, otherVar, assignedVarEnd, otherVarEnd, out var isOverlap))
        {
            return isOverlap;
        }

        if (assigned.StartPos >= otherVar.StartPos && assigned.StartPos <= otherVarEnd)
        {
            return true;
        }

        if (assignedVarEnd >= otherVar.StartPos && assignedVarEnd <= otherVarEnd)
        {
            return true;
        }

        if (assigned.StartPos <= otherVar.StartPos && assignedVarEnd >= otherVarEnd)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Decides only when both variables occupy the same single byte, with equal starts and equal
    /// ends of length one. In that case the bit offsets settle it: offsets 0 and 3 in byte 5 do not
    /// overlap, and a missing offset on either side counts as overlap. A false return sends the
    /// caller on to the byte-range tests.
    /// </summary>
    private static bool IsBitTypeOffsetOverlap(RetainSettingHelper.VarAssignedMemory assigned,
        RetainSettingHelper.VarAssignedMemory otherVar, long assignedVarEnd, long otherVarEnd, out bool overlap)
    {
        overlap = false;
        if (assigned.StartPos == otherVar.StartPos && assignedVarEnd == otherVarEnd &&
            assigned.StartPos == assignedVarEnd)
        {
            if (assigned.BitOffset.HasValue && otherVar.BitOffset.HasValue)
            {
                overlap = assigned.BitOffset.Value == otherVar.BitOffset.Value;
            }
            else
            {
                overlap = true;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Holds one finding until MergeMessages forwards it; Error is the severity, and ObjectGuid,
    /// Position and Msg form the duplicate key.
    /// </summary>
    public class Message
    {
        public Message(Severity error, string message, Guid objectGuid, ISourcePosition sourcePosition,
            string pouName)
        {
            Error = error;
            Msg = message;
            ObjectGuid = objectGuid;
            SourcePosition = sourcePosition;
            PouName = pouName;
        }

        internal Severity Error { get; }
        internal string Msg { get; }
        internal Guid ObjectGuid { get; }
        internal ISourcePosition SourcePosition { get; }
        internal string PouName { get; }
    }
}
