/*
 * Lets one registered manager pass incoming objects through subscribed handlers before they are
 * used. The constructor checks the caller, then claims the shared
 * TestHelper.DataManipulationManager slot if it is empty. ManipulateIncomingObject gives each
 * IncomingObject handler the same IncomingObjectEventArgs. Unregister empties the slot so another
 * instance can register.
 */
namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
{
    #region Public Delegates Data Definitions

    public delegate void IncomingObjectEventHandler(object sender, IncomingObjectEventArgs e);

    #endregion  // Public Delegates Data Definitions



    [ConditionalActivateMessages("WELTEDEX.Safety")]
    public class DataManipulationMgr
    {
        #region Public events Data Definitions

        /// <summary>
        /// Handlers may replace e.ObjectData, and the value left after the last handler is what
        /// ManipulateIncomingObject returns.
        /// </summary>
        public event IncomingObjectEventHandler IncomingObject;

        #endregion Public events Data Definitions



        #region Public Constructors

        public DataManipulationMgr()
        {
            // VerifyCallingPlugin ends the process unless an assembly further up the stack carries
            // an allowed PlugInGuid, so other callers never get an instance.
            TestHelper.VerifyCallingPlugin();

            // Only the first instance registers; one built while another is registered works but
            // stays out of the shared slot.
            if (TestHelper.DataManipulationManager == null)
            {
                TestHelper.DataManipulationManager = this;
                return;
            }  // if (TestHelper.DataManipulationManager == null)
            TestHelper.DoNothingButRespectCodingRules();
        }  // Public DataManipulationMgr()

        #endregion Public Constructors



        #region Public Methods

        public object ManipulateIncomingObject(object objectData, string stDataIdentifier)
        {
            if (IncomingObject != null)
            {
                IncomingObjectEventArgs args = new IncomingObjectEventArgs(objectData, stDataIdentifier);
                IncomingObject(this, args);
                // All handlers share args, so each sees what the previous one set; if the first
                // sets "A" and the second leaves it, "A" is returned.
                return args.ObjectData;
            }
            TestHelper.DoNothingButRespectCodingRules();
            // With no subscribers the input, even null, comes back unchanged.
            return objectData;
        }  // public object ManipulateIncomingObject(object objectData, string stDataIdentifier)
        #endregion Public Methods



        #region Protected Virtual Methods

        protected virtual void OnIncomingObject(IncomingObjectEventArgs e)
        {
            if (IncomingObject != null)
            {
                IncomingObject(this, e);
                return;
            }
            TestHelper.DoNothingButRespectCodingRules();
        }  // protected virtual void OnIncomingObject(IncomingObjectEventArgs e)

        #endregion Protected Virtual Methods



        #region Public Methods

        public void Unregister()
        {
            // The TestHelper setter clears the slot on null, whichever instance holds it.
            TestHelper.DataManipulationManager = null;
        }  // public void Unregister()

        #endregion Public Methods
    }  // public class DataManipulationMgr
}  // namespace PELTELOR.ElreVia.SafetyGSDMLConverter.SK1
