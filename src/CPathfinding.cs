/*
 * Wraps an A* pathfinding component that each instance creates under the persistent root, and lets
 * callers mark polygon areas as walkable or blocked. Subclasses supply the grid graphs. Every
 * UpdateArea overload leads into the GraphUpdateShape version, which builds one graph update
 * object and passes it to the A* component.
 */
using UnityEngine;

/**
 * High level interface for easy utilization of pathfinding in SD
 * **/
public abstract class CPathfinding
{
	public abstract void CreateGridGraphs(int[] nodeSizes, bool immediateScan);
	
	protected AstarPath astar = null;
	
	public CPathfinding()
	{
		if(astar == null)
		{
			// CGlobals.Load must have run first; otherwise Persistent_Root is null when the new
			// object is parented below.
			astar = new GameObject("A*").AddComponent<AstarPath>();
			astar.transform.parent = CGlobals.Persistent_Root.transform;
			// Path results are logged only when they are errors.
			astar.logPathResults = PathLog.OnlyErrors;
			astar.showUnwalkableNodes = true;
			astar.limitGraphUpdates = false;
		}
	}
	
	public void DestroyGridGraphs()
	{
		Pathfinding.NavGraph[] graphs = astar.astarData.graphs;
		for(int i = 0; i < graphs.Length; ++i)
		{
			// Null slots in the graph array are skipped.
			if(graphs[i] != null)
				astar.astarData.RemoveGraph(graphs[i]);
		}
	}
	
	public void UpdateArea(FixedMath.FixOrientedBounds obstacleBounds, bool isWalkable)
    {
	  	FixedMath.FixVector3[] wCorners = obstacleBounds.WorldCorners;
               
        Pathfinding.GraphUpdateShape guo = new Pathfinding.GraphUpdateShape();
        guo.convex = true;
        // Only corners 4 to 7 of the eight world corners form the convex outline passed to the
        // graph update.
        guo.points = new UnityEngine.Vector3[] { (UnityEngine.Vector3)wCorners[4], (UnityEngine.Vector3)wCorners[5], (UnityEngine.Vector3)wCorners[6], (UnityEngine.Vector3)wCorners[7] };
        
        UpdateArea(guo, isWalkable);
	}

	/// points must be in clockwise ordering
	public void UpdateArea(UnityEngine.Vector3[] polyPoints, bool convex, bool isWalkable)
    {
        Pathfinding.GraphUpdateShape guo = new Pathfinding.GraphUpdateShape();
        guo.convex = convex;
        guo.points = polyPoints;
        
        UpdateArea(guo, isWalkable);
    }
    
    public void UpdateArea(Pathfinding.GraphUpdateShape shape, bool isWalkable) {
    	// The shape's bounds limit which nodes are considered. The shape then selects the nodes
    	// inside it, and their walkability is set to isWalkable.
    	Pathfinding.GraphUpdateObject guo = new Pathfinding.GraphUpdateObject(shape.GetBounds());
		guo.shape = shape;
        guo.modifyWalkability = true;
        guo.setWalkability = isWalkable;
        astar.UpdateGraphs(guo);
    }
}
