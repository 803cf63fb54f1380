/*
 * Edits the IP address, subnet mask and default gateway of an IdentificationModel through three
 * address controls, writes each user edit back to the model, and shows validation errors next to
 * those controls. Init must run before DisplayModelValues or any edit, because it stores the model
 * and hooks the change handlers. DisplayModelValues raises the updateGui flag while it copies
 * model values into the controls. This stops the handlers from writing those same values straight
 * back. Validation results and selection requests both reach a control through GetControl, which
 * maps a position value to one of the three address controls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using PELTELOR.ElreVia.Controls.Controls;
using PELTELOR.ElreVia.ProfinetIO.Config;

namespace PELTELOR.ElreVia.ProfinetIO.ConfigControls
{
	public partial class IPParameterControl : UserControl
	{
		public IPParameterControl()
		{
			InitializeComponent();
		}

        internal void Init(IdentificationModel identModel)
        {
            // The model has to be stored before the handlers are hooked, because each handler
            // writes into it.
            this.identModel = identModel;
            InitEvents();
        }

        public bool IsOnline
        {
          get { return _IsOnline; }
          set { _IsOnline = value; }
        }

        internal void DisplayModelValues()
        {
            // While this flag is set, the FieldChangedEvent handlers in InitEvents ignore the
            // changes these assignments cause.
            updateGui = true;
            _ipAdrCtrlAddress.AddressBytes = identModel.IPAddress;
            _ipAdrCtrlSubnetMask.AddressBytes = identModel.SubnetMask;
            _ipAdrCtrlGateway.AddressBytes = identModel.DefaultGateway;
            updateGui = false;
        }

        private void InitEvents()
        {
            _ipAdrCtrlAddress.FieldChangedEvent +=
              delegate(Object a, FieldChangedEventArgs b)
              {
                  // Writes back only edits made by the user, not values pushed in by
                  // DisplayModelValues.
                  if (!updateGui)
                  {
                      identModel.IPAddress = _ipAdrCtrlAddress.AddressBytes;
                  }
              };

            _ipAdrCtrlSubnetMask.FieldChangedEvent +=
              delegate(Object a, FieldChangedEventArgs b)
              {
                  if (!updateGui)
                  {
                      identModel.SubnetMask = _ipAdrCtrlSubnetMask.AddressBytes;
                  }
              };

            _ipAdrCtrlGateway.FieldChangedEvent +=
              delegate(Object a, FieldChangedEventArgs b)
              {
                  if (!updateGui)
                  {
                      identModel.DefaultGateway = _ipAdrCtrlGateway.AddressBytes;
                  }
              };
         
        }

        private IdentificationModel identModel;
        private bool _IsOnline;
        private bool updateGui;

        /// <summary>
        /// Sets each result's message on the control its position maps to. The error is rewritten
        /// only when the text differs. Results with an unmapped position are skipped. If two
        /// results map to one control, the later message stays. Afterwards, any address control not
        /// named by a result has its error cleared. For example, if the results only name the
        /// subnet mask position, the address and gateway errors become empty.
        /// </summary>
        internal void ApplyValidation(List<ValidationResult> results)
        {

          List<Control> PositiveValidationControls = new List<Control>();
          foreach (ValidationResult r in results)
          {
            Control ctrl = GetControl(r.position);
            if (ctrl != null)
            {
              PositiveValidationControls.Add(ctrl);
              if (this.errorProvider1.GetError(ctrl) != r.message)
              {
                this.errorProvider1.SetError(ctrl, r.message);
              }
              
            }
          }

          //Remove all error messages that aren't in the current list
          foreach (Control c in new Control[] { 
            _ipAdrCtrlAddress,
            _ipAdrCtrlSubnetMask, 
            _ipAdrCtrlGateway })
          {
            if (PositiveValidationControls.Contains(c) == false)
            {
              errorProvider1.SetError(c, string.Empty);
            }
          }
          
        }

        internal bool TrySelect(long lPosition, int nLength)
        {
          // The long is cast straight to ValidationPos. A value with no mapping leaves the method
          // returning false without moving focus.
          ValidationPos pos = (ValidationPos)lPosition;

          Control control = GetControl(pos);
          if (control != null)
          {
            control.Focus();
            return true;
          }

          return false;

        }

        internal Control GetControl(ValidationPos position)
        {
          // Stays null for any position outside the three cases, and callers check for null before
          // using it.
          Control control = null;
          long lValPos = (long)position;
          switch (lValPos)
          {
            case 0x100000001L:
              control = _ipAdrCtrlAddress;
              break;
            case 0x100000003L:
              control = _ipAdrCtrlSubnetMask;
              break;
            case 0x100000004L:
              control = _ipAdrCtrlGateway;
              break;
            default:
              break;
          }

          return control;
        }
	}
}
