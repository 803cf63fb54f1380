namespace PelreLin.FenlaRex.CompileInfoReload
{
    /// <summary>
    /// 錯誤碼
    /// </summary>
    public static class ErrorCode
    {
        /// <summary>
        /// 表示不回報錯誤
        /// </summary>
        public static readonly ushort ERR_OK = 0x0000;
    }
}
