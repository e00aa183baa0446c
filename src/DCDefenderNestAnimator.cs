/*
 * Drives Animator triggers on one or more display roots in step with the spawn cycle reported by
 * the nest view decorator. ViewEntityInitialized hashes the trigger names, gathers the scene root
 * (unless it is a prefab) plus one instantiated copy per duplicate entry into mRootData, and
 * subscribes to the decorator's onSpawn and onUpdate. OnEnable starts a coroutine that waits for
 * the animators to settle before firing the initial trigger. onUpdate fires the prep trigger once
 * the time left drops to spawnPrepTime; onSpawn fires spawn (and prep if it was missed) and can
 * hide the roots, then a delayed coroutine shows them again and fires the post trigger.
 */
using UnityEngine;
using System.Collections;

[AddComponentMenu("Dino City/View MonoBehaviour/Defender Nest Animator")]
public class DCDefenderNestAnimator : CViewMonoBehaviour
{
    public Animator animator;

    [Tooltip("This is the object that contains all display.")]
    public GameObject root;

    [Tooltip("Root needs to be instantiated.  This will ignore the animator field.")]
    public bool rootIsPrefab;

    /// <summary>
    /// Parent for duplicates when set; otherwise duplicates go under root's parent, or under the
    /// view entity's object when root is a prefab.
    /// </summary>
    public GameObject rootDefaultSpawnTo;

    [Tooltip("Hide root upon spawn. This will show again after post time.")]
    public bool rootHideOnSpawn = false;

    [Tooltip("Use this to duplicate the root for multiple displays.")]
    public SpawnData[] rootDuplicateInfos;

    [System.Serializable]
    public class SpawnData
    {
        [Tooltip("If true, use the same position as root, and use spawnAnchor's orientation.")]
        public bool orientationOnly = false;

        public Vector3 offset;
        public Vector3 offsetAngles;

        public GameObject spawnAnchor;
    }

    public string triggerSpawnStart = "spawnInitial";

    public string triggerSpawnPrep = "spawnPrep";

    public string triggerSpawn = "spawn";

    public string triggerSpawnPost = "spawnPost";

    [Tooltip("What time to trigger spawnPrep before spawning happens. This will also show the root again.")]
    public float spawnPrepTime = 5.0f;

    [Tooltip("What time to trigger spawnPost after spawning happens.")]
    public float spawnPostTime = 2.0f;

    /// <summary>
    /// Filled in ViewEntityInitialized; triggerSpawnStart has no cached hash and is hashed from its
    /// name when DoSpawnInit fires it.
    /// </summary>
    int AnimHash_SpawnPrep;
    int AnimHash_Spawn;
    int AnimHash_SpawnPost;

    protected struct RootData
    {
        public GameObject root;
        public Animator animator;

        /// <summary>
        /// A missing aAnimator falls back to the first Animator under aRoot; the result can still
        /// be null, and such entries are skipped by AnimatorSetTrigger and counted as ready by
        /// DoSpawnInit.
        /// </summary>
        public RootData(GameObject aRoot, Animator aAnimator)
        {
            root = aRoot;

            if (aAnimator)
            {
                animator = aAnimator;
            }
            else
            {
                animator = root.GetComponentInChildren<Animator>();
            }
        }
    }

    protected RootData[] mRootData;

    protected DCDefenderNestViewDecorator defenderNestViewDeco;

    /// <summary>
    /// Set once OnSpawnUpdate fires prep and cleared by OnSpawn, so prep fires at most once per
    /// spawn cycle.
    /// </summary>
    protected bool mIsSpawnPrepared = false;

    protected Coroutine mSpawnInitialRout;

    #region Events

    protected override void ViewEntityInitialized()
    {
        defenderNestViewDeco = ViewEntity.GetDecorator<DCDefenderNestViewDecorator>();

        AnimHash_SpawnPrep = Animator.StringToHash(triggerSpawnPrep);
        AnimHash_Spawn = Animator.StringToHash(triggerSpawn);
        AnimHash_SpawnPost = Animator.StringToHash(triggerSpawnPost);

        System.Collections.Generic.List<RootData> rootDataList = new System.Collections.Generic.List<RootData>();

        // A prefab root is only a template for duplicates and is never animated itself.
        if (!rootIsPrefab)
        {
            rootDataList.Add(new RootData(root, animator));
        }

        if (rootDuplicateInfos != null && rootDuplicateInfos.Length > 0)
        {
            GameObject parent;

            if (rootDefaultSpawnTo)
            {
                parent = rootDefaultSpawnTo;
            }
            else if(!rootIsPrefab)
            {
                // Assumes root has a parent when root is not a prefab and no default spawn target
                // is set.
                parent = root.transform.parent.gameObject;
            }
            else
            {
                parent = ViewEntity.GameObject;
            }

            for (int i = 0; i < rootDuplicateInfos.Length; ++i)
            {
                SpawnData sData = rootDuplicateInfos[i];

                // Anchored entries that are not orientationOnly spawn under their anchor; every
                // other entry spawns under parent.
                GameObject spawnAt = sData.orientationOnly == false && sData.spawnAnchor ? sData.spawnAnchor : parent;

                if (!spawnAt)
                {
                    Debug.LogWarning("No valid spawn: " + ViewEntity.EntityName);
                    // Stops the whole loop, so later entries get no duplicate either.
                    break;
                }

                GameObject dupRoot = spawnAt.InstantiateAsChild(root);

                if (sData.spawnAnchor)
                {
                    if (sData.orientationOnly)
                    {
                        dupRoot.transform.rotation = sData.spawnAnchor.transform.rotation;
                    }
                    else
                    {
                        // Snaps the copy to the anchor's origin so the offsets below become
                        // relative to the anchor.
                        dupRoot.transform.localPosition = Vector3.zero;
                        dupRoot.transform.localRotation = Quaternion.identity;
                    }
                }

                // Offsets are added after placement, in the local space of the object the copy was
                // spawned under.
                dupRoot.transform.localPosition += sData.offset;
                dupRoot.transform.localEulerAngles += sData.offsetAngles;

                // Passing null makes RootData search the copy's children for its Animator.
                rootDataList.Add(new RootData(dupRoot, null));
            }
        }

        mRootData = rootDataList.ToArray();

        // Subscribed only after mRootData is built so callbacks see the full list; removed again
        // in ViewEntityToBeDestroyed.
        defenderNestViewDeco.onSpawn += OnSpawn;
        defenderNestViewDeco.onUpdate += OnSpawnUpdate;
    }

    protected override void ViewEntityToBeDestroyed(bool immediate)
    {
        if (defenderNestViewDeco != null)
        {
            defenderNestViewDeco.onSpawn -= OnSpawn;
            defenderNestViewDeco.onUpdate -= OnSpawnUpdate;
        }
    }

    void OnEnable()
    {
        if (!string.IsNullOrEmpty(triggerSpawnStart))
        {
            mSpawnInitialRout = StartCoroutine(DoSpawnInit());
        }
    }

    void OnDisable()
    {
        // Re-enabling starts a new DoSpawnInit, so the initial trigger fires again.
        if (mSpawnInitialRout != null)
        {
            StopCoroutine(mSpawnInitialRout);
            mSpawnInitialRout = null;
        }
    }

    #endregion //Events
    #region Functions

    void AnimatorSetTrigger(int triggerHash)
    {
        if (mRootData != null)
        {
            for (int i = 0; i < mRootData.Length; ++i)
            {
                if (mRootData[i].animator)
                {
                    mRootData[i].animator.SetTrigger(triggerHash);
                }
            }
        }
    }

    void AnimatorSetTrigger(string triggerName)
    {
        AnimatorSetTrigger(Animator.StringToHash(triggerName));
    }

    void RootSetActive(bool active)
    {
        if (mRootData != null)
        {
            for (int i = 0; i < mRootData.Length; ++i)
            {
                if (mRootData[i].root)
                {
                    mRootData[i].root.SetActive(active);
                }
            }
        }
    }

    IEnumerator DoSpawnInit()
    {
        //just wait a bit
        yield return null;

        //wait for animators to be ready
        if (mRootData != null)
        {
            int animatorReadyCount = 0;

            // Recounts every frame and exits only once every entry is ready; with an empty array
            // the loop is skipped, and if mRootData is still null here the trigger reaches no
            // animator.
            while (animatorReadyCount < mRootData.Length)
            {
                animatorReadyCount = 0;

                for (int i = 0; i < mRootData.Length; ++i)
                {
                    if (!mRootData[i].animator || (mRootData[i].animator.isInitialized && !mRootData[i].animator.IsInTransition(0)))
                        animatorReadyCount++;
                }

                yield return null;
            }
        }

        //do spawn init
        AnimatorSetTrigger(triggerSpawnStart);

        mSpawnInitialRout = null;
    }

    void OnSpawn()
    {
        //do spawn prep if we never happened
        if (!mIsSpawnPrepared && !string.IsNullOrEmpty(triggerSpawnPrep))
        {
            AnimatorSetTrigger(AnimHash_SpawnPrep);
        }

        mIsSpawnPrepared = false;

        if (rootHideOnSpawn)
        {
            RootSetActive(false);
        }

        //do spawn
        if (!string.IsNullOrEmpty(triggerSpawn))
        {
            AnimatorSetTrigger(AnimHash_Spawn);
        }

        // The coroutine is not stored, so two spawns within spawnPostTime each run their own post
        // step.
        StartCoroutine(DoSpawnPost());
    }

    void OnSpawnUpdate(FixedMath.Fix64 timeLeft)
    {
        // Example: spawnPrepTime 5 and timeLeft 4.8 fire prep once; a later update at 4.0 does
        // nothing until OnSpawn clears the flag.
        float fTimeLeft = (float)timeLeft;

        //prepare for spawn
        bool doSpawnPrep = fTimeLeft <= spawnPrepTime;
        if (doSpawnPrep && !mIsSpawnPrepared)
        {
            mIsSpawnPrepared = true;

            if (!string.IsNullOrEmpty(triggerSpawnPrep))
            {
                AnimatorSetTrigger(AnimHash_SpawnPrep);
            }
        }
    }

    IEnumerator DoSpawnPost()
    {
        // WaitForSeconds counts scaled time, so the delay stretches or pauses with Time.timeScale.
        yield return new WaitForSeconds(spawnPostTime);

        //end of spawning, post spawn
        if (rootHideOnSpawn)
        {
            // Re-shows the roots hidden in OnSpawn under the same setting.
            RootSetActive(true);
        }

        //do spawn post
        if (!string.IsNullOrEmpty(triggerSpawnPost))
        {
            AnimatorSetTrigger(AnimHash_SpawnPost);
        }
    }

    #endregion //Functions
}
