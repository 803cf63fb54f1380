/*
 * Lets the host supply extra files, which CrashReport's constructor enumerates once into its own
 * list.
 */
using System.Collections.Generic;

namespace Crash {
	public interface ICrashExtraFiles {
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification="This method cannot be a property.")]
		IEnumerable<CrashExtraFile> GetExtraFiles();
	}
}
