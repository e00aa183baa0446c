using System.Collections.Generic;
using FixedMath;

// The engine the game is built on: the steering of moving entities (namespace CitiesEngine); its
// other namespaces are opened by decorator files that use nothing in them.
namespace CitiesEngine
{
	/// <summary>
	/// Something that moves by steering: each update the weighted forces of its steerings give its
	/// heading, and it moves at maxSpeed along the axes it is allowed.
	/// </summary>
	public class Vehicle
	{
		public FixVector3 Position;
		public FixVector3 Velocity;
		public Fix64 maxSpeed = Fix64.One;
		public bool allowX = true;
		public bool allowY;
		public bool allowZ = true;
		public readonly List<CSteering> steerings = new List<CSteering>();

		public void Update(Fix64 deltaTime)
		{
			FixVector3 force = FixVector3.zero;
			foreach (CSteering steering in steerings)
			{
				force = force + steering.GetForce() * steering.weight;
			}
			force = new FixVector3(allowX ? force.x : Fix64.Zero, allowY ? force.y : Fix64.Zero, allowZ ? force.z : Fix64.Zero);
			Velocity = force.sqrMagnitude > Fix64.Zero ? force.normalized * maxSpeed : FixVector3.zero;
			Position = Position + Velocity * deltaTime;
		}
	}

	/// <summary>
	/// One steering of a vehicle (it joins the vehicle when made): the force it wants, and its
	/// weight among the others.
	/// </summary>
	public abstract class CSteering
	{
		public Fix64 weight = Fix64.One;
		protected Vehicle vehicle;

		protected CSteering(Vehicle vehicle)
		{
			this.vehicle = vehicle;
			vehicle.steerings.Add(this);
		}

		public abstract FixVector3 GetForce();
	}

	/// <summary>
	/// Steers to a point; within arrivalRadius of it the vehicle has arrived and is no longer
	/// pulled.
	/// </summary>
	public class CSteerForPoint : CSteering
	{
		public FixVector3 Point;
		public Fix64 arrivalRadius = (Fix64)0.1f;
		/// <summary>
		/// The widest turn off the vehicle's heading, in degrees, as the designers set it.
		/// </summary>
		public Fix64 maxAngle = (Fix64)180;

		public CSteerForPoint(Vehicle vehicle) : base(vehicle)
		{
		}

		public bool ReportedArrival
		{
			get { return FixVector3.Distance(vehicle.Position, Point) <= arrivalRadius; }
		}

		public override FixVector3 GetForce()
		{
			return ReportedArrival ? FixVector3.zero : (Point - vehicle.Position).normalized;
		}
	}

	/// <summary>
	/// Keeps the vehicle on the upper side of its planes: below one, it is pushed along the plane's
	/// normal.
	/// </summary>
	public class CSteerForPlanes : CSteering
	{
		public readonly List<UnityEngine.Plane> planes = new List<UnityEngine.Plane>();

		public CSteerForPlanes(Vehicle vehicle) : base(vehicle)
		{
		}

		public override FixVector3 GetForce()
		{
			FixVector3 force = FixVector3.zero;
			foreach (UnityEngine.Plane plane in planes)
			{
				if (plane.GetDistanceToPoint(vehicle.Position) < 0f)
				{
					force = force + (FixVector3)plane.normal;
				}
			}
			return force;
		}
	}
}

namespace CitiesEngine.Compilers
{
}

namespace CitiesEngine.Animators
{
}

namespace CitiesEngine.Engine
{
}
