/*
 * Builds and runs the car choice screen. Init instantiates the prefab under the canvas, finds its
 * buttons and scroll view, and makes one CarButton per Level value from children named Item_0,
 * Item_1 and so on. The arrow handlers move _index by one, enable only the current car's button,
 * pick a target scroll position in steps of 0.091 and lock input; Update then lerps the scroll
 * view toward that target each frame while _isMove holds. Two one-shot timers end a step: after
 * 0.2 s the animation stops and the arrows become clickable again, after 0.65 s movement stops.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DraleNor
{
    public class ChooseCarPage : IUiElement
    {
        /// <summary>
        /// Трансформ канваса
        /// </summary>
        private readonly Transform _canvasTransform;
        
        private Transform _page;
        
        private GameObject _prefabs;

        private ScrollRect _scrollRect;

        private Button _back;

        private Button _nextCar;
        private Button _lastCar;
        
        
        private Button _nextCarAlt;
        private Button _lastCarAlt;

        private Dictionary<Enumerators.Level, CarButton> _levels;
        /// <summary>
        /// Target horizontalNormalizedPosition; 1 is the right end, where the view starts.
        /// </summary>
        private float positionScroll;
        
        /// <summary>
        /// Флажок, можно двигать сцену или нет
        /// </summary>
        private bool _isMove;

        /// <summary>
        /// Индекс текущей машины
        /// </summary>
        private int _index;

        public ChooseCarPage(GameObject canvas)
        {
            _canvasTransform = canvas.transform;
            // Указывается положение скрола
            positionScroll = 1;
            // Центральный объект
            _index = 11;
            //заблочить двиение скрола
            _isMove = false;
            //Объект в котором будет добавлены все кнопки выбора машины
            _levels = new Dictionary<Enumerators.Level, CarButton>();
        }

        public GameObject Prefabs
        {
            get
            {
                // Loaded from Resources once and cached; later calls reuse the same asset.
                return _prefabs ?? (_prefabs = GetResources("UI/Page/ChooseCarPage"));
            }
        }

        public void Init()
        {
            _page = UnityEngine.Object.Instantiate(Prefabs).transform;
            _page.SetParent(_canvasTransform, false);
            _back = _page.Find("Button_MainMenu").GetComponent<Button>();
            _nextCar = _page.Find("Button_Next_Car/Button_Next_Car").GetComponent<Button>();
            _lastCar = _page.Find("Button_Last_Car/Button_Last_Car").GetComponent<Button>();
            _nextCarAlt = _page.Find("Button_Next_Car_Alt").GetComponent<Button>();
            _lastCarAlt = _page.Find("Button_Last_Car_Alt").GetComponent<Button>();
            _scrollRect = _page.Find("Scroll").GetComponent<ScrollRect>();
            _back.onClick.AddListener(OnBack);
            // The Next buttons step with OnLastCar and the Last buttons with OnNextCar; each
            // handler then shows or hides buttons by these same names.
            _nextCar.onClick.AddListener(OnLastCar);
            _lastCar.onClick.AddListener(OnNextCar);
            
            _nextCarAlt.onClick.AddListener(OnLastCar);
            _lastCarAlt.onClick.AddListener(OnNextCar);
            
            
            // The view opens at position 1, past which OnNextCar cannot go, so the Last buttons
            // start hidden.
            _lastCar.gameObject.SetActive(false);
            _lastCarAlt.gameObject.SetActive(false);
            

            int i = 0;

            _scrollRect.horizontalNormalizedPosition = 1;
#region For 
            foreach (Enumerators.Level value in Enum.GetValues(typeof(Enumerators.Level)))
            {
                // The i-th enum value gets child Item_i, so the prefab needs one item per Level
                // value.
                var item = new CarButton(_page.Find("Scroll/List/Item_" + i).GetComponent<PointButton>(), value);
                _levels.Add(value,item);
                // All car buttons start disabled; only CAR_12 is enabled again below.
                item.ButtonHandle.enabled = false;
                i++;
            }
            #endregion
            _levels[Enumerators.Level.CAR_12].ButtonHandle.enabled = true;

            // Hidden right after building, which also sets every CarButton's IsActiv, so clicks
            // are ignored until Show.
            Hide();
        }

        private void OnLastCar()
        {
            // Presses are ignored while a step is still moving, until StopMove clears the flag.
            if (_isMove)
                return;
            Time.timeScale = 0.5f;

            AppManager.SoundManager.PlaySound(Enumerators.SoundCode.CLICK_1,volume:0.5f);
            // Indexing by _index relies on the dictionary returning values in the order they were
            // added, which is enum order.
            var values = _levels.Values.ToArray();
            
            values[_index].ButtonHandle.enabled = false;
            _index--;
            // Example: at 0.5 the target is 0.409; at 0.09 the result -0.001 is below 0.01, so the
            // target snaps to 0 and both Next buttons are hidden, leaving no way to step further
            // left.
            if (_scrollRect.horizontalNormalizedPosition - 0.091f < 0.01)
            {
                positionScroll = 0;
                
                _nextCar.gameObject.SetActive(false);
                _nextCarAlt.gameObject.SetActive(false);
            }
            else
            {
                positionScroll = _scrollRect.horizontalNormalizedPosition - 0.091f;
            }
            // From here until StopMove, Update moves the scroll view and further presses return
            // early.
            _isMove = true;
            _lastCar.interactable = false;
            _lastCarAlt.interactable = false;
            _nextCar.interactable = false;
            _nextCarAlt.interactable = false;
            // Only the new current car's button can be clicked.
            values[_index].ButtonHandle.enabled = true;

            values[_index].OnAnimationRun();
            // The arrows come back at 0.2 s and the move lock lifts at 0.65 s.
            AppManager.TimerManager.AddTimer(StopAmimation, new object[0], 0.2f, false);
            AppManager.TimerManager.AddTimer(StopMove, new object[0], 0.65f, false);
            
            
            // A step left always leaves a car to the right, so the Last buttons are shown.
            _lastCar.gameObject.SetActive(true);
            _lastCarAlt.gameObject.SetActive(true);
        }

        private void OnNextCar()
        {
            if (_isMove)
                return;
            Time.timeScale = 0.5f;
            var values = _levels.Values.ToArray();
            
            values[_index].ButtonHandle.enabled = false;
            _index++;
            
            AppManager.SoundManager.PlaySound(Enumerators.SoundCode.CLICK_1,volume:0.5f);
            // Example: at 0.85 the sum 0.941 exceeds 0.91, so the target snaps to 1 and both Last
            // buttons are hidden; at 0.5 the target is 0.591.
            if (_scrollRect.horizontalNormalizedPosition + 0.091f > 0.91f)
            {
                positionScroll = 1;
                _lastCar.gameObject.SetActive(false);
                _lastCarAlt.gameObject.SetActive(false);
            }
            else
            {
                positionScroll = _scrollRect.horizontalNormalizedPosition + 0.091f;
            }
            _isMove = true;
            
            _lastCar.interactable = false;
            _lastCarAlt.interactable = false;
            _nextCar.interactable = false;
            _nextCarAlt.interactable = false;
            values[_index].ButtonHandle.enabled = true;

            values[_index].OnAnimationBack();
            AppManager.TimerManager.AddTimer(StopAmimation, new object[0], 0.2f, false);
            AppManager.TimerManager.AddTimer(StopMove, new object[0], 0.65f, false);
            _nextCar.gameObject.SetActive(true);
            _nextCarAlt.gameObject.SetActive(true);

        }

        /// <summary>
        /// Останвливает анимацию
        /// </summary>
        /// <param name="param"></param>
        private void  StopAmimation(object[] param)
        {
            // Speed goes from 0.5 during the step to 0.8, not back to 1; CarButton sets 1 when a
            // level starts.
            Time.timeScale = 0.8f;
            
            // Stops whichever animation the step handler started on the current car.
            _levels.Values.ToArray()[_index].OnStopAnimation();
            _lastCar.interactable = true;
            _lastCarAlt.interactable = true;
            _nextCar.interactable = true;
            _nextCarAlt.interactable = true;

            
           
        }

        /// <summary>
        /// Остановка движения сцены
        /// </summary>
        /// <param name="param"></param>
        private void  StopMove(object[] param)
        {
            _isMove = false;
        }
        /// <summary>
        /// Движение элементов
        /// </summary>
        /// <param name="pos"></param>
        private void ScrollingElements(float pos)
        {
            if (!_isMove)
                return;
               // Each frame covers a 10 * deltaTime share of the remaining distance, about a sixth
               // at 60 frames per second; movement ends when StopMove clears _isMove, whether or
               // not the target was reached.
               _scrollRect.horizontalNormalizedPosition = Mathf.Lerp(_scrollRect.horizontalNormalizedPosition, pos, Time.deltaTime * 10);
             
        }

        private void OnBack()
        {
            AppManager.StateManager.ChangeApplicationState(Enumerators.AppState.MAIN);
            AppManager.SoundManager.PlaySound(Enumerators.SoundCode.CLICK_1,volume:0.5f);
        }

        public GameObject GetResources(string path)
        {
            return Resources.Load(path) as GameObject;
        }

        public void Update()
        {
            ScrollingElements(positionScroll);
        }

        public void Reset()
        {
            
        }

        public void Show()
        {
            // Unlocks every car button so a click can start its level.
            foreach (var value in _levels.Values)
            {
                value.IsActiv = false;
            }
            _page.gameObject.SetActive(true);
            
        }

        public void Hide()
        {
            // Locks every car button, so a click while the page is hidden returns early in
            // CarButton.
            foreach (var value in _levels.Values)
            {
                value.IsActiv = true;
            }
            _page.gameObject.SetActive(false);
        }
    }
}
