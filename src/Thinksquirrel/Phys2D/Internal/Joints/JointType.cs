/*
 * Lists ten internal joint kinds, implicitly numbered zero through nine.
 */
namespace Thinksquirrel.Phys2D.Internal.Joints
{
	
	internal enum JointType
	{
		Angle,
		Hinge,
		Slider,
		Distance,
		Pulley,
		Gear,
		Wheel,
		Weld,
		Friction,
		FixedMouse
	}
}
