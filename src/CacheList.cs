/*
 * Keeps items in a growable array with a separate count. Removal moves the last item into the
 * hole, so element order is not kept. Growth goes by a fixed step, and enumeration walks the array
 * and count captured when the enumerator is made.
 */
using System;
using System.Collections;
using System.Collections.Generic;

public class CacheList<T> : IEnumerable<T>
{
	private T[] mItems;
    private int mCurCount;
    private int mCapacity;
    /// <summary>
    /// Slots added when Add finds the array full; a value of 0 or less makes Add throw instead of
    /// growing.
    /// </summary>
    private int mExpand;

	public CacheList(int capacity, int expand)
	{
		mItems = new T[capacity];
        mCapacity = capacity;
        mExpand = expand;
	}

    /// <summary>
    /// With the growth step equal to capacity, a list of 8 grows to 16, then 24, then 32.
    /// </summary>
    public CacheList(int capacity)
    {
        mItems = new T[capacity];
        mCapacity = capacity;
        mExpand = capacity;
    }

    /// <summary>
    /// Only the upper bound is checked here; a negative index is rejected by the array access
    /// itself.
    /// </summary>
    public T this[int index]
    {
        get
        {
            if (index >= mCurCount)
            {
                throw new IndexOutOfRangeException();
            }

            return mItems[index];
        }
    }

    public int Count { get { return mCurCount; } }
    public int Capacity { get { return mCapacity; } }
    public int Expand { set { mExpand = value; } get { return mExpand; } }

    /// <summary>
    /// Requests that are smaller or equal are ignored; existing items are copied into the new
    /// array.
    /// </summary>
    public void ExpandCapacityTo(int capacity)
    {
        if (capacity > mCapacity)
        {
            mCapacity = capacity;

            T[] newItems = new T[mCapacity];
            Array.Copy(mItems, newItems, mCurCount);
            mItems = newItems;
        }
    }

    public void Add(T item)
    {
        if (mCurCount == mCapacity)
        {
            if (mExpand > 0)
            {
                mCapacity += mExpand;

                T[] newItems = new T[mCapacity];
                Array.Copy(mItems, newItems, mCurCount);
                mItems = newItems;
            }
            else
            {
                throw new OutOfMemoryException("Capacity has been reached.");
            }
        }

        mItems[mCurCount] = item;
        ++mCurCount;
    }

    /// <summary>
    /// Slots are reset to default so the array no longer holds the removed items; capacity is kept.
    /// </summary>
    public void Clear()
    {
        for (int i = 0; i < mCurCount; ++i)
        {
            mItems[i] = default(T);
        }

        mCurCount = 0;
    }

    public bool Contains(T item)
    {
        for (int i = 0; i < mCurCount; ++i)
        {
            if (mItems[i].Equals(item))
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Removes only the first equal item. Example: [a,b,c] without a becomes [c,b].
    /// </summary>
    public bool Remove(T item)
    {
        for (int i = 0; i < mCurCount; ++i)
        {
            if (mItems[i].Equals(item))
            {
                mItems[i] = mItems[mCurCount - 1];
                mItems[mCurCount - 1] = default(T);
                --mCurCount;

                return true;
            }
        }

        return false;
    }

    public void RemoveAt(int index)
    {
        if (index >= mCurCount)
        {
            throw new IndexOutOfRangeException();
        }

        mItems[index] = mItems[mCurCount - 1];
        mItems[mCurCount - 1] = default(T);
        --mCurCount;
    }

    /// <summary>
    /// Returns default(T) on an empty list, which cannot be told apart from a stored default value.
    /// </summary>
    public T Pop()
    {
        if (mCurCount > 0)
        {
            T item = mItems[mCurCount - 1];
            mItems[mCurCount - 1] = default(T);
            --mCurCount;

            return item;
        }

        return default(T);
    }

    /// <summary>
    /// The enumerator holds the array and count current at this moment; items added afterwards are
    /// not seen, and after a regrowth it keeps reading the old array.
    /// </summary>
    public IEnumerator GetEnumerator()
    {
        return new CacheListEnumerator<T>(mItems, mCurCount);
    }

    IEnumerator<T> IEnumerable<T>.GetEnumerator()
    {
        return new CacheListEnumerator<T>(mItems, mCurCount);
    }
}

public class CacheListEnumerator<T> : IEnumerator<T>
{
    private T[] mItems;
    private int mCursor;
    private int mCount;

    public CacheListEnumerator(T[] items, int count)
    {
        mItems = items;
        mCount = count;
        mCursor = -1;
    }

    public object Current
    {
        get
        {
            if (mCursor < 0 || mCursor == mCount)
            {
                throw new InvalidOperationException();
            }

            return mItems[mCursor];
        }
    }

    T IEnumerator<T>.Current
    {
        get
        {
            if (mCursor < 0 || mCursor == mCount)
            {
                throw new InvalidOperationException();
            }

            return mItems[mCursor];
        }
    }

    public void Dispose()
    {

    }

    /// <summary>
    /// The cursor stops at mCount, so further calls keep returning false; Current throws before the
    /// first call and after the end.
    /// </summary>
    public bool MoveNext()
    {
        if (mCursor < mCount)
        {
            ++mCursor;
        }

        return mCursor != mCount;
    }

    public void Reset()
    {
        mCursor = -1;
    }
}
