/*
 * Draws a memory-usage bar chart in WPF: each MemoryList item becomes one column split into a used
 * bar and an available bar with a name label underneath, and the AxisY titles become horizontal
 * grid lines with labels on the left. Loading the control or assigning MemoryList rebuilds both
 * axes by calling SetYTitlesContent and then SetXDatasContent. SyncItemSource reads each item by
 * reflection into AxisXDataModel entries kept in AxisX.Datas. SetXDatasContent then turns those
 * entries into grid columns, label text and the bar stacks built by SetRectangle. All drawing is
 * done by clearing and refilling the named grids defined in the XAML.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace PelreLin.FenlaRex.ResourceMonitor
{
    /// <summary>
    /// Interaction logic for BarChart.xaml
    /// </summary>
    public partial class BarChart : UserControl
    {
        /// <summary>
        /// The change callback runs only when a different value is assigned to MemoryList, so
        /// adding or removing items in the same collection does not redraw the chart.
        /// </summary>
        public static readonly DependencyProperty MemoryListProperty = DependencyProperty.Register(
               "MemoryList", typeof(IEnumerable), typeof(BarChart), new PropertyMetadata(null, OnMemoryListChangedCallback));

        /// <summary>
        /// The default AxisYModel is one object created when the property is registered, so every
        /// BarChart that leaves AxisY unset shares it.
        /// </summary>
        public static readonly DependencyProperty AxisYProperty = DependencyProperty.Register(
               "AxisY", typeof(AxisYModel), typeof(BarChart), new PropertyMetadata(new AxisYModel()));

        /// <summary>
        /// As with AxisY, every BarChart that never sets AxisX uses this one default object, whose
        /// Datas list SetXDatasContent clears and refills.
        /// </summary>
        public static readonly DependencyProperty AxisXProperty = DependencyProperty.Register(
              "AxisX", typeof(AxisXModel), typeof(BarChart), new PropertyMetadata(new AxisXModel()));

        /// <summary>
        /// SetRectangle subtracts HeaderHeight from the control's Height to get the plot height;
        /// the default is 10.
        /// </summary>
        public static readonly DependencyProperty HeaderHeightProperty = DependencyProperty.Register(
              "HeaderHeight", typeof(double), typeof(BarChart), new PropertyMetadata(10.0));

        public static readonly DependencyProperty HeaderProperty = DependencyProperty.Register(
              "Header", typeof(string), typeof(BarChart), new PropertyMetadata());
        /// <summary>
        /// Height given to each bar's size label; a bar shorter than this gets its label lifted
        /// above it rather than drawn over it.
        /// </summary>
        private const double USED_SIZE_POSITION_HEIGHT = 15;
        /// <summary>
        /// Used as a divisor to halve label widths and line heights, so labels and lines center on
        /// column and row edges.
        /// </summary>
        private const int MARGIN_MULTIPLY_NUM = 2;
        private const int PERCENT_MULTIPLY_NUM = 100;
        /// <summary>
        /// The used/max ratio is rounded to this many places before it is scaled by 100, which
        /// leaves two decimals in the percent.
        /// </summary>
        private const int DECIMAL_PLACES = 4;

        /// <summary>
        /// BarChart
        /// </summary>
        public BarChart()
        {
            InitializeComponent();
        }

        /// <summary>
        /// MemoryList
        /// </summary>
        public IEnumerable MemoryList
        {
            get
            {
                return (IEnumerable)GetValue(MemoryListProperty);
            }
            set
            {
                SetValue(MemoryListProperty, value);
            }
        }

        /// <summary>
        /// AxisY
        /// </summary>
        public AxisYModel AxisY
        {
            get
            {
                return (AxisYModel)GetValue(AxisYProperty);
            }
            set
            {
                SetValue(AxisYProperty, value);
            }
        }

        /// <summary>
        /// AxisX
        /// </summary>
        public AxisXModel AxisX
        {
            get
            {
                return (AxisXModel)GetValue(AxisXProperty);
            }
            set
            {
                SetValue(AxisXProperty, value);
            }
        }

        /// <summary>
        /// HeaderHeight
        /// </summary>
        public double HeaderHeight
        {
            get
            {
                return (double)GetValue(HeaderHeightProperty);
            }
            set
            {
                SetValue(HeaderHeightProperty, value);
            }
        }

        /// <summary>
        /// Header
        /// </summary>
        public string Header
        {
            get
            {
                return (string)GetValue(HeaderProperty);
            }
            set
            {
                SetValue(HeaderProperty, value);
            }
        }

        /// <summary>
        /// Builds the Y titles first, then the X columns and bars.
        /// </summary>
        private void BarChartControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            SetYTitlesContent();
            SetXDatasContent();
        }

        private static void OnMemoryListChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is BarChart)
            {
                var barChart = d as BarChart;
                barChart.SetYTitlesContent();
                barChart.SetXDatasContent();
            }
        }

        /// <summary>
        /// SetXDatasContent
        /// </summary>
        private void SetXDatasContent()
        {
            var axisXModel = AxisX;

            // The entries and both grids are cleared before refilling, so each call fully replaces
            // the previous chart; a null MemoryList leaves the chart empty.
            axisXModel.Datas.Clear();
            BottomGrid.Children.Clear();
            BottomGrid.ColumnDefinitions.Clear();

            MainGrid.Children.Clear();
            MainGrid.ColumnDefinitions.Clear();

            if (MemoryList != null)
            {
                SyncItemSource(axisXModel);

                if (axisXModel.Datas.Count > 0)
                {
                    // BottomGrid holds the labels and MainGrid the bars; each gets one default
                    // star-sized column per entry, so a label and its bar share column j.
                    for (int i = 0; i < axisXModel.Datas.Count; i++)
                    {
                        BottomGrid.ColumnDefinitions.Add(new ColumnDefinition());
                        MainGrid.ColumnDefinitions.Add(new ColumnDefinition());
                    }

                    int j = 0;
                    foreach (var data in axisXModel.Datas)
                    {
                        TextBlock tb = new TextBlock
                        {
                            Text = data.Name,
                            Foreground = axisXModel.ForeGround,
                            TextAlignment = TextAlignment.Center,
                            VerticalAlignment = VerticalAlignment.Top,
                            HorizontalAlignment = HorizontalAlignment.Center,
                        };
                        double width = data.LabelWidth;
                        tb.Width = width;
                        // A negative right margin of half the label width stretches the label's
                        // layout slot past the column's right edge; for LabelWidth 60 the margin
                        // is -30. SetRectangle gives the bar stack the same margin so the bar
                        // stays aligned with its label.
                        tb.Margin = new Thickness(0, 5, -width / MARGIN_MULTIPLY_NUM, 0);
                        Grid.SetColumn(tb, j);
                        BottomGrid.Children.Add(tb);

                        var dockPanel = SetRectangle(data, axisXModel);
                        Grid.SetColumn(dockPanel, j);
                        MainGrid.Children.Add(dockPanel);

                        j++;
                    }
                }
            }
        }

        /// <summary>
        /// Builds one column's bar stack: the available bar sits on top of the used bar, each
        /// followed by its size label, and together the two bars fill the plot height.
        /// </summary>
        private StackPanel SetRectangle(AxisXDataModel data, AxisXModel axisXModel)
        {
            var dockPanel = new StackPanel()
            {
                Orientation = Orientation.Vertical
            };

            // The used bar is Value percent of the plot height, which is the control's Height
            // minus the bottom label grid, the legend grid and HeaderHeight; Value 43 with a plot
            // height of 200 gives 86.
            var rectangle = new Rectangle()
            {
                Width = data.BarWidth,
                Height = (data.Value / (double)PERCENT_MULTIPLY_NUM) * (Height - BottomGrid.Height - LegendGrid.Height - HeaderHeight),
                Stroke = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Fill = new LinearGradientBrush()
                {
                    StartPoint = new Point(1, 0),
                    EndPoint = new Point(1, 1),
                    GradientStops = new GradientStopCollection()
                    {
                        new GradientStop {Color = Colors.CornflowerBlue, Offset = 0.0},
                        new GradientStop {Color = Colors.CornflowerBlue, Offset = 1.0},
                    },
                },
                VerticalAlignment = VerticalAlignment.Bottom
            };

            var textBlockUsed = new TextBlock
            {
                Height = USED_SIZE_POSITION_HEIGHT,
                Text = data.UsedSize,
                Foreground = axisXModel.ForeGround,
                HorizontalAlignment = HorizontalAlignment.Center
            };

            // Each label comes after its bar in the vertical stack, so a negative top margin pulls
            // it back up. A bar of 15 or more moves the label up by the bar height, so it sits
            // inside the bar's top. A 10-high bar gives -25, placing the label just above the bar.
            textBlockUsed.Margin = rectangle.Height < USED_SIZE_POSITION_HEIGHT ? new Thickness(0, -(USED_SIZE_POSITION_HEIGHT + rectangle.Height), 0, 0) : new Thickness(0, -rectangle.Height, 0, 0);

            // The available bar takes what the used bar leaves of the plot height and is clamped
            // at 0 when Value is over 100; 200 minus 86 gives 114.
            var rectangle2 = new Rectangle()
            {
                Width = data.BarWidth,
                Height = Math.Max(0, Height - BottomGrid.Height - LegendGrid.Height - HeaderHeight - rectangle.Height),
                Stroke = new SolidColorBrush(Color.FromRgb(0, 0, 0)),
                Fill = new LinearGradientBrush()
                {
                    StartPoint = new Point(1, 0),
                    EndPoint = new Point(1, 1),
                    GradientStops = new GradientStopCollection()
                    {
                        new GradientStop {Color = Colors.LightGreen, Offset = 0.0},
                        new GradientStop {Color = Colors.LightGreen, Offset = 1.0},
                    },
                },
                HorizontalAlignment = HorizontalAlignment.Center
            };

            var textBlockAvailable = new TextBlock
            {
                Height = USED_SIZE_POSITION_HEIGHT,
                Text = data.AvailableSize,
                Margin = new Thickness(0, 0, 0, 5),
                HorizontalAlignment = HorizontalAlignment.Center
            };

            // This applies the same placement rule as the used label, measured against the
            // available bar.
            textBlockAvailable.Margin = rectangle2.Height < USED_SIZE_POSITION_HEIGHT ? new Thickness(0, -(USED_SIZE_POSITION_HEIGHT + rectangle2.Height), 0, 0) : new Thickness(0, -rectangle2.Height, 0, 0);

            // The order of the children sets the drawing from top to bottom, so the available bar
            // and its label come first and the used bar ends up at the bottom.
            dockPanel.Children.Add(rectangle2);
            dockPanel.Children.Add(textBlockAvailable);

            dockPanel.Children.Add(rectangle);
            dockPanel.Children.Add(textBlockUsed);

            // This is the same half-label-width right margin as the column's label, which keeps
            // the bar stack lined up under it.
            dockPanel.Margin = new Thickness(0, 0, -data.LabelWidth / MARGIN_MULTIPLY_NUM, 0);
            dockPanel.VerticalAlignment = VerticalAlignment.Bottom;
            dockPanel.HorizontalAlignment = HorizontalAlignment.Center;

            return dockPanel;
        }

        /// <summary>
        /// Appends one AxisXDataModel to Datas for each MemoryList item. Items are read by
        /// reflection, so any type with public MemoryName, MaxSize and UsedSize properties works.
        /// If a property is missing, GetProperty returns null and the GetValue call throws.
        /// </summary>
        private void SyncItemSource(AxisXModel axisXModel)
        {
            foreach (var item in MemoryList)
            {
                AxisXDataModel axisXDataModel = new AxisXDataModel();

                var memoryName = item.GetType().GetProperty("MemoryName").GetValue(item);
                var maxSize = item.GetType().GetProperty("MaxSize").GetValue(item);
                var usedSize = item.GetType().GetProperty("UsedSize").GetValue(item);

                decimal percentResult = default(decimal);

                // The cast unboxes MaxSize, so it must be a boxed int or the cast throws. A
                // MaxSize of 0 leaves the percent at 0 instead of dividing by zero.
                if ((int)maxSize != 0)
                {
                    // Sizes go through Convert.ToUInt32, so negative values throw. For example,
                    // used 300 of max 700 gives 0.428571…, which rounds to 0.4286 and then becomes
                    // 42.86.
                    percentResult = Math.Round((decimal)Convert.ToUInt32(usedSize, CultureInfo.InvariantCulture) / (decimal)Convert.ToUInt32(maxSize, CultureInfo.InvariantCulture), DECIMAL_PLACES) * PERCENT_MULTIPLY_NUM;
                }

                axisXDataModel.Name = Convert.ToString(memoryName, CultureInfo.InvariantCulture);
                // Converting the decimal percent to uint rounds to the nearest whole number, so
                // 42.86 becomes Value 43.
                axisXDataModel.Value = Convert.ToUInt32(percentResult, CultureInfo.InvariantCulture);
                axisXDataModel.UsedSize = usedSize.ToString();
                // Available size is max minus used as unsigned integers, formatted with the
                // invariant culture; UsedSize above keeps the item's own ToString output.
                axisXDataModel.AvailableSize = (Convert.ToUInt32(maxSize, CultureInfo.InvariantCulture) - Convert.ToUInt32(usedSize, CultureInfo.InvariantCulture)).ToString(CultureInfo.InvariantCulture);

                axisXModel.Datas.Add(axisXDataModel);
            }
        }

        /// <summary>
        /// Builds the horizontal grid lines and their left labels from AxisY.Titles. n titles make
        /// n-1 rows in both LeftGrid and MainGridForRow, and the titles are laid out from bottom to
        /// top.
        /// </summary>
        private void SetYTitlesContent()
        {
            var axisYModel = AxisY;

            LeftGrid.Children.Clear();
            LeftGrid.RowDefinitions.Clear();

            MainGridForRow.Children.Clear();
            MainGridForRow.RowDefinitions.Clear();

            if (axisYModel.Titles.Count > 0)
            {
                //count - 1行を下線に充てる
                int count = axisYModel.Titles.Count - 1;
                for (int i = 0; i < count; i++)
                {
                    LeftGrid.RowDefinitions.Add(new RowDefinition());

                    MainGridForRow.RowDefinitions.Add(new RowDefinition());
                }

                int j = 0;
                foreach (var title in axisYModel.Titles)
                {
                    //row：その位置でテキストを表示
                    TextBlock tb = new TextBlock
                    {
                        Text = title.Name,
                        Foreground = axisYModel.ForeGround,
                        HorizontalAlignment = HorizontalAlignment.Right,
                        Height = title.LabelHeight
                    };

                    //一番上だけテキストの半分を表示
                    if (j < count)
                    {
                        // Title j goes on the bottom edge of row count-j-1. With 5 titles, j 0 to
                        // 3 land in rows 3, 2, 1 and 0, and the half-height negative margin
                        // centers each label on that edge.
                        tb.VerticalAlignment = VerticalAlignment.Bottom;
                        tb.Margin = new Thickness(0, 0, 5, -title.LabelHeight / 2);
                        Grid.SetRow(tb, count - j - 1);
                    }
                    else
                    {
                        // The last title has no row of its own and is pinned to the top edge of
                        // row 0; with a single title, count is 0 and that title is the only one
                        // placed.
                        tb.VerticalAlignment = VerticalAlignment.Top;
                        tb.Margin = new Thickness(0, -title.LabelHeight / 2, 5, 0);
                        Grid.SetRow(tb, 0);
                    }
                    LeftGrid.Children.Add(tb);

                    Border line = new Border();
                    line.Height = title.LineHeight;
                    line.BorderBrush = title.LineBrush;
                    // The line's border is split into equal top and bottom halves, and the same
                    // half is used as a negative margin so the line centers on the row edge; a
                    // LineHeight of 2 gives 1 on each side.
                    double lineHeight = Convert.ToDouble(title.LineHeight) / MARGIN_MULTIPLY_NUM;
                    line.BorderThickness = new Thickness(0, lineHeight, 0, lineHeight);
                    if (j < count)
                    {
                        line.VerticalAlignment = VerticalAlignment.Bottom;
                        line.Margin = new Thickness(0, 0, 0, -lineHeight);
                        Grid.SetRow(line, count - j - 1);
                    }
                    else
                    {
                        line.VerticalAlignment = VerticalAlignment.Top;
                        line.Margin = new Thickness(0, -lineHeight, 0, 0);
                        Grid.SetRow(line, 0);
                    }

                    Grid.SetColumn(line, 0);
                    // The span is AxisX.Datas.Count plus one, read from Datas as it stands when
                    // this method runs; a Grid limits a span to the columns it actually has.
                    Grid.SetColumnSpan(line, AxisX.Datas.Count + 1);
                    MainGridForRow.Children.Add(line);

                    j++;
                }
            }
        }
    }
}
