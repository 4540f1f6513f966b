/*
 * Plain holder that pairs an AudioSource with a SoundCode and a float end time, all settable
 * through properties.
 */
using static DraleNor.Enumerators;
using UnityEngine;

namespace DraleNor
{
    public class SoundObject
    {
        private AudioSource _source;
        private SoundCode _soundCode;
        private float _endTime;

        /// <summary>
        /// Leaves the source null, the code at its default value and the end time at 0.
        /// </summary>
        public SoundObject() { }

        public SoundObject(AudioSource source, SoundCode soundCode, float endTime)
        {
            _source = source;
            _soundCode = soundCode;
            _endTime = endTime;
        }

        public AudioSource Source
        {
            get { return _source; }
            set { _source = value; }
        }

        public SoundCode SoundCode
        {
            get { return _soundCode; }
            set { _soundCode = value; }
        }

        public float EndTime
        {
            get { return _endTime; }
            set { _endTime = value; }
        }
    }
}
