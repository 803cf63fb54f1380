using PELTELOR.ElreVia.Core.LanguageModel;
using System;
using System.Collections.Generic;

namespace PelreLin.FenlaRex.ResourceMonitor.Interface
{
    /// <summary>
    /// 變數介面 (Interface)
    /// </summary>
    internal interface IVariableModel
    {
        /// <summary>
        /// 原始變數
        /// </summary>
        IVariable Variable { get; set; }

        /// <summary>
        /// 重疊的 Variable
        /// </summary>
        IList<string> ConflictVariable { get; set; }

        /// <summary>
        /// 絕對位址範圍
        /// </summary>
        string AddressRange { get; set; }

        /// <summary>
        /// 變數 Scope
        /// </summary>
        string Scope { get; set; }

        /// <summary>
        /// 變數名稱
        /// </summary>
        string Name { get; set; }

        /// <summary>
        /// 變數 Type
        /// </summary>
        string Type { get; set; }

        /// <summary>
        /// 變數佔用狀態
        /// </summary>
        VariableStatus Status { get; set; }

        /// <summary>
        /// 變數大小
        /// </summary>
        int Size { get; set; }

        /// <summary>
        /// Bit-level and byte-level forms of the same address span, kept next to the text in
        /// AddressRange.
        /// </summary>
        VarAddrBitRange AddrBitRange { get; set; }

        VarAddrByteRange AddrByteRange { get; set; }

        /// <summary>
        /// Guid of the object that declares the variable.
        /// </summary>
        Guid ObjGuid { get; set; }

        /// <summary>
        /// Position and PositionLength are 64-bit, unlike the int Size.
        /// </summary>
        long Position { get; set; }
        long PositionLength { get; set; }
        /// <summary>
        /// Should hold a single area flag, not a combination, so the variable belongs to exactly
        /// one memory area.
        /// </summary>
        MemoryNameTypes MemoryName { get; set; }

    }
}
