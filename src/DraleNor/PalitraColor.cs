/*
 * Builds the color picker popup from a prefab and ties each of its buttons to one Colors value.
 * Init wires child i of the Colors_Popup group to the i-th value from Enum.GetValues, each through
 * a ButtonColor that holds the color resolved at that moment. Show pauses the active car's
 * RepairsThird and grows the buttons with a repeating timer. Picking a color hides the popup,
 * which unpauses and shrinks the buttons, and then passes the color to the active tool.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;
using static DraleNor.Enumerators;

namespace DraleNor
{
    public class PalitraColor: IUiElement
    {
        private readonly Transform _canvasTransform;
        private Transform _page;
        private GameObject _prefabs;
        private Transform _groupButtonColor;
        private List<Transform> _buttonsColor;

        /// <summary>
        /// Fixed RGB values for each enum member, all fully opaque.
        /// </summary>
        private Dictionary<Enumerators.Colors, Color32> _color32s;

        public PalitraColor(GameObject canvas)
        {
            _canvasTransform = canvas.transform;
            _buttonsColor = new List<Transform>();

            _color32s = new Dictionary<Colors, Color32>()
            {
                { Enumerators.Colors.COLOR_1, new Color32(207, 17, 17, 255)},
                { Enumerators.Colors.COLOR_2, new Color32(0, 216, 235, 255)},
                { Enumerators.Colors.COLOR_3, new Color32(255, 38, 172, 255)},
                { Enumerators.Colors.COLOR_4, new Color32(68, 83, 179, 255)},
                { Enumerators.Colors.COLOR_5, new Color32(175, 214, 0, 255)},
                { Enumerators.Colors.COLOR_6, new Color32(77, 144, 45, 255)},
                { Enumerators.Colors.COLOR_7, new Color32(235, 202, 202, 255)},
                { Enumerators.Colors.COLOR_8, new Color32(48, 124, 255, 255)},
                { Enumerators.Colors.COLOR_9, new Color32(181, 107, 255, 255)},
                { Enumerators.Colors.COLOR_10, new Color32(26, 175, 255, 255)},
                { Enumerators.Colors.COLOR_11, new Color32(255, 84, 246, 255)},
                { Enumerators.Colors.COLOR_12, new Color32(255, 102, 0, 255)}
            };
        }

        public GameObject Prefabs
        {
            get { return _prefabs ?? (_prefabs = GetResources("UI/Popup/Colors_Popup")); }
        }

        public Color GeColor(Colors color)
        {
            // Members without an entry fall back to white, so any enum value still gets a usable
            // button.
            if (_color32s.ContainsKey(color))
            {
                return _color32s[color];
            }
            return Color.white;
        }

        public void Init()
        {
            _page = GameObject.Instantiate(Prefabs).transform;
            _page.SetParent(_canvasTransform, false);

            int i = 0;
            _groupButtonColor = _page.Find("Colors_Popup");

            // Child order under the group must follow Enum.GetValues order, which sorts by
            // underlying value. There must also be at least as many children as enum members, or
            // GetChild fails.
            foreach (Colors col in Enum.GetValues(typeof(Colors)))
            {
                Button butt = _groupButtonColor.GetChild(i).gameObject.GetComponent<Button>();
                butt.onClick.AddListener(new ButtonColor(col, this).SetColor);
                i++;
                _buttonsColor.Add(butt.transform);
            }

            foreach (Transform item in _buttonsColor)
            {
                // Starting at 0.1 means the first grow needs about 18 ticks of 0.05 to reach 1.
                item.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            }

            _page.gameObject.SetActive(false);
            // The group starts inactive as well; Show turns it on.
            _groupButtonColor.gameObject.SetActive(false);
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
            _groupButtonColor.gameObject.SetActive(true);
            // Ticks every 0.001 s; ShowScale stops the timer once the first button reaches scale
            // 1.
            AppManager.TimerManager.AddTimer(ShowScale, new object[0], 0.001f, true);
        }

        private void ShowScale(object[] p)
        {
            // Only the first button is checked because Init, ShowScale and Hide scale all buttons
            // together.
            if (_buttonsColor[0].localScale.x < 1)
            {
                foreach (Transform item in _buttonsColor)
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

            foreach (Transform item in _buttonsColor)
            {
                // After Hide the scale is 0, so later grows take about 20 ticks instead of 18.
                item.localScale = new Vector3(0, 0, 0);
            }

            _page.gameObject.SetActive(false);
        }
    }

    public class ButtonColor
    {
        private Color _color;
        private PalitraColor _palitraColor;

        /// <summary>
        /// The color is looked up once here and kept for the life of the button.
        /// </summary>
        public ButtonColor(Colors colors, PalitraColor palitraColor)
        {
            _color = palitraColor.GeColor(colors);
            _palitraColor = palitraColor;
        }

        public void SetColor()
        {
            AppManager.SoundManager.PlaySound(SoundCode.CLICK_2, false, 0.5f);

            // Hide runs first, so RepairsThird is unpaused before the tool receives the color.
            _palitraColor.Hide();
            AppManager.GameManager.GetGameCarActiv().RepairsThird.ActiveTool.SelectContent(_color);
        }
    }
}
