/*
 * Hosts a ZedGraph chart inside a templated WPF control and keeps the chart's pane in step with
 * dependency properties and a bindable list of channel objects. Once OnApplyTemplate has found
 * PART_GraphControl, property callbacks write straight to the pane. Before that they only raise
 * _scaleUpdatePending or _labelUpdatePending, and OnApplyTemplate later copies the current values
 * across. Each visible channel becomes one curve whose Tag holds the channel, and every later
 * lookup finds the curve by that reference. Appended points go through a concurrent queue that a
 * 250 ms timer drains on the dispatcher, while other changes to a channel's points rebuild its
 * curve at once. Zooming writes the new X and Y ranges back into the two-way properties and
 * recomputes the tick steps.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using ZedGraph;
using Control = System.Windows.Controls.Control;
using Point = System.Windows.Point;

namespace ALDARIO.ZedGraphWPFWrapper.ZedGraphHandling;

/// <summary>
/// The default template must contain an element with this name of type ZedGraphControl;
/// OnApplyTemplate throws if it does not.
/// </summary>
[TemplatePart(Name = "PART_GraphControl", Type = typeof(ZedGraphControl))]
public class ZedGraphHandler : Control {
    /// <summary>
    /// Null until OnApplyTemplate runs. Every property callback tests it to choose between updating
    /// the pane now and setting a pending flag.
    /// </summary>
    private ZedGraphControl _graphControl;
    /// <summary>
    /// Set by any range or secondary-axis callback that did not apply its value directly.
    /// OnApplyTemplate then copies all six range values and the secondary-axis visibility together.
    /// It reads the flag but does not clear it.
    /// </summary>
    private bool _scaleUpdatePending;
    /// <summary>
    /// Counterpart of _scaleUpdatePending for the title text and visibility, the three axis titles
    /// and the legend visibility.
    /// </summary>
    private bool _labelUpdatePending;

    /// <summary>
    /// Channels that currently have a curve. addChannel adds to it only once the pane exists, and
    /// removeChannel and clearChannels take channels out. channelDataPoints_CollectionChanged and
    /// clearChannels search this list, not Channels.
    /// </summary>
    private readonly List<IZedGraphChannel> _channels = new List<IZedGraphChannel>();

    /// <summary>
    /// Runs only while appended points wait to be drawn. activateUIUpdateTimer starts it and
    /// updateUi stops it.
    /// </summary>
    private readonly Timer _uiUpdateTimer;
    /// <summary>
    /// Points appended to visible channels, each paired with its channel, waiting for updateUi.
    /// Because the queue is concurrent, points can be enqueued while the dispatcher drains it.
    /// </summary>
    private ConcurrentQueue<ChannelPointInfo> _addedPointInfos;

    public ZedGraphHandler()
    {
        // At 250 ms, points appended within a quarter second of the first point of a batch are
        // drawn with a single redraw.
        _uiUpdateTimer = new Timer { Interval = 250 };
        _uiUpdateTimer.Elapsed += updateUi;

        _addedPointInfos = new ConcurrentQueue<ChannelPointInfo>();

        // SetCurrentValue gives each instance its own collection without replacing a binding or a
        // local value. It raises channelsPropertyChanged, which subscribes to the empty
        // collection's change events.
        SetCurrentValue( ChannelsProperty, new ObservableCollection<IZedGraphChannel>() );
    }

    public override void OnApplyTemplate()
    {
        base.OnApplyTemplate();

        // FindName returns null for a missing part, and the as cast returns null for an element of
        // another type, so both cases end in the exception below.
        _graphControl = Template.FindName( "PART_GraphControl", this ) as ZedGraphControl;
        if ( _graphControl == null ) {
            throw new NullReferenceException( "Could not find necessary template parts!" );
        }

        // Turning MagAuto off stops ZedGraph from factoring a power of ten out of the tick labels.
        // The two skip flags keep the first and last labels drawn. The same three settings are
        // applied to all three axes.
        _graphControl.GraphPane.XAxis.Scale.MagAuto = false;
        _graphControl.GraphPane.XAxis.Scale.IsSkipFirstLabel = false;
        _graphControl.GraphPane.XAxis.Scale.IsSkipLastLabel = false;

        _graphControl.GraphPane.YAxis.Scale.MagAuto = false;
        _graphControl.GraphPane.YAxis.Scale.IsSkipFirstLabel = false;
        _graphControl.GraphPane.YAxis.Scale.IsSkipLastLabel = false;

        _graphControl.GraphPane.Y2Axis.Scale.MagAuto = false;
        _graphControl.GraphPane.Y2Axis.Scale.IsSkipFirstLabel = false;
        _graphControl.GraphPane.Y2Axis.Scale.IsSkipLastLabel = false;

        // Hooked here because the zoom handler needs the control found just above.
        initEvents();

        // Channels assigned before the template was applied had their events registered but got no
        // curve, because addChannel does nothing without a pane. Unregistering first keeps each
        // handler attached only once, even when the channel was already registered.
        if ( Channels != null ) {
            foreach ( var channel in Channels.OfType<IZedGraphChannel>() ) {
                unRegisterChannelEvents( channel );
                registerChannelEvents( channel );

                if ( channel.IsVisible ) {
                    addChannel( channel );
                }
            }
        }

        // All ranges are applied, not only the one that changed, because the flag does not record
        // which property was set early.
        if ( _scaleUpdatePending ) {
            _graphControl.GraphPane.XAxis.Scale.Min = MinimumVisibleTime;
            _graphControl.GraphPane.XAxis.Scale.Max = MaximumVisibleTime;

            _graphControl.GraphPane.YAxis.Scale.Min = MinimumVisibleValue;
            _graphControl.GraphPane.YAxis.Scale.Max = MaximumVisibleValue;

            _graphControl.GraphPane.Y2Axis.Scale.IsVisible = ShowSecondaryYAxis;
            _graphControl.GraphPane.Y2Axis.IsVisible = ShowSecondaryYAxis;

            _graphControl.GraphPane.Y2Axis.Scale.Min = MinimumSecondaryVisibleValue;
            _graphControl.GraphPane.Y2Axis.Scale.Max = MaximumSecondaryVisibleValue;
        }

        // If no label property changed before the template was applied, the pane keeps its own
        // title and axis texts.
        if ( _labelUpdatePending ) {
            _graphControl.GraphPane.Title.Text = Title;
            _graphControl.GraphPane.Title.IsVisible = ShowTitle;

            _graphControl.GraphPane.XAxis.Title.Text = XAxisTitle;

            _graphControl.GraphPane.YAxis.Title.Text = YAxisTitle;

            _graphControl.GraphPane.Y2Axis.Title.Text = Y2AxisTitle;

            _graphControl.GraphPane.Legend.IsVisible = ShowLegend;
        }

        // Legend placement has no pending flag. It is copied here on every template application,
        // and its callbacks only act once the pane exists.
        _graphControl.GraphPane.Legend.Location = LegendLocation;
        _graphControl.GraphPane.Legend.Position = LegendPosition;

        // Must run after the ranges above are copied, because the steps are computed from the
        // range properties.
        updateGraphTicks();
    }


    private void initEvents()
    {
        _graphControl.ZoomEvent += _graphControl_ZoomEvent;
    }

    /// <summary>
    /// Copies the zoomed X and Y ranges back into the two-way properties so that bound sources see
    /// them. Each write raises a change callback that finds the pane already holding that value, so
    /// the callback takes its pending branch instead of redrawing. The single updateGraphTicks call
    /// at the end then sets the steps. The secondary-axis range is not written back.
    /// </summary>
    private void _graphControl_ZoomEvent( ZedGraphControl sender, ZoomState oldState, ZoomState newState )
    {
        MinimumVisibleTime = _graphControl.GraphPane.XAxis.Scale.Min;
        MaximumVisibleTime = _graphControl.GraphPane.XAxis.Scale.Max;

        MinimumVisibleValue = _graphControl.GraphPane.YAxis.Scale.Min;
        MaximumVisibleValue = _graphControl.GraphPane.YAxis.Scale.Max;

        updateGraphTicks();
    }

    /// <summary>
    /// Fixes the tick spacing instead of letting ZedGraph choose it: ten major divisions across X
    /// and Y and five on the secondary axis, with minor ticks at half a major step. For X from 0 to
    /// 100, the major step is 10 and the minor step 5. For Y2 from 0 to 50, the major step is 10
    /// and the minor step 5. The ranges come from the dependency properties, not from the pane.
    /// </summary>
    private void updateGraphTicks()
    {
        var step = (MaximumVisibleTime - MinimumVisibleTime) / 10;
        _graphControl.GraphPane.XAxis.Scale.MajorStepAuto = false;
        _graphControl.GraphPane.XAxis.Scale.MajorStep = step;
        _graphControl.GraphPane.XAxis.Scale.MinorStepAuto = false;
        _graphControl.GraphPane.XAxis.Scale.MinorStep = step / 2.0;

        step = ( MaximumVisibleValue - MinimumVisibleValue ) / 10;
        _graphControl.GraphPane.YAxis.Scale.MajorStepAuto = false;
        _graphControl.GraphPane.YAxis.Scale.MajorStep = step;
        _graphControl.GraphPane.YAxis.Scale.MinorStepAuto = false;
        _graphControl.GraphPane.YAxis.Scale.MinorStep = step / 2.0;

        // The Y2 steps are recomputed only while the secondary axis is shown.
        // showSecondaryYAxisChanged calls this method again when the axis is turned on.
        if ( ShowSecondaryYAxis ) {
            step = (MaximumSecondaryVisibleValue - MinimumSecondaryVisibleValue) / 5;
            _graphControl.GraphPane.Y2Axis.Scale.MajorStepAuto = false;
            _graphControl.GraphPane.Y2Axis.Scale.MajorStep = step;
            _graphControl.GraphPane.Y2Axis.Scale.MinorStepAuto = false;
            _graphControl.GraphPane.Y2Axis.Scale.MinorStep = step / 2.0;
        }

        // Invalidate asks the control to repaint, so all the step changes above appear in one
        // redraw.
        _graphControl.Invalidate();
    }

    public double MinimumVisibleTime {
        get => (double) GetValue( MinimumVisibleTimeProperty );

        set => SetValue( MinimumVisibleTimeProperty, value );
    }

    /// <summary>
    /// Two-way by default, so a value set by zooming flows back to a bound source without the
    /// binding asking for it. The other range properties are registered the same way.
    /// </summary>
    public static readonly DependencyProperty MinimumVisibleTimeProperty = DependencyProperty.Register( nameof( MinimumVisibleTime ), typeof( double ), typeof( ZedGraphHandler ), new FrameworkPropertyMetadata( 0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, minTimeChanged ) );
        
    /// <summary>
    /// Applies the value only when the control exists and the pane's value differs. In every other
    /// case, including a value the pane already holds, it just sets _scaleUpdatePending. The other
    /// five range callbacks follow the same pattern for their own axis bound.
    /// </summary>
    private static void minTimeChanged( DependencyObject sender, DependencyPropertyChangedEventArgs args )
    {
        if ( sender is not ZedGraphHandler handler ) {
            return;
        }

        if ( handler._graphControl != null && handler._graphControl.GraphPane.XAxis.Scale.Min != (double)args.NewValue ) {
            handler._graphControl.GraphPane.XAxis.Scale.Min = (double)args.NewValue;

            // The steps depend on the range. updateGraphTicks reads the property, which already
            // holds the new value when this callback runs.
            handler.updateGraphTicks();
        } else {
            handler._scaleUpdatePending = true;
        }
    }


    public double MaximumVisibleTime {
        get => (double) GetValue( MaximumVisibleTimeProperty );

        set => SetValue( MaximumVisibleTimeProperty, value );
    }
        
    public static readonly DependencyProperty MaximumVisibleTimeProperty = DependencyProperty.Register( nameof( MaximumVisibleTime ), typeof( double ), typeof( ZedGraphHandler ), new FrameworkPropertyMetadata( 0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, maxTimeChanged ) );

    private static void maxTimeChanged( DependencyObject sender, DependencyPropertyChangedEventArgs args )
    {
        if ( sender is not ZedGraphHandler handler ) {
            return;
        }

        if ( handler._graphControl != null && handler._graphControl.GraphPane.XAxis.Scale.Max != (double)args.NewValue ) {
            handler._graphControl.GraphPane.XAxis.Scale.Max = (double)args.NewValue;

            handler.updateGraphTicks();
        } else {
            handler._scaleUpdatePending = true;
        }
    }


    public double MinimumVisibleValue {
        get => (double) GetValue( MinimumVisibleValueProperty );

        set => SetValue( MinimumVisibleValueProperty, value );
    }
        
    public static readonly DependencyProperty MinimumVisibleValueProperty = DependencyProperty.Register( nameof( MinimumVisibleValue ), typeof( double ), typeof( ZedGraphHandler ), new FrameworkPropertyMetadata( 0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, minValueChanged ) );

    private static void minValueChanged( DependencyObject sender, DependencyPropertyChangedEventArgs args )
    {
        if ( sender is not ZedGraphHandler handler ) {
            return;
        }

        if ( handler._graphControl != null && handler._graphControl.GraphPane.YAxis.Scale.Min != (double)args.NewValue ) {
            handler._graphControl.GraphPane.YAxis.Scale.Min = (double)args.NewValue;

            handler.updateGraphTicks();
        } else {
            handler._scaleUpdatePending = true;
        }
    }


    public double MaximumVisibleValue {
        get => (double) GetValue( MaximumVisibleValueProperty );

        set => SetValue( MaximumVisibleValueProperty, value );
    }

    public static readonly DependencyProperty MaximumVisibleValueProperty = DependencyProperty.Register( nameof( MaximumVisibleValue ), typeof( double ), typeof( ZedGraphHandler ), new FrameworkPropertyMetadata( 0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, maxValueChanged ) );

    private static void maxValueChanged( DependencyObject sender, DependencyPropertyChangedEventArgs args )
    {
        if ( sender is not ZedGraphHandler handler ) {
            return;
        }

        if ( handler._graphControl != null && handler._graphControl.GraphPane.YAxis.Scale.Max != (double)args.NewValue ) {
            handler._graphControl.GraphPane.YAxis.Scale.Max = (double)args.NewValue;

            handler.updateGraphTicks();
        } else {
            handler._scaleUpdatePending = true;
        }
    }


    public bool ShowSecondaryYAxis {
        get => (bool) GetValue( ShowSecondaryYAxisProperty );

        set => SetValue( ShowSecondaryYAxisProperty, value );
    }

    /// <summary>
    /// Uses plain PropertyMetadata, so unlike the range properties it binds one-way by default.
    /// </summary>
    public static readonly DependencyProperty ShowSecondaryYAxisProperty = DependencyProperty.Register( nameof( ShowSecondaryYAxis ), typeof( bool ), typeof( ZedGraphHandler ), new PropertyMetadata( false, showSecondaryYAxisChanged ) );

    /// <summary>
    /// Compares against the scale's visibility but sets both the scale's and the axis's visibility.
    /// It recomputes ticks because updateGraphTicks handles Y2 only while this property is true.
    /// </summary>
    private static void showSecondaryYAxisChanged( DependencyObject sender, DependencyPropertyChangedEventArgs args )
    {
        if ( sender is not ZedGraphHandler handler ) {
            return;
        }

        if ( handler._graphControl != null && handler._graphControl.GraphPane.Y2Axis.Scale.IsVisible != (bool)args.NewValue ) {
            handler._graphControl.GraphPane.Y2Axis.Scale.IsVisible = (bool)args.NewValue;
            handler._graphControl.GraphPane.Y2Axis.IsVisible = (bool)args.NewValue;

            handler.updateGraphTicks();
        } else {
            handler._scaleUpdatePending = true;
        }
    }


    public double MinimumSecondaryVisibleValue {
        get => (double) GetValue( MinimumSecondaryVisibleValueProperty );

        set => SetValue( MinimumSecondaryVisibleValueProperty, value );
    }

    public static readonly DependencyProperty MinimumSecondaryVisibleValueProperty = DependencyProperty.Register( nameof( MinimumSecondaryVisibleValue ), typeof( double ), typeof( ZedGraphHandler ), new FrameworkPropertyMetadata( 0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, minSecondaryValueChanged ) );

    private static void minSecondaryValueChanged( DependencyObject sender, DependencyPropertyChangedEventArgs args )
    {
        if ( sender is not ZedGraphHandler handler ) {
            return;
        }

        if ( handler._graphControl != null && handler._graphControl.GraphPane.Y2Axis.Scale.Min != (double)args.NewValue ) {
            handler._graphControl.GraphPane.Y2Axis.Scale.Min = (double)args.NewValue;

            handler.updateGraphTicks();
        } else {
            handler._scaleUpdatePending = true;
        }
    }


    public double MaximumSecondaryVisibleValue {
        get => (double) GetValue( MaximumSecondaryVisibleValueProperty );

        set => SetValue( MaximumSecondaryVisibleValueProperty, value );
    }

    public static readonly DependencyProperty MaximumSecondaryVisibleValueProperty = DependencyProperty.Register( nameof( MaximumSecondaryVisibleValue ), typeof( double ), typeof( ZedGraphHandler ), new FrameworkPropertyMetadata( 0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, maxSecondaryValueChanged ) );

    private static void maxSecondaryValueChanged( DependencyObject sender, DependencyPropertyChangedEventArgs args )
    {
        if ( sender is not ZedGraphHandler handler ) {
            return;
        }

        if ( handler._graphControl != null && handler._graphControl.GraphPane.Y2Axis.Scale.Max != (double)args.NewValue ) {
            handler._graphControl.GraphPane.Y2Axis.Scale.Max = (double)args.NewValue;

            handler.updateGraphTicks();
        } else {
            handler._scaleUpdatePending = true;
        }
    }


    /// <summary>
    /// Typed as the non-generic IList so that any list can be bound. Only items implementing
    /// IZedGraphChannel are used; OfType skips the rest wherever the list is read.
    /// </summary>
    public System.Collections.IList Channels {
        get => (System.Collections.IList) GetValue( ChannelsProperty );

        set => SetValue( ChannelsProperty, value );
    }

    /// <summary>
    /// The default is null, but each constructor call replaces it with an empty
    /// ObservableCollection.
    /// </summary>
    public static readonly DependencyProperty ChannelsProperty = DependencyProperty.Register( nameof( Channels ), typeof( System.Collections.IList ), typeof( ZedGraphHandler ), new PropertyMetadata( null, channelsPropertyChanged ) );

    private static void channelsPropertyChanged( DependencyObject sender, DependencyPropertyChangedEventArgs args )
    {
        if ( sender is ZedGraphHandler handler ) {
            handler.channelsPropertyChanged( args );
        }
    }

    /// <summary>
    /// Tears down the old list before adopting the new one: it stops listening to the old list,
    /// removes each channel's curve and detaches from each channel. It then subscribes to the new
    /// list, registers each of its channels and draws the visible ones. ToList makes the loop
    /// enumerate a copy instead of the live list.
    /// </summary>
    private void channelsPropertyChanged( DependencyPropertyChangedEventArgs args )
    {
        // OldValue is null on the first assignment from the constructor, so this block is skipped
        // then.
        if ( args.OldValue != null ) {
            if ( args.OldValue is INotifyCollectionChanged notifyCollectionChanged ) {
                notifyCollectionChanged.CollectionChanged -= onChannelCollectionChanged;
            }

            foreach ( var channel in ( (System.Collections.IList) args.OldValue ).OfType<IZedGraphChannel>() ) {
                removeChannel( channel );

                unRegisterChannelEvents( channel );
            }
        }

        if ( args.NewValue != null ) {
            if ( args.NewValue is INotifyCollectionChanged notifyCollectionChanged ) {
                notifyCollectionChanged.CollectionChanged += onChannelCollectionChanged;
            }

            foreach ( var channel in ( (System.Collections.IList) args.NewValue ).OfType<IZedGraphChannel>().ToList()) {
                registerChannelEvents( channel );

                if ( channel.IsVisible ) {
                    addChannel( channel );
                }
            }
        }
    }

    /// <summary>
    /// A Replace runs both blocks below: the new items are registered and drawn first, then the old
    /// items are detached and their curves removed. Move matches none of the branches and changes
    /// nothing.
    /// </summary>
    private void onChannelCollectionChanged( object sender, NotifyCollectionChangedEventArgs args )
    {
        if ( args.Action == NotifyCollectionChangedAction.Add || args.Action == NotifyCollectionChangedAction.Replace ) {
            foreach ( var channel in args.NewItems.OfType<IZedGraphChannel>() ) {
                registerChannelEvents( channel );

                if ( channel.IsVisible ) {
                    addChannel( channel );
                }
            }
        } 

        if ( args.Action == NotifyCollectionChangedAction.Remove || args.Action == NotifyCollectionChangedAction.Replace ) {
            foreach ( var channel in args.OldItems.OfType<IZedGraphChannel>() ) {
                unRegisterChannelEvents( channel );

                removeChannel( channel );
            }
        }

        // A Reset carries no OldItems, so clearChannels works from _channels instead. The rebuild
        // is queued on the dispatcher, so it reads Channels after the current notification has
        // returned. It reads the property's current list, not the sender.
        if ( args.Action == NotifyCollectionChangedAction.Reset ) {
            clearChannels();

            Dispatcher.BeginInvoke( () => {
                foreach ( var channel in Channels.OfType<IZedGraphChannel>().ToList() ) {
                    registerChannelEvents( channel );

                    if ( channel.IsVisible ) {
                        addChannel( channel );
                    }
                }
            } );
        }
    }

    /// <summary>
    /// Dispatches on the raised property name and ignores names not listed. Curves are looked up by
    /// Tag, so a channel without a curve, because it is hidden or the template is not yet applied,
    /// changes nothing on the pane.
    /// </summary>
    private void channel_PropertyChanged( object sender, PropertyChangedEventArgs e )
    {
        if ( sender is not IZedGraphChannel channel ) {
            return;
        }

        switch ( e.PropertyName ) {
            case "IsVisible":
                if ( channel.IsVisible ) {
                    addChannel( channel );
                } else {
                    removeChannel( channel );
                }

                break;

            // The channel exposed a new point collection. The curve gets a full copy of it, and
            // the new collection is subscribed so that later appends reach
            // channelDataPoints_CollectionChanged.
            case "ScaledDataPoints":
                if ( channel.IsVisible ) {
                    var curve = _graphControl?.GraphPane.CurveList.FirstOrDefault( c => c.Tag == channel );
                    if ( curve != null ) {
                        curve.Points = new PointList( channel.ScaledDataPoints.OfType<Point>().Select( p => new PointPair( p.X, p.Y ) ) );
                    }
                }

                if ( channel.ScaledDataPoints is INotifyCollectionChanged channelDataPointsNotifyCollectionChanged ) {
                    channelDataPointsNotifyCollectionChanged.CollectionChanged += channelDataPoints_CollectionChanged;
                }

                break;

            // Star marks each point and None draws the line alone, the same choice that addChannel
            // makes.
            case "ShowPointSymbol":
                if ( channel.IsVisible ) {
                    if ( _graphControl?.GraphPane.CurveList.FirstOrDefault( c => c.Tag == channel ) is LineItem linecurve ) {
                        linecurve.Symbol.Type = channel.ShowPointSymbol ? SymbolType.Star : SymbolType.None;
                    }
                }

                break;

            case "UseSecondaryAxis":
                // Switches the curve between the left and right value axes without removing and
                // re-adding it.
                if ( _graphControl?.GraphPane.CurveList.FirstOrDefault( c => c.Tag == channel ) is LineItem secondaryAxisCurve ) {
                    secondaryAxisCurve.IsY2Axis = channel.UseSecondaryAxis;
                }

                break;

            // The cast throws InvalidCastException if a channel raises ShowLine without
            // implementing IZedGraphChannelWithLineOptions.
            case "ShowLine":
                if ( _graphControl?.GraphPane.CurveList.FirstOrDefault( c => c.Tag == channel ) is LineItem lineCurveWithOptions ) {
                    lineCurveWithOptions.Line.IsVisible = ( (IZedGraphChannelWithLineOptions) channel ).ShowLine;
                }

                break;
        }
    }

    /// <summary>
    /// Creates a curve only once the pane exists and only if no curve is tagged with this channel
    /// yet. Points are converted from WPF Point to PointPair, and items of any other type are
    /// skipped. Without a pane the call does nothing, not even the _channels entry, which is why
    /// OnApplyTemplate adds such channels later.
    /// </summary>
    private void addChannel( IZedGraphChannel channel )
    {
        if ( _graphControl?.GraphPane != null ) {
            if ( _graphControl.GraphPane.CurveList.FirstOrDefault( c => c.Tag == channel ) == null ) {
                var curve = _graphControl.GraphPane.AddCurve( channel.Name, new PointList( channel.ScaledDataPoints.OfType<Point>().Select( p => new PointPair( p.X, p.Y ) ) ), channel.Colour, channel.ShowPointSymbol ? SymbolType.Star : SymbolType.None );

                // Channels without line options always draw their line.
                curve.Line.IsVisible = channel is IZedGraphChannelWithLineOptions channelWithLineOptions ? channelWithLineOptions.ShowLine : true;
                curve.IsY2Axis = channel.UseSecondaryAxis;

                // This tag is the key that every other method uses to find the curve. The ==
                // comparisons elsewhere compare it by reference.
                curve.Tag = channel;
            
                _graphControl.Invalidate();
            }

            _channels.Add( channel );
        }
    }

    /// <summary>
    /// Also works for a channel without a curve. The lookup yields null, nothing is redrawn, and
    /// List.Remove does nothing if the channel is absent.
    /// </summary>
    private void removeChannel( IZedGraphChannel channel )
    {
        var curve = _graphControl?.GraphPane.CurveList.FirstOrDefault( c => c.Tag == channel );
        if ( curve != null ) {
            _graphControl.GraphPane.CurveList.Remove( curve );

            _graphControl.Invalidate();
        }

        _channels.Remove( channel );
    }

    /// <summary>
    /// Pairs with unRegisterChannelEvents. A handler added twice runs twice for each event, which
    /// is why OnApplyTemplate unregisters first.
    /// </summary>
    private void registerChannelEvents( IZedGraphChannel channel )
    {
        channel.PropertyChanged += channel_PropertyChanged;

        if ( channel.ScaledDataPoints is INotifyCollectionChanged channelDataPointsNotify ) {
            channelDataPointsNotify.CollectionChanged += channelDataPoints_CollectionChanged;
        }
    }

    /// <summary>
    /// Appends are queued and drawn in batches by the timer; any other change (remove, replace,
    /// move, reset) rebuilds the whole curve from the channel's current points right away. The
    /// sender is matched to a channel by its ScaledDataPoints reference, and only _channels is
    /// searched, so a collection belonging to a registered but hidden channel is ignored.
    /// </summary>
    private void channelDataPoints_CollectionChanged( object sender, NotifyCollectionChangedEventArgs e )
    {
        // The static Equals defers to the collection's own Equals, which compares references
        // unless the type overrides it. The sender normally has to be the exact collection object
        // the channel exposes.
        var channel = _channels.FirstOrDefault( c => Equals( c.ScaledDataPoints, sender ) );
        if ( channel == null ) {
            return;
        }

        if ( !channel.IsVisible ) {   // Don't need to do anything if channel is not visible
            return;
        }

        // Only additions are queued. Each Point is copied into a new PointPair now, so later edits
        // to the source list do not alter queued values.
        if ( e.Action == NotifyCollectionChangedAction.Add && e.NewItems != null ) {
            foreach ( var item in e.NewItems.OfType<Point>() ) {
                _addedPointInfos.Enqueue( new ChannelPointInfo {
                    Channel = channel,
                    Data = new PointPair( item.X, item.Y )
                } );
            }

            activateUIUpdateTimer();

            return;
        }

        // Remove, Replace, Move, Reset and an Add without NewItems all end here, and each copies
        // the channel's whole current list into a new PointList.
        var curve = _graphControl?.GraphPane.CurveList.FirstOrDefault( c => c.Tag == channel );
        if ( curve != null ) {
            curve.Points = new PointList( channel.ScaledDataPoints.OfType<Point>().Select( p => new PointPair( p.X, p.Y ) ) );

            _graphControl?.Invalidate();
        }
    }

    /// <summary>
    /// Removing a handler that was never added does nothing, so this can run before
    /// registerChannelEvents, as it does in OnApplyTemplate.
    /// </summary>
    private void unRegisterChannelEvents( IZedGraphChannel channel )
    {
        channel.PropertyChanged -= channel_PropertyChanged;

        if ( channel.ScaledDataPoints is INotifyCollectionChanged channelDataPointsNotify ) {
            channelDataPointsNotify.CollectionChanged -= channelDataPoints_CollectionChanged;
        }
    }

    /// <summary>
    /// Removes curves and detaches events only for channels in _channels. It then empties the list
    /// and redraws once, after the loop rather than per curve.
    /// </summary>
    private void clearChannels()
    {
        foreach ( var channel in _channels ) {
            var curve = _graphControl?.GraphPane.CurveList.FirstOrDefault( c => c.Tag == channel );
            if ( curve != null ) {
                _graphControl.GraphPane.CurveList.Remove( curve );
            }

            unRegisterChannelEvents( channel );
        }

        _channels.Clear();

        _graphControl?.Invalidate();
    }

    public string Title {
        get => (string) GetValue( TitleProperty );

        set => SetValue( TitleProperty, value );
    }

    public static readonly DependencyProperty TitleProperty = DependencyProperty.Register( nameof( Title ), typeof( string ), typeof( ZedGraphHandler ), new PropertyMetadata( string.Empty, titlePropertyChanged ) );

    /// <summary>
    /// Label callbacks redraw with Invalidate instead of updateGraphTicks, because text does not
    /// change tick steps. Otherwise they set _labelUpdatePending, and OnApplyTemplate then copies
    /// every label value. The callbacks below for the axis titles and title visibility work the
    /// same way.
    /// </summary>
    private static void titlePropertyChanged( DependencyObject sender, DependencyPropertyChangedEventArgs e )
    {
        if ( sender is not ZedGraphHandler handler ) {
            return;
        }

        if ( handler._graphControl != null && handler._graphControl.GraphPane.Title.Text != (string)e.NewValue ) {
            handler._graphControl.GraphPane.Title.Text = (string)e.NewValue;

            handler._graphControl.Invalidate();
        } else {
            handler._labelUpdatePending = true;
        }
    }


    public bool ShowTitle {
        get => (bool) GetValue( ShowTitleProperty );

        set => SetValue( ShowTitleProperty, value );
    }

    public static readonly DependencyProperty ShowTitleProperty = DependencyProperty.Register( nameof( ShowTitle ), typeof( bool ), typeof( ZedGraphHandler ), new PropertyMetadata( true, showTitlePropertyChanged ) );

    private static void showTitlePropertyChanged( DependencyObject sender, DependencyPropertyChangedEventArgs e )
    {
        if ( sender is not ZedGraphHandler handler ) {
            return;
        }

        if ( handler._graphControl != null && handler._graphControl.GraphPane.Title.IsVisible != (bool)e.NewValue ) {
            handler._graphControl.GraphPane.Title.IsVisible = (bool)e.NewValue;

            handler._graphControl.Invalidate();
        } else {
            handler._labelUpdatePending = true;
        }
    }


    public string XAxisTitle {
        get => (string) GetValue( XAxisTitleProperty );

        set => SetValue( XAxisTitleProperty, value );
    }

    public static readonly DependencyProperty XAxisTitleProperty = DependencyProperty.Register( nameof( XAxisTitle ), typeof( string ), typeof( ZedGraphHandler ), new PropertyMetadata( string.Empty, xAxisTitlePropertyChanged ) );

    private static void xAxisTitlePropertyChanged( DependencyObject sender, DependencyPropertyChangedEventArgs e )
    {
        if ( sender is not ZedGraphHandler handler ) {
            return;
        }

        if ( handler._graphControl != null && handler._graphControl.GraphPane.XAxis.Title.Text != (string)e.NewValue ) {
            handler._graphControl.GraphPane.XAxis.Title.Text = (string)e.NewValue;

            handler._graphControl.Invalidate();
        } else {
            handler._labelUpdatePending = true;
        }
    }


    public string YAxisTitle {
        get => (string) GetValue( YAxisTitleProperty );

        set => SetValue( YAxisTitleProperty, value );
    }

    public static readonly DependencyProperty YAxisTitleProperty = DependencyProperty.Register( nameof( YAxisTitle ), typeof( string ), typeof( ZedGraphHandler ), new PropertyMetadata( string.Empty, yAxisTitlePropertyChanged ) );

    private static void yAxisTitlePropertyChanged( DependencyObject sender, DependencyPropertyChangedEventArgs e )
    {
        if (sender is not ZedGraphHandler handler) {
            return;
        }

        if ( handler._graphControl != null && handler._graphControl.GraphPane.YAxis.Title.Text != (string)e.NewValue ) {
            handler._graphControl.GraphPane.YAxis.Title.Text = (string)e.NewValue;

            handler._graphControl.Invalidate();
        } else {
            handler._labelUpdatePending = true;
        }
    }


    public string Y2AxisTitle {
        get => (string) GetValue( Y2AxisTitleProperty );

        set => SetValue( Y2AxisTitleProperty, value );
    }

    public static readonly DependencyProperty Y2AxisTitleProperty = DependencyProperty.Register( nameof( Y2AxisTitle ), typeof( string ), typeof( ZedGraphHandler ), new PropertyMetadata( string.Empty, y2AxisTitlePropertyChanged ) );

    private static void y2AxisTitlePropertyChanged( DependencyObject sender, DependencyPropertyChangedEventArgs e )
    {
        if ( sender is not ZedGraphHandler handler ) {
            return;
        }

        if ( handler._graphControl != null && handler._graphControl.GraphPane.Y2Axis.Title.Text != (string)e.NewValue ) {
            handler._graphControl.GraphPane.Y2Axis.Title.Text = (string)e.NewValue;

            handler._graphControl.Invalidate();
        } else {
            handler._labelUpdatePending = true;
        }
    }


    public bool ShowLegend {
        get => (bool) GetValue( ShowLegendProperty );

        set => SetValue( ShowLegendProperty, value );
    }

    public static readonly DependencyProperty ShowLegendProperty = DependencyProperty.Register( nameof( ShowLegend ), typeof( bool ), typeof( ZedGraphHandler ), new PropertyMetadata( true, showLegendPropertyChanged ) );

    private static void showLegendPropertyChanged( DependencyObject sender, DependencyPropertyChangedEventArgs e )
    {
        if ( sender is not ZedGraphHandler handler ) {
            return;
        }

        // Unlike the title callbacks, this check also guards GraphPane and Legend against null.
        if ( handler._graphControl?.GraphPane?.Legend != null && handler._graphControl.GraphPane.Legend.IsVisible != (bool)e.NewValue ) {
            handler._graphControl.GraphPane.Legend.IsVisible = (bool)e.NewValue;

            handler._graphControl.Invalidate();
        } else {
            handler._labelUpdatePending = true;
        }
    }


    public Location LegendLocation {
        get => (Location) GetValue( LegendLocationProperty );

        set => SetValue( LegendLocationProperty, value );
    }

    /// <summary>
    /// ZedGraph's Location is a class, so the default is null. OnApplyTemplate copies whatever
    /// value is held here to the legend.
    /// </summary>
    public static readonly DependencyProperty LegendLocationProperty = DependencyProperty.Register( nameof( LegendLocation ), typeof( Location ), typeof( ZedGraphHandler ), new PropertyMetadata( null, showLegendLocationPropertyChanged ) );

    /// <summary>
    /// Has no pending flag, because a value set before the template is picked up by
    /// OnApplyTemplate, which copies it on every call.
    /// </summary>
    private static void showLegendLocationPropertyChanged( DependencyObject sender, DependencyPropertyChangedEventArgs e )
    {
        if ( sender is not ZedGraphHandler handler ) {
            return;
        }

        if ( handler._graphControl?.GraphPane?.Legend != null && handler._graphControl.GraphPane.Legend.Location != (Location)e.NewValue ) {
            handler._graphControl.GraphPane.Legend.Location = (Location)e.NewValue;

            handler._graphControl.Invalidate();
        }
    }


    public LegendPos LegendPosition {
        get => (LegendPos) GetValue( LegendPositionProperty );

        set => SetValue( LegendPositionProperty, value );
    }

    public static readonly DependencyProperty LegendPositionProperty = DependencyProperty.Register( nameof( LegendPosition ), typeof( LegendPos ), typeof( ZedGraphHandler ), new PropertyMetadata( LegendPos.Top, showLegendPositionPropertyChanged ) );

    private static void showLegendPositionPropertyChanged( DependencyObject sender, DependencyPropertyChangedEventArgs e )
    {
        if ( sender is not ZedGraphHandler handler ) {
            return;
        }

        if ( handler._graphControl?.GraphPane?.Legend != null && handler._graphControl.GraphPane.Legend.Position != (LegendPos)e.NewValue ) {
            handler._graphControl.GraphPane.Legend.Position = (LegendPos)e.NewValue;

            handler._graphControl.Invalidate();
        }
    }

    /// <summary>
    /// Points the default style key at this type so that WPF uses the theme style defined for it.
    /// That style's template must provide PART_GraphControl.
    /// </summary>
    static ZedGraphHandler()
    {
        DefaultStyleKeyProperty.OverrideMetadata( typeof( ZedGraphHandler ), new FrameworkPropertyMetadata( typeof( ZedGraphHandler ) ) );
    }


    /// <summary>
    /// Starts only a stopped timer, so the countdown begun by the first appended point is not
    /// restarted by later points.
    /// </summary>
    private void activateUIUpdateTimer()
    {
        if ( !_uiUpdateTimer.Enabled ) {
            _uiUpdateTimer.Start();
        }
    }

    /// <summary>
    /// Raised on a thread-pool thread from System.Timers.Timer and passed on to the WPF dispatcher.
    /// There it drains every queued point, appends each to the curve tagged with its channel, then
    /// redraws once and stops the timer until the next batch arrives.
    /// </summary>
    private void updateUi( object sender, EventArgs e )
    {
        // Elapsed runs on a pool thread, where CheckAccess is false. The method queues itself on
        // the dispatcher and returns, so the code below runs only on the UI thread.
        if ( !Dispatcher.CheckAccess() ) {
            Dispatcher.BeginInvoke( () => updateUi( sender, e ) );
            return;
        }

        // Points whose channel lost its curve after they were queued, by being hidden or removed,
        // are dropped by the continue below.
        while ( !_addedPointInfos.IsEmpty ) {
            _addedPointInfos.TryDequeue( out var pointInfo );

            if ( pointInfo != null ) {
                var curve = _graphControl?.GraphPane.CurveList.FirstOrDefault( c => c.Tag == pointInfo.Channel );
                if ( curve == null ) {
                    continue;
                }

                curve.AddPoint( pointInfo.Data );
            }
        }

        _graphControl?.Invalidate();

        // AutoReset is on by default, so without Stop the timer would keep firing every 250 ms;
        // the next append starts it again. If Elapsed fired again before this call ran, the extra
        // dispatcher call finds the queue empty and only redraws.
        _uiUpdateTimer.Stop();
    }
}
