namespace ALDARIO.Search.Attributes
{
    using System;

    /// <summary>
    /// Marks a class as non selectable as page within the tree node searcher logic
    /// </summary>
    [AttributeUsage(System.AttributeTargets.Class)]
    public class NotUsableAsPageAttribute : Attribute
    { }
}
