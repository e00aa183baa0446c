using UnityEngine;

/// <summary>
/// This handles updating a group of dino proxies so that they are synchronized when following a path.
/// This removes the issues with various spawn times of each dino leading to staggering if they just update independently.
/// </summary>
[AddComponentMenu("Dino City/Cutscene/Objects/Dino Proxy Group")]
public class CutsceneDinoProxyGroup : CutsceneObject
{
    //Disabling Default Field Warnings
    #pragma warning disable 0649

    public float elapsedTime = 0f;

    #pragma warning restore 0649

    protected bool update = false;

    protected CutsceneDinoProxy[] dinos;

    /// <summary>
    /// Call this after adding all the dinos to the group, if the dinos need to spawn before the path is followed.
    /// </summary>
    public void StartFollowingPaths()
    {
        update = true;
        elapsedTime = 0f;
        // Collected here rather than on Awake so every dino added to the group before this call is
        // included.
        dinos = GetComponentsInChildren<CutsceneDinoProxy>();
    }

    protected void Update()
    {
        if (update && dinos != null)
        {
            for (int i = 0; i < dinos.Length; i++)
            {
                // All dinos receive the same time, keeping them in step regardless of when each
                // spawned.
                dinos[i].UpdateTime(elapsedTime);
            }
            // Time is advanced after updating, so the first frame places the dinos at the path
            // start.
            elapsedTime += Time.deltaTime;
        }
    }

    protected void OnValidate()
    {
        if (elapsedTime < 0)
        {
            elapsedTime = 0;
        }

        // Editing elapsedTime in the inspector previews every child dino at that time.
        dinos = GetComponentsInChildren<CutsceneDinoProxy>();
        if(dinos != null)
        {
            for (int i = 0; i < dinos.Length; i++)
            {
                dinos[i].UpdateTime(elapsedTime);
            }
        }
    }
}
