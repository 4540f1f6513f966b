using UnityEngine;

namespace Utilites.TimerControlling
{
    /// <summary>
    /// Counts scaled frame time. Each time `time` has passed it calls the handler with its
    /// parameters: a looping timer goes on until stopped, a one-shot finishes after its call and a
    /// counted one after `count` calls. TimerManager drops a finished timer on its next pass.
    /// </summary>
    public class Timer
    {
        public OnTimerHandler _handler;
        public int idTimer;
        public bool finished;

        private readonly object[] _parameters;
        private readonly float _time;
        private readonly bool _loop;
        private int _count;
        private float _elapsed;

        public Timer(OnTimerHandler handler, object[] parameters, float time, int id, bool loop)
        {
            _handler = handler;
            _parameters = parameters;
            _time = time;
            idTimer = id;
            _loop = loop;
            _count = 1;
        }

        public Timer(OnTimerHandler handler, object[] parameters, float time, bool loop) : this(handler, parameters, time, 0, loop)
        {
        }

        public Timer(OnTimerHandler handler, object[] parameters, float time, int count) : this(handler, parameters, time, 0, false)
        {
            _count = count;
        }

        public void Update()
        {
            _elapsed += Time.deltaTime;
            if (_elapsed < _time)
            {
                return;
            }

            _elapsed -= _time;
            _count--;
            finished = !_loop && _count <= 0;
            _handler(_parameters);
        }
    }
}
