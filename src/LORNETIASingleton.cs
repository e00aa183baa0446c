/// <summary>
/// Very simple singleton base class, meant to work with MonoBehaviours.
/// Do not call awake in derived classes... use Awake() instead.
/// </summary>
using System;
using UnityEngine;


public class LORNETIASingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// Each closed T has its own static, so LORNETIASingleton&lt;A&gt; and
    /// LORNETIASingleton&lt;B&gt; hold separate instances.
    /// </summary>
    protected static T the_instance;

    public static Transform singletonParent;
    protected static bool creatingInstance = false;

    public LORNETIASingleton()
    {
    }

    /// <summary>
    /// The one and only.
    /// </summary>
    public static T Instance
    {
        // Always creates at runtime when none exists and parents it under the shared object.
        get { return GetInstance(true, typeof(T), true); }
    }

    /// <summary>
    /// Registers this object as the instance if none is set yet.
    /// </summary>
    protected virtual void Awake()
    {
        // A second copy keeps running but is never registered; the first one to wake stays the
        // instance.
        if (the_instance == null)
        {
            the_instance = this as T;
        }
    }

    /// <summary>
    /// Find object, regardless of the state of things. If this is used, at first it'll be null, and finds it or does nothing.
    /// </summary>
    /// <returns>The instance.</returns>
    public static T FindInstance()
    {
        // Never creates, and never runs a search once an instance is set.
        if (the_instance == null)
        {
            the_instance =
                (T)FindObjectOfType(typeof(T));
        }

        return the_instance;
    }

    /// <summary>
    /// Sees if an instance of the child object exists.
    /// </summary>
    /// <param name="forceCreate">If set to <c>true</c> force create.</param>
    /// <param name="typeOverride">Type override.</param>
    /// <param name="moveToParent">If set to <c>true</c> move to parent.</param>
    public static T GetInstance(bool forceCreate = true, Type typeOverride = null, bool moveToParent = true)
    {
        return CreateInstance(forceCreate, typeOverride, moveToParent);
    }

    /// <summary>
    /// Does the child object exist?
    /// </summary>
    /// <value><c>true</c> if has instance; otherwise, <c>false</c>.</value>
    public static bool HasInstance
    {
        get
        {
            return (the_instance != null);
        }
    }

    /// <summary>
    /// Creates an instance and moves it to parent
    /// </summary>
    /// <returns>The instance.</returns>
    /// <param name="forceCreate">If set to <c>true</c> force create.</param>
    /// <param name="typeOverride">Override T with this</param>
    /// <param name="moveToParent">Do u want it to be a child of DontDestroyOnLoad</param>
    public static T CreateInstance(bool forceCreate, Type typeOverride = null, bool moveToParent = true)
    {
        Type use = typeOverride != null ? typeOverride : typeof(T);

        // The lookup also runs in edit mode, so editor code can find a placed instance, but
        // nothing is created unless the game is playing.
        if (the_instance == null)
        {
            // The cast throws InvalidCastException if typeOverride names a type that is not a T.
            the_instance = (T)FindObjectOfType(use);
        }

        if (Application.isPlaying)
        { //YOU CAN ONLY CREATE THINGS AT RUNTIME
            if (the_instance == null && forceCreate)
            {
                //go ahead and create it then
                if (!creatingInstance)
                {
                    // AddComponent runs Awake at once; this flag stops a nested Instance call from
                    // that Awake starting a second creation, which would then return null or the
                    // partly set instance.
                    creatingInstance = true;//don't call objecst in awake
                    Transform parent = null;
                    GameObject parentObj;

                    if (moveToParent)
                    {
                        // The parent is always read and written through the
                        // LORNETIASingleton<MonoBehaviour> closed type, so every T shares one
                        // parent instead of each generic type getting its own static.
                        if (LORNETIASingleton<MonoBehaviour>.singletonParent == null)
                        {
                            //make this parent, far out of the way 
                            parentObj = new GameObject();

                            if (parentObj != null)
                            {
                                parentObj.transform.position = new Vector3(999999f, 999999f, 999999f);
                                parentObj.name = "LORNETIASingletonParent";
                                DontDestroyOnLoad(parentObj);
                                LORNETIASingleton<MonoBehaviour>.singletonParent = parentObj.transform;
                            }
                        }

                        parent = LORNETIASingleton<MonoBehaviour>.singletonParent;
                    }

                    //make a new gameObject now, with the specified component
                    parentObj = new GameObject();

                    if (parentObj != null)
                    {
                        the_instance = (T)parentObj.AddComponent(use);

                        if (parent != null)
                        {
                            parentObj.transform.SetParent(parent);
                        }

                        parentObj.transform.position = new Vector3(999999f, 999999f, 999999f);
                        parentObj.name = "AutomaticallyCreated" + (typeOverride != null ? typeOverride.ToString() : typeof(T).ToString());

                        if (parentObj.transform.parent == null)
                        {
                            // Only an object with no parent gets DontDestroyOnLoad; a child is
                            // kept through its parent, which is already marked.
                            DontDestroyOnLoad(parentObj);
                        }
                    }
                    creatingInstance = false;
                }
            }
        }

        return the_instance;

    }

    /// <summary>
    /// When the object is deleted
    /// </summary>
    public virtual void OnDestroy()
    {
        // Only the registered instance clears the field, so destroying a duplicate leaves it set.
        if (the_instance == this)
        {
            the_instance = null;
        }
    }
}
