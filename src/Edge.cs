/*
 * An undirected segment between two fixed-point 3D points. Equality accepts the points in either
 * order, and the hash is symmetric to match.
 */
using System;
using FixedMath;

public struct Edge
{
	public Edge(FixVector3 pointA, FixVector3 pointB)
	{
		this.pointA = pointA;
		this.pointB = pointB;
	}
	
	public FixVector3 pointA;
	public FixVector3 pointB;

	public static bool operator == (Edge a, Edge b){ return a.Equals(b); }
	public static bool operator != (Edge a, Edge b){ return !a.Equals(b); }
	public override bool Equals( object other )
	{
		if(!(other is Edge))
		{
			return false;
		}
		Edge realOther = (Edge)other;
		bool forwards = pointA == realOther.pointA && pointB == realOther.pointB ;
		bool backwards = pointA == realOther.pointB && pointB == realOther.pointA ;
		return forwards || backwards;
	}
	public override int GetHashCode()
	{
		// XOR gives the same value for (A,B) and (B,A), so equal edges hash alike. An edge whose
		// two points are equal hashes to 0.
		return pointA.GetHashCode() ^ pointB.GetHashCode() ;
	}
	public override string ToString( )
	{
		return string.Format("[Edge] pointA = {0}, pointB = {1}", pointA, pointB);
	}
}
