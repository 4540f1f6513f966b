/*
 * Plays sounds by creating one GameObject with an AudioSource per call under a "SoundContainer"
 * parented to "UICamera", and tracks them in two lists. Init loads every clip from the "Sounds"
 * folder, and GetSound indexes that array by the SoundCode's integer value, so the clip order must
 * match the enum order. PlaySound keeps one tracked background source, at most one looping effect
 * and at most one one-shot source per code. IsPlaySound, StopSound and StopLoopSound search those
 * lists by code.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DraleNor
{
    public class SoundManager : ISoundManager, IService
    {
        public SoundManager()
        {
            _loopSoundList = new  List<SoundObject>();
            _soundList = new List<SoundObject>();
            
            // Needs an object named "UICamera" to exist when AppManager first builds its services.
            _container = new GameObject("SoundContainer").transform;
            _container.SetParent(GameObject.Find("UICamera").transform);
        }

        public void Init()
        {
            // PlaySound needs this to have run, because GetSound reads the array's Length.
            AppManager.LoaderObject.GetAllSoundsInFolder("Sounds", out _allAudioClips);
        }

        public void Update()
        {
        }

        public void FixedUpdate()
        {
        }
        public void PlaySound(Enumerators.SoundCode soundCode, bool isLoop,float volum)
        {
            // The object is named after the code; the loop cleanup below checks these names with
            // GameObject.Find.
            GameObject newSound = new GameObject(soundCode.ToString());
            newSound.transform.parent = _container;

            SoundObject so = new SoundObject();
            so.Source =  newSound.AddComponent<AudioSource>();
            so.Source.clip = GetSound(soundCode);
            so.Source.loop = isLoop;
            so.Source.volume = volum;
            so.SoundCode = soundCode;

            switch (soundCode)
            {
                // The new source replaces the tracked background, and the old one is stopped if it
                // is still playing. Background sources go into neither list.
                case Enumerators.SoundCode.BACKGROUND_1:

                    if (_background != null && _background.isPlaying)
                    {
                        _background.Stop();
                    }
                    _background = so.Source;
                    _background.volume = volum;
                    break;
                case Enumerators.SoundCode.CLICK_1:
                case Enumerators.SoundCode.CLICK_2:
                case Enumerators.SoundCode.CRASH_CAR:
                case Enumerators.SoundCode.BUTTON_NEXT:
                case Enumerators.SoundCode.FUFU_1:
                case Enumerators.SoundCode.FUFU_2:
                case Enumerators.SoundCode.SELECT_CAR:
                case Enumerators.SoundCode.FIXED_CRASH_1:
                case Enumerators.SoundCode.GET_TOOL:
                case Enumerators.SoundCode.USE_MOLOTOK:
                case Enumerators.SoundCode.USE_GPL:
                case Enumerators.SoundCode.USE_RAG:
                case Enumerators.SoundCode.USE_WRENCH:
                    case Enumerators.SoundCode.USE_SPRAY_WITH_OIL:
                    case Enumerators.SoundCode.USE_METAL_BRUSH:
                    case Enumerators.SoundCode.USE_PAINTING:
                    case Enumerators.SoundCode.USE_PAINT_STICKERS:
                    case Enumerators.SoundCode.USE_SUBSTITUTION:

                    // A looping request destroys each tracked loop source that can still be found,
                    // then keeps only the new one, so one looping effect plays at a time. This
                    // group also stops the background, which needs BACKGROUND_1 to have been
                    // played first.
                    if (isLoop)
                    {

                        foreach(SoundObject a in _loopSoundList)
                        {

                            // GameObject.Find returns only active objects and matches by name
                            // alone, so a destroyed or inactive source is skipped.
                            if (a == null || a.Source == null ||
                                !GameObject.Find(a.Source.gameObject.name))
                            {
                                continue;
                            }

                            Object.Destroy(a.Source.gameObject);
                        }

                        _loopSoundList.Clear();
                        _loopSoundList.Add(so);
                        _background.Stop();

                        break;
                    }


                    // A non-looping request destroys and removes earlier one-shots with the same
                    // code before adding the new one. Because every add clears its code first, the
                    // list holds at most one source per code.
                    for (int i = 0;i <  _soundList.Count;i++)
                    {
                        SoundObject a = _soundList[i];
                        
                        if (a.SoundCode != so.SoundCode)
                        {
                            continue;
                        }
                        
                        Object.Destroy(a.Source.gameObject);
                        _soundList.RemoveAt(i);
                    }
                    
                    _soundList.Add(so);
                    break;
                case Enumerators.SoundCode.USE_TOOL_PUMP:
                case Enumerators.SoundCode.USE_TOOL_GAS:
                case Enumerators.SoundCode.USE_WIRE:
                case Enumerators.SoundCode.COMPLICT_WIRE:
                    

                    // This repeats the handling above, except that the background keeps playing
                    // when a loop starts here.
                    if (isLoop)
                    {

                        foreach(SoundObject a in _loopSoundList)
                        {
                            
                            if (a == null || a.Source == null ||
                                !GameObject.Find(a.Source.gameObject.name))
                            {
                                continue;
                            }
                            
                            Object.Destroy(a.Source.gameObject);
                            
                        }
                        
                        _loopSoundList.Clear();
                        _loopSoundList.Add(so);
                        break;
                    }
                    
                    
                    for (int i = 0;i <  _soundList.Count;i++)
                    {
                        SoundObject a = _soundList[i];
                        
                        if (a.SoundCode != so.SoundCode)
                        {
                            continue;
                        }
                        
                        Object.Destroy(a.Source.gameObject);
                        _soundList.RemoveAt(i);
                    }

                    _soundList.Add(so);
                    break;
            }

            // Playback starts for every code. A code outside the listed groups is played but
            // stored in neither list, so the lookup and stop methods cannot reach it.
            so.Source.Play();
        }

        public bool IsPlaySound(Enumerators.SoundCode soundCode)
        {
            foreach (SoundObject a in _soundList)
            {
                if (a.SoundCode != soundCode)
                {
                    continue;
                }
                
                // Returns the playing state of the first entry with this code, or false when none
                // is tracked.
                return a.Source.isPlaying;
            }

            return false;
        }

        public void StopSound(Enumerators.SoundCode soundCode)
        {
            foreach(SoundObject a in _soundList)
            {
                if (a.SoundCode != soundCode || !a.Source.isPlaying)
                {
                    continue;
                }

                a.Source.Stop();
            }
        }

        /// <summary>
        /// Affects only looping sources; one-shots are stopped by StopSound.
        /// </summary>
        public void StopLoopSound(Enumerators.SoundCode soundCode)
        {
            foreach(SoundObject a in _loopSoundList)
            {
                if (a.SoundCode != soundCode || !a.Source.isPlaying)
                {
                    continue;
                }

                a.Source.Stop();
            }
        }



        public AudioClip GetSound(Enumerators.SoundCode soundCode)
        {
            int index = (int) soundCode;

            // An out-of-range code gives a null clip. For example, code 5 with five clips loaded
            // gives index 5 ≥ 5, so null is returned and the source plays nothing.
            if (index < 0 || index >= _allAudioClips.Length)
            {
                return null;
            }

            return _allAudioClips[index];
        }

        /// <summary>
        /// Indexed by (int)SoundCode and filled by Init.
        /// </summary>
        private AudioClip[] _allAudioClips;

        /// <summary>
        /// Holds at most one entry after any looping PlaySound, because the list is cleared before
        /// the add.
        /// </summary>
        private List<SoundObject> _loopSoundList;
        private List<SoundObject> _soundList;

        private Transform _container;

        private AudioSource _background;
    }
}
