// Stand-in for NGUI's UIDragScrollView (NGUI is absent here): marks an object whose drags would scroll a scroll view (no dragging here).
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
}
