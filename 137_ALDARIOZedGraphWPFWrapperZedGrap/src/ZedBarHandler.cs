/*
 * Wraps a WinForms ZedGraphControl, found in the WPF template, as a bar chart whose bars, axis
 * ranges and titles come from dependency properties. Changes made before the template is applied
 * are held in pending flags and applied in OnApplyTemplate. Channels in the Channels list each
 * become one bar curve tagged with the channel. Their property and data-point events keep that
 * curve in sync. Points added one at a time are queued and drawn in batches by a 250 ms timer that
 * posts its work to the dispatcher.
 */
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using ZedGraph;
using Point = System.Windows.Point;

namespace ALDARIO.ZedGraphWPFWrapper.ZedGraphHandling
{
    /// <summary>
    ///     This class is a ZedGraph handler for a bar chart.
    ///     It can be called from a XAML Window.
    /// </summary>
    [TemplatePart(Name = "PART_GraphControl", Type = typeof (ZedGraphControl))]
    public class ZedBarHandler : Control
    {
        /// <summary>
        /// Channels added while a graph existed; addChannel fills it and removeChannel and
        /// clearChannels empty it. channelDataPoints_CollectionChanged searches this list to map a
        /// data collection back to its channel.
        /// </summary>
        private readonly List<IZedGraphChannel> _channels = new List<IZedGraphChannel>();
        /// <summary>
        /// Applied to the axis titles and legend in OnApplyTemplate; with IsFontsScaled set to
        /// false there, these stay at 10 points whatever size the pane is.
        /// </summary>
        private readonly float                  _fontSize = 10f;
        private          ZedGraphControl        _graphControl;
        private          bool                   _scaleUpdatePending;
        private          bool                   _labelUpdatePending;
        #region Constructor

        /// <summary>
        /// Runs every 250 ms from its first Start until updateUi stops it once the queue is
        /// drained.
        /// </summary>
        private readonly Timer _uiUpdateTimer;

        static ZedBarHandler()
        {
            // Makes WPF look up the style keyed by this type, which must supply a template with a
            // PART_GraphControl part.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(ZedBarHandler), new FrameworkPropertyMetadata(typeof(ZedBarHandler)));
        }

        public ZedBarHandler()
        {
            // Interval is in milliseconds, so queued points are drawn at most about a quarter
            // second after the timer starts.
            _uiUpdateTimer = new Timer
                             {
                                 Interval = 250d
                             };
            _uiUpdateTimer.Elapsed += updateUi;

            // Created before Channels is set below, because setting Channels runs
            // channelsPropertyChanged, which can subscribe handlers that enqueue into this queue.
            _addedPointInfos      = new ConcurrentQueue<ChannelPointInfo>();

            // SetCurrentValue gives a default empty observable list without replacing a binding
            // set on Channels. The change callback subscribes to that list's CollectionChanged, so
            // channels added to it later are drawn.
            SetCurrentValue(ChannelsProperty, new System.Collections.ObjectModel.ObservableCollection<IZedGraphChannel>());
        }

        #endregion

        #region Template

        /// <summary>
        /// Fetches the graph part and sets fixed chart options. It then draws channels that were
        /// present before the template existed, applies any pending scale and label values, and
        /// sets tick steps. It throws if the template has no ZedGraphControl named
        /// PART_GraphControl.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Call base class first!
            base.OnApplyTemplate();

            // get the control reference
            _graphControl = Template.FindName("PART_GraphControl", this) as ZedGraphControl;
            if (_graphControl == null) throw new NullReferenceException("Could not find necessary template parts!");

            _graphControl.GraphPane.XAxis.Scale.IsSkipFirstLabel = true;
            _graphControl.GraphPane.XAxis.Scale.IsSkipLastLabel  = true;
            _graphControl.GraphPane.XAxis.Title.FontSpec.Size    = _fontSize;
            _graphControl.GraphPane.YAxis.Title.FontSpec.Size    = _fontSize;
            _graphControl.GraphPane.Legend.FontSpec.Size         = _fontSize;
            _graphControl.GraphPane.IsFontsScaled                = false;

            // With auto-scaling off, the X range stays at -1 to 26 until MinimumVisibleTime or
            // MaximumVisibleTime replaces it. Skipping the first and last labels above leaves the
            // -1 and 26 ends unlabelled.
            _graphControl.GraphPane.XAxis.Scale.MaxAuto = false;
            _graphControl.GraphPane.XAxis.Scale.MinAuto = false;

            _graphControl.GraphPane.XAxis.Scale.Min = -1d;
            _graphControl.GraphPane.XAxis.Scale.Max = 26d;
            
            // Cluster places the bars of different channels side by side at each X value (ZedGraph
            // 5.2.1, the version served, has no ClusterHiLow).
            _graphControl.GraphPane.BarSettings.Type = BarType.Cluster;

            // Panning, zooming, selection and both context menus are switched off, so the visible
            // range changes only through the dependency properties.
            _graphControl.IsEnableHPan      = false;
            _graphControl.IsEnableHZoom     = false;
            _graphControl.IsEnableVPan      = false;
            _graphControl.IsEnableVZoom     = false;
            _graphControl.IsEnableSelection = false;

            _graphControl.ContextMenu      = null;
            _graphControl.ContextMenuStrip = null;

            // Turns on hover tooltips, whose text comes from _graphControl_PointValueEvent.
            _graphControl.IsShowPointValues = true;

            initEvents();

            // initialise channels
            if (Channels != null)
            {
                // Channels bound before the template existed were subscribed to but had no graph
                // to draw on. Any earlier subscription is dropped before subscribing, so each
                // channel keeps a single handler.
                foreach (IZedGraphChannel channel in Channels.OfType<IZedGraphChannel>())
                {
                    unRegisterChannelEvents(channel);
                    registerChannelEvents(channel);
                    if (channel.IsVisible)
                        addChannel(channel);
                }
            }

            // Set by a range callback that ran while there was no graph. All four bounds are
            // copied from the dependency properties, so the last value of each is used.
            if (_scaleUpdatePending)
            {
                // apply scale
                _graphControl.GraphPane.XAxis.Scale.Min = MinimumVisibleTime;
                _graphControl.GraphPane.XAxis.Scale.Max = MaximumVisibleTime;
                _graphControl.GraphPane.YAxis.Scale.Min = MinimumVisibleValue;
                _graphControl.GraphPane.YAxis.Scale.Max = MaximumVisibleValue;
                
            }

            // Set by any title or legend callback that ran before the template; all five values
            // are reapplied together.
            if (_labelUpdatePending)
            {
                // apply label
                _graphControl.GraphPane.Title.Text    = Title;
                _graphControl.GraphPane.XAxis.Title.Text           = XAxisTitle;
                _graphControl.GraphPane.YAxis.Title.Text           = YAxisTitle;
                _graphControl.GraphPane.Y2Axis.Title.Text   = Y2AxisTitle;
                _graphControl.GraphPane.Legend.IsVisible = ShowLegend;
            }

            // Must run after the Y bounds above, since the Y tick step is derived from them.
            updateGraphTicks();
        }

        /// <summary>
        /// Supplies the hover text for point iPt of a curve. Only channels that implement the
        /// tooltip interface give text; for any other curve an empty string is returned.
        /// </summary>
        private string _graphControl_PointValueEvent(ZedGraphControl sender, GraphPane pane, CurveItem curve, int iPt)
        {
            if (curve.Tag is IZedGraphChannelWithToolTip tooltipChannel) return tooltipChannel.GetToolTipForPoint(iPt);
            return string.Empty;
        }

        #endregion

        #region Events

        /// <summary>
        /// Points added to channels are queued here and drawn by updateUi. ConcurrentQueue lets
        /// producers enqueue while updateUi dequeues.
        /// </summary>
        private readonly ConcurrentQueue<ChannelPointInfo> _addedPointInfos;

        /// <summary>
        /// Hooks zoom, tooltip and click handlers on the control found in the template; it is
        /// called once for each OnApplyTemplate.
        /// </summary>
        private void initEvents()
        {
            _graphControl.ZoomEvent      += _graphControl_ZoomEvent;
            _graphControl.PointValueEvent += _graphControl_PointValueEvent;
            _graphControl.Click          += _graphControl_Click;
        }

        /// <summary>
        /// Converts the screen cursor position to graph coordinates and finds what lies under it.
        /// If that is a curve and index is a point index (zero or more), the channel is told which
        /// point was clicked, provided it implements the click-callback interface.
        /// </summary>
        private void _graphControl_Click(object sender, EventArgs e)
        {
            using (var graphics = _graphControl.CreateGraphics())
            {
                var mousePos         = _graphControl.PointToClient(System.Windows.Forms.Cursor.Position);
                var handled          = _graphControl.MasterPane.FindNearestPaneObject(mousePos, graphics, out var pane, out var item, out int index);

                if (handled)
                {
                    if (item is CurveItem curveItem)
                    {
                        if (index >= 0)
                        {
                            if (curveItem.Tag is IZedGraphChannelWithClickCallback callbackChannel) callbackChannel.DataPointClicked(index);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies the pane's current axis ranges back into the four range properties, which bind
        /// two-way by default, so bound sources see the new view. The change callbacks then find
        /// the scale already equal and do not redraw again.
        /// </summary>
        private void _graphControl_ZoomEvent(ZedGraphControl sender, ZoomState oldState, ZoomState newState)
        {
            MinimumVisibleTime  = _graphControl.GraphPane.XAxis.Scale.Min;
            MaximumVisibleTime  = _graphControl.GraphPane.XAxis.Scale.Max;
            MinimumVisibleValue = _graphControl.GraphPane.YAxis.Scale.Min;
            MaximumVisibleValue = _graphControl.GraphPane.YAxis.Scale.Max;
        }

        /// <summary>
        /// X ticks are fixed at one per unit. Y ticks split the visible range into ten major steps
        /// with minor ticks at half a step. Example: Y from 0 to 50 gives a major step of 5 and a
        /// minor step of 2.5. Needs _graphControl to be non-null.
        /// </summary>
        private void updateGraphTicks()
        {
            // set X scale
            var step = 1d;
            _graphControl.GraphPane.XAxis.Scale.MajorStepAuto = false;
            _graphControl.GraphPane.XAxis.Scale.MajorStep     = step;
            _graphControl.GraphPane.XAxis.Scale.MinorStepAuto = false;
            _graphControl.GraphPane.XAxis.Scale.MinorStep     = step;

            // set Y scale
            step                                              = (MaximumVisibleValue - MinimumVisibleValue) / 10d;
            _graphControl.GraphPane.YAxis.Scale.MajorStepAuto = false;
            _graphControl.GraphPane.YAxis.Scale.MajorStep     = step;
            _graphControl.GraphPane.YAxis.Scale.MinorStepAuto = false;
            _graphControl.GraphPane.YAxis.Scale.MinorStep     = step / 2d;

            _graphControl.Invalidate();
        }

        #endregion

        #region ZedGraph Properties

        #region MinimumVisibleTime

        /// <summary>
        /// Left edge of the X axis, default 0. It binds two-way by default so zoom results flow
        /// back to the source.
        /// </summary>
        public static readonly DependencyProperty MinimumVisibleTimeProperty =
            DependencyProperty.Register("MinimumVisibleTime", typeof(double), typeof(ZedBarHandler),
                                        new FrameworkPropertyMetadata(0d,
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      minTimeChanged));

        public double MinimumVisibleTime
        {
            get => (double) GetValue(MinimumVisibleTimeProperty);
            set => SetValue(MinimumVisibleTimeProperty, value);
        }

        /// <summary>
        /// If a graph exists and its X minimum differs, the value is applied and ticks are
        /// recomputed. Otherwise, either no graph yet or the value is unchanged, the scale is
        /// marked pending for OnApplyTemplate.
        /// </summary>
        private static void minTimeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var ch = sender as ZedBarHandler;
            if (ch != null)
            {
                var newVal = (double) args.NewValue;
                if (ch._graphControl != null && ch._graphControl.GraphPane.XAxis.Scale.Min != newVal)
                {
                    ch._graphControl.GraphPane.XAxis.Scale.Min = newVal;
                    ch.updateGraphTicks();
                }
                else
                    ch._scaleUpdatePending = true;
            }
        }

        #endregion

        #region MaximumVisibleTime

        /// <summary>
        /// Right edge of the X axis, default 0, two-way by default.
        /// </summary>
        public static readonly DependencyProperty MaximumVisibleTimeProperty =
            DependencyProperty.Register("MaximumVisibleTime", typeof(double), typeof(ZedBarHandler),
                                        new FrameworkPropertyMetadata(0d,
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      maxTimeChanged));

        public double MaximumVisibleTime
        {
            get => (double) GetValue(MaximumVisibleTimeProperty);
            set => SetValue(MaximumVisibleTimeProperty, value);
        }

        /// <summary>
        /// Same pattern as minTimeChanged for the X maximum; updateGraphTicks is called only when
        /// the scale actually changes.
        /// </summary>
        private static void maxTimeChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var ch = sender as ZedBarHandler;
            if (ch != null)
            {
                var newVal = (double) args.NewValue;
                if (ch._graphControl != null && ch._graphControl.GraphPane.XAxis.Scale.Max != newVal)
                {
                    ch._graphControl.GraphPane.XAxis.Scale.Max = newVal;
                    ch.updateGraphTicks();
                }
                else
                    ch._scaleUpdatePending = true;
            }
        }

        #endregion

        #region MinimumVisibleValue

        /// <summary>
        /// Lower Y bound, default 0, two-way by default. It also feeds the Y tick step in
        /// updateGraphTicks.
        /// </summary>
        public static readonly DependencyProperty MinimumVisibleValueProperty =
            DependencyProperty.Register("MinimumVisibleValue", typeof(double), typeof(ZedBarHandler),
                                        new FrameworkPropertyMetadata(0d,
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      minValueChanged));

        public double MinimumVisibleValue
        {
            get => (double) GetValue(MinimumVisibleValueProperty);
            set => SetValue(MinimumVisibleValueProperty, value);
        }

        /// <summary>
        /// Sets the Y minimum, then recomputes ticks because the Y step depends on both Y bounds.
        /// With no graph, it marks the scale pending.
        /// </summary>
        private static void minValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var ch = sender as ZedBarHandler;
            if (ch != null)
            {
                var newVal = (double) args.NewValue;
                if (ch._graphControl != null && ch._graphControl.GraphPane.YAxis.Scale.Min != newVal)
                {
                    ch._graphControl.GraphPane.YAxis.Scale.Min = newVal;
                    ch.updateGraphTicks();
                }
                else
                    ch._scaleUpdatePending = true;
            }
        }

        #endregion

        #region MaximumVisibleValue

        /// <summary>
        /// Upper Y bound, default 0, two-way by default. It is used with MinimumVisibleValue to
        /// size Y ticks.
        /// </summary>
        public static readonly DependencyProperty MaximumVisibleValueProperty =
            DependencyProperty.Register("MaximumVisibleValue", typeof(double), typeof(ZedBarHandler),
                                        new FrameworkPropertyMetadata(0d,
                                                                      FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                                                                      maxValueChanged));

        public double MaximumVisibleValue
        {
            get => (double) GetValue(MaximumVisibleValueProperty);
            set => SetValue(MaximumVisibleValueProperty, value);
        }

        /// <summary>
        /// Same pattern for the Y maximum; a new bound changes the Y tick step computed in
        /// updateGraphTicks.
        /// </summary>
        private static void maxValueChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var ch = sender as ZedBarHandler;
            if (ch != null)
            {
                var newVal = (double) args.NewValue;
                if (ch._graphControl != null && ch._graphControl.GraphPane.YAxis.Scale.Max != newVal)
                {
                    ch._graphControl.GraphPane.YAxis.Scale.Max = newVal;
                    ch.updateGraphTicks();
                }
                else
                    ch._scaleUpdatePending = true;
            }
        }

        #endregion

        #region Channels

        /// <summary>
        /// Typed as IList so any list can be bound; only items that are IZedGraphChannel are used.
        /// If the list also raises CollectionChanged, later adds and removes are followed.
        /// </summary>
        public static readonly DependencyProperty ChannelsProperty =
            DependencyProperty.Register("Channels", typeof(IList), typeof(ZedBarHandler),
                                        new PropertyMetadata(null, channelsPropertyChanged));

        public IList Channels
        {
            get => (IList) GetValue(ChannelsProperty);
            set => SetValue(ChannelsProperty, value);
        }

        private static void channelsPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var ch = sender as ZedBarHandler;
            ch?.channelsPropertyChanged(args);
        }

        /// <summary>
        /// Detaches from the old list, removing each of its channels' bars and handlers, then
        /// attaches to the new list. Each visible channel in the new list gets a bar if a graph
        /// exists.
        /// </summary>
        private void channelsPropertyChanged(DependencyPropertyChangedEventArgs args)
        {
            // unregister old notifier
            if (args.OldValue != null)
            {
                // if INotifyCollectionChanged is also implemented
                if (args.OldValue is INotifyCollectionChanged collection) collection.CollectionChanged -= onChannelCollectionChanged;

                // unregister channel PropertyChanged events
                foreach (var channel in ((IList) args.OldValue).OfType<IZedGraphChannel>())
                {
                    removeChannel(channel);

                    unRegisterChannelEvents(channel);
                }
            }

            // register new notifier
            if (args.NewValue != null)
            {
                // if INotifyCollectionChanged is also implemented
                if (args.NewValue is INotifyCollectionChanged collection) collection.CollectionChanged += onChannelCollectionChanged;

                // register channel PropertyChanged events
                foreach (var channel in ((IList) args.NewValue).OfType<IZedGraphChannel>().ToList())
                {
                    registerChannelEvents(channel);
                    if (channel.IsVisible)
                        addChannel(channel);
                }
            }
        }

        /// <summary>
        /// Add and Replace register and draw the new items. Remove and Replace then unregister and
        /// remove the old ones, so a Replace runs both blocks, adding first.
        /// </summary>
        private void onChannelCollectionChanged(object sender, NotifyCollectionChangedEventArgs args)
        {
            if (args.Action == NotifyCollectionChangedAction.Add || args.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (var channel in args.NewItems.OfType<IZedGraphChannel>())
                {
                    registerChannelEvents(channel);
                    if (channel.IsVisible)
                        addChannel(channel);
                }
            }

            if (args.Action == NotifyCollectionChangedAction.Remove || args.Action == NotifyCollectionChangedAction.Replace)
            {
                foreach (var channel in args.OldItems.OfType<IZedGraphChannel>())
                {
                    unRegisterChannelEvents(channel);
                    removeChannel(channel);
                }
            }

            // Reset carries no item lists, so every tracked channel is cleared. The current
            // contents of Channels are read again later, in a callback queued on the dispatcher.
            if (args.Action == NotifyCollectionChangedAction.Reset)
            {
                clearChannels();
                Dispatcher.BeginInvoke(new Action(() =>
                                       {
                                           foreach (var channel in Channels.OfType<IZedGraphChannel>().ToList())
                                           {
                                               registerChannelEvents(channel);
                                               if (channel.IsVisible)
                                                   addChannel(channel);
                                           }
                                       }));
            }
        }

        // event handler for channel property changes
        private void channel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Reacts to three channel properties: IsVisible adds or removes the bar,
            // ScaledDataPoints rebuilds its points, and ShowPointSymbol switches the symbol.
            var channel = sender as IZedGraphChannel;
            if (channel == null) return;

            if (e.PropertyName == nameof(IZedGraphChannel.IsVisible))
            {
                if (channel.IsVisible)
                    addChannel(channel);
                else
                    removeChannel(channel);
            }

            else if (e.PropertyName == nameof(IZedGraphChannel.ScaledDataPoints))
            {
                // A new ScaledDataPoints collection replaces the curve's whole point list,
                // converting each WPF Point to a ZedGraph PointPair. Invisible channels have no
                // curve and are skipped.
                if (channel.IsVisible)
                {
                    // if channel curve is on graph, replace its points
                    if (_graphControl?.GraphPane?.CurveList.FirstOrDefault(c => c.Tag == channel) is CurveItem curveItem)
                    {
                        curveItem.Points = new PointList(channel.ScaledDataPoints.OfType<Point>().Select(p => new PointPair(p.X, p.Y)));
                        _graphControl.Invalidate();
                    }
                }

                // Subscribes to the new collection so points added to it later are queued like
                // those of the first collection.
                if (channel.ScaledDataPoints is INotifyCollectionChanged collection) collection.CollectionChanged += channelDataPoints_CollectionChanged;
            }
            
            else if (e.PropertyName == nameof(IZedGraphChannel.ShowPointSymbol))
            {
                if (channel.IsVisible)
                {
                    // Only acts when the channel's curve is a LineItem. Star is used when
                    // ShowPointSymbol is true, and no symbol otherwise.
                    if (_graphControl?.GraphPane?.CurveList.FirstOrDefault(c => c.Tag == channel) is LineItem curveItem)
                    {
                        curveItem.Symbol.Type = channel.ShowPointSymbol ? SymbolType.Star : SymbolType.None;
                    }
                }
            }
        }

        /// <summary>
        /// Does nothing before the template is applied; OnApplyTemplate calls it again for channels
        /// that were already present. A bar is created only when no curve is tagged with this
        /// channel yet.
        /// </summary>
        private void addChannel(IZedGraphChannel channel)
        {
            if (_graphControl?.GraphPane != null)
            {
                // only add a curve if the channel is not yet on the graph
                if (_graphControl.GraphPane.CurveList.FirstOrDefault(c => c.Tag == channel) == null)
                {
                    // The channel's Name becomes the legend label and Colour the bar fill. Its
                    // points are converted from WPF Point to PointPair.
                    var channelBar = _graphControl.GraphPane.AddBar(channel.Name, new PointList(channel.ScaledDataPoints.OfType<Point>().Select(p => new PointPair(p.X, p.Y))),
                        channel.Colour);
                    // The tag links the curve back to its channel; every lookup in this class
                    // finds curves by comparing Tag with the channel.
                    channelBar.Tag = channel;

                    _graphControl.Invalidate();
                }
                _channels.Add(channel);
            }
        }

        /// <summary>
        /// Removes the tagged curve if present and redraws, then drops the channel from _channels.
        /// A channel with no curve is only dropped from the list.
        /// </summary>
        private void removeChannel(IZedGraphChannel channel)
        {
            if (_graphControl?.GraphPane?.CurveList.FirstOrDefault(c => c.Tag == channel) is CurveItem curveItem)
            {
                _graphControl.GraphPane.CurveList.Remove(curveItem);
                _graphControl.Invalidate();
            }
            _channels.Remove(channel);
        }

        /// <summary>
        /// Listens to the channel's property changes and, when its data collection raises
        /// CollectionChanged, to that collection as well. unRegisterChannelEvents undoes both.
        /// </summary>
        private void registerChannelEvents(IZedGraphChannel channel)
        {
            channel.PropertyChanged      += channel_PropertyChanged;
            if (channel.ScaledDataPoints is INotifyCollectionChanged collection) collection.CollectionChanged += channelDataPoints_CollectionChanged;
        }

        /// <summary>
        /// A channel is found through the identity of its ScaledDataPoints collection, so the
        /// sender must belong to a channel in _channels. A collection of a channel that is not
        /// there (hidden, or registered before the template was applied) has no curve and is
        /// ignored.
        /// </summary>
        private void channelDataPoints_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Equals on collections here compares references unless the collection type overrides
            // it.
            var channel = _channels.FirstOrDefault(c => Equals(c.ScaledDataPoints, sender));
            if (channel == null) return;

            // Hidden channels have no curve, so their data changes are ignored; showing them again
            // rebuilds the curve from ScaledDataPoints in addChannel.
            if (!channel.IsVisible) return;

            // if this is a new point added, then add it to queue and let the ui update timer handle it
            if (e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null)
            {
                foreach (var p in e.NewItems.OfType<Point>())
                    _addedPointInfos.Enqueue(new ChannelPointInfo
                                             {
                                                 Channel = channel,
                                                 Data    = new PointPair(p.X, p.Y)
                                             });
                activateUIUpdateTimer();
            }
            // otherwise rebuild the curve from the channel's points
            else
            {
                // Remove, Replace, Move and Reset cannot be applied point by point here, so the
                // curve is rebuilt from the channel's whole collection.
                if (_graphControl?.GraphPane?.CurveList.FirstOrDefault(c => c.Tag == channel) is CurveItem curveItem)
                {
                    curveItem.Points      = new PointList(channel.ScaledDataPoints.OfType<Point>().Select(p => new PointPair(p.X, p.Y)));
                    _graphControl?.Invalidate();
                }
            }
        }

        /// <summary>
        /// Removes both handlers added by registerChannelEvents. Removing a handler that was never
        /// added has no effect, which OnApplyTemplate relies on.
        /// </summary>
        private void unRegisterChannelEvents(IZedGraphChannel channel)
        {
            channel.PropertyChanged -= channel_PropertyChanged;
            if (channel.ScaledDataPoints is INotifyCollectionChanged collection) collection.CollectionChanged -= channelDataPoints_CollectionChanged;
        }

        /// <summary>
        /// Removes every tracked channel's curve and handlers, then empties _channels. It redraws
        /// once at the end rather than once per channel.
        /// </summary>
        private void clearChannels()
        {
            foreach (var channel in _channels)
            {
                // if previous channel curve is still on graph remove it
                if (_graphControl?.GraphPane?.CurveList.FirstOrDefault(c => c.Tag == channel) is CurveItem curveItem)
                    _graphControl.GraphPane.CurveList.Remove(curveItem);

                unRegisterChannelEvents(channel);
            }

            _channels.Clear();
            _graphControl?.Invalidate();
        }

        #endregion

        #region Title

        /// <summary>
        /// Chart title shown above the pane. Before the template exists it is stored and applied
        /// later through _labelUpdatePending.
        /// </summary>
        public static readonly DependencyProperty TitleProperty =
            DependencyProperty.Register("Title", typeof(string), typeof(ZedBarHandler),
                                        new PropertyMetadata(string.Empty, titlePropertyChanged));

        public string Title
        {
            get => (string) GetValue(TitleProperty);
            set => SetValue(TitleProperty, value);
        }

        /// <summary>
        /// Applies the title and redraws when a graph exists and the text differs. Otherwise it
        /// sets _labelUpdatePending so OnApplyTemplate copies all label values.
        /// </summary>
        private static void titlePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is ZedBarHandler ch)
            {
                var newVal = (string) e.NewValue;
                if (ch._graphControl != null && ch._graphControl.GraphPane.Title.Text != newVal)
                {
                    ch._graphControl.GraphPane.Title.Text = newVal;
                    ch._graphControl.Invalidate();
                }
                else
                    ch._labelUpdatePending = true;
            }
        }

        #endregion

        #region XAxisTitle

        public static readonly DependencyProperty XAxisTitleProperty =
            DependencyProperty.Register("XAxisTitle", typeof(string), typeof(ZedBarHandler),
                                        new PropertyMetadata(string.Empty, xAxisTitlePropertyChanged));

        public string XAxisTitle
        {
            get => (string) GetValue(XAxisTitleProperty);
            set => SetValue(XAxisTitleProperty, value);
        }

        /// <summary>
        /// Same pattern as titlePropertyChanged for the X axis title.
        /// </summary>
        private static void xAxisTitlePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is ZedBarHandler ch)
            {
                var newVal = (string) e.NewValue;
                if (ch._graphControl != null && ch._graphControl.GraphPane.XAxis.Title.Text != newVal)
                {
                    ch._graphControl.GraphPane.XAxis.Title.Text = newVal;
                    ch._graphControl.Invalidate();
                }
                else
                    ch._labelUpdatePending = true;
            }
        }

        #endregion

        #region YAxisTitle

        public static readonly DependencyProperty YAxisTitleProperty =
            DependencyProperty.Register("YAxisTitle", typeof(string), typeof(ZedBarHandler),
                                        new PropertyMetadata(string.Empty, yAxisTitlePropertyChanged));

        public string YAxisTitle
        {
            get => (string) GetValue(YAxisTitleProperty);
            set => SetValue(YAxisTitleProperty, value);
        }

        /// <summary>
        /// Same pattern for the left Y axis title.
        /// </summary>
        private static void yAxisTitlePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is ZedBarHandler ch)
            {
                var newVal = (string) e.NewValue;
                if (ch._graphControl != null && ch._graphControl.GraphPane.YAxis.Title.Text != newVal)
                {
                    ch._graphControl.GraphPane.YAxis.Title.Text = newVal;
                    ch._graphControl.Invalidate();
                }
                else
                    ch._labelUpdatePending = true;
            }
        }

        #endregion

        #region Y2AxisTitle

        public static readonly DependencyProperty Y2AxisTitleProperty =
            DependencyProperty.Register("Y2AxisTitle", typeof(string), typeof(ZedBarHandler),
                                        new PropertyMetadata(string.Empty, y2AxisTitlePropertyChanged));

        public string Y2AxisTitle
        {
            get => (string) GetValue(Y2AxisTitleProperty);
            set => SetValue(Y2AxisTitleProperty, value);
        }

        /// <summary>
        /// Same pattern for the Y2 axis title.
        /// </summary>
        private static void y2AxisTitlePropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is ZedBarHandler ch)
            {
                var newVal = (string) e.NewValue;
                if (ch._graphControl != null && ch._graphControl.GraphPane.Y2Axis.Title.Text != newVal)
                {
                    ch._graphControl.GraphPane.Y2Axis.Title.Text = newVal;
                    ch._graphControl.Invalidate();
                }
                else
                    ch._labelUpdatePending = true;
            }
        }

        #endregion

        #region ShowLegend

        /// <summary>
        /// Legend visibility, default true; it is applied through _labelUpdatePending when set
        /// before the template exists.
        /// </summary>
        public static readonly DependencyProperty ShowLegendProperty =
            DependencyProperty.Register("ShowLegend", typeof(bool), typeof(ZedBarHandler),
                                        new PropertyMetadata(true, showLegendPropertyChanged));

        public bool ShowLegend
        {
            get => (bool) GetValue(ShowLegendProperty);
            set => SetValue(ShowLegendProperty, value);
        }

        private static void showLegendPropertyChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            if (sender is ZedBarHandler ch)
            {
                var newVal = (bool) e.NewValue;
                // Null-conditional checks allow for a missing pane or legend. A missing one is
                // treated like no graph and marks labels pending.
                if (ch._graphControl?.GraphPane?.Legend != null && ch._graphControl.GraphPane.Legend.IsVisible != newVal)
                {
                    ch._graphControl.GraphPane.Legend.IsVisible = newVal;
                    ch._graphControl.Invalidate();
                }
                else
                    ch._labelUpdatePending = true;
            }
        }

        #endregion

        #endregion

        #region UI Updater

        /// <summary>
        /// Starts the timer only if it is stopped, so repeated adds do not restart it; the first
        /// add fixes when the batch is drawn.
        /// </summary>
        private void activateUIUpdateTimer()
        {
            if (!_uiUpdateTimer.Enabled)
            {
                _uiUpdateTimer.Start();
            }
        }

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, so the work is posted to
        /// the dispatcher. It drains every queued point into its curve, redraws once, then stops
        /// the timer, so points that arrive within 250 ms share one repaint.
        /// </summary>
        private void updateUi(object sender, EventArgs e)
        {
            // Elapsed runs off the UI thread, so the call re-enters itself on the dispatcher.
            // ZedGraph objects are then touched only on the thread that owns the control.
            if (!Dispatcher.CheckAccess())
            {
                Dispatcher.BeginInvoke(new Action(() => updateUi(sender, e)));
                return;
            }

            // add remaining points
            while (!(_addedPointInfos.IsEmpty))
            {
                // TryDequeue can return false and leave pointInfo null, which the next line skips.
                _addedPointInfos.TryDequeue(out var pointInfo);
                if (pointInfo == null) continue;
                // Points of a channel whose curve was removed after queueing are dropped.
                if (!(_graphControl?.GraphPane?.CurveList.FirstOrDefault(c => c.Tag == pointInfo.Channel) is CurveItem graphChannel)) continue;

                graphChannel.AddPoint(pointInfo.Data);
            }

            _graphControl?.Invalidate();
            // Stopping the timer ends the batch; the next queued point starts it again through
            // activateUIUpdateTimer.
            _uiUpdateTimer.Stop();
        }

        #endregion
    }
}
