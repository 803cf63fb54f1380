using System.Collections.ObjectModel;
using System.Windows.Media;

namespace PelreLin.FenlaRex.ResourceMonitor
{
    /// <summary>
    /// X軸の情報を管理するクラス。
    /// </summary>
    public class AxisXModel
    {
        /// <summary>
        /// 棒グラフの前景色を取得または設定します。
        /// </summary>
        /// <value>棒グラフの前景色。</value>
        public Brush ForeGround { get; set; } = Brushes.Black;

        /// <summary>
        ///データリストを取得します。
        /// </summary>
        /// <value>データリスト。</value>
        public Collection<AxisXDataModel> Datas { get; } = new Collection<AxisXDataModel>();

    }
}
