/*
 * Subclasses UIDragScrollView without adding or overriding any members.
 */
using UnityEngine;

public class CUIDragScrollView : UIDragScrollView
{

}
