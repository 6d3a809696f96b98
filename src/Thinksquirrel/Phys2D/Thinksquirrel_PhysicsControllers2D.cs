using System;
using System.Linq;
using Thinksquirrel.Phys2D.Internal;
using UnityEngine;

namespace Thinksquirrel.Phys2D
{
	/// <summary>
	/// Specifies the type of gravity.
	/// </summary>
	public enum GravityType
	{	
		/// <summary>
		/// Linear gravity.
		/// </summary>
		Linear = 0,
		
		/// <summary>
		/// Distance squared gravity.
		/// </summary>
		DistanceSquared = 1
	}
	
	
	/// <summary>
	/// Specifies the type of wind.
	/// </summary>
	public enum WindType
	{
		/// <summary>
		/// Constant wind.
		/// </summary>
		Constant = 0,
		
		/// <summary>
		/// Wind from a curve.
		/// </summary>
		Curve = 1
	}
	
	
	/// <summary>
	/// Specifies the type of decay.
	/// </summary>
	public enum DecayMode
	{
		/// <summary>
		/// No decay.
		/// </summary>
		None = 0,
		
		/// <summary>
		/// Decay stepwise.
		/// </summary>
		Step = 1,
		
		/// <summary>
		/// Decay linearly.
		/// </summary>
		Linear = 2,
		
		/// <summary>
		/// Decay as inverse square.
		/// </summary>
		InverseSquare = 3,
		
		/// <summary>
		/// Decay along a curve.
		/// </summary>
		Curve = 4
	}
	
	
	/// <summary>
	/// Specifies the type of force field.
	/// </summary>
	public enum ForceType
	{
		/// <summary>
		/// Radial force field.
		/// </summary>
		Point = 0,
		
		/// <summary>
		/// Linear force field.
		/// </summary>
		Line = 1
	}
	
	/// <summary>
	/// Each member is its own bit, so several controllers can be requested at once:
	/// GravityController | WindController is 1 | 4 = 5. Test membership with a bitwise AND, not
	/// equality. New members need unused powers of two; a value sharing a bit could not be told
	/// apart.
	/// </summary>
	[Flags]
	/// <summary>
	/// Specifies controller types attached to an EffectorGroup2D game object.
	/// </summary>
	public enum ControllerType
	{
		/// <summary>
		/// Add a GravityController2D.
		/// </summary>
		GravityController = 1,
		
		/// <summary>
		/// Add a VelocityLimitController2D.
		/// </summary>
		VelocityLimitController = 1 << 1,
		
		/// <summary>
		/// Add a WindController2D.
		/// </summary>
		WindController = 1 << 2,
		
		/// <summary>
		/// Add a BuoyancyController2D.
		/// </summary>
		BuoyancyController = 1 << 3
	}
}
