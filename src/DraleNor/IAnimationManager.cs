/*
 * Declares one accessor that returns an AnimationManager instance.
 */
using UnityEngine;

namespace DraleNor
{ 

    public interface IAnimationManager
    {
        AnimationManager Get();
    }
}
