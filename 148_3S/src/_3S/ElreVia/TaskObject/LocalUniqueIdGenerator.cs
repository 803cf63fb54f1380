/*
 * Exposes DefaultUniqueIdGenerator through IUniqueIdGenerator using explicit interface
 * implementations. Each one forwards its arguments and result unchanged to the base method of the
 * same name, so these members are reached only through an IUniqueIdGenerator reference.
 */
using PELTELOR.ElreVia.Core.Objects;

namespace PELTELOR.ElreVia.TaskObject
{
	class LocalUniqueIdGenerator : PELTELOR.ElreVia.Utilities.DefaultUniqueIdGenerator, PELTELOR.ElreVia.Core.Objects.IUniqueIdGenerator
	{
		#region IUniqueIdGenerator Members

		void IUniqueIdGenerator.Reset()
		{
			base.Reset();
		}

		long IUniqueIdGenerator.GetNext(bool bMarkAsUsed)
		{
			return base.GetNext(bMarkAsUsed);
		}

		void IUniqueIdGenerator.Use(long nId)
		{
			base.Use(nId);
		}

		bool IUniqueIdGenerator.IsUsed(long nId)
		{
			return base.IsUsed(nId);
		}

		void IUniqueIdGenerator.RestoreFromString(string st)
		{
			base.RestoreFromString(st);
		}

		string IUniqueIdGenerator.StoreToString()
		{
			return base.StoreToString();
		}

		#endregion
	}
}
