/*
 * Works out where variables sit in the controller's %M memory area and finds free space there.
 * GetAssginedPerstMemAddrInfo walks the compiled signatures. For each memory-located address it
 * derives a byte start position and a size, and attaches the flags parsed from the declaration.
 * The start position is scaled by the address's size letter unless the target's byte-addressing
 * setting is on. GetPerstWithoutMemAddr lists PERSISTENT variables that have no address yet, and
 * ComputeAvailableMemAddr searches a list of assignments for an aligned gap. GetRetainSettingInfo
 * reads the root controller's retain start, end and alignment through RetainSettingDDFWrapper, and
 * only does so in MDev retain mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.AXDeviceConfig;
using PELTELOR.ElreVia.Controls;
using PELTELOR.ElreVia.Core.Device;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PelreLin.FenlaRex.AXDeviceConfig.Itf.VariableExtension;
using PelreLin.FenlaRex.CommonUtilities;
using PelreLin.FenlaRex.RetainSetting.DDFWrapper;
using PelreLin.FenlaRex.RetainSetting.ViewModel;
using PELTELOR.ElreVia.DeviceObject;
using PELTELOR.ElreVia.MessageStorage;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.TargetSettings;
using PELTELOR.ElreVia.Devices;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceKonfiguration;
using PELTELOR.ElreVia.GVLObject;
using PELTELOR.ElreVia.OnlineCommands;
using PELTELOR.ElreVia.VarDeclObject;
using PelreLin.FenlaRex.Core.Interface;
using PelreLin.FenlaRex.Core.Utilities;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.RetainSetting.View;

namespace PelreLin.FenlaRex.RetainSetting
{
    public class RetainSettingHelper
    {
        /// <summary>
        /// Size letters matched against group 1 of the address pattern; with byte addressing off,
        /// the number after the letter is multiplied by the matching size constant below.
        /// </summary>
        private const string WORD_PREFIX = "W";

        private const string DWORD_PREFIX = "D";

        private const string BIT_PREFIX = "X";

        private const string BYTE_PREFIX = "B";

        private const string LONG_PREFIX = "L";

        private const uint WORD_SIZE = 2;

        private const uint DWORD_SIZE = 4;

        private const uint BYTE_SIZE = 1;

        private const uint LONG_SIZE = 8;

        /// <summary>
        /// Group numbers in the address pattern of GetCurrentVarStartPos: group 1 holds the single
        /// size letter, group 2 the digits after it.
        /// </summary>
        private const int DATA_TYPE_INDEX = 1;

        private const int START_POS_INDEX = 2;

        /// <summary>
        /// Joined as memory-layout\byte-addressing to name the target setting read by
        /// GetByteAddressingSetting.
        /// </summary>
        private const string SECTION_MEMORY_LAYOUT = "memory-layout";

        private const string SETTING_BYTE_ADDRESSING = "byte-addressing";

        /// <summary>
        /// Group of the bit-position pattern in CheckBitPosition that holds the digits after the
        /// dot.
        /// </summary>
        private const int BYTE_POSITION = 2;

        private readonly Utilities _utilities = new Utilities();

        public virtual Utilities Utilities => _utilities;

        /// <summary>
        /// Returns the first start address at or after curStartAddress that is aligned to
        /// granularity, fits requiredLength bytes before the next occupied block and still ends at
        /// or below allowEndAddress (inclusive); returns null if no such address exists even
        /// without alignment.
        /// </summary>
        public virtual uint? ComputeAvailableMemAddr(IList<VarAssignedMemory> assginedMemories,
            uint allowEndAddress,
            int granularity,
            uint curStartAddress,
            uint requiredLength)
        {
            // 要求至少為granularity byte的對齊
            uint dwCurStartAddress = curStartAddress;
            // Rounds the start up to the next multiple of granularity, e.g. start 5 with
            // granularity 4 gives 5 % 4 = 1, so 5 + 3 = 8.
            uint dwgran = (uint)granularity;
            if (dwCurStartAddress % dwgran != 0)
            {
                dwCurStartAddress += dwgran - (dwCurStartAddress % dwgran);
            }

            // Blocks are visited in address order so that the first gap found is the lowest one
            // and skipping past a block never jumps back over an earlier gap.
            foreach (var memobj in assginedMemories.OrderBy(m => m.StartPos))
            {
                // The candidate fits if its last byte (start + length - 1) lies before this
                // block's start and inside the allowed end.
                if (dwCurStartAddress + requiredLength <= memobj.StartPos &&
                    allowEndAddress >= dwCurStartAddress + requiredLength - 1)
                {
                    return dwCurStartAddress;
                }

                // A candidate at or inside this block moves to the byte just past it and is
                // re-aligned. Example: block StartPos 8, Length 4, candidate 8 with granularity 4
                // moves to 12, which is already aligned.
                if (dwCurStartAddress <= memobj.StartPos + memobj.Length)
                {
                    dwCurStartAddress = memobj.StartPos + (uint)memobj.Length;
                    if (dwCurStartAddress % dwgran != 0)
                    {
                        dwCurStartAddress += dwgran - (dwCurStartAddress % dwgran);
                    }
                }
            }

            // After the last block, only the allowed end limits the space.
            if (allowEndAddress >= dwCurStartAddress + requiredLength - 1)
            {
                return dwCurStartAddress;
            }

            // If no aligned slot exists, the whole search is repeated from the original unaligned
            // start with granularity 1, so a byte-aligned slot is returned rather than none.
            if (granularity > 1)
            {
                return this.ComputeAvailableMemAddr(assginedMemories,
                    allowEndAddress,
                    1,
                    curStartAddress,
                    requiredLength);
            }

            return null;
        }

        public virtual bool ContainsPersistent(ISignature sign)
        {
            return sign.GetFlag(SignatureFlag.PersistentVariable);
        }

        /// <summary>
        /// Collects every variable in every signature whose address lies in the memory area,
        /// whether or not it is declared persistent. Variables whose address text can't be parsed
        /// are left out. With checkBitPosition set, %MX addresses also get their bit number in
        /// BitOffset.
        /// </summary>
        public virtual IList<VarAssignedMemory> GetAssginedPerstMemAddrInfo(ICompileContextCommon context, bool checkBitPosition = false)
        {
            // Read once per call; it decides whether address numbers are byte offsets or counts of
            // the size letter's unit.
            bool byteAddressing = this.GetByteAddressingSetting(context.ApplicationGuid);

            var assignedMemoryList = new List<VarAssignedMemory>();
            var signs = context.AllSignatures.Select(sign => sign).ToList();
            foreach (var sign in signs)
            {
                // Maps declared names to their flags; it is empty for objects that
                // TryGetVarDeclObject rejects, and those variables then keep default Flags.
                var decalredFlag = this.GetDeclarationFlags(sign);
                foreach (var variable in sign.All.Where(variable => variable.Address != null &&
                         variable.Address.Location.Equals(DirectVariableLocation.Memory)))
                {
                    if (this.GetCurrentVarStartPos(variable.Address,
                            byteAddressing,
                            checkBitPosition,
                            out uint startPos,
                            out byte? bitOffset))
                    {
                        // Size in bytes of the variable's compiled type, evaluated in a scope for
                        // this signature and application; it is 1 when no scope can be created.
                        int varLen = this.GetVarAddressLen(variable.CompiledType,
                            sign as ISignature2,
                            context.ApplicationGuid);
                        var assginedVar = new VarAssignedMemory(variable)
                        {
                            Name = variable.OrgName,
                            PouName = sign.OrgName,
                            ObjectGuid = sign.ObjectGuid,
                            SourcePosition = variable.SourcePosition,
                            StartPos = startPos,
                            BitOffset = bitOffset,
                            Length = varLen,
                            DisplayAddress = variable.Address == null ? string.Empty : variable.Address.ToString(),
                        };
                        // The lookup uses the declared name with the dictionary's default
                        // case-sensitive comparison.
                        if (decalredFlag.TryGetValue(variable.OrgName, out var flag))
                        {
                            assginedVar.Flags = flag;
                        }

                        assignedMemoryList.Add(assginedVar);
                    }
                }
            }

            return assignedMemoryList;
        }

        /// <summary>
        /// Yields the declaration object for a signature's POU. It returns false when the object is
        /// not in the current project, when the object is a persistent GVL object, or when no
        /// declaration object can be obtained.
        /// </summary>
        private bool TryGetVarDeclObject(Guid signObjGuid, out IVarDeclObject2 varDeclObj)
        {
            varDeclObj = null;
            int handle = this.Utilities.ProjectHandle;

            // 非庫
            if (!this.Utilities.ObjectMgr.ExistsObject(handle, signObjGuid))
            {
                return false;
            }

            IMetaObject logicalPou = this.Utilities.ObjectMgr.GetObjectToRead(handle, signObjGuid);
            if (logicalPou.Object is IPersistentGVLObject)
            {
                return false;
            }

            varDeclObj = this.Utilities.VarDeclareHelper.GetVarDeclObject(logicalPou.Object);
            if (varDeclObj == null)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Lists variables declared PERSISTENT but not RETAIN that have no address, taken from
        /// signatures flagged as persistent. StartPos and Length stay at their defaults, and
        /// DisplayAddress is empty.
        /// </summary>
        internal IList<VarAssignedMemory> GetPerstWithoutMemAddr(ICompileContextCommon context)
        {
            var signList = context.AllSignatures.Where(sign => sign.GetFlag(SignatureFlag.PersistentVariable)).ToList();
            int handle = this.Utilities.ProjectHandle;

            var unassignedMemory = new List<VarAssignedMemory>();
            foreach (var sign in signList)
            {
                if (this.TryGetVarDeclObject(sign.ObjectGuid, out var varDeclObj))
                {
                    var diaVarDeclObject = this.Utilities.VarDeclareHelper.CreateVarDeclareObjectParser(varDeclObj, this.Utilities.LanguageModelMgr as ILanguageModelManager);
                    // The declaration text is parsed again so that variables can be selected by
                    // their declared flags and by their empty address text.
                    foreach (var variable in this.Utilities.VarDeclareHelper.Parse(diaVarDeclObject).Where(
                             v => this.IsPersistentVar(v.Flags) &&
                                  string.IsNullOrWhiteSpace(v.Address)))
                    {
                        // Each parsed name is matched to its compiled variable without regard to
                        // case, and only if that variable has no address either; names with no
                        // such match are skipped.
                        var iec = sign.All.FirstOrDefault(v => v.Name.Equals(variable.Name, StringComparison.OrdinalIgnoreCase)
                                                          && v.Address == null);
                        if (iec != null)
                        {
                            var unAssignedVar = new VarAssignedMemory(iec)
                            {
                                Name = iec.OrgName,
                                PouName = sign.OrgName,
                                ObjectGuid = sign.ObjectGuid,
                                SourcePosition = iec.SourcePosition,
                                DisplayAddress = string.Empty
                            };
                            unassignedMemory.Add(unAssignedVar);
                        }
                    }
                }
            }
            return unassignedMemory;
        }

        /// <summary>
        /// True for PERSISTENT alone and false for RETAIN PERSISTENT, which IsPersistentRetainVar
        /// covers instead.
        /// </summary>
        internal bool IsPersistentVar(VarDeclarationFlags flags)
        {
            return (flags & VarDeclarationFlags.Retain) != VarDeclarationFlags.Retain && (flags & VarDeclarationFlags.Persistent) == VarDeclarationFlags.Persistent;
        }

        private IDictionary<string, VarDeclarationFlags> GetDeclarationFlags(ISignature signObj)
        {
            var varDecalredFlags = new Dictionary<string, VarDeclarationFlags>();
            if (!this.TryGetVarDeclObject(signObj.ObjectGuid, out var varDeclObj))
            {
                return varDecalredFlags;
            }
            var diaVarDeclObject = this.Utilities.VarDeclareHelper.CreateVarDeclareObjectParser(varDeclObj,
                this.Utilities.LanguageModelMgr as ILanguageModelManager);
            foreach (var variable in this.Utilities.VarDeclareHelper.Parse(diaVarDeclObject))
            {
                // When a name is declared more than once, the first declaration's flags are kept.
                if (!varDecalredFlags.ContainsKey(variable.Name))
                {
                    varDecalredFlags.Add(variable.Name, variable.Flags);
                }
            }
            return varDecalredFlags;
        }

        internal bool IsPersistentRetainVar(VarDeclarationFlags flags)
        {
            return (flags & VarDeclarationFlags.Retain) == VarDeclarationFlags.Retain && (flags & VarDeclarationFlags.Persistent) == VarDeclarationFlags.Persistent;
        }

        internal bool HasRetains(ISignature sign)
        {
            // Reads a property called HasRetains by reflection; a null result counts as false.
            return Reflection.GetProperty(sign, "HasRetains") != null && (bool)Reflection.GetProperty(sign, "HasRetains");
        }

        /// <summary>
        /// Finds the root controller for the application, looks up its target settings under the
        /// device identification without simulation, and reads the byte-addressing flag from them.
        /// </summary>
        private bool GetByteAddressingSetting(Guid guid)
        {
            var comPort = this.Utilities.PSHelper.GetRootController(guid, -1) as IDeviceObject5;
            IDeviceIdentification comportIdWithoutSim = comPort.DeviceIdentificationNoSimulation;
            ITargetSettings comportSetting = this.Utilities.TargetSettings.GetTargetSettingsById(comportIdWithoutSim);
            return this.Utilities.TargetSettingsProvider.GetSetting(SECTION_MEMORY_LAYOUT + "\\" + SETTING_BYTE_ADDRESSING)
                .GetBoolValue(comportSetting);
        }

       

        /// <summary>
        /// Converts a direct address into a byte start position, e.g. %MW10 gives 10 * 2 = 20 and
        /// %MD3 gives 12, or 10 and 3 with byte addressing on. It returns false for a null address
        /// or text the pattern can't read.
        /// </summary>
        protected bool GetCurrentVarStartPos(IDirectVariable address, bool byteAddressing, bool checkBitPosition, 
            out uint startPos, out byte? bitOffset)
        {
            startPos = 0;
            bitOffset = null;
            if (address == null)
            {
                return false;
            }

            // Group 1 is the first character that is neither % nor M (the size letter), and group
            // 2 is the digits right after it; \w{0} matches nothing.
            var REGEX_ADDR = new Regex(@"([^%M])\w{0}([0-9]+)", RegexOptions.None);
            var match = REGEX_ADDR.Match(address.ToString());
            if (!match.Success)
            {
                return false;
            }

            int startPosIndex = START_POS_INDEX;
            if (byteAddressing)
            {
                // 如果有打開byte addressing, 直接轉換, 不管type
                startPos = Convert.ToUInt32(match.Groups[startPosIndex].Value);
            }
            else
            {
                uint multiplyBase = 0;
                // Upper-casing lets lower-case size letters select the same size; any unknown
                // letter is treated as bytes.
                switch (match.Groups[DATA_TYPE_INDEX].Value.ToUpper())
                {
                    case WORD_PREFIX:
                        multiplyBase = WORD_SIZE;
                        break;
                    case DWORD_PREFIX:
                        multiplyBase = DWORD_SIZE;
                        break;
                    case LONG_PREFIX:
                        multiplyBase = LONG_SIZE;
                        break;
                    case BIT_PREFIX:
                        // For %MX5.2, CheckBitPosition replaces match with the bit pattern, so
                        // group 1 (5) becomes the byte number and 2 the bit offset. If no bit
                        // number is found, group 2 of the new match is empty and the parse below
                        // returns false.
                        if (checkBitPosition)
                        {
                            CheckBitPosition(address, out bitOffset,
                                out REGEX_ADDR, out match, ref startPosIndex);
                        }
                        multiplyBase = BYTE_SIZE;
                        break;
                    case BYTE_PREFIX:
                        multiplyBase = BYTE_SIZE;
                        break;
                    default:
                        multiplyBase = BYTE_SIZE;
                        break;
                }

                if (!uint.TryParse(match.Groups[startPosIndex].Value, out uint result))
                {
                    return false;
                }

                // Bit and byte addresses keep their number as-is, because both are counted in
                // bytes here.
                startPos = result * multiplyBase;
            }

            return true;
        }

        /// <summary>
        /// Matches digits, a dot and digits in the address text. If the digits after the dot fit in
        /// a byte, they become the bit offset and the byte number is read from group 1.
        /// </summary>
        private static void CheckBitPosition(IDirectVariable address, out byte? bitOffset, out Regex regx, out Match match, ref int startPosIndex)
        {
            regx = new Regex(@"(\d+)?\.(\d+)?");
            match = regx.Match(address.ToString());
            bitOffset = null;
            if (match.Success && byte.TryParse(match.Groups[BYTE_POSITION].Value, out byte byte_position))
            {
                bitOffset = byte_position;
                startPosIndex = 1;
            }

            return;
        }

        /// <summary>
        /// Uses the active application when the caller supplies none.
        /// </summary>
        public virtual int GetVarAddressLen(ICompiledType typeClass, ISignature2 signature)
        {
            return GetVarAddressLen(typeClass, signature, Utilities.ActiveApplication);
        }

        private int GetVarAddressLen(ICompiledType typeClass, ISignature2 signature, Guid appGuid)
        {
            var typeInfo = this.Utilities.LanguageModelMgr.TypeInfo;

            var scope = this.Utilities.LanguageModelMgr.CreateScope(signature, appGuid);

            if (scope != null)
            {
                return typeClass.Size(scope);
            }

            return 1;
        }

        /// <summary>
        /// GetRetainSettingInfo sets Enable to true whenever it returns an object, so this is true
        /// exactly when retain info is available.
        /// </summary>
        public virtual bool TryGetRetainSettingInfo(Guid guid, out RetainSettingInfo retainSettingInfo)
        {
            retainSettingInfo = this.GetRetainSettingInfo(guid);
            return retainSettingInfo != null && retainSettingInfo.Enable;
        }

        /// <summary>
        /// Returns null when there is no root controller, when the wrapper does not recognise the
        /// controller's device, or when its retain mode is anything other than MDev. Otherwise
        /// every address value comes from the wrapper.
        /// </summary>
        public RetainSettingInfo GetRetainSettingInfo(Guid guid)
        {
            IDeviceObject controllerDev = this.Utilities.PSHelper.GetRootController(guid, -1);
            if (controllerDev == null)
            {
                return null;
            }
            IDeviceObject5 controllerDeviceObj = controllerDev as IDeviceObject5;
            if (!this.TryGetRetainSettingDDFWrapper(controllerDeviceObj, out IRetainSettingDDFWrapper retainDataSetting))
            {
                return null;
            }
            RetainMode? retainMode = retainDataSetting.GetRetainMemoryMode(controllerDeviceObj);
            if (!retainMode.HasValue || !retainMode.Value.Equals(RetainMode.MDev))
            {
                return null;
            }
            return new RetainSettingInfo()
            {
                StartAddress = retainDataSetting.GetStartAddress(controllerDeviceObj),
                DeafultStartAddress = retainDataSetting.GetStartAddressDefaultValue(controllerDeviceObj),
                EndAddress = retainDataSetting.GetEndAddress(controllerDeviceObj),
                DeafultEndAddress = retainDataSetting.GetEndAddressDefaultValue(controllerDeviceObj),
                MAddressAlign = retainDataSetting.GetMAddressAlign(controllerDeviceObj),
                Enable = true
            };
        }

        /// <summary>
        /// The wrapper is assigned even when the result is false; only a true result means the
        /// device is one the wrapper handles, checked by its identification without simulation.
        /// </summary>
        protected virtual bool TryGetRetainSettingDDFWrapper(IDeviceObject5 rootControllerDeviceObj, out IRetainSettingDDFWrapper ddfWrapper)
        {
            ddfWrapper = null;
            if (rootControllerDeviceObj == null)
            {
                return false;
            }
            ddfWrapper = new RetainSettingDDFWrapper(rootControllerDeviceObj);
            return ddfWrapper.IsTargetDevice(rootControllerDeviceObj.DeviceIdentificationNoSimulation);
        }

        /// <summary>
        /// Only AX3 controllers other than AX332 are checked; all others count as supported. For
        /// the checked ones, retain info must be available and MAddressAlign must be set and
        /// non-zero.
        /// </summary>
        public virtual bool IsDUTSupported(IDeviceObject controllerDeviceObj)
        {
            if (this.Utilities.AxDeviceConfigHelper.IsAX3Controller(controllerDeviceObj) && !this.Utilities.AxDeviceConfigHelper.IsAX332Controller(controllerDeviceObj))
            {
                if (!this.TryGetRetainSettingInfo(controllerDeviceObj.MetaObject.ObjectGuid, out RetainSettingInfo retainSettingInfo))
                {
                    return false;
                }
                if (retainSettingInfo != null)
                {
                    if (!retainSettingInfo.MAddressAlign.HasValue || retainSettingInfo.MAddressAlign.Value <= 0)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// One variable's place in memory: start byte, size in bytes, declared flags and the source
        /// location for reporting.
        /// </summary>
        public class VarAssignedMemory
        {
            public VarAssignedMemory(IVariable varObj)
            {
                this.VarObj = varObj;
            }

            internal Guid ObjectGuid { get; set; }

            internal ISourcePosition SourcePosition { get; set; }

            internal string Name { get; set; }

            internal string PouName { get; set; }

            public uint StartPos { get; set; }

            public int Length { get; set; }

            internal ICompiledType CompiledType => this.VarObj.CompiledType;

            private IVariable VarObj { get; }

            public string DisplayAddress { get; set; }

            public VarDeclarationFlags Flags { get; set; }

            /// <summary>
            /// Built from StartPos alone; BitOffset does not feed into it.
            /// </summary>
            public string Address => this.GenerateMemAddr(this.StartPos);

            /// <summary>
            /// True when the dereferenced compiled type is BOOL, which selects the %MX form.
            /// </summary>
            internal bool IsBitAddress => this.CompiledType != null && this.CompiledType.DeRefType != null && this.CompiledType.DeRefType.Class == TypeClass.Bool;

            internal byte? BitOffset { get; set; }

            internal string GetAddrPrefix()
            {
                return this.IsBitAddress ? "%MX" : "%MB";
            }

            /// <summary>
            /// E.g. StartPos 12 gives %MX12.0 for a BOOL and %MB12 for any other type.
            /// </summary>
            private string GenerateMemAddr(uint startAddress)
            {
                return this.IsBitAddress ? $"{this.GetAddrPrefix()}{startAddress}.0" :
                    $"{this.GetAddrPrefix()}{startAddress}";
            }
        }
    }
}
