/*
 * Shows a gas gauge popup near the pointer, with an arrow that sweeps down while a car handle is
 * being filled. setPump starts a fill from the stored start angle. Update turns the arrow each
 * frame and, once it reaches zero, reports completion through ComplictGas and hides. index counts
 * fills since Init or Reset and shrinks how fast the stored start angle drops, and since that
 * angle is not restored after a fill, later fills begin lower on the gauge.
 */
using static DraleNor.Enumerators;
using UnityEngine;
using UnityEngine.UI;

namespace DraleNor
{
    public class GasPopup : IUiElement
    {
        private readonly Transform _canvasTransform;
        private Transform _page;
        private GameObject _prefabs;
        private RectTransform _arrow;
        /// <summary>
        /// Start angle in Euler degrees that the next setPump applies; it begins at 180 and only
        /// Reset raises it again.
        /// </summary>
        private Vector3 _rotarrow;
        private Transform _displayTransform;
        private Canvas _canvas;
        private CarHandle _handle;
        private int index;

        private bool _isPump;
        public bool IsPump { get { return _isPump; } set { _isPump = value; } }

        public GasPopup(GameObject canvas)
        {
            _canvasTransform = canvas.transform;
        }

        public GameObject Prefabs
        {
            get { return _prefabs ?? (_prefabs = GetResources("UI/Popup/GAS_Popup")); }
        }

        public void Init()
        {
            _page = GameObject.Instantiate(Prefabs).transform;
            _page.SetParent(_canvasTransform, false);
            _arrow = _page.Find("Display/Arrow") as RectTransform;
            _displayTransform = _page.Find("Display");
            if (_arrow != null)
            {
                _rotarrow = new Vector3(0, 0, 180);
            }
            // Starts at 1, so the first setPump makes it 2 and the division in Update never uses
            // zero.
            index = 1;
            _canvas = AppManager.UiManager.Canvas.GetComponent<Canvas>();
            Hide();
        }

        public void Reset()
        {
            index = 1;
            _rotarrow = new Vector3(0, 0, 180);
            _arrow.rotation = Quaternion.Euler(_rotarrow);
        }

        public GameObject GetResources(string path)
        {
            return Resources.Load(path) as GameObject;
        }

        public void setPump(CarHandle handle)
        {
            // A handle under repair is ignored, and any fill already in progress is left
            // untouched.
            if (handle.IsRepair)
            {
                return;
            }

            _arrow.rotation = Quaternion.Euler(_rotarrow);
            _handle = handle;
            _isPump = true;
            index++;
        }

        public void Update()
        {
            // This is the quaternion's z component, sin(angle/2) for a pure z turn: it is 1 at 180
            // degrees and falls to 0 as the arrow reaches 0 degrees.
            if (_arrow.rotation.z > 0)
            {
                if (IsPump)
                {
                    // The stored start angle drops by 0.6/index on each pumping frame, for example
                    // 0.3 degrees with index 2. The arrow itself turns 21 degrees per second,
                    // independent of frame rate.
                    _rotarrow = new Vector3(0, 0, _rotarrow.z - (0.6f / index));
                    _arrow.Rotate(0, 0, Time.deltaTime * -21);
                }
            }
            else
            {
                if (_handle != null)
                {
                    // Once the arrow is at zero, completion waits for an active fill; a handle
                    // left over with IsPump false stays assigned.
                    if (!IsPump)
                    {
                        return;
                    }

                    if (!_handle.IsRepair)
                    {
                        _handle.ComplictGas();
                        Hide();
                        _handle = null;
                        IsPump = false;
                    }
                }
            }
        }

        public void Show()
        {
            Vector2 localpos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvas.transform as RectTransform, Input.mousePosition, _canvas.worldCamera, out localpos);
            // The pointer's screen position is converted to canvas space and back to world space.
            // Subtracting a negative y offset then places the display 55 units higher.
            _displayTransform.position = _canvas.transform.TransformPoint(localpos) - new Vector3(0, -55, 0);
            // The fill sound loops until Hide stops it.
            AppManager.SoundManager.PlaySound(SoundCode.USE_TOOL_GAS, true, 0.8f);
            _page.gameObject.SetActive(true);
        }

        public void Hide()
        {
            AppManager.SoundManager.StopLoopSound(SoundCode.USE_TOOL_GAS);
            _page.gameObject.SetActive(false);
        }
    }
}
