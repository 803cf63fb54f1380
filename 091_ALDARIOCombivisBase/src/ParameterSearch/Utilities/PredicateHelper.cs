/*
 * Builds one predicate from several of the same type; the returned delegate tests them in array
 * order and stops at the first result that decides the outcome.
 */
using System;

namespace ALDARIO.Combivis.Base.ParameterSearch.Utilities
{
  public static class PredicateHelper<T>
  {
    public static Predicate<T> And(params Predicate<T>[] predicates)
    {
      return (T item) =>
      {
        foreach (Predicate<T> predicate in predicates)
        {
          if (!predicate(item))
            return false;
        }
        // With no predicates passed, this yields true.
        return true;
      };
    }

    public static Predicate<T> Or(params Predicate<T>[] predicates)
    {
      return (T item) =>
      {
        foreach (Predicate<T> predicate in predicates)
        {
          if (predicate(item))
            return true;
        }
        // With no predicates passed, this yields false.
        return false;
      };
    }
  }
}
