namespace PELTELOR.ElreVia.LibManObject
{
   using PELTELOR.ElreVia.Core.Messages;
   using System;

   /// <summary>
   /// Reports a "Could not open library"-message.
   /// </summary>
   public partial class CouldNotOpenLibraryMessage : IMessage
   {
      /// <summary>
      /// Name of the library that could not be opened (latin character name, without quotes).
      /// </summary>
      private string _stLibrary;

      /// <summary>
      /// Info why the library can't be opened.
      /// </summary>
      private string _stReason;

      #region Non-essential members

      /// <summary>
      /// The project that caused the error.
      /// </summary>
      private int _nProjectHandle;

      /// <summary>
      /// The root object (POU) that holds the reference to the missing library.
      /// </summary>
      private Guid _objectGuid;

      /// <summary>
      /// The item (object) in the POU that made the reference to the missing library.
      /// </summary>
      private long _nItemId;

      #endregion       

      /// <summary>
      /// Initializes a new instance of the CouldNotOpenLibraryMessage class.
      /// </summary>
      /// <param name="stLibrary">Name of the library that could not be opened.</param>
      /// <param name="stReason">Reason why the library could not be opened.</param>
      /// <param name="nProjectHandle">Project handle of the project that holds the reference to the missing library.</param>
      /// <param name="objectGuid">Object guid of the POU that holds the reference to the missing library.</param>
      /// <param name="nItemId">Non-client module part id of the POU that holds the reference to the missing library.</param>
      public CouldNotOpenLibraryMessage(string stLibrary, string stReason, int nProjectHandle, Guid objectGuid, long nItemId)
      {
         // Name and reason both go into the message text, so null is rejected here rather than
         // when Text is read. Project handle and object guid are not checked.
         if (stLibrary == null)
         {
            throw new ArgumentNullException("stLibrary");
         }

         if (stReason == null)
         {
            throw new ArgumentNullException("stReason");
         }
        
         _stLibrary = stLibrary;
         _stReason = stReason;
         _nProjectHandle = nProjectHandle;
         _objectGuid = objectGuid;
         _nItemId = nItemId;
      }

      /// <summary>
      /// The length of the object that is to be navigated.
      /// </summary>
      public short Length
      {
         get { return 0; }
      }

      /// <summary>
      /// The position within the part that contains a reference the library that could not be opened.
      /// </summary>
      public long Position
      {
         // The item id serves as the position, so PositionOffset and Length stay 0.
         get { return _nItemId; }
      }

      /// <summary>
      /// The severity of the message.
      /// </summary>
      public Severity Severity
      {
         // Error severity, unlike the reloaded message, which is Information.
         get { return Severity.Error; }
      }

      /// <summary>
      /// Gets the object guid of the POU that holds the reference to the missing library.
      /// </summary>
      public Guid ObjectGuid
      {
         get { return _objectGuid; }
      }

      /// <summary>
      /// An offset that is used to fine-adjust the position that's stored in the Position property.
      /// </summary>
      public short PositionOffset
      {
         get { return 0; }
      }
      
      /// <summary>
      /// Gets the message text.
      /// </summary>
      public string Text
      {
         get 
         {
            string formatString = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "CouldNotOpenLibrary");
            // The resource text takes the library name as {0} and the reason as {1}. A higher
            // index in it would make String.Format throw a FormatException.
            return String.Format(formatString, _stLibrary, _stReason);
         }
      }

      /// <summary>
      /// Gets the project handle of the project that holds the reference to the missing library.
      /// </summary>
      public int ProjectHandle
      {
         get { return _nProjectHandle; }
      }
   }
}
