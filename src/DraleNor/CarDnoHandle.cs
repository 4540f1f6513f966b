/*
 * Handles one repair spot of the second repair stage: when the pointer enters it while the cursor
 * carries a tool whose ToolsSecond equals Tools, the matching repair routine runs. Start registers
 * a quest object and caches what that tool needs, such as the child image, a particle system or
 * the wire marker. Wrench and wire set QuestManager.isWorking and finish later from timer
 * callbacks: StopAnimationWrench for the wrench, and for the wire BlinkPoint, then the scan popup
 * and ComplictWire. Brush and spray fade or shrink the target step by step over repeated entries
 * and timer ticks. Every completion sets IsRepair, after which OnPointerEnter returns at once.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DraleNor
{
    public class CarDnoHandle : MonoBehaviour, IPointerDownHandler, IPointerClickHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Picks the branch that runs and, through ToString, forms the quest key used with
        /// QuestManager.
        /// </summary>
        public Enumerators.ToolsSecond Tools;
        /// <summary>
        /// Once true, OnPointerEnter ignores the pointer.
        /// </summary>
        public bool IsRepair { get; private set; }
        private Animator _animator;
        private Transform _cursor;
        private ClickTool _clickTool;
        private ControllTools _controllTools;
        public int index = 0;

        public void Start()
        {
            IsRepair = false;
            // Needs a scene object named "Cursor"; its first child is read as the carried
            // ClickTool.
            _cursor = GameObject.Find("Cursor").transform;
            _animator = gameObject.GetComponent<Animator>();
            // Only spray and brush use the first child and its Image; for other tools _obj and
            // _image stay null.
            if (Tools == Enumerators.ToolsSecond.SPRAY_WITH_OIL || Tools == Enumerators.ToolsSecond.METAL_BRUSH)
            {
                _obj = gameObject.transform.GetChild(0);
                _image = _obj.GetComponent<Image>();
            }
            // The returned quest object has Complicting called on it at each completion.
            _qestObject = AppManager.QuestManager.AddQestObject(Enumerators.StateRepair.Second, Tools.ToString(), transform);
            switch (Tools)
            {
                case Enumerators.ToolsSecond.WRENCH:
                case Enumerators.ToolsSecond.SPRAY_WITH_OIL:
                case Enumerators.ToolsSecond.METAL_BRUSH:
                    // These tools expect a child at "Image/Particle_Reg" with a ParticleSystem,
                    // played on completion.
                    _particleSystem = transform.Find("Image/Particle_Reg").GetComponent<ParticleSystem>();
                    break;
                case Enumerators.ToolsSecond.WIRE:
                    // The wire marker starts hidden with the blink counter at zero, ready for
                    // BlinkPoint.
                    _redPoint = IconWire.transform.Find("Image").GetComponent<Image>();
                    _redPoint.enabled = false;
                    _countIteration = 0;
                    break;
            }
        }
        public Image IconWire;
        private Image _redPoint;
        private ParticleSystem _particleSystem;

        /// <summary>
        /// Only the wrench reacts here, with a sound.
        /// </summary>
        public void UseTool()
        {
            if (Tools == Enumerators.ToolsSecond.WRENCH)
            {
                AppManager.SoundManager.PlaySound(Enumerators.SoundCode.USE_WRENCH, false, 0.8f);
            }
        }

        /// <summary>
        /// Down, click and up are left empty; all the work happens on enter and exit.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {

        }

        public void OnPointerClick(PointerEventData eventData)
        {

        }

        public void OnPointerUp(PointerEventData eventData)
        {

        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (IsRepair)
            {
                return;
            }
            // With nothing under the cursor there is no ClickTool to check.
            if (_cursor.childCount == 0)
            {
                return;
            }
            // Kept in a field before the tool check, so OnPointerExit and the timer callbacks use
            // it; OnPointerExit checks ToolsSecond again itself.
            _clickTool = _cursor.GetChild(0).GetComponent<ClickTool>();

            if (_clickTool.ToolsSecond != Tools)
            {
                return;
            }
            // While a wrench or wire job holds isWorking, entries are ignored.
            if (AppManager.QuestManager.isWorking)
            {
                return;
            }
            var gamePage = AppManager.UiManager.Get(Enumerators.Page.GAME_PAGE) as GamePage;
            if (gamePage != null)
            {
                // Any matching tool that gets this far disables the back button.
                gamePage._back.interactable = false;
            }
            switch (Tools)
            {
                case Enumerators.ToolsSecond.WRENCH:
                    // Wrench: locks other jobs, freezes and hides the tool, starts the IsActiv
                    // animation, and schedules StopAnimationWrench with a 2.3 delay argument.
                    AppManager.QuestManager.isWorking = true;
                    _clickTool.IsStopCursor = true;
                    if (_clickTool != null) _clickTool.Image.enabled = false;
                    _animator.SetBool("IsActiv", true);
                    AppManager.TimerManager.AddTimer(StopAnimationWrench, new object[0], 2.3f, false);
                    break;
                case Enumerators.ToolsSecond.METAL_BRUSH:
                    // Brush: each entry lowers alpha by 0.1; for example, 0.35 drops to 0.25, and
                    // the next entry sees 0.25 and completes.
                    if (_image.color.a > 0.3f)
                    {
                        _image.color = new Color(_image.color.r, _image.color.g, _image.color.b, _image.color.a - 0.1f);
                        // Shown while brushing and hidden again in OnPointerExit.
                        _clickTool.ReGameObject.SetActive(true);
                    }
                    else
                    {
                        IsRepair = true;
                        _image.color = new Color(_image.color.r, _image.color.g, _image.color.b, 0f);
                        _qestObject.Complicting();
                        _particleSystem.Play();
                        // Only when the whole stage quest reports complete is the tool frozen and
                        // released through OnEndDrag.
                        if (AppManager.QuestManager.CheckingComplictQuest(Enumerators.StateRepair.Second, Tools.ToString()))
                        {
                            _clickTool.IsStopCursor = true;
                            _clickTool.OnEndDrag(null);
                        }
                    }
                    break;
                case Enumerators.ToolsSecond.SPRAY_WITH_OIL:
                    // Spray: while scale.x is above 0.3 each entry registers ScaleObj ticks; at
                    // 0.3 or below it completes at once.
                    _clickTool.OnPshik();
                    if (_obj.localScale.x > 0.3f)
                    {
                        AppManager.TimerManager.AddTimerIteraciy(ScaleObj, new object[0], 0.2f, 10);
                    }
                    else
                    {
                        _obj.localScale = Vector3.zero;
                        IsRepair = true;
                        _qestObject.Complicting();
                        _particleSystem.Play();
                        // Stops pending ScaleObj ticks so they cannot shrink the object further or
                        // run its completion a second time.
                        AppManager.TimerManager.StopTimer(ScaleObj);

                        if (AppManager.QuestManager.CheckingComplictQuest(Enumerators.StateRepair.Second, Tools.ToString()))
                        {
                            _clickTool.IsStopCursor = true;
                            _clickTool.OnEndDrag(null);
                        }
                    }
                    break;
                case Enumerators.ToolsSecond.WIRE:
                    // Wire: locks other jobs, freezes the tool at the marker, and starts five
                    // BlinkPoint ticks.
                    AppManager.QuestManager.isWorking = true;
                    _clickTool.IsStopCursor = true;
                    _clickTool.FixPos(IconWire.transform.position);
                    AppManager.TimerManager.AddTimerIteraciy(BlinkPoint, new object[0], 0.2f, 5);
                    break;
            }
        }

        private void BlinkPoint(object[] p)
        {
            // Without the marker this stops every timer, not only this one.
            if (_redPoint == null)
            {
                AppManager.TimerManager.StopTimerAll();
                return;
            }
            _redPoint.enabled = !_redPoint.enabled;
            _countIteration++;
            // The marker starts hidden, so after five toggles (on, off, on, off, on) it is left
            // visible.
            if (_countIteration != 5)
            {
                return;
            }
            // On the fifth tick the wire is released and the popup is placed at the marker and
            // given this handle; the counter resets so another run starts again from zero.
            _clickTool.OnEndDragWirte();
            var popup = AppManager.UiManager.Get(Enumerators.Popup.DISPLAY_SCAN_POPUP) as DisplayScanPopup;
            if (popup == null)
            {
                return;
            }
            popup.SetAtPos(IconWire.transform.position);
            AppManager.UiManager.ShowPopup(Enumerators.Popup.DISPLAY_SCAN_POPUP);
            popup.Handle = this;
            AppManager.TimerManager.StopTimer(BlinkPoint);
            _countIteration = 0;
        }
        private int _countIteration;

        /// <summary>
        /// Completes the wire repair: releases the lock and cursor, hides the icon, rechecks the
        /// car's second stage, marks the quest step and closes the scan popup.
        /// </summary>
        public void ComplictWire()
        {
            AppManager.QuestManager.isWorking = false;
            _clickTool.IsStopCursor = false;
            IconWire.gameObject.SetActive(false);
            IsRepair = true;
            AppManager.GameManager.Get().GetGameCarActiv().ChackFinalSecondStat();
            _qestObject.Complicting();
            AppManager.QuestManager.CheckComplictQuest(Enumerators.StateRepair.Second, Tools.ToString());
            AppManager.UiManager.HidePopup(Enumerators.Popup.DISPLAY_SCAN_POPUP);
        }

        private void ScaleObj(object[] param)
        {
            var scale = _obj.localScale;
            switch (Tools)
            {
                case Enumerators.ToolsSecond.SPRAY_WITH_OIL:
                    // Each tick takes 0.1 off every axis; only spray shrinks here.
                    _obj.localScale = new Vector3(scale.x - 0.1f, scale.y - 0.1f, scale.z - 0.1f);
                    break;
            }
            // Completes once x reaches zero: turns the spray off through AnimationManager and
            // stops its own ticks.
            if (_obj.localScale.x <= 0)
            {
                IsRepair = true;
                _qestObject.Complicting();
                _particleSystem.Play(); AppManager.AnimationManager.Get().ClickPointsSecond[Enumerators.ToolsSecond.SPRAY_WITH_OIL].OffPshik();
                AppManager.TimerManager.StopTimer(ScaleObj);

                if (AppManager.QuestManager.CheckingComplictQuest(Enumerators.StateRepair.Second, Tools.ToString()))
                {
                    _clickTool.IsStopCursor = true;
                    _clickTool.OnEndDrag(null);
                }
            }
        }

        public void FixedFinish()
        {
            Debug.Log(" Complict ");
        }

        /// <summary>
        /// Runs when the wrench timer fires: shows the tool again, plays particles, marks the
        /// repair and rechecks the car's second stage.
        /// </summary>
        private void StopAnimationWrench(object[] param)
        {
            _clickTool.Image.enabled = true;
            _particleSystem.Play();
            IsRepair = true;
            _clickTool.OnEndDragGPL();
            AppManager.GameManager.Get().GetGameCarActiv().ChackFinalSecondStat();
            _qestObject.Complicting();
        }

        /// <summary>
        /// Cleanup applies only to the matching tool; spray stops both spraying and shrinking, so
        /// the object shrinks only while the pointer stays over it.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            if (_clickTool == null)
            {
                return;
            }
            if (_clickTool.ToolsSecond != Tools)
            {
                return;
            }
            switch (Tools)
            {
                case Enumerators.ToolsSecond.METAL_BRUSH:
                    if (_clickTool.ReGameObject != null)
                    {
                        _clickTool.ReGameObject.SetActive(false);
                    }
                    break;
                case Enumerators.ToolsSecond.SPRAY_WITH_OIL:
                    _clickTool.OffPshik();
                    AppManager.TimerManager.StopTimer(ScaleObj);
                    break;
            }
        }
        private Transform _obj;
        private Image _image;
        private QestObject _qestObject;
    }
}
