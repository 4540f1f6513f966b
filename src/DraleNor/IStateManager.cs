/*
 * Declares a settable application state plus a change request and parameterless scene and state
 * calls.
 */
using UnityEngine;

namespace DraleNor
{
    public interface IStateManager
    {
        Enumerators.AppState State { get; set; }
        void ChangeApplicationState(Enumerators.AppState appState);
        void SceneChange();
        void StateChange();
    }
}
