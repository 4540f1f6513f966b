/*
 * Drives the UI from app state. Init subscribes to the StateManager; each state change then hides
 * the current page and shows the one mapped to the new state. A scene change hides and drops every
 * page and popup. Pages and popups are built lazily on the canvases named "Canvas" and
 * "CanvasPopup" the first time one is shown, so after a scene change the next ShowPage rebuilds
 * them in the new scene.
 */
using UnityEngine;

namespace DraleNor
{
    public class UiManager : UiElementControllerBase, IUiManager, IService
    {
        Enumerators.Page _currentPage;

        private GameObject _canvas;

        private GameObject _canvasPopup;

        public Enumerators.Page PageStat { get; set; }

        private Enumerators.AppState _appState;

        /// <summary>
        /// The ?? operator tests the C# reference, not Unity's destroyed-object check, so a canvas
        /// from an unloaded scene would stay cached. ChangeScene clears both fields so the next
        /// read finds the new scene's canvases.
        /// </summary>
        public GameObject Canvas => _canvas ?? (_canvas = GameObject.Find("Canvas"));

        public GameObject CanvasPopup => _canvasPopup ?? (_canvasPopup = GameObject.Find("CanvasPopup"));

        /// <summary>
        /// Does not call base.Init, since no pages exist yet. Returns without subscribing when the
        /// IStateManager is not a StateManager.
        /// </summary>
        public override void Init()
        {
            StateManager stateManager = AppManager.Get<IStateManager>() as StateManager;

            if (stateManager == null) return;
            stateManager.OnStateChange += ChangeState;
            stateManager.OnSceneChange += ChangeScene;
        }


        private void ChangeState(Enumerators.AppState state)
        {
            _appState = state;

            // No pages are registered at start or after ChangeScene, so there is then nothing to
            // hide.
            if (Elements.Count > 0)
            {
                HidePage(_currentPage);
            }

            //Показываем необходимые страницы в нужной стадии игры
            switch (state)
            {
                case Enumerators.AppState.LOADER:
                    _currentPage = Enumerators.Page.LOADING_PAGE;
                    break;
                case Enumerators.AppState.MAIN:
                    _currentPage = Enumerators.Page.MAIN_MENU_PAGE;
                    break;
                case Enumerators.AppState.CHOOSE_CAR:
                    _currentPage = Enumerators.Page.CHOOSE_CAR_PAGE;
                    break;
                case Enumerators.AppState.START:
                    _currentPage = Enumerators.Page.START_PAGE;
                    break;
                case Enumerators.AppState.GAME:
                    _currentPage = Enumerators.Page.GAME_PAGE;
                    break;
                case Enumerators.AppState.FINISH:
                    _currentPage = Enumerators.Page.FINISH_PAGE;
                    break;
                // ERORR, like NONE, leaves _currentPage unchanged, so the same page is hidden and
                // then shown again.
                case Enumerators.AppState.ERORR:
                    break;
            }

            ShowPage(_currentPage);
        }


        /// <summary>
        /// Leaves the lists and registries empty and forgets both canvases. The next ShowPage or
        /// ShowPopup rebuilds everything.
        /// </summary>
        private void ChangeScene()
        {
            HideAllElementsPopup();
            HideAllElements();
            Elements.Clear();
            ElementsPopup.Clear();

            _canvas = null;
            _canvasPopup = null;
        }

        /// <summary>
        /// Called only while Elements is empty, so Dictionary.Add never meets the same key twice.
        /// </summary>
        private void InitPages(Enumerators.Page elementPage)
        {
            // Pages are added in every state that has a page of its own.
            switch (_appState)
            {
                case Enumerators.AppState.LOADER:
                case Enumerators.AppState.MAIN:
                case Enumerators.AppState.CHOOSE_CAR:
                case Enumerators.AppState.START:
                case Enumerators.AppState.GAME:
                case Enumerators.AppState.FINISH:
                    Elements.Add(Enumerators.Page.MAIN_MENU_PAGE, new MainMenuPage(Canvas));
                    Elements.Add(Enumerators.Page.CHOOSE_CAR_PAGE, new ChooseCarPage(Canvas));
                    Elements.Add(Enumerators.Page.START_PAGE, new StartPage(Canvas));
                    Elements.Add(Enumerators.Page.GAME_PAGE, new GamePage(Canvas));
                    Elements.Add(Enumerators.Page.FINISH_PAGE, new FinishPage(Canvas));
                    Elements.Add(Enumerators.Page.LOADING_PAGE, new LoadingPage(Canvas));
                    break;
            }

            PageStat = elementPage;

            base.Init();

            // Popups are built here only on first use or after a scene change has cleared them.
            if (ElementsPopup.Count == 0)
                InitPopup(Enumerators.Popup.NONE);
        }

        /// <summary>
        /// Registers six popups on CanvasPopup and inits each one.
        /// </summary>
        private void InitPopup(Enumerators.Popup elementPopup)
        {
            ElementsPopup.Add(Enumerators.Popup.COLORS, new PalitraColor(CanvasPopup));
            ElementsPopup.Add(Enumerators.Popup.STICKER, new StikerPopup(CanvasPopup));
            ElementsPopup.Add(Enumerators.Popup.SUBSTITITION_DISC, new SubstitutionDiscPopup(CanvasPopup));
            ElementsPopup.Add(Enumerators.Popup.FINISH_POPUP, new FinishPopup(CanvasPopup));
            ElementsPopup.Add(Enumerators.Popup.DISPLAY_SCAN_POPUP, new DisplayScanPopup(CanvasPopup));
            ElementsPopup.Add(Enumerators.Popup.GAS_POPUP, new GasPopup(CanvasPopup));


            base.InitPopup();
        }

        public void FixedUpdate()
        {
        }

        public IUiElement ShowPage(Enumerators.Page uiPage)
        {
            // Hiding everything first leaves exactly the requested page active.
            HideAllElements();

            if (Elements.Count == 0)
            {
                InitPages(uiPage);
            }

            return ShowElement(uiPage);
        }

        /// <summary>
        /// Unlike ShowPage, this leaves other popups shown, and showing a popup that is already
        /// open lists it a second time.
        /// </summary>
        public IUiElement ShowPopup(Enumerators.Popup uiPopup)
        {
            if (ElementsPopup.Count == 0)
            {
                InitPopup(uiPopup);
            }

            return ShowElementPopup(uiPopup);
        }

        public void HidePage(Enumerators.Page uiPage)
        {
            HideElement(uiPage);
        }

        public void HidePopup(Enumerators.Popup uiPopup)
        {
            HideElementPopup(uiPopup);
        }

        public void HideAllPopup()
        {
            HideAllElementPopup();
        }


        /// <summary>
        /// Indexes the registry directly, so this throws KeyNotFoundException before the first
        /// ShowPage or after ChangeScene. An is-pattern at the call site, as in ClickPoint, checks
        /// only the type.
        /// </summary>
        public IUiElement Get(Enumerators.Page uiPage)
        {
            return Elements[uiPage];
        }

        public IUiElement Get(Enumerators.Popup uiPopup)
        {
            return ElementsPopup[uiPopup];
        }

        /// <summary>
        /// Returns the live dictionary, so callers see later registrations and clears.
        /// </summary>
        public System.Collections.Generic.Dictionary<Enumerators.Page, IUiElement> ElementsPage()
        {
            return Elements;
        }

        /// <summary>
        /// Resets every registered popup, shown or not. ResetPage does the same for pages.
        /// </summary>
        public void ResetPopup()
        {
            foreach (var element in ElementsPopup.Values)
            {
                element.Reset();
            }
        }

        public void ResetPage()
        {
            foreach (var element in Elements.Values)
            {
                element.Reset();
            }
        }
    }
}
