/*
 * Pairs an animator name with the integer hash that Unity's Animator.StringToHash computes once,
 * when the object is constructed.
 */
using UnityEngine;

public class
    AnimatorHash
{
    public AnimatorHash(string name)
    {
        _name = name;
        _hash = Animator.StringToHash(name);
    }

    public string Name
    {
        get
        {
            return _name;
        }
    }

    public int Hash
    {
        get
        {
            return _hash;
        }
    }

    private string _name;
    private int _hash;
}
