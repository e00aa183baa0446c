using System;
using System.Collections.Generic;
using UnityEngine;

public static class MonoExtensions
{
	/// <summary>
	/// Takes the target list and cleans or adds entries such that it is a byte to byte match with the target list.
	/// </summary>
    public static void IntersectWith<T>(this List<T> list, List<T> other)
    {
        list.IntersectWith(other, null, null);
    }
    /// <summary>
    /// Makes list hold the same multiset as other: unmatched entries are removed from the end, then
    /// leftovers of other are appended. Kept entries keep their order; duplicates are matched one
    /// for one, by Equals.
    /// </summary>
    public static void IntersectWith<T>(this List<T> list, List<T> other, Action<T> onAdd, Action<T> onRemove)
    {
        var toModify = new List<T>(other);

        // remove any in that aren't in other
        for (int i = list.Count - 1; i >= 0; i--)
        {
            var elem = list[i];
            int foundIndex = toModify.IndexOf(elem);
            if (foundIndex >= 0)
            {
                toModify.RemoveAt(foundIndex);
            }
            else
            {
                if (onRemove != null)
                    onRemove(list[i]);
                list.RemoveAt(i);
            }
        }

        // go through anything left in other, it hasn't been matched to target list
        for (int i = 0; i < toModify.Count; i++)
        {
            var elem = toModify[i];
            if (onAdd != null)
                onAdd(elem);
            list.Add(elem);
        }
    }

    public static void AddRange<T>(this List<T> list, List<T> listToAdd, Predicate<T> predicate)
    {
        for (int i = 0; i < listToAdd.Count; i++)
        {
            if (predicate(listToAdd[i]))
                list.Add(listToAdd[i]);
        }
    }

    /// <summary>
    /// Ordinal char-by-char comparison with no culture rules; an empty value always matches.
    /// </summary>
    public static bool StartsWithSimple(this string self, string value)
    {
	    int num = 0;
	    int length = value.Length;
	    if (self.Length < length)
	    {
		    return false;
	    }

	    for (;;)
	    {
		    if (num >= length)
		    {
                return true;
		    }
		    if ( self[ num ] != value[ num ] )
		    {
                return false;
		    }
		    num++;
        }
    }

    /// <summary>
    /// Compares from the last char backwards; an empty value always matches.
    /// </summary>
    public static bool EndsWithSimple(this string self, string value)
    {
	    int length = value.Length;
	    int length2 = self.Length;
	    if (length2 < length)
	    {
		    return false;
	    }
	    for (int i = 0; i < length; i++)
	    {
		    char c = self[length2 - 1 - i];
		    char c2 = value[length - 1 - i];
		    if (c != c2)
		    {
			    return false;
		    }
	    }

	    return true;
    }
}
