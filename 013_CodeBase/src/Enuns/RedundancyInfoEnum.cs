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
		Invalid
	}
}
