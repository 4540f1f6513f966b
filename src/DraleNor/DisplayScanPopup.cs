/*
 * Runs a wire-repair popup: each Show picks one of three display variants at random, grows it from
 * a tenth of full scale on a repeating timer and marks the quest as working. Once the red, green
 * and blue wire flags are all true, the attached handle is told the wiring is complete. Closing,
 * by the back button at once or by Hide after a one-second delay, shrinks the display, then
 * deactivates the page and restores the flags and wire images. Init must run before Show.
 */
using UnityEngine;
using UnityEngine.UI;
using Utilites;
using DraleNor;

namespace DraleNor
{
    public class DisplayScanPopup : IUiElement
    {
        private readonly Transform _canvasTransform;
        private Transform _page;
        private Transform _display;
        private Transform _buttonBack;
        private GameObject _prefabs;
        public CarDnoHandle Handle;

        private Button _back;
        private bool _isRed;
        private bool _isGreen;
        private bool _isBlue;
        private GameObject[] _tuchObject;
        private Image[] _wire;
        private Image[] _defectWire;
        private Vector3 _ofPos;
        private Vector3 _atPos;
        public int CountWire;
        

        public DisplayScanPopup(GameObject canvas)
        {
            _canvasTransform = canvas.transform;
            _isRed = false;
            _isGreen = false;
            _isBlue = false;
            _atPos = new Vector3(0f,0f,0f);
            _ofPos = new Vector3(0f,0f,0f);
        }

        

        /// <summary>
        /// Each wire setter stores the flag and then rechecks completion. Setting a flag that is
        /// already true while the other two are true therefore reports completion again.
        /// </summary>
        public bool RedWire
        {
            get { return _isRed; }
            set { _isRed = value;
                ChekComplict();
            }
        }

        public bool GreenWire
        {
            get { return _isGreen; }
            set { _isGreen = value;
                ChekComplict();
            }
        }

        public bool BlueWire
        {
            get { return _isBlue; }
            set { _isBlue = value;
                ChekComplict();
            }
        }

        public GameObject Prefabs
        {
            get
            {
                return _prefabs == null
                    ? _prefabs = GetResources(@"UI/Popup/ScanDisplay_Popup")
                    : _prefabs;
            }
        }

        private void ChekComplict()
        {
            if (_isBlue && _isRed && _isGreen)
            {
                if(Handle==null)
                    return;
                Handle.ComplictWire();
            }
        }

        public void Init()
        {
            _page = GameObject.Instantiate(Prefabs).transform;
            _page.SetParent(_canvasTransform, false);
            GetCustumWire();
            // GetCustumWire must run first so that _display exists. The position of the variant
            // picked here becomes the start point for every later show and hide animation.
            _ofPos = _display.position;
            _page.gameObject.SetActive(false);
        }

        /// <summary>
        /// Hides the previously chosen variant, then picks ScanDisplay_1, _2 or _3, because the int
        /// overload of Random.Range excludes its upper bound 4. It then caches that variant's back
        /// button, touch objects and wire images.
        /// </summary>
        private void GetCustumWire()
        {
            if (_display != null)
            {
                _display.gameObject.SetActive(false);
            }
            _display = _page.Find("ScanDisplay_"+Random.Range(1,4));
            _buttonBack = _display.Find("Back_Button/Back_Button");

            _back = _buttonBack.GetComponent<Button>();
            // Clearing the listeners first keeps a single OnBack handler on the button, even when
            // the same variant is picked again on a later Show.
            _back.onClick.RemoveAllListeners();
            _back.onClick.AddListener(() => OnBack());
            
            _tuchObject = new []{
                _display.Find("Red_1/Image").gameObject,
                _display.Find("Red_2/Image").gameObject,
                _display.Find("Green_1/Image").gameObject,
                _display.Find("Green_2/Image").gameObject,
                _display.Find("Blu_1/Image").gameObject,
                _display.Find("Blu_2/Image").gameObject};

            // Both image arrays are ordered blue, green, red, unlike the red, green, blue order of
            // the touch objects.
            _wire = new[] {
                _display.Find("Blu_Wire").GetComponent<Image>(),
                _display.Find("Green_Wire").GetComponent<Image>(),
                _display.Find("Red_Wire").GetComponent<Image>()};

            _defectWire = new[] {
                _display.Find("Blu_Wire/Blu_Wire_defect").GetComponent<Image>(),
                _display.Find("Green_Wire/Green_Wire_defect").GetComponent<Image>(),
                _display.Find("Red_Wire/Red_Wire_defect").GetComponent<Image>(),
                _display.Find("Blu_Wire/Blu_Wire_defect (1)").GetComponent<Image>(),
                _display.Find("Green_Wire/Green_Wire_defect (1)").GetComponent<Image>(),
                _display.Find("Red_Wire/Red_Wire_defect (1)").GetComponent<Image>()};
            // Every show starts from a tenth of full scale, the size HideScale shrinks back to,
            // with the back button hidden.
            _display.localScale = new Vector3(0.1f, 0.1f,0.1f);
            _buttonBack.localScale = new Vector3(1f,1f,1f);
            _buttonBack.gameObject.SetActive(false);
            CountWire = 0;


        }

        private void OnBack()
        {
            AppManager.TimerManager.AddTimer(HideScale, new object[0], 1f/1000, true);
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

        public void SetAtPos(Vector3 pos)
        {
            // Records the target and moves the display there at once.
            _atPos = pos;
            _display.position = _atPos;
        }

        public void Show()
        {
            GetCustumWire();
            _display.gameObject.SetActive(true);
            _page.gameObject.SetActive(true);
            // While this flag is true the game page's back button is ignored. HideScale clears it
            // once the popup has fully closed.
            AppManager.QuestManager.isWorking = true;
            AppManager.TimerManager.AddTimer(ShowScale, new object[0], 1f/1000, true);
        }


        public void Hide()
        {
            // Defers the shrink through a one-second timer registered with the false flag.
            // TimeHide then starts the same repeating shrink that the back button uses.
            AppManager.TimerManager.AddTimer(TimeHide, new object[0], 1f, false);
        }

        private void TimeHide(params object[] p)
        {
            AppManager.TimerManager.AddTimer(HideScale, new object[0], 1f/1000, true);
        }

        private void ShowScale(params object[] p)
        {
            // Runs on each timer tick, growing x and y by 1.44 per second of frame time until x
            // reaches 1. At 60 fps each step is about 0.024, so going from 0.1 to 1 takes about 38
            // ticks. The back button's scale grows by the same step.
            if (_display.localScale.x < 1f)
            {
                _display.localScale = _display.localScale +
                                      new Vector3(Time.deltaTime*1.44f, Time.deltaTime*1.44f,0.025f);
                _buttonBack.localScale = _buttonBack.localScale + 
                                         new Vector3(Time.deltaTime * 1.44f, Time.deltaTime * 1.44f, 0.025f);
                // A lerp factor of 0.001 places the display 0.1% of the way from _ofPos to _atPos,
                // and it is the same point on every tick.
                _display.position = Vector3.Lerp(_ofPos,_atPos,0.001f);
            }
            else
            {
                // StopTimer ends the repeating callback. The back button is shown only after
                // growth completes, so it cannot be pressed mid-animation.
                AppManager.TimerManager.StopTimer(ShowScale);
                _buttonBack.gameObject.SetActive(true);
            }
        }

        private void HideScale(params object[] p)
        {
            if (_display.localScale.x > 0.1f)
            {
                _display.localScale = _display.localScale - 
                                      new Vector3(Time.deltaTime * 1.44f, Time.deltaTime * 1.44f, 0.025f);
                _buttonBack.localScale = _buttonBack.localScale -
                                         new Vector3(Time.deltaTime * 1.44f, Time.deltaTime * 1.44f, 0.025f);
                _buttonBack.gameObject.SetActive(false);
                _display.position = Vector3.Lerp(_atPos,_ofPos,0.001f);
            }
            else
            {
                AppManager.TimerManager.StopTimer(HideScale);
                _page.gameObject.SetActive(false);
                // The flags are cleared through the fields rather than the setters, so this reset
                // never triggers a completion check.
                _isRed = false;
                _isGreen = false;
                _isBlue = false;
                foreach (var t in _tuchObject)
                {
                    t.SetActive(true);
                }
                foreach (var t in _defectWire)
                {
                    t.enabled = true;
                }
                foreach (var t in _wire)
                {
                    t.enabled = false;
                }
                AppManager.QuestManager.isWorking = false;
            }
        }
    }
}
