/*
 * Declares a UI element: a prefab, path-based resource lookup, and init, update, reset, show and
 * hide.
 */
using UnityEngine;

namespace DraleNor
{
    public interface IUiElement
    {
        GameObject Prefabs { get; }
        void Init();
        GameObject GetResources(string path);
        void Update();
        void Reset();
        void Show();
        void Hide();
    }
}
