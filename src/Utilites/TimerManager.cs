/*
 * Keeps a list of Timer objects and ticks them on each Update, removing each one once it reports
 * finished. Timers are added with an id and loop flag, with only a loop flag, or with an iteration
 * count; Timer itself decides timing and callbacks. Stopping matches timers by handler delegate
 * equality, optionally also by id, and removes every match. TimerManager implements IService, so
 * the service locator's Update drives it.
 */
using System.Collections.Generic;
using DraleNor;
using Utilites.TimerControlling;

namespace Utilites
{
    public delegate void OnTimerHandler(object[] parameters);

    public interface ITimeManager
    {
        void AddTimer(OnTimerHandler handler, object[] parameters = null, float time = 1.0f, int id = 0, bool loop = true);
        void AddTimer(OnTimerHandler handler, object[] parameters = null, float time = 1.0f, bool loop = false);

        void AddTimerIteraciy(OnTimerHandler handler, object[] parameters = null, float time = 1.0f, int count = 0);

        void StopTimer(OnTimerHandler handler, int id);
        void StopTimer(OnTimerHandler handler);
        void StopTimerAll();
        bool FindTimer(OnTimerHandler handler);
    }

    public class TimerManager : ITimeManager, IService
    {
        private List<Timer> _timers;
        /// <summary>
        /// A static lock shared by all TimerManager instances. Only Update takes it; adding and
        /// stopping timers do not.
        /// </summary>
        private static object _sync = new object();


        public TimerManager()
        {
            _timers = new List<Timer>();
        }

        public void Init()
        { }

        public void AddTimer(OnTimerHandler handler, object[] parameters = null, float time = 1.0f, int id = 0, bool loop = true)
        {
            _timers.Add(new Timer(handler, parameters, time, id, loop));
        }
        public void AddTimer(OnTimerHandler handler, object[] parameters = null, float time = 1.0f, bool loop = false)
        {
            _timers.Add(new Timer(handler, parameters, time, loop));
        }

        public void AddTimerIteraciy(OnTimerHandler handler, object[] parameters = null, float time = 1.0f, int count = 0)
        {
            _timers.Add(new Timer(handler, parameters, time, count));
        }

        public void StopTimer(OnTimerHandler handler)
        {
            // Walks backward so that RemoveAt does not shift entries still to be visited.
            for (int i = _timers.Count - 1; i >= 0; i--)
            {
                // Delegates are equal when they have the same method and target. Every timer with
                // this handler is removed, whatever its id.
                if (_timers[i]._handler == handler)
                {
                    _timers.RemoveAt(i);
                }
            }
        }

        public bool FindTimer(OnTimerHandler handler)
        {
            // Also matches timers that have finished but that Update has not yet removed.
            for (int i = 0; i < _timers.Count; i++)
            {
                if (_timers[i]._handler == handler)
                {
                    return true;
                }
            }
            return false;
        }

        public void StopTimer(OnTimerHandler handler, int id)
        {
            for (int i = _timers.Count - 1; i >= 0; i--)
            {
                if (_timers[i]._handler == handler && _timers[i].idTimer == id)
                {
                    _timers.RemoveAt(i);
                }
            }
        }

        public void StopTimerAll()
        {
            for (int i = _timers.Count - 1; i >= 0; i--)
            {
                _timers.RemoveAt(i);
            }
        }

        public void Update()
        {
            lock (_sync)
            {
                // Counts down from the starting size, so a timer added during this pass lands at
                // the end and is first ticked on the next Update.
                for (int i = _timers.Count - 1; i > -1; i--)
                {
                    // Handles handlers that stop timers mid-pass. Example: with 3 timers, if index
                    // 2 stops all timers while ticking, the next step sees Count 0 and breaks.
                    if (_timers.Count <= 0) break;

                    // If the list shrank below i, this check skips the slot instead of indexing
                    // past the end.
                    if (i < _timers.Count && i > -1 && _timers[i] != null)
                        if (_timers[i].finished)
                        {
                            _timers.RemoveAt(i);
                        }
                        else
                        {
                            _timers[i].Update();
                        }
                }
            }
        }

        public void FixedUpdate()
        {
        }
    }
}
