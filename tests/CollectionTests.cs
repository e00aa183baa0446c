/*
 * Checks the pooling and container helpers and one converter on their own, after an engine reset.
 * The pools hand out and take back objects; the CacheList removes an item by moving its last
 * element into the gap; the FloatBuffer overwrites its oldest slot and averages over its full
 * capacity. The mode flags expand to mode-type bits, and the Fix64 converter maps strings and
 * numbers.
 */
using System.Collections.Generic;
using System.ComponentModel;
using CPools;
using FixedMath;
using UnityEngine;
using Xunit;

public class CollectionTests
{
	public CollectionTests()
	{
		Engine.Reset();
	}

	[Fact]
	public void GameObjectPoolRetrievesGrowsAndRestores()
	{
		GameObject prefab = new GameObject("Bullet");
		GameObject parent = new GameObject("Pool");
		parent.layer = 5;
		// The pool pre-creates one instance under the parent, and the layer check below shows that
		// handed-out instances take the parent's layer 5.
		CGameObjectPool pool = new CGameObjectPool(prefab, parent, 1, true, true);
		Assert.Equal(1, parent.transform.childCount);
		GameObject a = pool.Retrieve();
		Assert.True(a.activeSelf);
		Assert.Equal(5, a.layer);
		GameObject b = pool.Retrieve();
		// Retrieving a second object while the first is still out grows the pool to two.
		Assert.Equal(2, pool.Size);
		Assert.NotSame(a, b);
		pool.Restore(a);
		Assert.False(a.activeSelf);
		Assert.Same(parent.transform, a.transform.parent);
		pool.Restore(b);
		// Restoring an object the pool did not create throws.
		Assert.Throws<System.Exception>(() => pool.Restore(new GameObject("Stranger")));
		// Retrieving a component that the prefab lacks throws.
		Assert.Throws<System.Exception>(() => new CGameObjectPool(prefab, parent, 1, false).Retrieve<Camera>());
	}

	[Fact]
	public void CollectionPoolsHandOutAndTakeBack()
	{
		ListPool<int> lists = new ListPool<int>(1, false);
		List<int> list = lists.Retrieve();
		list.Add(3);
		// With its only list out, this pool of one throws on a second retrieve.
		Assert.Throws<System.Exception>(() => lists.Retrieve());
		lists.Restore(list);
		// A restored collection comes back cleared.
		Assert.Empty(lists.Retrieve());

		HashSetPool<int> sets = new HashSetPool<int>(0, true);
		HashSet<int> set = sets.Retrieve();
		set.Add(1);
		sets.Restore(set);
		// Starting from zero, this pool still hands out a set.
		Assert.Empty(sets.Retrieve());
	}

	[Fact]
	public void CacheListSwapRemovesAndEnumerates()
	{
		CacheList<string> list = new CacheList<string>(2, 2);
		list.Add("a");
		list.Add("b");
		list.Add("c");
		// Three items overflow the initial capacity of 2, and the list grows to 4.
		Assert.Equal(4, list.Capacity);
		Assert.True(list.Remove("a"));
		// Remove moves the last item, c, into the freed slot 0, so the order becomes c, b.
		Assert.Equal(new[] { "c", "b" }, new List<string>(list));
		Assert.Equal("b", list.Pop());
		// With one item left, index 1 is out of range.
		Assert.Throws<System.IndexOutOfRangeException>(() => list.RemoveAt(1));
	}

	[Fact]
	public void RingBufferOverwritesOldestAndAverages()
	{
		FloatBuffer buffer = new FloatBuffer(3);
		buffer.Add(1f);
		buffer.Add(2f);
		// The average divides by the capacity, not by the count: (1 + 2 + 0) / 3 = 1.
		Assert.Equal(1f, buffer.Average());
		buffer.Add(3f);
		buffer.Add(10f);
		Assert.Equal(10f, buffer[0]);
		// The fourth add overwrote slot 0, the oldest: 10 + 2 + 3 = 15.
		Assert.Equal(15f, buffer.Total());
		Assert.Throws<System.NotSupportedException>(() => new FloatBuffer(0));
	}

	[Fact]
	public void ModeFlagsMapToModeBits()
	{
		int mask = DCModeFlagsUtil.ConvertToModeFlagMask(DCModeFlags.Combat | DCModeFlags.Town);
		// Combat expands to four mode types and Town to one, ORed into a single mask.
		Assert.Equal((1 << (int)DCModeType.AttackerCombat) | (1 << (int)DCModeType.DefenderCombat) | (1 << (int)DCModeType.DefenderTutorial) | (1 << (int)DCModeType.Replay) | (1 << (int)DCModeType.Town), mask);
		Assert.Equal(1 << (int)DCModeType.Outpost, DCModeFlagsUtil.ConvertToModeFlagMask(DCModeFlags.Outpost));
	}

	[Fact]
	public void Fix64ConvertsToAndFromStringsAndNumbers()
	{
		Fix64TypeConverter converter = new Fix64TypeConverter();
		Fix64 half = (Fix64)converter.ConvertFrom(null, System.Globalization.CultureInfo.InvariantCulture, "0.5");
		Assert.Equal((Fix64)0.5f, half);
		// With a null context and culture, the converter also takes a long.
		Assert.Equal((Fix64)3, (Fix64)converter.ConvertFrom(null, null, 3L));
		Assert.Equal(2.5f, (float)converter.ConvertTo(null, null, (Fix64)2.5f, typeof(float)));
		Assert.True(converter.CanConvertFrom(null, typeof(decimal)));
		Assert.False(converter.CanConvertFrom(null, typeof(Vector3)));
	}
}
