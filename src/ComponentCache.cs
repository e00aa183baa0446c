/*
 * Pools instances of a template prefab and hands out their component T, keeping two arrays: active
 * items, and deactivated ones ready for reuse. The arrays are built lazily on the first Allocate
 * and grow by doubling. Clear drops them again and destroys every pooled object. Release and
 * ReleaseAll move items back to the available array, reparenting them under the holder when one is
 * set.
 */
using System;
using UnityEngine;

[Serializable]
public class ComponentCache<T> where T : Component
{
    [SerializeField]
    private GameObject _template;
    [SerializeField]
    private Transform _holder;
    [SerializeField]
    private int _capacity = 32;

    public GameObject template { get { return _template; } }

    private T[] mActives;
    private int mActiveCount;

    private T[] mAvailable;
    private int mAvailableCount;

    private bool mIsInit = false;

    public int activeCount { get { return mActiveCount; } }
    public int totalCount { get { return mActiveCount + mAvailableCount; } }

    public delegate void GenericCallback( T item );
    /// <summary>
    /// Raised only for freshly instantiated objects, not for reused ones.
    /// </summary>
    public event GenericCallback instantiateCallback;

    public static ComponentCache<T> Create(GameObject template, Transform holder, int capacity)
    {
        return new ComponentCache<T> {
            _template = template,
            _holder = holder,
            _capacity = capacity
        };
    }

    /// <summary>
    /// SetParent with false keeps local values, so position is a local offset under toParent.
    /// </summary>
    public T Allocate(string name, Transform toParent, Vector3 position)
    {
        var active = AllocateActive();
        if (active != null)
        {
            active.name = name;
            var tr = active.transform;
            tr.SetParent(toParent, false);
            tr.localPosition = position;
        }

        return active;
    }

    public void Clear()
    {
        if (!mIsInit)
            return;

        // The bool cast skips entries whose objects were already destroyed.
        for (int i = 0; i < mActiveCount; i++)
        {
            if ((bool)mActives[i])
                UnityEngine.Object.Destroy(mActives[i].gameObject);
        }

        for (int i = 0; i < mAvailableCount; i++)
        {
            if ((bool)mAvailable[i])
                UnityEngine.Object.Destroy(mAvailable[i].gameObject);
        }

        mActives = null;
        mAvailable = null;
        mActiveCount = 0;
        mAvailableCount = 0;
        mIsInit = false;
    }

    public void Release(T item)
    {
        FreeActive(item);
    }

    /// <summary>
    /// Moves every active item to the available array; this cannot overflow, since both arrays
    /// share one length that bounds the total.
    /// </summary>
    public void ReleaseAll()
    {
        if (!mIsInit)
            return;

        for (int i = 0; i < mActiveCount; i++)
        {
            var obj = mActives[i];

            obj.gameObject.SetActive(false);
            if ((bool)_holder)
                obj.transform.SetParent(_holder, false);

            mAvailable[mAvailableCount] = obj;
            ++mAvailableCount;

            mActives[i] = null;
        }

        mActiveCount = 0;
    }

    private void Init()
    {
        if (mIsInit)
            return;

        mIsInit = true;

        if (_capacity <= 0)
            _capacity = 32;

        mActives = new T[_capacity];
        mAvailable = new T[_capacity];
    }

    /// <summary>
    /// Reuses the most recently freed item first. Growth happens only when nothing is free and the
    /// active array is full, so active plus available never exceeds the array length; with capacity
    /// 32, the 33rd live item doubles both arrays to 64.
    /// </summary>
    private T AllocateActive()
    {
        Init();

        T active;
        if (mAvailableCount == 0)
        {
            if (mActiveCount == mAvailable.Length)
            {
                int newCapacity = mAvailable.Length * 2;

                Array.Resize(ref mActives, newCapacity);
                Array.Resize(ref mAvailable, newCapacity);
            }

            var go = UnityEngine.Object.Instantiate(_template);
            LORNETIAResourceManager.FixInstantiatedObject( go );
            go.SetActive( true );
            active = go.GetComponent<T>();
            if (instantiateCallback != null)
                instantiateCallback(active);
        }
        else
        {
            active = mAvailable[mAvailableCount - 1];
            --mAvailableCount;

            active.gameObject.SetActive(true);
        }

        mActives[mActiveCount] = active;
        ++mActiveCount;

        return active;
    }

    /// <summary>
    /// Swap-removes the item from the active array; an item that is not found, or any call before
    /// the first Allocate, changes nothing.
    /// </summary>
    private void FreeActive(T active)
    {
        if (!mIsInit)
            return;

        for (int i = 0; i < mActiveCount; i++)
        {
            if (mActives[i] == active)
            {
                mActives[i] = mActives[mActiveCount - 1];
                mActives[mActiveCount - 1] = null;
                --mActiveCount;

                mAvailable[mAvailableCount] = active;
                ++mAvailableCount;
                if ((bool)_holder)
                {
                    active.transform.SetParent(_holder, false);
                    // Under an inactive holder the object is left active itself and is hidden
                    // through its parent.
                    if (_holder.gameObject.activeSelf)
                        active.gameObject.SetActive(false);
                }
                else
                {
                    active.gameObject.SetActive(false);
                }

                break;
            }
        }
    }
}
