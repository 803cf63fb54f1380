/*
 * Declares one internal contract whose only member, SetLock, takes no arguments and returns
 * nothing.
 */
namespace PELTELOR.ElreVia.DeviceObject.DeviceDescriptionBuilder
{
  internal interface ILockAble
  {
		void SetLock();
  }
}
