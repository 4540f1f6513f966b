/*
 * Shows a pressure gauge popup near the pointer for inflating a car's tires, keeping a separate
 * arrow angle for each tire index. setPump jumps the arrow to the stored angle of the handle's
 * tire. Update lowers that angle every frame while pumping and, once the arrow reaches zero,
 * reports completion through ComplictPump and hides. Update and setPump rely on Init having filled
 * the angle list, and on setPump having run so that index is at least 1 before any pumping frame.
 */
using static DraleNor.Enumerators;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DraleNor
{
    public class PSIpopup : IUiElement
    {
        private readonly Transform _canvasTransform;
        private Transform _page;
        private GameObject _prefabs;
        private RectTransform _arrow;
        /// <summary>
        /// One entry per tire, both starting at 180 degrees, so indexTire must be 0 or 1.
        /// </summary>
        private List<Vector3> _rotArrow;
        private Transform _displayTransform;

        private bool _isPump;
        public bool IsPump { get { return _isPump; } set { _isPump = value; } }
        private Canvas _canvas;

        private CarHandle _handle;

        public PSIpopup(GameObject canvas)
        {
            _canvasTransform = canvas.transform;
            _isPump = false;
            _rotArrow = new List<Vector3>();
            // Stays zero until setPump; completion sets it back to zero.
            index = 0;
        }

        public GameObject Prefabs
        {
            get { return _prefabs ?? (_prefabs = GetResources("UI/Popup/PSI_Popup")); }
        }

        public void Init()
        {
            _page = GameObject.Instantiate(Prefabs).transform;
            _page.SetParent(_canvasTransform, false);
            _arrow = _page.Find("Display/Arrow") as RectTransform;
            _displayTransform = _page.Find("Display");
            if (_arrow != null)
            {
                _rotArrow.Add(new Vector3(0, 0, 180));
                _rotArrow.Add(new Vector3(0, 0, 180));
            }
            _canvas = AppManager.UiManager.Canvas.GetComponent<Canvas>();
            Hide();
        }

        public void Reset()
        {
            index = 0;
            // Rebuilt only when the arrow exists, matching Init; the arrow's current rotation is
            // left as it is.
            _rotArrow = new List<Vector3>();
            if (_arrow != null)
            {
                _rotArrow.Add(new Vector3(0, 0, 180));
                _rotArrow.Add(new Vector3(0, 0, 180));
            }
        }

        public GameObject GetResources(string path)
        {
            return Resources.Load(path) as GameObject;
        }

        public void setPump(CarHandle handle)
        {
            if (handle.IsRepair)
            {
                return;
            }

            // Resuming from the stored angle lets a tire continue where its last fill stopped.
            _arrow.rotation = Quaternion.Euler(_rotArrow[handle.indexTire]);
            _handle = handle;
            _isPump = true;
            index++;
        }

        private int index;
        /// <summary>
        /// Static, so Update calls on every instance share this one lock.
        /// </summary>
        static object _sync = new object();

        public void Update()
        {
            lock (_sync)
            {
                // For a z-only turn the quaternion z is positive for angles between 0 and 360, so
                // pumping continues until this tire's angle reaches 0.
                if (_arrow.rotation.z > 0)
                {
                    if (IsPump)
                    {
                        // With index 1, the tire's angle drops 0.5 degrees per frame and the arrow
                        // is set to it directly, so the sweep speed depends on frame rate.
                        _rotArrow[_handle.indexTire] = new Vector3(0, 0, _rotArrow[_handle.indexTire].z - (0.5f / index));
                        _arrow.rotation = Quaternion.Euler(0, 0, _rotArrow[_handle.indexTire].z);
                    }
                }
                else
                {
                    if (_handle != null && !_handle.IsRepair)
                    {
                        _handle.ComplictPump();
                        Hide();
                        _handle = null;
                        IsPump = false;
                        // Resetting index makes the next setPump start again at 1.
                        index = 0;
                    }
                }
            }
        }

        public void Show()
        {
            Vector2 localpos;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvas.transform as RectTransform, Input.mousePosition, _canvas.worldCamera, out localpos);
            _displayTransform.position = _canvas.transform.TransformPoint(localpos) - new Vector3(0, -55, 0);

            AppManager.SoundManager.PlaySound(SoundCode.USE_TOOL_PUMP, true, 0.8f);
            _page.gameObject.SetActive(true);
        }

        public void Hide()
        {
            AppManager.SoundManager.StopLoopSound(SoundCode.USE_TOOL_PUMP);
            _page.gameObject.SetActive(false);
        }
    }
}
