/*
 * Sets up free three-axis movement for a navigating entity, steered toward a settable point and
 * weighted toward a horizontal plane through the origin.
 */
using CitiesEngine;
using FixedMath;
using CitiesEngine.Compilers;
using CitiesEngine.Animators;

[ValidGameModes()]
public class DCFlightNavigationDecorator : DCNavigationDecorator
{
    protected CSteerForPoint steerPoint;
    protected CSteerForPlanes steerPlanes;

    public DCFlightNavigationDecorator(
        CGameEntity toDecorate
    ) : base(toDecorate) {}

    /// <summary>
    /// Reads and writes the point-steering goal directly.
    /// </summary>
    public FixVector3 Target {
        get {
            return steerPoint.Point;
        } set {
            steerPoint.Point = value;
        }
    }

    public bool ArrivedAtTarget {
        get {
            return steerPoint.ReportedArrival;
        }
    }

    public override void LoadFromBlueprint(CBlueprint bp)
    {
        // The base load runs first; the steering setup below works on its Vehicle.
        base.LoadFromBlueprint(bp);
        Vehicle.allowX = true;
        Vehicle.allowY = true;
        Vehicle.allowZ = true;

        steerPoint = new CSteerForPoint(Vehicle);
        steerPoint.weight = 1.AsFix64();
        steerPoint.maxAngle = 70.AsFix64();

        steerPlanes = new CSteerForPlanes(Vehicle);
        steerPlanes.weight = 2.AsFix64();
        // The plane has an upward normal through the origin, and its weight of 2 is twice that of
        // the point steering.
        steerPlanes.planes.Add(new UnityEngine.Plane(UnityEngine.Vector3.up, UnityEngine.Vector3.zero));
    }
}
