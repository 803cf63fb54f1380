/*
 * Pairs a gateway driver with its GUID text, so a driver can be shown and picked by name even when
 * it cannot be resolved. One constructor takes a live driver; the other takes a stored GUID string
 * and looks the driver up through the online manager.
 */
#region Using Directives

using PELTELOR.ElreVia.Core.Online;

#endregion

namespace PELTELOR.ElreVia.TestDriverDevices
{
    #region public class GatewayDriverItem

    public class GatewayDriverItem
    {

        #region  members

        private IGatewayDriver _driver;
        private string _stDriverGuid;

        #endregion


        #region  construction/destruction

        /// <summary>
        /// The driver must not be null, because its GUID is read here.
        /// </summary>
        internal GatewayDriverItem(IGatewayDriver driver)
        {
            _driver = driver;
            _stDriverGuid = driver.DriverGuid.ToString();
        }

        internal GatewayDriverItem(string stDriverGuid)
        {
            _stDriverGuid = stDriverGuid;
            try
            {
                System.Guid driverGuid = new System.Guid(stDriverGuid);
                _driver = ((IOnlineManager)APEnvironment.OnlineMgr).GetGatewayDriver(driverGuid);
            }
            catch
            {
                // Any failure leaves the driver null, whether the text is not a valid GUID or the
                // lookup throws. Name then returns the raw text, so a stored string "abc" is shown
                // as "abc".
                _driver = null;
            }
        }

        #endregion


        #region  properties

        internal string DriverGuidAsString
        {
            get { return _stDriverGuid; }
        }

        internal IGatewayDriver Driver
        {
            get { return _driver; }
        }

        public string Name
        {
            get
            {
                if (_driver != null)
                    return _driver.Name;
                return _stDriverGuid;
            }
        }

        #endregion


        #region  operations

        public override string ToString()
        {
            return Name;
        }

        #endregion


    }  // class GatewayDriverItem
    #endregion
}  // namespace PELTELOR.ElreVia.TestDriverDevices
