/*
 * Declares a single call that loads a scene by its name.
 */
using UnityEngine.SceneManagement;

namespace DraleNor
{
    public interface IScenesManager
    {
        void LoadScen(string nameScene);
    }
}
