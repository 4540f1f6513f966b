/*
 * Builds the wheel-disc picker popup from a prefab and lets the player choose a disc by its
 * picture. Init wires the first N children of the Disc_Popup group, where N is the number of Disc
 * values, each to a ButtonDisc holding the sprite shown on that button at that moment. Show pauses
 * the active car's RepairsThird and grows the buttons on a repeating timer. A choice passes the
 * sprite to the active tool, and then Hide unpauses, shrinks and deactivates everything.
 */
using static DraleNor.Enumerators;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DraleNor
{
    public class SubstitutionDiscPopup: IUiElement
    {
        private readonly Transform _canvasTransform;
        private Transform _page;
        private GameObject _prefabs;
        private List<Transform> _buttonsDisk;
        private Transform _groupButtonDisk;

        public SubstitutionDiscPopup(GameObject canvas)
        {
            _canvasTransform = canvas.transform;
            _buttonsDisk = new List<Transform>();
        }

        public GameObject Prefabs
        {
            get { return _prefabs ?? (_prefabs = GetResources("UI/Popup/Disc_Popup")); }
        }

        public void Init()
        {
            _page = GameObject.Instantiate(Prefabs).transform;
            _page.SetParent(_canvasTransform, false);

            // Recreated here so that a repeated Init does not keep transforms from a previous
            // page.
            _buttonsDisk = new List<Transform>();
            _groupButtonDisk = _page.Find("Disc_Popup");

            // Disc values only set the button count; the tool receives a sprite, not an enum
            // value.
            for (int i = 0; i < Enum.GetValues(typeof(Disc)).Length; i++)
            {
                Button butt = _groupButtonDisk.GetChild(i).gameObject.GetComponent<Button>();
                // The sprite is read once at Init, so changing a button's image later does not
                // change what it selects.
                butt.onClick.AddListener(new ButtonDisc(butt.GetComponent<Image>().sprite, this).SetDisc);
                _buttonsDisk.Add(butt.transform);
            }

            foreach (Transform item in _buttonsDisk)
            {
                // Buttons start at 0 here, so every grow takes about 20 ticks of 0.05 to reach 1.
                item.localScale = new Vector3(0, 0, 0);
            }

            _page.gameObject.SetActive(false);
            _groupButtonDisk.gameObject.SetActive(false);
        }

        public GameObject GetResources(string path)
        {
            return Resources.Load(path) as GameObject;
        }

        public void Update() { }

        public void Reset() { }

        public void Show()
        {
            // The pause is set before the page appears.
            AppManager.GameManager.GetGameCarActiv().RepairsThird.IsPause = true;
            _page.gameObject.SetActive(true);
            _groupButtonDisk.gameObject.SetActive(true);
            AppManager.TimerManager.AddTimer(ShowScale, new object[0], 0.001f, true);
        }

        private void ShowScale(object[] p)
        {
            // Only the first button is checked because all buttons are scaled in step.
            if (_buttonsDisk[0].localScale.x < 1)
            {
                foreach (Transform item in _buttonsDisk)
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
            AppManager.GameManager.GetGameCarActiv().RepairsThird.IsPause = false;
            AppManager.TimerManager.StopTimer(ShowScale);

            foreach (Transform item in _buttonsDisk)
            {
                item.localScale = new Vector3(0, 0, 0);
            }

            _page.gameObject.SetActive(false);
            _groupButtonDisk.gameObject.SetActive(false);
        }
    }

    public class ButtonDisc
    {
        private Sprite _disc;
        private SubstitutionDiscPopup _substitutionDiscPopup;

        public ButtonDisc(Sprite disc, SubstitutionDiscPopup substitutionDiscPopup)
        {
            _disc = disc;
            _substitutionDiscPopup = substitutionDiscPopup;
        }

        public void SetDisc()
        {
            AppManager.SoundManager.PlaySound(SoundCode.CLICK_2, false, 0.5f);
            // The selection reaches the tool before Hide unpauses RepairsThird.
            AppManager.GameManager.GetGameCarActiv().RepairsThird.ActiveTool.SelectContent(_disc);
            _substitutionDiscPopup.Hide();
        }
    }
}
