/*
 * Keeps a numeric slot box on the rack settings page in step with the connector's address
 * parameter, in both directions. The first Reload sets the box's range, creates the validator and
 * subscribes to the frame's parameter changes. Every Reload then loads the parameter text into the
 * box. After that, edits in the box are written back to the parameter, and outside changes to the
 * parameter are copied into the box. The validator checks the typed text on each change and
 * cancels leaving the box while the text is invalid.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;

using PELTELOR.ElreVia.Core.Components;
using PELTELOR.ElreVia.DeviceEditor;
using PELTELOR.ElreVia.DeviceObject;

namespace SafetyToolOem.DeviceEditors
{
    [TypeGuid( "{cd260c87-2b10-49d5-9a65-fddb151dbf8f}" )]
    internal class CytatroConnectorEditor :IConnectorEditor
    {
        #region Constants
        /// <summary>
        /// The slot range 0 to 99 is applied to the box on the first Reload. The validator's checks
        /// and messages then read it back from the box.
        /// </summary>
        private const decimal MinumumSlotValue = 0;
        private const decimal MaximumSlotValue = 99;
        #endregion

        #region Implementation of IConnectorEditor

        public IConnectorEditorFrame ConnectorEditorFrame { get; set; }
        public int ConnectorId { get; set; }
        public bool HideGenericEditor { get { return true; } }
        public IEditorPage[] Pages { get { return _pages; } }

        public HideParameterDelegate GetParameterFilter()
        {
            return null;
        }

        public void Reload()
        {
            RackSettingsControl rackSettingsControl = GetRackSettingsControl();
            var nud = rackSettingsControl.RackSlotNud;
            // The write-back handler is detached first so that setting nud.Value below does not
            // write into the parameter. It is attached again at the end, and detaching it first
            // keeps repeated Reloads from adding it twice.
            nud.ValueChanged -= OnRackSlotValueChanged;

            // _nudValidator also serves as a first-call flag. The range, the validator and the
            // ParameterChanged subscription are set up only once for each editor.
            if( _nudValidator == null ) {
                nud.Minimum = MinumumSlotValue;
                nud.Maximum = MaximumSlotValue;
                // Trailing colons are stripped for use in messages; for example, a label "Slot:"
                // gives "Slot".
                string name = rackSettingsControl.RackSlotLabel.Text.TrimEnd( ':' );
                _nudValidator = new NumericUpDownValidator( name, nud );
                ConnectorEditorFrame.ParameterChanged += OnParameterChanged;
            }

            // Resetting to 0 before loading means text that fails validation leaves the box at 0
            // rather than at an earlier value.
            nud.Value = 0;
            // Passes false because Reload only reads the parameter.
            var moduleAddressParameter = GetEthercatAddressParameter( false );
            string textValue = moduleAddressParameter.Value.Trim();
            _nudValidator.LoadValue( nud, textValue );
            nud.ValueChanged += OnRackSlotValueChanged;
        }

        public void Save( bool commit )
        {
        }

        #endregion

        private void OnParameterChanged( object sender, ParameterChangedEventArgs e )
        {
            // Only the address parameter is mirrored; an unparsable value or one outside the box's
            // range leaves the box unchanged.
            if( e.Parameter.Id == Constants.EthercatAddressParamId ) {
                var rsc = GetRackSettingsControl();
                var nud = rsc.RackSlotNud;
                var p = GetEthercatAddressParameter( false );
                decimal d;
                // For example, "12" sets the box to 12, while "120" or "abc" is ignored. Setting a
                // different Value raises ValueChanged, which writes the same value back to the
                // parameter.
                if( decimal.TryParse( p.Value, out d ) && d >= nud.Minimum && d <= nud.Maximum ) {
                    nud.Value = d;
                }
            }
        }

        private void OnRackSlotValueChanged( object sender, EventArgs e )
        {
            var rsc = GetRackSettingsControl();
            var nud = rsc.RackSlotNud;
            // Passes true because this handler writes the parameter.
            var p = GetEthercatAddressParameter( true );
            // Invariant culture keeps the stored text independent of the user's locale; for
            // example, 7 is written as "7".
            p.Value = nud.Value.ToString( CultureInfo.InvariantCulture );
        }

        private IParameter GetEthercatAddressParameter( bool isToModify )
        {
            var c = ConnectorEditorFrame.GetConnector( ConnectorId, isToModify );
            var p = c.HostParameterSet.GetParameter( Constants.EthercatAddressParamId );
            return p;
        }

        private RackSettingsControl GetRackSettingsControl()
        {
            // _pages holds only a RackSettingsPage, so the cast succeeds and yields the
            // RackSettingsControl that the page's constructor created.
            return (RackSettingsControl)((IEditorPage)_pages.Cast<RackSettingsPage>().First( )).Control;
        }
        #region Nested Type: NumericUpDownValidator

        /// <summary>
        /// Attached to one NumericUpDown. Each text change stores the result of validating the
        /// text, and Validating shows that stored message and cancels the event, so focus stays in
        /// the box until the text is valid.
        /// </summary>
        private class NumericUpDownValidator
        {
            #region Constructors
            public NumericUpDownValidator( string name, NumericUpDown nud )
            {
                _name = name;
                nud.Disposed += OnDisposed;
                nud.TextChanged += OnTextChanged;
                nud.Validating += OnValidating;
            }
            #endregion

            #region Public
            /// <summary>
            /// Writes textValue to the box only if it parses and lies within the box's range.
            /// Otherwise it reports the error and leaves the box as it is.
            /// </summary>
            public void LoadValue( NumericUpDown nud, string textValue )
            {
                decimal value;
                string errorMessage = ValidateValue( nud, textValue, out value );

                if( errorMessage == null ) {
                    nud.Value = value;
                }
                else {
                    AP.MessageService.Error( errorMessage );
                }
            }

            public string ValidateValue( NumericUpDown nud, string textValue )
            {
                decimal value;
                string errorMessage = ValidateValue( nud, textValue, out value );
                return errorMessage;
            }

            /// <summary>
            /// Returns null when textValue parses to a decimal within nud's Minimum and Maximum,
            /// and a formatted message otherwise. With a range of 0 to 99, "42" returns null, "150"
            /// returns the out-of-range message and "x" the invalid message. value is 0 after a
            /// parse failure and holds the parsed number even when it is out of range.
            /// </summary>
            public string ValidateValue( NumericUpDown nud, string textValue, out decimal value )
            {
                value = 0;

                if( !decimal.TryParse( textValue, out value ) ) {
                    // Both messages receive the minimum, the maximum and the box's name as format
                    // arguments, formatted with invariant culture.
                    string invalid = string.Format( CultureInfo.InvariantCulture,
                                                    Strings.CytatroConnectorEditor_InvalidError,
                                                    nud.Minimum, nud.Maximum, _name );

                    return invalid;
                }


                if( value < nud.Minimum || value > nud.Maximum ) {
                    string outOfRange = string.Format( CultureInfo.InvariantCulture,
                                                       Strings.CytatroConnectorEditor_OutOfRangeError,
                                                       nud.Minimum, nud.Maximum, _name );
                    return outOfRange;
                }


                return null;
            }
            #endregion
            #region Private
            private void OnDisposed( object sender, EventArgs e )
            {
                var nud = (NumericUpDown)sender;
                nud.Disposed -= OnDisposed;
                nud.Validating -= OnValidating;
            }

            private void OnTextChanged( object sender, EventArgs e )
            {
                var nud = (NumericUpDown)sender;

                // nud.Text is checked rather than nud.Value, so typed text that has not yet been
                // committed to Value is still validated.
                _errorMessage = ValidateValue( nud, nud.Text );
            }

            private void OnValidating( object sender, CancelEventArgs e )
            {
                if( _errorMessage != null ) {
                    AP.MessageService.Error( _errorMessage );
                    e.Cancel = true;
                }
            }
            #endregion

            private readonly string _name;
            /// <summary>
            /// Result of the last text check, where null means valid. OnValidating reads it.
            /// </summary>
            private string _errorMessage;
        }
        #endregion

        private readonly IEditorPage[] _pages = new IEditorPage[] { new RackSettingsPage() };
        private NumericUpDownValidator _nudValidator;
    }
}
