using System.Windows.Media;

namespace PelreLin.FenlaRex.ResourceMonitor
{
    /// <summary>
    /// X軸のデータ情報を管理するクラス。
    /// </summary>
    public class AxisXDataModel : DataModel
    {
        /// <summary>
        /// 空きサイズ。
        /// </summary>
        public string AvailableSize { get; set; }

        /// <summary>
        /// Used size, a string like AvailableSize, so the bar label shows whatever text the
        /// producer formats.
        /// </summary>
        public string UsedSize { get; set; }

        /// <summary>
        /// 目盛りの幅を取得または設定します。
        /// </summary>
        /// <value>目盛りの幅。</value>
        public double LabelWidth { get; set; } = 70;

        /// <summary>
        /// 棒グラフの幅を取得または設定します。
        /// </summary>
        /// <value>棒グラフの幅。</value>
        public double BarWidth { get; set; } = 40;

        /// <summary>
        /// 本体メモリの棒グラフの背景色を取得または設定します。
        /// </summary>
        /// <value>本体メモリの棒グラフの背景色。</value>
        public Color FillBrush { get; set; } = Colors.Blue;

        /// <summary>
        /// 拡張メモリの棒グラフの背景色を取得または設定します。
        /// </summary>
        /// <value>拡張メモリの棒グラフの背景色。</value>
        public Color FillEndBrush { get; set; } = Colors.Blue;
    }
}
