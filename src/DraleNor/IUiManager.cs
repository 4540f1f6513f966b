/*
 * Declares a UI manager with two canvas objects and a current page, which shows, hides, fetches
 * and resets elements chosen by page or popup value.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DraleNor
{
    public interface IUiManager
    {
        GameObject Canvas { get; }
        GameObject CanvasPopup { get; }
        Enumerators.Page PageStat { get; set; }

        /// <summary>
        /// Show calls return the element, so callers can act on it directly.
        /// </summary>
        IUiElement ShowPage(Enumerators.Page uiPage);
        IUiElement ShowPopup(Enumerators.Popup uiPopup);
        void HidePage(Enumerators.Page uiPage);
        void HidePopup(Enumerators.Popup uiPopup);
        void HideAllPopup();
        /// <summary>
        /// Only pages are exposed as a whole dictionary.
        /// </summary>
        Dictionary<Enumerators.Page, IUiElement> ElementsPage();
        IUiElement Get(Enumerators.Page page);
        IUiElement Get(Enumerators.Popup popup);
        void ResetPopup();
        void ResetPage();
    }
}
