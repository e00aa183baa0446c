/*
 * Sorts grid children in ascending order of the InternalSortOrder on their
 * DCUIIdentityProgressCard, so every child must carry that component.
 */
using UnityEngine;
using System.Collections.Generic;

public class DCUICardManagementGrid : UIGrid
{
	protected override void Sort(List<Transform> list)
	{
		list.Sort(SortBySortOrder);		
	}

	protected int SortBySortOrder(Transform a, Transform b)
	{
		DCUIIdentityProgressCard cardA = a.GetComponent<DCUIIdentityProgressCard> ();
		DCUIIdentityProgressCard cardB = b.GetComponent<DCUIIdentityProgressCard> ();
		
		int orderA = cardA.InternalSortOrder;
		int orderB = cardB.InternalSortOrder;
		
		// List.Sort is not stable, so cards with equal orders may swap places.
		if(orderA == orderB)
		{
			return 0;
		}
		
		if(orderA < orderB)
		{
			return -1;
		}
		
		return 1;
	}
}
