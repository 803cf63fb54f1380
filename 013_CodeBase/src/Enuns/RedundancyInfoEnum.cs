namespace CodeBase.Enuns
{
	public enum RedundancyInfoEnum
	{
		/// <summary>
		/// Whether a project is redundant, and in which way; Invalid marks an undetermined state.
		/// </summary>
		NotRedundant,
		ClusterRedundant,
		CpuRedundant,
		Invalid,
		// The names 166's project-constraints verifier uses (another version of this enum), added for this build.
		NotRedundantProject,
		RedundantPair,
		RedundantSingle
	}
}
