/*
 * Per-point bit flags packed into one byte: four connection directions in the low bits, then
 * joint, joint-candidate and obstacle markers, filling all eight bits.
 */
namespace PELTELOR.ElreVia.CFCEditor
{
	using System;
	using PELTELOR.ElreVia.CFCObject;

	[Flags]
	internal enum PointFlags : byte
	{
		None = 0,

		ConnectedToTheLeft = 1,
		ConnectedToTheTop = 2,
		ConnectedToTheRight = 4,
		ConnectedToTheBottom = 8,
		/// <summary>
		/// The masks combine direction bits so a single AND can test for any, horizontal or
		/// vertical connection.
		/// </summary>
		ConnectionMask = ConnectedToTheLeft | ConnectedToTheTop | ConnectedToTheRight | ConnectedToTheBottom,
		HorizontalConnectionMask = ConnectedToTheRight | ConnectedToTheLeft,
		VerticalConnectionMask = ConnectedToTheBottom | ConnectedToTheTop,

		Joint = 16,
		JointCandidate = 32,

		Obstacle = 64,
		TempObstacle = 128,
	}
} // namespace PELTELOR.ElreVia.CFCEditor
