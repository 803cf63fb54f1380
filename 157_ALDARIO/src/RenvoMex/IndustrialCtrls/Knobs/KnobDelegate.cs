/*
 * Declares the handler signature for knob value changes, which takes LBKnobEventArgs.
 */
namespace RenvoMex.IndustrialCtrls.Knobs
{
    public delegate void KnobChangeValue( object sender , LBKnobEventArgs e ) ;
}
