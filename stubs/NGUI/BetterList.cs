// Stand-in for NGUI's BetterList<T>: a growable array list with an exposed buffer and size.
using System;
using System.Collections.Generic;

public class BetterList<T>
{
    public T[] buffer;
    public int size;
    public IEqualityComparer<T> comparer;

    public T this[int a_index]
    {
        get { return buffer[a_index]; }
        set { buffer[a_index] = value; }
    }

    public IEnumerator<T> GetEnumerator()
    {
        for (int i = 0; i < size; ++i)
        {
            yield return buffer[i];
        }
    }

    private IEqualityComparer<T> Comparer
    {
        get { return comparer ?? EqualityComparer<T>.Default; }
    }

    private void Grow()
    {
        int capacity = buffer == null ? 32 : Math.Max(buffer.Length << 1, 32);
        Array.Resize(ref buffer, capacity);
    }

    public void Add(T a_item)
    {
        if (buffer == null || size == buffer.Length)
        {
            Grow();
        }
        buffer[size++] = a_item;
    }

    public void Insert(int a_index, T a_item)
    {
        if (a_index < 0 || a_index >= size)
        {
            Add(a_item);
            return;
        }
        if (size == buffer.Length)
        {
            Grow();
        }
        Array.Copy(buffer, a_index, buffer, a_index + 1, size - a_index);
        buffer[a_index] = a_item;
        ++size;
    }

    public int IndexOf(T a_item)
    {
        IEqualityComparer<T> cmp = Comparer;
        for (int i = 0; i < size; ++i)
        {
            if (cmp.Equals(buffer[i], a_item))
            {
                return i;
            }
        }
        return -1;
    }

    public bool Contains(T a_item)
    {
        return IndexOf(a_item) >= 0;
    }

    public bool Remove(T a_item)
    {
        int index = IndexOf(a_item);
        if (index < 0)
        {
            return false;
        }
        RemoveAt(index);
        return true;
    }

    public void RemoveAt(int a_index)
    {
        if (a_index < 0 || a_index >= size)
        {
            return;
        }
        --size;
        Array.Copy(buffer, a_index + 1, buffer, a_index, size - a_index);
        buffer[size] = default(T);
    }

    public T Pop()
    {
        if (size == 0)
        {
            return default(T);
        }
        T item = buffer[--size];
        buffer[size] = default(T);
        return item;
    }

    public void Clear()
    {
        if (buffer != null)
        {
            // Clearing here also resets the used slots to their default, while NGUI's
            // BetterList.Clear only sets size to zero and leaves the old items in the buffer.
            Array.Clear(buffer, 0, size);
        }
        size = 0;
    }

    public void Release()
    {
        size = 0;
        buffer = null;
    }

    public T[] ToArray()
    {
        T[] result = new T[size];
        if (size > 0)
        {
            Array.Copy(buffer, result, size);
        }
        return result;
    }

    public void Sort(Comparison<T> a_comparison)
    {
        if (size > 1)
        {
            // Array.Sort is not stable, so items that compare equal may change order here, while
            // NGUI's BetterList sorts by swapping neighbours and keeps their order.
            Array.Sort(buffer, 0, size, Comparer<T>.Create(a_comparison));
        }
    }
}
