/*
 * Holds the application state and raises events when the state or scene changes.
 * ChangeApplicationState stores the new state and then fires OnStateChange with it. Init and the
 * State setter store a value without notifying anyone. SceneChange only fires OnSceneChange.
 */
namespace DraleNor
{
    public class StateManager : IStateManager, IService
    {
        public delegate void StateChanged(Enumerators.AppState state);

        public delegate void SceneChanged();

        public event StateChanged OnStateChange;

        public event SceneChanged OnSceneChange;
        
        public Enumerators.AppState State
        {
            get { return _state; }
            set
            {

                _state = value;

            }
        }

        private Enumerators.AppState _state;

        public void Init()
        {
            _state = Enumerators.AppState.MAIN;
          
        }

        public void ChangeApplicationState(Enumerators.AppState appState)
        {
            _state = appState;
            StateChange();
        }

        public void StateChange()
        {
            // The null check skips the call when no listeners are attached.
            if (OnStateChange != null)
            {
                OnStateChange.Invoke(_state);
            }
        }

        public void SceneChange()
        {
            if (OnSceneChange != null)
            {
                OnSceneChange.Invoke();
            }
        }

        public void Update()
        {
            
        }

        public void FixedUpdate()
        {
        }
    }
}
