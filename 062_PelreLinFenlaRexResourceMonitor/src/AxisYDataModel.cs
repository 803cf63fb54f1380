using System.Windows.Media;

namespace PelreLin.FenlaRex.ResourceMonitor
{
    /// <summary>
    /// Y軸のデータ情報を管理するクラス。
    /// </summary>
    public class AxisYDataModel : DataModel
    {
        /// <summary>
        /// 目盛りの高さを取得または設定します。
        /// </summary>
        /// <value>目盛りの高さ。</value>
        public double LabelHeight { get; set; } = 15;

        /// <summary>
        /// 目盛りの線の高さを取得または設定します。
        /// </summary>
        /// <value>目盛りの線の高さ。</value>
        public double LineHeight { get; set; } = 0.2;

        /// <summary>
        /// 目盛りの線の背景色を取得または設定します。
        /// </summary>
        /// <value>目盛りの線の背景色。</value>
        public Brush LineBrush { get; set; } = Brushes.Blue;
    }
}
