/*
 * Holds a gateway driver's parameters twice: in a dictionary keyed by id, and as root rows of a
 * tree table with a Name column and a Value column. Only the Value column is flagged true, which
 * matches GatewayParameter.IsEditable. The Refill overloads rebuild the list from different
 * sources: a driver item with the driver's defaults, a gateway with its stored values, a driver
 * with empty values, or a driver while keeping earlier values. Add and Clear always update the
 * dictionary and the rows together.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows.Forms;
using PELTELOR.ElreVia.Core.Online;
using PELTELOR.ElreVia.Controls.Controls;

#endregion

namespace PELTELOR.ElreVia.TestDriverDevices
{
    #region public class GatewayParameters

    public class GatewayParameters : AbstractTreeTableModel, IEnumerable<GatewayParameter>
    {

        #region  member vars

        private Dictionary<long, GatewayParameter> _paramIndex = new Dictionary<long, GatewayParameter>();

        #endregion


        #region  construction/destruction

        internal GatewayParameters()
        {
            UnderlyingModel.AddColumn("Name", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, false);
            UnderlyingModel.AddColumn("Value", HorizontalAlignment.Left, LabelTreeTableViewRenderer.NormalString, TextBoxTreeTableViewEditor.TextBox, true);
        }

        #endregion


        #region  operations


        /// <summary>
        /// Any exception is swallowed, so a failing driver or a duplicate id leaves the rows that
        /// were added before the failure. A null driver leaves the list empty.
        /// </summary>
        internal void Refill(GatewayDriverItem gwDriverItem)
        {
            Clear();

            try
            {
                IGatewayDriver driver = gwDriverItem.Driver;
                if (driver == null)
                    return;

                foreach (IGatewayParamDescription description in driver.GetParameterDescriptions())
                    Add(new GatewayParameter(description.Id, description.ParamType, description.Name, description.Default, this));
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Ids come from the gateway's stored values. An id the driver does not describe still gets
        /// a row typed String with an empty name, and so does every id when the driver is null.
        /// Exceptions are not caught here.
        /// </summary>
        internal void Refill(IGateway gw)
        {
            Clear();

            IGatewayDriver driver = gw.Driver;

            foreach (long lId in gw.DriverParameters.Ids)
            {
                IGatewayParamDescription description = FindParamDesc(driver, lId);
                if (description == null)
                    Add(new GatewayParameter(lId, ParamType.String, "", gw.DriverParameters[lId], this));
                else
                    Add(new GatewayParameter(lId, description.ParamType, description.Name, gw.DriverParameters[lId], this));
            }
        }


        internal void Refill(IGatewayDriver drv)
        {
            Clear();

            foreach (IGatewayParamDescription description in drv.GetParameterDescriptions())
                Add(new GatewayParameter(description.Id, description.ParamType, description.Name, string.Empty, this));
        }

        /// <summary>
        /// Swaps in a new dictionary instead of calling Clear, so the old entries can still be read
        /// while rebuilding. A value carries over only when both id and type match: an old String
        /// id 3 holding "abc" keeps "abc" if the driver still describes id 3 as String, and becomes
        /// empty otherwise.
        /// </summary>
        internal void RefillAndUseExistingValues(IGatewayDriver drv)
        {
            Dictionary<long, GatewayParameter> oldValues = _paramIndex;

            _paramIndex = new Dictionary<long, GatewayParameter>();
            UnderlyingModel.ClearRootNodes();

            GatewayParameter param;
            string stValue;
            foreach (IGatewayParamDescription description in drv.GetParameterDescriptions())
            {
                if (oldValues.TryGetValue(description.Id, out param) && param.ParamType == description.ParamType)
                    stValue = param.Value;
                else
                    stValue = string.Empty;

                Add(new GatewayParameter(description.Id, description.ParamType, description.Name, stValue, this));
            }

        }

        /// <summary>
        /// Linear search on each call, so Refill(IGateway) scans the descriptions once per stored
        /// id.
        /// </summary>
        private IGatewayParamDescription FindParamDesc(IGatewayDriver drv, long lId)
        {
            if (drv == null)
                return null;

            foreach (IGatewayParamDescription description in drv.GetParameterDescriptions())
            {
                if (description.Id == lId)
                    return description;
            }
            return null;
        }

        internal void Add(GatewayParameter param)
        {
            // Dictionary.Add throws on a duplicate id before the row is added, so a duplicate adds
            // no row.
            _paramIndex.Add(param.Id, param);
            UnderlyingModel.AddRootNode(param);
        }


        /// <summary>Removes all parameters.</summary>
        internal void Clear()
        {
            _paramIndex.Clear();
            UnderlyingModel.ClearRootNodes();
        }

        #endregion

        #region IEnumerable<GatewayParameter> Members

        /// <summary>
        /// Enumeration follows dictionary order, which need not match row order.
        /// </summary>
        public IEnumerator<GatewayParameter> GetEnumerator()
        {
            return _paramIndex.Values.GetEnumerator();
        }

        #endregion

        #region IEnumerable Members

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        #endregion

    }  // class GatewayParameters
    #endregion
}  // namespace PELTELOR.ElreVia.TestDriverDevices
