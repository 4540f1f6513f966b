/*
 * Builds the end-of-round popup from a prefab under the given canvas and drives the return to car
 * selection. Init must run before Show or Hide, since it instantiates the page and looks up the
 * back button, the full-screen front image and the tap button. Pressing back starts the car's
 * FINISH animation, begins a black fade after 1.2 seconds, and after 2.5 seconds tears down the
 * game, switches to the CHOOSE_CAR state and hides the page. Hide also re-enables the button and
 * makes the front image transparent and click-through again, ready for the next round.
 */
using static DraleNor.Enumerators;
using UnityEngine;
using UnityEngine.UI;
using Utilites;

namespace DraleNor
{
    public class FinishPopup: IUiElement
    {
        private readonly Transform _canvasTransform;
        private Transform _page;
        private GameObject _prefabs;
        private Button _back;

        private PointButton _pointButton;
        private Image _frontground;

        public FinishPopup(GameObject canvas)
        {
            _canvasTransform = canvas.transform;
        }

        public GameObject Prefabs
        {
            // The loaded asset is cached after the first access; if loading yields null, the ??
            // retries on the next access.
            get { return _prefabs ?? (_prefabs = GetResources("UI/Popup/FinishPopup")); }
        }

        public void Init()
        {
            _page = GameObject.Instantiate(Prefabs).transform;
            _page.SetParent(_canvasTransform, false);

            _back = _page.Find("Button_Back/Button_Back").GetComponent<Button>();
            _frontground = _page.Find("Frontground").GetComponent<Image>();
            // Turned off at start so the transparent front image does not swallow taps meant for
            // the page.
            _frontground.raycastTarget = false;
            _back.onClick.AddListener(OnBack);

            _pointButton = _page.Find("TuchButton").GetComponent<PointButton>();
            _pointButton.OnCkick += CarFuFu;
            Hide();
        }

        /// <summary>
        /// Tap handler: it plays FUFU_1 only when the active car's level is one of CAR_1 through
        /// CAR_12, and any other level stays silent.
        /// </summary>
        private void CarFuFu()
        {
            switch (AppManager.GameManager.Get().GetGameCarActiv().Level)
            {
                case Level.CAR_1:
                case Level.CAR_2:
                case Level.CAR_3:
                case Level.CAR_4:
                case Level.CAR_5:
                case Level.CAR_6:
                case Level.CAR_7:
                case Level.CAR_8:
                case Level.CAR_9:
                case Level.CAR_10:
                case Level.CAR_11:
                case Level.CAR_12:
                    AppManager.SoundManager.PlaySound(SoundCode.FUFU_1, false, 1f);
                    break;
            }
        }

        private void OnBack()
        {
            AppManager.SoundManager.PlaySound(SoundCode.CLICK_1, false, 0.5f);
            AppManager.GameManager.Get().GetGameCarActiv().AnimationControllCar.StatAnimation = Enumerators.AnimationCar.FINISH;

            // Both timers count from this press, so the fade begins 1.2 s in and the teardown
            // follows 1.3 s after that.
            AppManager.TimerManager.AddTimer(goUseFrontGround, new object[0], 1.2f, false);
            AppManager.TimerManager.AddTimer(OnGarag, new object[0], 2.5f, false);

            // Disabling back and letting the front image catch raycasts blocks a second press, and
            // all other input, until Hide undoes both.
            _back.interactable = false;
            _frontground.raycastTarget = true;
        }

        private void goUseFrontGround(object[] p)
        {
            // This timer is registered with true and is ended by the StopTimer call in
            // UseFrontGround once alpha reaches 1.
            AppManager.TimerManager.AddTimer(UseFrontGround, new object[0], 0.025f, true);
        }

        private void UseFrontGround(object[] p)
        {
            if (_frontground.color.a >= 1)
            {
                AppManager.TimerManager.StopTimer(UseFrontGround);
                return;
            }

            // Each 0.025 s tick adds 0.1 alpha, so starting from 0 the image turns opaque black
            // after roughly ten ticks, about a quarter of a second.
            _frontground.color = new Color(0, 0, 0, _frontground.color.a + 0.1f);
        }

        private void OnGarag(object[] parameters)
        {
            AppManager.GameManager.Get().GetGameCarActiv().SetDefoldTextur();
            AppManager.GameManager.Get().DistroyGame();

            AppManager.StateManager.ChangeApplicationState(AppState.CHOOSE_CAR);
            // Background music restarts as a loop at 0.3 volume once the car-selection state is
            // set.
            AppManager.SoundManager.PlaySound(SoundCode.BACKGROUND_1, true, 0.3f);
            Hide();
        }

        public GameObject GetResources(string path)
        {
            return Resources.Load(path) as GameObject;
        }

        public void Update() { }

        public void Reset() { }

        public void Show()
        {
            _page.gameObject.SetActive(true);
        }

        public void Hide()
        {
            _page.gameObject.SetActive(false);
            _back.interactable = true;
            _frontground.color = new Color(0, 0, 0, 0);
            _frontground.raycastTarget = false;
        }
    }
}
