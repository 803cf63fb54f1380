namespace PELTELOR.ElreVia.LibManObject
{
   #region Using directives
   using System;

   using PELTELOR.ElreVia.Core.Messages;
   #endregion

   /// <summary>
   /// Information message not tied to a project, object or source position, so every location
   /// member returns a fixed value.
   /// </summary>
   public class LibraryReloadedMessage : IMessage
   {
      private string _stLibrary;

    /// <summary>
    /// Initializes a new instance of the LibraryReloadedMessage class.
    /// </summary>
    /// <param name="stLibrary">The name of the library that has been re-loaded.</param>
    internal LibraryReloadedMessage(string stLibrary)
    {
      _stLibrary = stLibrary;
    }

    /// <summary>
    /// Returns -1 since this information doesn't have a project
    /// </summary>
    public int ProjectHandle
    {
      get { return -1; }
    }

    /// <summary>
    /// Returns an empty guid since this information doesn't have a root
    /// </summary>
    public Guid ObjectGuid
    {
      get { return Guid.Empty; }
    }

    /// <summary>
    /// The message position within the declaration. (-1 if there is no manual reference
    /// </summary>
    public long Position
    {
      get { return -1; }
    }

    /// <summary>
    /// Corrects the Position value (positive or negative), Possible values : 0,-1,+1
    /// </summary>
    public short PositionOffset
    {
      get { return 0; }
    }

    /// <summary>
    /// The length of the code segment reported by the message (in characters)
    /// </summary>
    public short Length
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
          // The resource text takes the library name as {0}. An index above 0 in it would make
          // String.Format throw a FormatException.
          string formatString = APEnvironment.Engine.ResourceManager.GetString(typeof(Strings), "LibraryReloaded");
          return String.Format(formatString, _stLibrary);
      }
    }

    /// <summary>
    /// Message severity.
    /// </summary>
    public Severity Severity
    {
        get { return Severity.Information; }
    }
   }
}
