/*
 * Declares per-frame hooks, texture creation, content selection from an untyped parameter and a
 * repair flag.
 */
using UnityEngine;

namespace DraleNor
{
    public interface IObjectScenThird
    {
        void Update ();
        void FixedUpdate ();
        void CreatingTexture();
        void SelectContent(object param);
        bool IsRepair { get; }
    }
}
