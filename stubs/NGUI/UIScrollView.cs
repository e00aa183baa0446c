// Stand-in for NGUI's UIScrollView (NGUI is absent here): only the type that drag-scroll components point at; nothing scrolls here.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
}
