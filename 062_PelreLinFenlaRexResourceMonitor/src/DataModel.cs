namespace PelreLin.FenlaRex.ResourceMonitor
{
    /// <summary>
    /// データ情報を管理するクラス。
    /// </summary>
    public class DataModel
    {
        /// <summary>
        /// 項目名を取得または設定します。
        /// </summary>
        /// <value>項目名。</value>
        public string Name { get; set; }

        /// <summary>
        /// メモリー値を取得または設定します。
        /// </summary>
        /// <value>メモリー値。</value>
        public double Value { get; set; }

        /// <summary>
        /// X軸の棒グラフの最大値のラベルを取得または設定します。
        /// </summary>
        /// <value>X軸の棒グラフの最大値のラベル。</value>
        public string HeaderValue { get; set; }
    }
}
