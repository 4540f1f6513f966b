/*
 * Turns a pointer press into one of two events, chosen by isActiv: false raises the parameterless
 * OnCkick, which CarButton subscribes to, and true raises OnClick with this button's ToolsThird.
 * Release does nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace  DraleNor
{
    /// <summary>
    /// Точка перемонтажа
    /// </summary>
    public class PointButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        public Enumerators.ToolsThird ToolsThird;
        public event OnbuttonClicks OnClick;

        public event OnbuttonClick OnCkick;

        /// <summary>
        /// Делегат события
        /// </summary>
        public delegate void OnbuttonClicks(Enumerators.ToolsThird tool);
 /// <summary>
        /// Делегат события
        /// </summary>
        public delegate void OnbuttonClick();

        public bool isActiv;
        public void OnPointerDown(PointerEventData eventData)
        {
            if (!isActiv)
            {
                // A press with no subscribers is ignored.
                if (OnCkick != null) OnCkick.Invoke();
            }
            else
            {
                if (OnClick != null) OnClick.Invoke(ToolsThird);
            }
          

        }

        public void OnPointerUp(PointerEventData eventData)
        {
                
        }
    }
}
