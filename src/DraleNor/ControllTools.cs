/*
 * Turns raycastTarget on or off for every Image in ToolObjects, so the tool images start or stop
 * receiving pointer events together.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DraleNor
{
    public class ControllTools : MonoBehaviour
    {
        public Image[] ToolObjects;

        public void OnRaycastTarget()
        {
            foreach (Image obj in ToolObjects)
            {
                obj.raycastTarget = true;
            }
        }

        public void OffRaycastTarget()
        {
            foreach (Image obj in ToolObjects)
            {
                obj.raycastTarget = false;
            }
        }
    }
}
