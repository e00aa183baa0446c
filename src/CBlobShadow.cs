/*
 * A component that holds a rectangular blob shadow slot in CBlobShadowManager while it is enabled
 * and frees the slot when it is disabled. Start resolves the sprite index and precomputes the
 * half-diagonal length and angle of the size rectangle. OnEnable and OnDisable allocate and free
 * the slot, and the allocated flag keeps those calls paired. All three methods return early until
 * DCGameManager exists and the manager is initialized.
 */
using UnityEngine;

public class CBlobShadow : MonoBehaviour
{
    public const string SpriteName = "Sprite1";

    public Vector2 size = new Vector2(2, 2);
    public byte alpha = 100;

    [HideInInspector] public float diagLength;
    [HideInInspector] public float midToDiagAngle;
    [HideInInspector] public int spriteIndex;
    protected bool allocated = false;

    private static bool Ready
    {
        get { return DCGameManager.Instance != null && CBlobShadowManager.Initialized; }
    }

    protected void Start()
    {
        if (!Ready)
            return;

        spriteIndex = CBlobShadowManager.GetSpriteIndex(SpriteName);
        if (spriteIndex < 0)
        {
            Debug.LogError("Missing blobShadow sprite: " + SpriteName);
            return;
        }

        Vector2 halfSize = size / 2;
        // Angle and length of the half-size diagonal: for size (2, 2), halfSize is (1, 1), so the
        // angle is atan2(1, 1) = π/4 and diagLength is √2 ≈ 1.414.
        midToDiagAngle = Mathf.Atan2(halfSize.x, halfSize.y);
        diagLength = halfSize.magnitude;
    }

    protected void OnEnable()
    {
        if (!Ready)
            return;

        if (!allocated)
        {
            // If allocation fails, allocated stays false, so the next OnEnable tries again and
            // OnDisable does not free a slot it never got.
            allocated = CBlobShadowManager.AllocateBlobShadow(this);
        }
    }

    protected void OnDisable()
    {
        if (!Ready)
            return;

        if (allocated)
        {
            CBlobShadowManager.FreeBlobShadow(this);
            allocated = false;
        }
    }

    protected void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.cyan;

        Vector2 halfSize = size / 2;
        // The gizmo maps the transform's x and y onto the world x–z plane at height 0.
        Vector3 pos = new Vector3(transform.position.x, 0, transform.position.y);
        Vector3 diagCorner = new Vector3(halfSize.x, 0, halfSize.y);

        Gizmos.DrawWireCube(pos, diagCorner);
    }
}
