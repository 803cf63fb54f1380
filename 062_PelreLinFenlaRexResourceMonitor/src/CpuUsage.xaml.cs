/*
 * Shows per-core CPU usage as two grids whose columns line up: one holds core numbers and the
 * other holds usage text. Setting CoreInfoList fires the dependency-property callback, which
 * rebuilds both grids from scratch. The splitter starts at a default width and widens by 50 for
 * each core shown.
 */
using System.Collections;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace PelreLin.FenlaRex.ResourceMonitor
{
    /// <summary>
    /// CPU Core 使用率
    /// </summary>
    public partial class CpuUsage : UserControl
    {
        /// <summary>
        /// CoreInfoListの依存関係プロパティです。
        /// </summary>
        public static readonly DependencyProperty CoreInfoListProperty =
            DependencyProperty.Register("CoreInfoList", typeof(IEnumerable), typeof(CpuUsage),
            new PropertyMetadata(null, new PropertyChangedCallback(OnCoreInfoListChangedCallback)));

        /// <summary>
        /// Base splitter width before the per-core widths are added. With four cores the width ends
        /// at 100 + 4 × 50 = 300.
        /// </summary>
        private double SPLITTER_DEFAULT_WIDTH = 100;

        /// <summary>
        /// CpuUsageのコンストラクタです。
        /// </summary>
        public CpuUsage()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// CPUコアーリストを取得または設定します。
        /// </summary>
        /// <value>CPUコアーリスト。</value>
        public IEnumerable CoreInfoList
        {
            get
            {
                return (IEnumerable)GetValue(CoreInfoListProperty);
            }

            set
            {
                SetValue(CoreInfoListProperty, value);
            }
        }

        /// <summary>
        /// CoreInfoListプロパティが変わった時に呼ばれます。
        /// </summary>
        /// <param name="d">依存関係オブジェクト。</param>
        /// <param name="e">イベントデータ。</param>
        private static void OnCoreInfoListChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The callback is static, so it checks the sender's type before rebuilding that
            // instance.
            if (d is CpuUsage)
            {
                (d as CpuUsage).UpdateCpuUsage();
            }
        }

        /// <summary>
        /// CPU Core使用率 表示を更新します。
        /// </summary>
        private void UpdateCpuUsage()
        {
            // Clearing both grids first means a new list replaces the old columns instead of
            // adding to them. A null list leaves both grids empty and the splitter at its default
            // width.
            this.CoreIdGrid.Children.Clear();
            this.CoreIdGrid.ColumnDefinitions.Clear();
            this.CoreUsageGrid.Children.Clear();
            this.CoreUsageGrid.ColumnDefinitions.Clear();
            this.Splitter.Width = SPLITTER_DEFAULT_WIDTH;

            int index = 0;
            if (this.CoreInfoList != null)
            {
                // foreach casts each element to CoreItem, so an element of any other type throws
                // InvalidCastException partway through the rebuild.
                foreach (CoreItem info in this.CoreInfoList)
                {
                    this.CoreIdGrid.ColumnDefinitions.Add(new ColumnDefinition());
                    this.CoreUsageGrid.ColumnDefinitions.Add(new ColumnDefinition());

                    // The label is the zero-based position in the list, not a value taken from the
                    // item.
                    TextBlock coreId = new TextBlock()
                    {
                        Text = index.ToString(CultureInfo.InvariantCulture),
                        TextAlignment = TextAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment= HorizontalAlignment.Center,
                        Width = 50
                    };
                    // Both text blocks use the same column index, which keeps each core number
                    // above its usage value.
                    Grid.SetColumn(coreId, index);
                    this.CoreIdGrid.Children.Add(coreId);
                    TextBlock coreUsage = new TextBlock()
                    {
                        Text = info.CoreUsage,
                        TextAlignment = TextAlignment.Center,
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        Width = 50
                    };           
                    Grid.SetColumn(coreUsage, index);
                    this.CoreUsageGrid.Children.Add(coreUsage);
                    this.Splitter.Width += coreUsage.Width;

                    index++;
                }
            }
        }
    }
}
