/*
 * Init must run before Show. It instantiates the Sticker_Popup prefab, wires its buttons through
 * ButtonStiker objects and sets them to scale 0.1. Show pauses the active car's RepairsThird and
 * grows the buttons on a repeating timer. Hide unpauses, stops that timer, zeroes the scales and
 * deactivates both the page and the group.
 */
using static DraleNor.Enumerators;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DraleNor
{
    /// <summary>
    /// Sticker panel with one button per Stiker value except NONE. A choice is sent to the active
    /// tool and then the panel closes.
    /// </summary>
    public class StikerPopup: IUiElement
    {
        private readonly Transform _canvasTransform;
        private Transform _page;
        private GameObject _prefabs;
        private List<Transform> _buttonStiker;
        private Transform _groupButtonStiker;

        public StikerPopup(GameObject canvas)
        {
            _canvasTransform = canvas.transform;

            _buttonStiker = new List<Transform>();
        }

        public GameObject Prefabs
        {
            // Cached after the first successful load; a null result is retried on the next access.
            get { return _prefabs ?? (_prefabs = GetResources("UI/Popup/Sticker_Popup")); }
        }

        public void Init()
        {
            _page = GameObject.Instantiate(Prefabs).transform;
            _page.SetParent(_canvasTransform, false);

            int i = 0;
            _groupButtonStiker = _page.Find("Sticker_Popup");
            foreach (Stiker st in Enum.GetValues(typeof(Stiker)))
            {
                // NONE has no button and i is not advanced for it, so the children map to the
                // remaining values in Enum.GetValues order.
                if (st == Stiker.NONE) continue;
                // With NONE skipped, the group needs one child for each remaining Stiker value, or
                // GetChild fails.
                Button butt = _groupButtonStiker.GetChild(i).gameObject.GetComponent<Button>();
                butt.onClick.AddListener(new ButtonStiker(st, this).SetStiker);
                i++;
                _buttonStiker.Add(butt.transform);
            }

            foreach (Transform item in _buttonStiker)
            {
                // From 0.1, the first grow takes about 18 ticks of 0.05 to reach full size.
                item.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            }

            _page.gameObject.SetActive(false);
            _groupButtonStiker.gameObject.SetActive(false);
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
            AppManager.GameManager.GetGameCarActiv().RepairsThird.IsPause = true;
            _groupButtonStiker.gameObject.SetActive(true);
            // Repeats every 0.001 s until ShowScale stops it at scale 1.
            AppManager.TimerManager.AddTimer(ShowScale, new object[0], 0.001f, true);
        }

        private void ShowScale(object[] p)
        {
            // All buttons share one scale, so checking the first is enough.
            if (_buttonStiker[0].localScale.x < 1)
            {
                foreach (Transform item in _buttonStiker)
                {
                    item.localScale = item.localScale + new Vector3(0.05f, 0.05f, 0.05f);
                }
            }
            else
            {
                AppManager.TimerManager.StopTimer(ShowScale);
            }
        }

        public void Hide()
        {
            // Unpausing here also covers closing through a sticker choice, since ButtonStiker ends
            // with Hide.
            AppManager.GameManager.GetGameCarActiv().RepairsThird.IsPause = false;
            AppManager.TimerManager.StopTimer(ShowScale);

            foreach (Transform item in _buttonStiker)
            {
                // A zero scale makes each later grow take about 20 ticks.
                item.localScale = new Vector3(0, 0, 0);
            }

            _page.gameObject.SetActive(false);
            _groupButtonStiker.gameObject.SetActive(false);
        }
    }

    public class ButtonStiker
    {
        private Stiker _stik;
        private StikerPopup _stikerPopup;

        public ButtonStiker(Stiker stik, StikerPopup stikerPopup)
        {
            _stik = stik;
            _stikerPopup = stikerPopup;
        }

        public void SetStiker()
        {
            AppManager.SoundManager.PlaySound(SoundCode.CLICK_2, false, 0.5f);

            // The tool receives the sticker while RepairsThird is still paused; Hide follows and
            // unpauses it.
            AppManager.GameManager.GetGameCarActiv().RepairsThird.ActiveTool.SelectContent(_stik);
            _stikerPopup.Hide();
        }
    }
}
