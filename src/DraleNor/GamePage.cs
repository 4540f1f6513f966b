/*
 * Runs the repair screen: Init finds the back and next buttons, two backgrounds, three groups of
 * tool buttons and one OK marker for each first- and second-stage tool. SetActiveTools switches
 * the visible tool group, background and animator flag for a repair stage. ConmlictQuest marks one
 * tool done by disabling its click component and showing its marker, and Reset undoes this. The
 * next button calls the game manager's NextState after a two-second delay, and the back button
 * destroys the game and returns to car selection. Third-stage tools open one of three popups and
 * forward the choice to the active car.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Utilites;

namespace DraleNor
{
    public class GamePage : IUiElement
    {
        private readonly Transform _canvasTransform;
        private Transform _page;
        private GameObject _prefabs;
        private Animator _animator;
        private ControllTools _controllTools;
        private List<GameObject> _toolFirst;
        private List<GameObject> _toolSecond;
        private List<GameObject> _toolThird;
        private List<PointButton> _buttonThird;
        public Button _back;
        public Button _next;
        /// <summary>
        /// Maps each first- and second-stage tool name to its OK marker. ConmlictQuest indexes this
        /// dictionary directly, so its tool argument must be one of these eight keys or the lookup
        /// throws.
        /// </summary>
        private Dictionary<string, GameObject> _objectscomplict;
        private static Dictionary<string, int> ht;

        public GamePage(GameObject canvas)
        {
            _canvasTransform = canvas.transform;
            _toolFirst = new List<GameObject>();
            _toolSecond = new List<GameObject>();
            _toolThird = new List<GameObject>();
            _buttonThird = new List<PointButton>();
        }

        public Transform PageTransform {
            get {
                return _page;
            }
        }

        /// <summary>
        /// Set once in Init. SetActiveTools swaps which of the two backgrounds is enabled for each
        /// stage.
        /// </summary>
        public Image BackgroundImage1 {
            get;private set;
        }

        public Image BackgroundImage2 {
            get; private set;
        }

        /// <summary>
        /// Loaded on first read and then cached. A failed load leaves the cache null, so the next
        /// read retries.
        /// </summary>
        public GameObject Prefabs
        {
            get
            {
                return _prefabs == null
                    ? _prefabs = GetResources(@"UI/Page/GamePage")
                    : _prefabs;
            }
        }

        public void Init()
        {
            _page = GameObject.Instantiate(Prefabs).transform;
            _page.SetParent(_canvasTransform, false);
            // ControllTools and Animator are read from the page root, so the prefab root must
            // carry both components.
            _controllTools = _page.GetComponent<ControllTools>();

            _animator = _page.GetComponent<Animator>();

            // Both buttons sit one level below a wrapper of the same name, hence the doubled path.
            _back = _page.Find("Button_Back/Button_Back").GetComponent<Button>();
            _next = _page.Find("Button_Next/Button_Next").GetComponent<Button>();

            BackgroundImage1 = _page.Find("Background_1").GetComponent<Image>();
            BackgroundImage2 = _page.Find("Background_2").GetComponent<Image>();
            // The page starts on the first background, with the next button hidden until
            // OnActivButtonNext turns it on.
            BackgroundImage2.enabled = false;
            _next.gameObject.SetActive(false);

            _back.onClick.AddListener(() => OnBack());
            _next.onClick.AddListener(() => OnNext());

            // List order defines the indices ConmlictQuest uses. The first group holds tools 1, 2,
            // 3 and 5 at indices 0 to 3, and the second group holds tools 1 to 4.
            _toolFirst.Add(_page.Find("Scen_1/Background_button_tool_1/Tool_Button_1_1").gameObject);
            _toolFirst.Add(_page.Find("Scen_1/Background_button_tool_2/Tool_Button_2_1").gameObject);
            _toolFirst.Add(_page.Find("Scen_1/Background_button_tool_3/Tool_Button_3_1").gameObject);
            _toolFirst.Add(_page.Find("Scen_1/Background_button_tool_5/Tool_Button_5_1").gameObject);

            _toolSecond.Add(_page.Find("Scen_2/Background_button_tool_1/Tool_Button_1_2").gameObject);
            _toolSecond.Add(_page.Find("Scen_2/Background_button_tool_2/Tool_Button_2_2").gameObject);
            _toolSecond.Add(_page.Find("Scen_2/Background_button_tool_3/Tool_Button_3_2").gameObject);
            _toolSecond.Add(_page.Find("Scen_2/Background_button_tool_4/Tool_Button_4_2").gameObject);

            _toolThird.Add(_page.Find("Scen_3/Background_button_tool_1/Tool_Button_1_3").gameObject);
            _toolThird.Add(_page.Find("Scen_3/Background_button_tool_2/Tool_Button_2_3").gameObject);
            _toolThird.Add(_page.Find("Scen_3/Background_button_tool_3/Tool_Button_3_3").gameObject);

            _objectscomplict = new Dictionary<string, GameObject>()
            {

                {"MOLOTOK", _page.Find("Scen_1/Background_button_tool_1/OK").gameObject },
                {"RAG", _page.Find("Scen_1/Background_button_tool_2/OK").gameObject },
                {"GPL", _page.Find("Scen_1/Background_button_tool_3/OK").gameObject },
                {"GAS", _page.Find("Scen_1/Background_button_tool_5/OK").gameObject },

                {"WRENCH", _page.Find("Scen_2/Background_button_tool_1/OK").gameObject },
                {"SPRAY_WITH_OIL", _page.Find("Scen_2/Background_button_tool_2/OK").gameObject },
                {"METAL_BRUSH", _page.Find("Scen_2/Background_button_tool_3/OK").gameObject },
                {"WIRE", _page.Find("Scen_2/Background_button_tool_4/OK").gameObject },
            };

            // All markers start hidden, and ConmlictQuest reveals them one by one.
            foreach(var i in _objectscomplict.Values)
            {
                i.SetActive(false);
            }

            // The three third-stage buttons are fetched in list order and all feed OnToolThird,
            // which receives the tool enum from the PointButton event.
            for (var i = 0; i < _toolThird.Count; i++)
            {
                _buttonThird.Add(_toolThird[i].GetComponent<PointButton>());
            }
            _buttonThird[0].OnClick += OnToolThird;
            _buttonThird[1].OnClick += OnToolThird;
            _buttonThird[2].OnClick += OnToolThird;

            // The page stays hidden until it is shown, but its tools are made raycast targets here
            // and again on every SetActiveTools call.
            Hide();
            _controllTools.OnRaycastTarget();
        }

        /// <summary>
        /// Shows the popup for the chosen tool after hiding the other two, so at most one of the
        /// three is open through this path. Any other enum value skips the popups but is still
        /// forwarded to the active car.
        /// </summary>
        private void OnToolThird(Enumerators.ToolsThird tool)
        {
            switch (tool)
            {
                case Enumerators.ToolsThird.PAINTING:
                {
                    AppManager.UiManager.HidePopup(Enumerators.Popup.SUBSTITITION_DISC);
                    AppManager.UiManager.HidePopup(Enumerators.Popup.STICKER);
                    AppManager.UiManager.ShowPopup(Enumerators.Popup.COLORS);
                    break;
                }
                case Enumerators.ToolsThird.PAINT_STICKERS:
                {
                    AppManager.UiManager.HidePopup(Enumerators.Popup.SUBSTITITION_DISC);
                    AppManager.UiManager.HidePopup(Enumerators.Popup.COLORS);
                    AppManager.UiManager.ShowPopup(Enumerators.Popup.STICKER);
                    break;
                }
                case Enumerators.ToolsThird.SUBSTITUTION:
                {
                    AppManager.UiManager.HidePopup(Enumerators.Popup.COLORS);
                    AppManager.UiManager.HidePopup(Enumerators.Popup.STICKER);
                    AppManager.UiManager.ShowPopup(Enumerators.Popup.SUBSTITITION_DISC);
                    break;
                }
            }
            AppManager.GameManager.GetGameCarActiv().RepairsThird.ChangeStateTool(tool);
        }

        /// <summary>
        /// The sound plays only when the button changes from hidden to shown, so repeated calls
        /// with true stay silent. Passing false hides the button.
        /// </summary>
        public void OnActivButtonNext(bool isActiv)
        {
            if (isActiv && !_next.gameObject.activeSelf)
            {
                AppManager.SoundManager.PlaySound(Enumerators.SoundCode.BUTTON_NEXT,false,0.5f);
            }
            _next.gameObject.SetActive(isActiv);
        }

        public bool ButtonActiv()
        {
            return _next.gameObject.activeSelf;
        }

        /// <summary>
        /// Clears all scene flags and hides the next button so it cannot be pressed twice. An
        /// interstitial is shown only when leaving the second stage and mc_yManager is set.
        /// </summary>
        private void OnNext()
        {
            _animator.SetBool("isScen1", false);
            _animator.SetBool("isScen2", false);
            _animator.SetBool("isScen3", false);
            
            AppManager.SoundManager.PlaySound(Enumerators.SoundCode.CLICK_1,false,0.5f);
            _next.gameObject.SetActive(false);
            switch (AppManager.GameManager.Get().GetGameCarActiv().StateRepair)
            {
                case Enumerators.StateRepair.START: {
                    break;
                }
                case Enumerators.StateRepair.First: {
                    break;
                }
                case Enumerators.StateRepair.Second: {
                    if(Main.Instance.mc_yManager==null)
                        break;
                    YManager.InterstitialShow();
                    break;
                }
                case Enumerators.StateRepair.Third: {
                    break;
                }
                case Enumerators.StateRepair.Finish: {
                    break;
                }
            }
            // The state change is deferred two seconds through PauseState, while the popups close
            // at once.
            AppManager.GameManager.Get().GetGameCarActiv().OffAnimatoinRepairFirst();
            AppManager.TimerManager.AddTimer(PauseState, new object[0], 2f, false);
            AppManager.UiManager.HideAllPopup();
        }

        /// <summary>
        /// Called after the two-second delay set in OnNext.
        /// </summary>
        private void PauseState(params object[] p)
        {
            AppManager.GameManager.Get().NextState();
        }

        /// <summary>
        /// Each stage case shows its own tool group and hides the other two, and only the second
        /// stage uses the second background. Finish hides every group, switches the app to the
        /// FINISH state and opens the finish popup. START has no case, so only the raycast call
        /// runs.
        /// </summary>
        public void SetActiveTools(Enumerators.StateRepair repair)
        {
            _controllTools.OnRaycastTarget();
            switch (repair)
            {
                case Enumerators.StateRepair.First:
                {
                    SetActivTools(_toolFirst, repair, true);
                    SetActivTools(_toolSecond, repair, false);
                    SetActivTools(_toolThird, repair, false);
                    BackgroundImage1.enabled = true;
                    BackgroundImage2.enabled = false;
                    _animator.SetBool("isScen1", true);

                    break;
                }
                case Enumerators.StateRepair.Second:
                {
                    SetActivTools(_toolFirst, repair, false);
                    SetActivTools(_toolSecond, repair, true);
                    SetActivTools(_toolThird, repair, false);
                    BackgroundImage1.enabled = false;
                    BackgroundImage2.enabled = true;
                    _animator.SetBool("isScen1", false);
                    _animator.SetBool("isScen3", false);
                    _animator.SetBool("isScen2", true);
                    break;
                }
                case Enumerators.StateRepair.Third:
                {
                    SetActivTools(_toolFirst, repair, false);
                    SetActivTools(_toolSecond, repair, false);
                    SetActivTools(_toolThird, repair, true);
                    BackgroundImage1.enabled = true;
                    BackgroundImage2.enabled = false;
                    _animator.SetBool("isScen1", false);
                    _animator.SetBool("isScen2", false);
                    _animator.SetBool("isScen3", true);
                    break;
                }
                case Enumerators.StateRepair.Finish:{
                    SetActivTools(_toolFirst, repair, false);
                    SetActivTools(_toolSecond, repair, false);
                    SetActivTools(_toolThird, repair, false);
                    _animator.SetBool("isScen1", false);
                    _animator.SetBool("isScen2", false);
                    _animator.SetBool("isScen3", false);
                    AppManager.StateManager.ChangeApplicationState(Enumerators.AppState.FINISH);
                    AppManager.UiManager.ShowPopup(Enumerators.Popup.FINISH_POPUP);
                    break;
                }
            }
        }

        /// <summary>
        /// Shows or hides each tool together with its parent holder, which for the first two groups
        /// also holds the tool's OK marker. When second-stage tools are shown, their
        /// ClickTool.Start is called again each time.
        /// </summary>
        private void SetActivTools(List<GameObject> tools, Enumerators.StateRepair repair,bool isActiv = false)
        {
            foreach (var tool in tools)
            {
                tool.SetActive(isActiv);
                tool.transform.parent.gameObject.SetActive(isActiv);

                if (isActiv)
                {
                    switch (repair)
                    {
                        case Enumerators.StateRepair.Second:
                        {
                            tool.GetComponent<ClickTool>().Start();
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Ignored while QuestManager.isWorking is set, as it is while the wire scan popup is open.
        /// Otherwise clears the scene flags, shows an interstitial at once if mc_yManager is set,
        /// and leaves the game after 0.3 seconds.
        /// </summary>
        private void OnBack()
        {
            if (AppManager.QuestManager.isWorking)
            {
                return;
            }
            _animator.SetBool("isScen1", false);
            _animator.SetBool("isScen2", false);
            _animator.SetBool("isScen3", false);
            AppManager.TimerManager.AddTimer(TimerPauseHide, new object[0], 0.3f, false);
            if(Main.Instance.mc_yManager==null)
                return;
            YManager.InterstitialShow();
        }

        /// <summary>
        /// Destroys the running game before switching the app state to car selection, then starts
        /// BACKGROUND_1.
        /// </summary>
        private void TimerPauseHide(params object[] p)
        {
            AppManager.SoundManager.PlaySound(Enumerators.SoundCode.CLICK_1,false,0.5f);
            AppManager.GameManager.Get().DistroyGame();
            AppManager.StateManager.ChangeApplicationState(Enumerators.AppState.CHOOSE_CAR);
            AppManager.SoundManager.PlaySound(Enumerators.SoundCode.BACKGROUND_1,true,0.3f);
        }

        public GameObject GetResources(string path)
        {
            return Resources.Load(path) as GameObject;
        }

        public void Update()
        {
        }

        /// <summary>
        /// Undoes every ConmlictQuest call by re-enabling the click components of the first two
        /// tool groups and hiding all OK markers. Third-stage tools are left as they are.
        /// </summary>
        public void Reset()
        {
            foreach (var i in _toolFirst)
            {
                i.GetComponent<ClickPoint>().enabled = true;
            }
            foreach (var i in _toolSecond)
            {
                i.GetComponent<ClickTool>().enabled = true;
            }
            foreach (var i in _objectscomplict.Values)
            {
                i.SetActive(false);
            }
        }

        public void Show()
        {
            _page.gameObject.SetActive(true);
        }


        public void Hide()
        {
            _page.gameObject.SetActive(false);
        }

        /// <summary>
        /// Disables clicking on the named tool so it cannot be used again, then shows its OK
        /// marker. The switch indices must match the list order built in Init; for example, GAS
        /// disables _toolFirst[3], the Background_button_tool_5 button.
        /// </summary>
        public void ConmlictQuest(string tool)
        {
            switch (tool)
            {
                case "MOLOTOK": {
                    _toolFirst[0].GetComponent<ClickPoint>().enabled = false;
                    break;
                }
                case "RAG":
                {
                    _toolFirst[1].GetComponent<ClickPoint>().enabled = false;
                    break;
                }
                case "GPL":
                {
                    _toolFirst[2].GetComponent<ClickPoint>().enabled = false;
                    break;
                }
                case "GAS":
                {
                    _toolFirst[3].GetComponent<ClickPoint>().enabled = false;
                    break;
                }
                case "WRENCH":
                {
                    _toolSecond[0].GetComponent<ClickTool>().enabled = false;
                    break;
                }
                case "SPRAY_WITH_OIL":
                {
                    _toolSecond[1].GetComponent<ClickTool>().enabled = false;
                    break;
                }
                case "METAL_BRUSH":
                {
                    _toolSecond[2].GetComponent<ClickTool>().enabled = false;
                    break;
                }
                case "WIRE":
                {
                    _toolSecond[3].GetComponent<ClickTool>().enabled = false;
                    break;
                }
            }
            _objectscomplict[tool].SetActive(true);
        }
    }
}
