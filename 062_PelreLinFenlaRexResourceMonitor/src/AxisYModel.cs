using System.Collections.ObjectModel;
using System.Windows.Media;

namespace PelreLin.FenlaRex.ResourceMonitor
{
    /// <summary>
    /// Y軸の情報を管理するクラス。
    /// </summary>
    public class AxisYModel
    {
        /// <summary>
        /// 最大値の表示色を取得または設定します。
        /// </summary>
        /// <value>最大値</value>
        public Brush ForeGround { get; set; } = Brushes.Black;

        /// <summary>
        /// 目盛りリストを取得します。
        /// </summary>
        /// <value>目盛りリスト</value>
        public Collection<AxisYDataModel> Titles { get; set; } = new Collection<AxisYDataModel>();
    }
}
