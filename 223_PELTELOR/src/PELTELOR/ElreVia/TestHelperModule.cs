/*
 * Lets a test hook see and replace objects as they pass through. DataManipulationMgr registers its
 * first instance with TestHelper. ManipulateIncomingObject runs the caller check, raises
 * IncomingObject with an IncomingObjectEventArgs, and returns whatever ObjectData holds after all
 * handlers ran. Handlers change the result by setting ObjectData; with no handlers, the input
 * comes back unchanged.
 */
namespace PELTELOR.ElreVia
{
  namespace Safety
  {
    namespace GSDConverter
    {
      namespace Test
      {
        using System;
        using PELTELOR.ElreVia.Core.Components;

        [ConditionalActivateMessages("AP.Safety")]
        public class DataManipulationMgr
        {
          public event IncomingObjectEventHandler IncomingObject;

          /// <summary>
          /// Only the first instance becomes TestHelper's shared manager. Later instances stay
          /// unregistered until the shared one is cleared.
          /// </summary>
          public DataManipulationMgr()
          {
            if (TestHelper.DataManipulationManager == null)
            {
              TestHelper.DataManipulationManager = this;
            }
            else
            {
              TestHelper.DoNothingButRespectCodingRules();
            }
          }

          /// <summary>
          /// Runs the caller check first, so a disallowed caller ends the process before any
          /// handler sees the data.
          /// </summary>
          public object ManipulateIncomingObject(object objectData,
                                                 string stDataIdentifier)
          {
            TestHelper.VerifyCallingPlugin();

            if (IncomingObject != null)
            {
              IncomingObjectEventArgs args = new IncomingObjectEventArgs(objectData, stDataIdentifier);
              IncomingObject(this, args);
              // All handlers share one args object, so each sees any replacement made by an
              // earlier one and the last setter wins.
              return args.ObjectData;
            }
            else
            {
              TestHelper.DoNothingButRespectCodingRules();
              return objectData;
            }
          }

          /// <summary>
          /// Raises the event with the given args after the same caller check, but does not read
          /// back ObjectData.
          /// </summary>
          protected virtual void OnIncomingObject(IncomingObjectEventArgs e)
          {
            TestHelper.VerifyCallingPlugin();

            if (IncomingObject != null)
            {
              IncomingObject(this, e);
            }
            else
            {
              TestHelper.DoNothingButRespectCodingRules();
            }
          }
        }

        public delegate void IncomingObjectEventHandler(object sender, IncomingObjectEventArgs e);

        [ConditionalActivateMessages("AP.Safety")]
        public class IncomingObjectEventArgs : EventArgs
        {
          private object _objectData = null;
          private string _stDataIdentifier = String.Empty;

          public IncomingObjectEventArgs(object objectData,
                                         string stDataIdentifier)
          {
            _objectData = objectData;
            _stDataIdentifier = stDataIdentifier;
          }

          public string DataIdentifier
          {
            get
            {
              return _stDataIdentifier;
            }
          }

          /// <summary>
          /// ObjectData is writable so that handlers can swap the object, while DataIdentifier
          /// stays fixed from construction.
          /// </summary>
          public object ObjectData
          {
            get
            {
              return _objectData;
            }
            set
            {
              _objectData = value;
            }
          }
        }
      }
    }
  }
}
