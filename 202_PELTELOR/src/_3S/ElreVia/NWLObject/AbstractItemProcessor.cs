namespace PELTELOR.ElreVia.NWLObject
{
	/// <summary>
	/// Abstract base class for <see cref="IItemProcessor"/>s.<br/>
	/// Assumes framework is already given against which the network lists are processed.
	/// </summary>
	public abstract class AbstractItemProcessor : IItemProcessor2
	{
		// (re)implement IItemProcessor

		/// <summary>
		/// Process the NWL item ini whatever way this item processor specializes in.<br/>
		/// This method is supposed to be called by a store function.
		/// </summary>
		/// <param name="inwlItem">The item to process.</param>
		public abstract void Process(INWLItem inwlItem);

		/// <summary>
		/// Always false.
		/// </summary>
		public virtual bool Finished
		{
			// Never reports completion, so a caller that polls this keeps feeding items until it
			// runs out.
			get { return false; }
		}

		// (re)implement IItemProcessor2

		/// <summary>
		/// Call this processor using <paramref name="snippet"/> as a parameter.
		/// </summary>
		/// <param name="snippet">The snippet to process.</param>
		public virtual void ProcessSnippet(ISTSnippet snippet)
		{
			// The snippet is passed to the same Process overload as any other item, so an override
			// of Process sees snippets too unless this method is overridden.
			Process(snippet);
		}
	}
}
