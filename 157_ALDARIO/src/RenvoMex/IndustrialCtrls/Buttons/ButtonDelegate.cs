/*
 * Declares the handler signature for button state changes, which takes LBButtonEventArgs.
 */
namespace RenvoMex.IndustrialCtrls.Buttons
{
	public delegate void ButtonChangeState( object sender , LBButtonEventArgs e ) ;
}
