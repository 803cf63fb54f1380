/*
 * Builds a picture of memory usage for a memory area (I, Q, M or retain/persistent) from the
 * compiled variables of each application GUID the area lists. GetIQMemoryInfo and GetMemoryInfo
 * collect used variables and parse their addresses into byte ranges, then bit ranges, then display
 * strings. They read the maximum size from the root controller's target settings and count
 * distinct used bytes. They flag overlapping variables and add a free entry for each byte gap left
 * after removing every used byte from [0, maxSize-1], then sort by start byte.
 * GetRetainPersistentMemoryInfo instead sums allocated data segments and lists the variables
 * stored in their area.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using PELTELOR.ElreVia.Core;
using PELTELOR.ElreVia.Core.LanguageModel;
using PELTELOR.ElreVia.Core.Objects;
using PELTELOR.ElreVia.DeviceObject;
using PelreLin.FenlaRex.ResourceMonitor.Interface;
using DevExpress.Mvvm.Native;

namespace PelreLin.FenlaRex.ResourceMonitor.Memory
{
    internal static class MemoryAreaService
    {
        /// <summary>
        /// Bit widths per direct-address size; GetVarBitRange's switch picks one as the factor that
        /// turns the first number of a dotted address into a bit offset.
        /// </summary>
        private const int BIT_BIT_SIZE = 8;
        private const int BYTE_BIT_SIZE = 16;
        private const int WORD_BIT_SIZE = 32;
        private const int DOUBLE_LONG_BIT_SIZE = 64;

        /// <summary>
        /// Byte multipliers for the W, D and L address letters: the number after the letter is an
        /// element index, so %MW3 starts at byte 3 * 2 = 6 and %MD3 at byte 12.
        /// </summary>
        private const int WORLD_MULTIPLE_NUM = 2;
        private const int DOUBLE_MULTIPLE_NUM = 4;
        private const int LONG_REAL_MULTIPLE_NUM = 8;

        /// <summary>
        /// 8 bits per byte; a byte range min..max covers bits min*8 to max*8 +
        /// MAX_BYTE_ADDRESS_OFFSET, so bytes 2..3 give bits 16..31.
        /// </summary>
        private const int BYTE_TO_BIT_MULTIPLE_NUM = 8;
        private const int TEN_MULTIPLE_NUM = 10;
        private const int MAX_BYTE_ADDRESS_OFFSET = 7;

        /// <summary>
        /// Marker placed in both ends of the byte range when the address text cannot be parsed as a
        /// number.
        /// </summary>
        private const double DEFAULT_MAX_MIN_ADDRESS_OFFSET = 0xFFFFFFFF;

        public static void GetIQMemoryInfo(IMemoryArea memoryArea, MemoryNameTypes memoryType)
        {
            foreach (var guid in memoryArea.AppsGuid)
            {
                var compileContext = APEnvironment.LanguageModelMgr.GetCompileContext(guid) as ICompileContext12;
                if (compileContext == null)
                {
                    // A missing compile context ends the whole method: later apps are skipped and
                    // the final sort does not run.
                    return;
                }

                var usedVariableList = GetUsedVariableList(memoryType, compileContext, guid);
                memoryArea.VariableModelList.AddRange(usedVariableList);

                // For any other memory type, only the used variables are added; sizes, conflicts
                // and free gaps are left untouched.
                if (memoryType.Equals(MemoryNameTypes.I) || memoryType.Equals(MemoryNameTypes.Q))
                {
                    var maxSize = GetMemoryMaxSize(memoryType, guid);
                    memoryArea.MaxSize += maxSize;
                    memoryArea.UsedSize += GetMemoryUsedSize(usedVariableList);

                    // This runs before the free entries are appended, so only used variables are
                    // compared for overlaps.
                    IsAddressConfilct(usedVariableList);

                    var availableVariableList = GetAvailableVariableList(memoryType, maxSize, usedVariableList);
                    var handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                    IMetaObject appObject = APEnvironment.ObjectMgr.GetObjectToRead(handle, guid);

                    if (appObject != null)
                    {
                        // Free entries otherwise have an empty Scope; here each gap names the app
                        // whose range it lies in.
                        availableVariableList.ForEach(v => { v.Scope = appObject.Name; });
                    }

                    memoryArea.VariableModelList.AddRange(availableVariableList);
                }
            }

            // Used and free entries are sorted together by first byte; List.Sort is unstable, so
            // entries that start on the same byte have no fixed order.
            memoryArea.VariableModelList.Sort(new ByteCompare());
        }

        /// <summary>
        /// Pools the used variables of every app first, then computes size, used count, conflicts
        /// and free gaps over the whole pool.
        /// </summary>
        public static void GetMemoryInfo(IMemoryArea memoryArea, MemoryNameTypes memoryType)
        {
            foreach (var guid in memoryArea.AppsGuid)
            {
                var compileContext = APEnvironment.LanguageModelMgr.GetCompileContext(guid) as ICompileContext12;
                if (compileContext == null)
                {
                    // Returning here also skips the size, conflict, gap and sort steps below.
                    return;
                }

                var usedVariableList = GetUsedVariableList(memoryType, compileContext, guid);
                memoryArea.VariableModelList.AddRange(usedVariableList);
            }

            // At least one app GUID is expected; the first app's target settings give the size for
            // the whole area, and MaxSize and UsedSize are assigned rather than added.
            memoryArea.MaxSize = GetMemoryMaxSize(memoryType, memoryArea.AppsGuid[0]);
            // Bytes shared by several variables count once: variables on bytes 0–3 and 2–5 give 6.
            memoryArea.UsedSize = GetMemoryUsedSize(memoryArea.VariableModelList);

            IsAddressConfilct(memoryArea.VariableModelList);
            // At this point the list holds only used variables; the free entries are appended
            // afterwards.
            var availableVariableList = GetAvailableVariableList(memoryType, memoryArea.MaxSize, memoryArea.VariableModelList);
            memoryArea.VariableModelList.AddRange(availableVariableList);
            memoryArea.VariableModelList.Sort(new ByteCompare());
        }

        /// <summary>
        /// Reads the input, output or memory size setting of the app's root controller. No
        /// controller, no target settings, or a type other than I, Q or M yields 0.
        /// </summary>
        private static int GetMemoryMaxSize(MemoryNameTypes memoryName, Guid appGuid)
        {
            var memsize = 0;
            var deviceObject = APEnvironment.PSHelper.GetRootController(appGuid, -1) as IDeviceObject5;
            if (deviceObject == null)
            {
                return memsize;
            }

            var targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject.DeviceIdentificationNoSimulation);
            if (targetSettings == null)
            {
                return memsize;
            }

            if (memoryName == MemoryNameTypes.I)
            {
                memsize = APEnvironment.TargetSettingsProvider.GetSetting(@"memory-layout\input-size").GetIntValue(targetSettings);
            }
            else if (memoryName == MemoryNameTypes.Q)
            {
                memsize = APEnvironment.TargetSettingsProvider.GetSetting(@"memory-layout\output-size").GetIntValue(targetSettings);
            }
            else if (memoryName == MemoryNameTypes.M)
            {
                memsize = APEnvironment.TargetSettingsProvider.GetSetting(@"memory-layout\memory-size").GetIntValue(targetSettings);
            }

            return memsize;
        }

        private static int GetMemoryUsedSize(IList<IVariableModel> variableModelList)
        {
            return GetUsedAddressList(variableModelList).Distinct().AsEnumerable().Count();
        }

        /// <summary>
        /// Scans every signature of the compiled app. The text value is the enum name (for example
        /// "M"), matched as a substring of each address. Signatures without a scope are skipped,
        /// and nothing is collected when the app object cannot be read.
        /// </summary>
        private static IList<IVariableModel> GetUsedVariableList(MemoryNameTypes memoryName, ICompileContext12 compileContext, Guid appGuid)
        {
            var text = Enum.GetName(typeof(MemoryNameTypes), memoryName);
            IList<IVariableModel> usedVariableList = new List<IVariableModel>();
            foreach (var signature in compileContext.GetAllSignaturesFlatEx())
            {
                IScope scope = SystemInstances.LanguageModelMgr.CreateScope(signature, appGuid);
                var handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
                IMetaObject appObject = APEnvironment.ObjectMgr.GetObjectToRead(handle, appGuid);

                if (scope != null && appObject != null)
                {
                    foreach (var variable in signature.All)
                    {
                        RefreshUsedVariableList(usedVariableList, variable, text, memoryName, signature, appObject, scope);
                    }
                }
            }

            return usedVariableList;
        }

        private static void RefreshUsedVariableList(IList<IVariableModel> usedVariableList, IVariable variable, string text, MemoryNameTypes memoryName, ISignature signature, IMetaObject appObject, IScope scope)
        {
            // Skips variables with no address, addresses containing "*", and addresses lacking the
            // area letter; the letter test checks the whole address text, not only its prefix.
            if (variable.Address is null || variable.Address.ToString().Contains("*") || !variable.Address.ToString().Contains(text))
            {
                return;
            }

            var variableMode = new VariableMode
            {
                Variable = variable,
                Scope = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", appObject.Name, signature.Name),
                Name = variable.OrgName,
                Type = variable.Type == null ? string.Empty : variable.Type.ToString(),
                Status = VariableStatus.Used,
                Size = variable.CompiledType == null ? 0 : variable.CompiledType.Size(scope),
                Position = variable.SourcePosition.PositionCombination,
                PositionLength = variable.SourcePosition.Length,
                MemoryName = memoryName
            };

            // Prefers the variable's own MessageGuid, falling back to the signature's when that
            // value is empty or the variable is not an IVariable5.
            variableMode.ObjGuid = (variable is IVariable5 v5 && v5.MessageGuid != Guid.Empty) ? v5.MessageGuid : signature.MessageGuid;
            // The order matters: the bit range is seeded from the byte range, and the display text
            // needs both.
            variableMode.AddrByteRange = GetVarByteRange(variable, scope);
            variableMode.AddrBitRange = GetVarBitRange(variable, variableMode);
            variableMode.AddressRange = ConvertVarAddressRang(variableMode.AddrBitRange, variableMode.AddrByteRange, variable.Address.ToString(), text);

            usedVariableList.Add(variableMode);
        }

        /// <summary>
        /// Turns each free byte gap into an Available entry with empty name, type and scope. A
        /// one-byte gap renders as "%MB5" and a longer one as "%MB5-%MB9". The bit range spans
        /// whole bytes.
        /// </summary>
        private static IList<IVariableModel> GetAvailableVariableList(MemoryNameTypes memoryName, int maxSize, IList<IVariableModel> variableModelList)
        {
            var text = Enum.GetName(typeof(MemoryNameTypes), memoryName);
            IList<IVariableModel> availableVariableList = new List<IVariableModel>();
            foreach (var item in GetAvailableAddrRange(variableModelList, maxSize))
            {
                IVariableModel variableMode = new VariableMode();
                if (item.MinAddress == item.MaxAddress)
                {
                    variableMode.AddressRange = string.Format(CultureInfo.InvariantCulture, @"%{0}B{1}", text, item.MinAddress);
                }
                else
                {
                    // memoryName formats as its enum name, which is the same letter held in text.
                    variableMode.AddressRange = string.Format(CultureInfo.InvariantCulture, @"%{0}B{1}-%{2}B{3}", memoryName, item.MinAddress, memoryName, item.MaxAddress);
                }

                variableMode.AddrByteRange = new VarAddrByteRange { MinAddress = item.MinAddress, MaxAddress = item.MaxAddress };
                variableMode.AddrBitRange = new VarAddrBitRange { MinAddress = item.MinAddress * BYTE_TO_BIT_MULTIPLE_NUM, MaxAddress = (item.MaxAddress * BYTE_TO_BIT_MULTIPLE_NUM) + MAX_BYTE_ADDRESS_OFFSET };
                variableMode.Scope = string.Empty;
                variableMode.Name = string.Empty;
                variableMode.Type = string.Empty;
                variableMode.Size = variableMode.AddrByteRange.GetAddrLen();
                variableMode.Status = VariableStatus.Available;
                variableMode.MemoryName = memoryName;
                availableVariableList.Add(variableMode);
            }

            return availableVariableList;
        }

        /// <summary>
        /// Converts an address into the bytes a variable occupies. The letter after the area prefix
        /// sets the element width, GetMaxMinByteAddress parses the number, and the compiled size
        /// sets the length. For example, "%MW3" with size 2 gives width 2 and bytes 6..7, and
        /// "%ID2" with size 4 gives bytes 8..11.
        /// </summary>
        private static VarAddrByteRange GetVarByteRange(IVariable variable, IScope scope)
        {
            var size = variable.CompiledType == null ? 0 : variable.CompiledType.Size(scope);

            var newMinAddr = DEFAULT_MAX_MIN_ADDRESS_OFFSET;
            var newMaxAddr = DEFAULT_MAX_MIN_ADDRESS_OFFSET;

            var address = variable.Address.ToString();
            if (!string.IsNullOrEmpty(address))
            {
                address = address.Replace("%M", string.Empty).Replace("%I", string.Empty).Replace("%Q", string.Empty);
                string addrType = address.Substring(0, 1).ToUpper(CultureInfo.InvariantCulture);
                if (addrType == "W")
                {
                    GetMaxMinByteAddress(address.Substring(1), size, WORLD_MULTIPLE_NUM, out newMinAddr, out newMaxAddr);
                }
                else if (addrType == "D")
                {
                    GetMaxMinByteAddress(address.Substring(1), size, DOUBLE_MULTIPLE_NUM, out newMinAddr, out newMaxAddr);
                }
                else if (addrType == "L")
                {
                    GetMaxMinByteAddress(address.Substring(1), size, LONG_REAL_MULTIPLE_NUM, out newMinAddr, out newMaxAddr);
                }
                else
                {
                    GetMaxMinByteAddress(address.Substring(1), size, 1, out newMinAddr, out newMaxAddr);
                }
            }

            return new VarAddrByteRange { MinAddress = (int)newMinAddr, MaxAddress = (int)newMaxAddr };
        }

        /// <summary>
        /// Sets min to the byte offset and max to min + size - 1. Without a dot, "3" with
        /// multiplier 4 gives min 12, and with size 4 gives max 15. A size of 0 gives max = min -
        /// 1, an empty range that contributes no used bytes later.
        /// </summary>
        private static void GetMaxMinByteAddress(string address, int size, uint multiplyNum, out double minAddress, out double maxAddress)
        {
            if (string.IsNullOrEmpty(address) || !IsNumber(address))
            {
                minAddress = DEFAULT_MAX_MIN_ADDRESS_OFFSET;
                maxAddress = DEFAULT_MAX_MIN_ADDRESS_OFFSET;
                return;
            }

            var index = address.IndexOf('.');
            // num stays 0 whenever parsing fails, so such a variable lands at byte 0 rather than
            // at the marker value.
            var num = 0.0;
            if (index != -1)
            {
                var tmp = address.Substring(index + 1);
                if (double.TryParse(address.Substring(0, index), out double addrWord) && double.TryParse(tmp, out double addrBit))
                {
                    // With a dot, e.g. "3.5" and multiplier 1: 3 + floor(5/8) = 3.
                    num = (addrWord * multiplyNum) + Math.Floor(addrBit / BYTE_TO_BIT_MULTIPLE_NUM);
                }
            }
            else
            {
                if (double.TryParse(address, out double addrByte))
                {
                    num = addrByte * multiplyNum;
                }
            }

            minAddress = num;
            maxAddress = num + size - 1;
        }

        /// <summary>
        /// Accepts "digits.digits" or text whose characters all satisfy char.IsNumber. Anything
        /// else, such as "3.5.1" or "-2", is rejected, and the caller then returns the marker
        /// range.
        /// </summary>
        private static bool IsNumber(string address)
        {
            var isNumber = new Regex("^\\d+\\.\\d+$", RegexOptions.None).IsMatch(address);
            if (!isNumber)
            {
                return address.All(char.IsNumber);
            }

            return isNumber;
        }

        /// <summary>
        /// Starts from the byte range widened to whole bytes, then narrows to a single bit for
        /// dotted or bit-sized addresses, using word * typeLen + bit. For example, "%MX2.5" of bit
        /// size gives 2*8+5 = 21 at both ends. A bit-sized address with no dot reads its number as
        /// the bit with word 0, so "%IX7" gives 7.
        /// </summary>
        private static VarAddrBitRange GetVarBitRange(IVariable variable, IVariableModel varModel)
        {
            var newRange = new VarAddrBitRange
            {
                MinAddress = varModel.AddrByteRange.MinAddress * BYTE_TO_BIT_MULTIPLE_NUM,
                MaxAddress = (varModel.AddrByteRange.MaxAddress * BYTE_TO_BIT_MULTIPLE_NUM) + MAX_BYTE_ADDRESS_OFFSET
            };

            string addr = variable.Address.ToString();
            var typeLen = 0;

            // DIRVARSIZE_DEFAULT and any size not listed leave typeLen at 0, so a dotted address
            // then maps to just its bit number.
            switch (variable.Address.Size)
            {
                case DirectVariableSize.DIRVARSIZE_BIT:
                    typeLen = BIT_BIT_SIZE;
                    break;
                case DirectVariableSize.DIRVARSIZE_BYTE:
                    typeLen = BYTE_BIT_SIZE;
                    break;
                case DirectVariableSize.DIRVARSIZE_WORD:
                    typeLen = WORD_BIT_SIZE;
                    break;
                case DirectVariableSize.DIRVARSIZE_DWORD:
                case DirectVariableSize.DIRVARSIZE_LWORD:
                    typeLen = DOUBLE_LONG_BIT_SIZE;
                    break;
                case DirectVariableSize.DIRVARSIZE_DEFAULT:
                    break;
            }

            addr = addr.Replace("%M", string.Empty).Replace("%I", string.Empty).Replace("%Q", string.Empty);
            var address = addr.Substring(1);
            var index = address.IndexOf('.');
            if ((index != -1) || variable.Address.Size == DirectVariableSize.DIRVARSIZE_BIT)
            {
                var bitTmp = address.Substring(index + 1);
                address = index != -1 ? address.Substring(0, index) : "0";
                // If either part fails to parse, both ends become 0.
                newRange.MinAddress = double.TryParse(address, out double word) && int.TryParse(bitTmp, out int bit) ? (word * typeLen) + bit : 0;
                newRange.MaxAddress = newRange.MinAddress;
            }

            return newRange;
        }

        /// <summary>
        /// Picks the display text. A single-bit range keeps the original address, a one-byte range
        /// becomes "%{area}B{n}", and anything longer becomes a byte span. For example, "%MW3" has
        /// bits 48..63 and bytes 6..7, giving "%MB6-%MB7".
        /// </summary>
        private static string ConvertVarAddressRang(VarAddrBitRange bitRange, VarAddrByteRange byteRange, string variableAddress, string variableLocation)
        {
            if (bitRange.MinAddress.Equals(bitRange.MaxAddress))
            {
                return variableAddress;
            }

            if (byteRange.MinAddress.Equals(byteRange.MaxAddress))
            {
                return string.Format(CultureInfo.InvariantCulture, @"%{0}B{1}", variableLocation, byteRange.MinAddress);
            }

            return string.Format(CultureInfo.InvariantCulture, @"%{0}B{1}-%{2}B{3}", variableLocation, byteRange.MinAddress, variableLocation, byteRange.MaxAddress);
        }

        /// <summary>
        /// Starts with one free range [0, maxSize-1] and removes each used byte in turn. Duplicates
        /// and addresses beyond maxSize find no containing range and change nothing. With maxSize 0
        /// the start range is [0,-1], which no address falls into, so it comes back unchanged.
        /// </summary>
        private static IList<VarAddrByteRange> GetAvailableAddrRange(IList<IVariableModel> variableModelList, int maxSize)
        {
            var availableAddressRangeList = new List<VarAddrByteRange>() { new VarAddrByteRange() { MinAddress = 0, MaxAddress = maxSize - 1 } };
            foreach (var usedAddrNum in GetUsedAddressList(variableModelList))
            {
                CalculateAvailableAddrRange(usedAddrNum, availableAddressRangeList);
            }

            return availableAddressRangeList;
        }

        /// <summary>
        /// Changes the first range that contains the address. An address equal to both ends removes
        /// the range, one equal to an end trims it, and an inner one splits it, so [0,9] minus 4
        /// gives [0,3] and [5,9]. Each branch returns right after changing the collection, because
        /// continuing the foreach over a modified list would throw. New pieces go to the end, so
        /// the list is unordered until the callers sort it.
        /// </summary>
        private static void CalculateAvailableAddrRange(int usedAddrNum, ICollection<VarAddrByteRange> availableAddressRangeList)
        {
            foreach (var range in availableAddressRangeList)
            {
                if (usedAddrNum <= range.MaxAddress && usedAddrNum >= range.MinAddress)
                {
                    if (usedAddrNum == range.MinAddress && usedAddrNum == range.MaxAddress)
                    {
                        availableAddressRangeList.Remove(range);
                        return;
                    }

                    if (usedAddrNum == range.MinAddress)
                    {
                        var newRange = new VarAddrByteRange
                        {
                            MinAddress = usedAddrNum + 1,
                            MaxAddress = range.MaxAddress
                        };
                        availableAddressRangeList.Remove(range);
                        availableAddressRangeList.Add(newRange);
                        return;
                    }

                    if (usedAddrNum == range.MaxAddress)
                    {
                        var newRange = new VarAddrByteRange
                        {
                            MinAddress = range.MinAddress,
                            MaxAddress = usedAddrNum - 1
                        };
                        availableAddressRangeList.Remove(range);
                        availableAddressRangeList.Add(newRange);
                        return;
                    }

                    if (usedAddrNum < range.MaxAddress && usedAddrNum > range.MinAddress)
                    {
                        var newRange1 = new VarAddrByteRange
                        {
                            MinAddress = range.MinAddress,
                            MaxAddress = usedAddrNum - 1
                        };
                        var newRange2 = new VarAddrByteRange
                        {
                            MinAddress = usedAddrNum + 1,
                            MaxAddress = range.MaxAddress
                        };
                        availableAddressRangeList.Remove(range);
                        availableAddressRangeList.Add(newRange1);
                        availableAddressRangeList.Add(newRange2);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Expands each byte range into its individual addresses and keeps duplicates; an empty
        /// range (max below min) adds none.
        /// </summary>
        private static IList<int> GetUsedAddressList(IList<IVariableModel> variableModelList)
        {
            var usedAddressList = new List<int>();
            foreach (var prop in variableModelList)
            {
                for (var i = prop.AddrByteRange.MinAddress; i <= prop.AddrByteRange.MaxAddress; i++)
                {
                    usedAddressList.Add(i);
                }
            }

            return usedAddressList;
        }

        /// <summary>
        /// Compares every pair of entries by bit range with a closed-interval overlap test. The
        /// checked entry is marked Conflict and the other entry's AddressRange is listed. Each
        /// entry's list is replaced, but a Conflict status is never cleared here. For example, a
        /// one-byte variable at %MB0 (bits 0..7) and %MX0.0 (bit 0) mark each other.
        /// </summary>
        private static void IsAddressConfilct(IList<IVariableModel> variableModelList)
        {
            foreach (var chkProp in variableModelList)
            {
                chkProp.ConflictVariable = new List<string>();
                foreach (var prop in variableModelList)
                {
                    // Only the same instance is skipped; two distinct entries with identical
                    // ranges still conflict.
                    if (prop == chkProp)
                    {
                        continue;
                    }

                    if (prop.AddrBitRange.MinAddress <= chkProp.AddrBitRange.MaxAddress && chkProp.AddrBitRange.MinAddress <= prop.AddrBitRange.MaxAddress)
                    {
                        chkProp.Status = VariableStatus.Conflict;
                        chkProp.ConflictVariable.Add(prop.AddressRange);
                    }
                }
            }
        }

        /// <summary>
        /// Sums the allocated sizes of data segments whose flags equal areaFlags exactly, records
        /// their area index, and gathers the variables stored in that area. AreaIndex holds the
        /// last matching segment's area and carries over to later apps that have no match. The
        /// maximum size is read once, for the first app, with the final AreaIndex.
        /// </summary>
        public static void GetRetainPersistentMemoryInfo(IMemoryArea memoryArea, MemoryNameTypes memoryType, DataSegmentFlags areaFlags)
        {
            foreach (var guid in memoryArea.AppsGuid)
            {
                var compileContext = APEnvironment.LanguageModelMgr.GetCompileContext(guid) as ICompileContext12;
                if (compileContext == null)
                {
                    // Returning here leaves MaxSize unset, because the size lookup after the loop
                    // is never reached.
                    return;
                }

                var dataManager = compileContext.GetDataManager() as IDataManager4;
                if (dataManager == null || dataManager.DataSegments == null)
                {
                    return;
                }

                foreach (var dataSegment in dataManager.DataSegments)
                {
                    if (dataSegment.Flags == areaFlags)
                    {
                        // UsedSize is added to rather than assigned, so any earlier value is kept.
                        memoryArea.UsedSize += dataSegment.SizeAllocated;
                        memoryArea.AreaIndex = dataSegment.Area;
                    }
                }

                var specficVariableList = GetSpecificAreaVariable(compileContext, memoryType, memoryArea.AreaIndex, guid);
                memoryArea.VariableModelList.AddRange(specficVariableList);
            }

            var sectionMaxSize = GetTargetSectionMaxSize(memoryArea.AppsGuid[0], memoryArea.AreaIndex);
            memoryArea.MaxSize = sectionMaxSize;
        }

        /// <summary>
        /// Looks up memory-layout/areas/area_{n}/maximal-area-size in the controller's target
        /// settings, for example area_3 for index 3, and returns its DefaultValue as an int. A
        /// missing controller or a null at any step gives 0.
        /// </summary>
        public static int GetTargetSectionMaxSize(Guid appGuid, int areaIndex)
        {
            var deviceObject = APEnvironment.PSHelper.GetRootController(appGuid, -1) as IDeviceObject5;
            if (deviceObject == null)
            {
                return 0;
            }

            var targetSettings = APEnvironment.TargetSettingsMgr.Settings.GetTargetSettingsById(deviceObject.DeviceIdentificationNoSimulation);
            var targetSettingsSize = targetSettings?.Sections["memory-layout"]?.SubSections["areas"]?.SubSections[string.Format(CultureInfo.InvariantCulture, "area_{0}", areaIndex)]?.Settings["maximal-area-size"];
            if (targetSettingsSize == null)
            {
                return 0;
            }

            return (int)targetSettingsSize.DefaultValue;
        }

        public static IList<IVariableModel> GetSpecificAreaVariable(ICompileContext12 compileContext, MemoryNameTypes memoryType, int areaIndex, Guid appGuid)
        {
            IList<IVariableModel> specificVariableList = new List<IVariableModel>();

            var handle = APEnvironment.Engine.Projects.PrimaryProject.Handle;
            IMetaObject appObject = APEnvironment.ObjectMgr.GetObjectToRead(handle, appGuid);

            foreach (var signature in compileContext.GetAllSignaturesFlatEx())
            {
                foreach (var variable in signature.All)
                {
                    if (!IsSpecificAreaVariable(variable, areaIndex) || IsIQAreaVariable(variable))
                    {
                        continue;
                    }

                    var variableMode = new VariableMode
                    {
                        Variable = variable,
                        AddressRange = variable.Address == null ? string.Empty : variable.Address.ToString(),
                        Scope = string.Format(CultureInfo.InvariantCulture, "{0}.{1}", appObject.Name, signature.Name),
                        Name = variable.HasAttribute("map_to") ? variable.GetAttributeValue("map_to") : variable.OrgName,
                        Type = variable.Type == null ? string.Empty : variable.Type.ToString(),
                        Status = VariableStatus.Used,
                        Size = GetVariableSize(variable, signature, appGuid),
                        Position = variable.SourcePosition.PositionCombination,
                        PositionLength = variable.SourcePosition.Length,
                        MemoryName = memoryType,
                        ObjGuid = (variable is IVariable5 v5 && v5.MessageGuid != Guid.Empty) ? v5.MessageGuid : signature.MessageGuid
                    };

                    specificVariableList.Add(variableMode);
                }
            }

            return specificVariableList;
        }

        /// <summary>
        /// True only for variables at an absolute data location in this area that are neither
        /// AT-addressed nor built in.
        /// </summary>
        private static bool IsSpecificAreaVariable(IVariable variable, int areaIndex)
        {
            return variable.DataLocation != null &&
                !variable.DataLocation.IsRelativ &&
                !variable.HasFlag(VarFlag.VARFLAG_AT_ADRESSED) &&
                !variable.HasFlag(VarFlag.VARFLAG_BUILTIN) &&
                areaIndex == variable.DataLocation.Area;
        }

        private static bool IsIQAreaVariable(IVariable variable)
        {
            // A substring test on the whole address text, not only the area prefix.
            return variable.Address != null &&
                    (variable.Address.ToString().Contains("I") || variable.Address.ToString().Contains("Q"));
        }

        /// <summary>
        /// Returns 0 when there is no compiled type or no scope can be created.
        /// </summary>
        private static int GetVariableSize(IVariable var, ISignature sign, Guid appGuid)
        {
            var scope = APEnvironment.LanguageModelMgr.CreateScope(sign, appGuid);
            if (var.CompiledType != null && scope != null)
            {
                return var.CompiledType.Size(scope);
            }

            return 0;
        }
    }
}
