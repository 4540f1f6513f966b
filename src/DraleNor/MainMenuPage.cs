/*
 * Builds the main menu from its prefab and wires four buttons: play moves the app to car
 * selection, while rate, home and exit hand off to YManager. Each handler plays a click sound
 * first, and each YManager call is skipped when Main.Instance.mc_yManager is null. The menu starts
 * hidden and is toggled by activating its instance.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DraleNor
{
    public class MainMenuPage : IUiElement
    {
        private readonly Transform _canvasTransform;
        private Transform _page;
        private GameObject _prefabs;
        private Button _play;
        private Button _rat;
        private Button _home;
        private Button _exit;

        public MainMenuPage(GameObject canvas)
        {
            _canvasTransform = canvas.transform;
        }
        public GameObject Prefabs
        {
            get
            {
                // Loaded from Resources on first read and cached afterwards.
                return _prefabs == null
                    ? _prefabs = GetResources(@"UI/Page/MainMenu")
                    : _prefabs;
            }
        }

        public void Init()
        {
            _page = GameObject.Instantiate(Prefabs).transform;
            _page.SetParent(_canvasTransform, false);

            _play = _page.Find("Button_Play").GetComponent<Button>();

            // Unlike Button_Play, these three buttons sit one level below a wrapper of the same
            // name, hence the doubled paths.
            _rat = _page.Find("Button_Rat/Button_Rat").GetComponent<Button>();
            _home = _page.Find("Button_Home/Button_Home").GetComponent<Button>();
            _exit = _page.Find("Button_Exit/Button_Exit").GetComponent<Button>();

            _play.onClick.AddListener(() => OnPlay());
            _rat.onClick.AddListener(() => OnRat());
            _home.onClick.AddListener(() => OnHome());
            _exit.onClick.AddListener(() => OnExit());
			Debug.LogError("xzc");
            Hide();
        }

        private void OnPlay()
        {
            AppManager.SoundManager.PlaySound(Enumerators.SoundCode.CLICK_1,false,0.5f);
            // The state changes before the mc_yManager check, so play still reaches car selection
            // when mc_yManager is null.
            AppManager.StateManager.ChangeApplicationState(Enumerators.AppState.CHOOSE_CAR);
			if (Main.Instance.mc_yManager == null)
					return;
				YManager.InterstitialShow ();
        }
        private void OnRat()
        {
            AppManager.SoundManager.PlaySound(Enumerators.SoundCode.CLICK_1, false, 0.5f);
            // The click sound plays regardless; only the rate request depends on mc_yManager.
            if(Main.Instance.mc_yManager==null)
                return;
            YManager.RateApp();
        }

        private void OnHome()
        {
            AppManager.SoundManager.PlaySound(Enumerators.SoundCode.CLICK_1, false, 0.5f);
            if (Main.Instance.mc_yManager == null)
                return;
            YManager.OpenSite();
        }

        private void OnExit()
        {
            AppManager.SoundManager.PlaySound(Enumerators.SoundCode.CLICK_1, false, 0.5f);
            if (Main.Instance.mc_yManager == null)
                return;
            YManager.AppTryExit();
        }

        
        public GameObject GetResources(string path)
        {
            return Resources.Load(path) as GameObject;
        }

        public void Update()
        {
        }

        public void Reset()
        {
        }

        /// <summary>
        /// Init must have run first, since Show and Hide use the instance Init creates.
        /// </summary>
        public void Show()
        {
            _page.gameObject.SetActive(true);
        }


        public void Hide()
        {
            _page.gameObject.SetActive(false);
        }
    }
}
