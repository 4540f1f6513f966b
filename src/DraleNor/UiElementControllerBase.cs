/*
 * Keeps registries of pages and popups keyed by enum, plus lists of the ones currently shown. Show
 * calls the element's Show and appends it to its list. Hide calls Hide and removes one entry.
 * Update ticks only the listed elements, pages first. Nothing stops an element from being listed
 * twice, and a single Hide then removes only one of the two entries.
 */
using System.Collections.Generic;

namespace DraleNor
{
    public abstract class UiElementControllerBase
    {
        protected Dictionary<Enumerators.Page, IUiElement> Elements = new Dictionary<Enumerators.Page, IUiElement>();
        protected List<IUiElement> ActiveElements = new List<IUiElement>();
        
        protected Dictionary<Enumerators.Popup, IUiElement> ElementsPopup = new Dictionary<Enumerators.Popup, IUiElement>();
        protected List<IUiElement> ActiveElementsPopup = new List<IUiElement>();
        

        protected UiElementControllerBase() { }

        /// <summary>
        /// Inits every registered page, shown or not. InitPopup does the same for popups.
        /// </summary>
        public virtual void Init()
        {
            foreach (var element in Elements.Values)
            {
                element.Init();
            }
        }

        public virtual void InitPopup()
        {
            foreach (var element in ElementsPopup.Values)
            {
                element.Init();
            }
        }

        public virtual void Update()
        {
            // The page list is iterated directly, so a page must not show or hide pages from its
            // own Update.
            foreach (var element in ActiveElements)
            {
                element.Update();
            }
            // A copy, as a popup may hide itself from its own Update.
            foreach (var element in ActiveElementsPopup.ToArray())
            {
                element.Update();
            }
        }

        public IUiElement ShowElement(Enumerators.Page elementPage)
        {
            return ShowElement(elementPage, null);
        }

        /// <summary>
        /// Throws KeyNotFoundException if the page is not registered.
        /// </summary>
        public IUiElement ShowElement(Enumerators.Page elementPage, object data)
        {
            var element = Elements[elementPage];
            element.Show();
            ActiveElements.Add(element);
            return element;
        }


        public IUiElement ShowElementPopup(Enumerators.Popup elementPopup)
        {
            return ShowElementPopup(elementPopup, null);
        }

        public IUiElement ShowElementPopup(Enumerators.Popup elementsPopup, object data)
        {
            var element = ElementsPopup[elementsPopup];
            element.Show();
            ActiveElementsPopup.Add(element);
            return element;
        }

        /// <summary>
        /// Hide is called even if the popup is not shown, and List.Remove then does nothing.
        /// </summary>
        public void HideElementPopup(Enumerators.Popup elementPopup)
        {
            var element = ElementsPopup[elementPopup];
            element.Hide();
            ActiveElementsPopup.Remove(element);
        }

        /// <summary>
        /// Hides each shown popup once, however many times it is listed. Any duplicate entries stay
        /// in the list.
        /// </summary>
        public void HideAllElementPopup()
        {
            foreach (var element in ElementsPopup.Values)
            {
                if (!ActiveElementsPopup.Contains(element)) continue;
                element.Hide();
                ActiveElementsPopup.Remove(element);
            }
        }

        public void HideElement(Enumerators.Page elementPage)
        {
            var element = Elements[elementPage];
            element.Hide();
            ActiveElements.Remove(element);
        }

        /// <summary>
        /// Drains the list from the front, calling Hide once per entry. A popup listed twice is
        /// hidden twice, and the list always ends empty.
        /// </summary>
        public void HideAllElementsPopup()
        {
            while (ActiveElementsPopup.Count != 0)
            {
                var element = ActiveElementsPopup[0];
                element.Hide();
                ActiveElementsPopup.Remove(element);
            }
        }

        public void HideAllElements()
        {
            while (ActiveElements.Count != 0)
            {
                var element = ActiveElements[0];
                element.Hide();
                ActiveElements.Remove(element);
            }
        }
    }
}
