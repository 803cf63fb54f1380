/*
 * An attribute that records one condition string per use. It may be placed on any target, several
 * times, and derived types do not inherit it.
 */
using System;

namespace PELTELOR.ElreVia.SafetyVersion.SK1
{
   [AttributeUsage(AttributeTargets.All, Inherited = false, AllowMultiple = true)]
   public class ConditionalActivateMessagesAttribute : Attribute
   {
      private string _condition;

      public ConditionalActivateMessagesAttribute(string condition)
      {
         _condition = condition;
      }

      public string Condition
      {
         get
         {
            return _condition;
         }
      }
   }
}
