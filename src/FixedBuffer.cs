/*
 * Keeps a fixed number of values in a ring, where each Add overwrites the next slot and wraps to
 * 0, so indexes follow storage order.
 */
using System;

public class FixedBuffer<T>
{
    public int Length
    {
        get { return this.buffer.Length; }
    }
    public T this[int i]
    {
        get { return this.buffer[i]; }
    }

    protected T[] buffer;
    protected int index;

    public FixedBuffer(int length)
    {
        if(length <= 0) throw new NotSupportedException("Buffer length must be greater than zero.");

        this.buffer = new T[length];
        this.index = 0;
    }

    public void Add(T item)
    {
        this.buffer[this.index] = item;
        this.index++;
        // With length 3, the fourth Add overwrites slot 0.
        if (this.index >= this.buffer.Length) this.index = 0;
    }
    public void Reset()
    {
        // Clears values but leaves the write position unchanged.
        for (int i = 0; i < this.buffer.Length; i++)
            this.buffer[i] = default(T);
    }
}
