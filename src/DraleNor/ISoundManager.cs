/*
 * Declares a contract for playing, querying and stopping sounds by code.
 */
using UnityEngine;

namespace DraleNor
{
    public interface ISoundManager
    {
        /// <summary>
        /// Defaults: no looping, volume 1.
        /// </summary>
        void PlaySound(Enumerators.SoundCode soundCode, bool isLoop = false, float volume = 1f);
        bool IsPlaySound(Enumerators.SoundCode soundCode);
        void StopSound(Enumerators.SoundCode soundCode);
        void StopLoopSound(Enumerators.SoundCode soundCode);
    }
}
