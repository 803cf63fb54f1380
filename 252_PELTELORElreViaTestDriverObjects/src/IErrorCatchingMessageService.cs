/*
 * Declares an internal disposable interface that exposes a read-only ErrorMessage string.
 */
using System;

namespace PELTELOR.ElreVia.TestDriverObjects
{
   internal interface IErrorCatchingMessageService : IDisposable
   {
      string ErrorMessage
      {
         get;
      }
   }
}
