namespace PelreLin.FenlaRex.Core.DiaException
{
    /// <summary>
    /// Each property gives separate text for the user and for the log, so LogMessage can carry
    /// detail that RootCause and RecommendActions leave out.
    /// </summary>
    public interface IDiaException
    {
        /// <summary>
        /// 原因檢查
        /// </summary>
        string RootCause { get; }

        /// <summary>
        /// 建議行動
        /// </summary>
        string RecommendActions { get; }

        /// <summary>
        /// 紀錄於記錄檔
        /// </summary>
        string LogMessage { get; }

    }
}
