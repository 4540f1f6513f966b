/*
 * Drives one repairable car part through its tool-specific repair step when the pointer, carrying
 * the cursor's ClickPoint, passes over it with the matching tool selected. Start registers a quest
 * object keyed by the tool name. OnPointerEnter then branches by tool: MOLOTOK shrinks the image
 * on a repeating Repair timer, RAG fades it a little on each pass, GPL runs a delayed animation
 * that ends in StopAnimation, and GAS opens the gas popup and hands it this object. Each finish
 * sets IsRepair, calls Complicting on the quest object and plays particles, and OnPointerExit
 * cancels timers or hides the popup.
 */
using UnityEngine;

using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DraleNor
{
    public class CarHandle : MonoBehaviour, IPointerDownHandler, IPointerClickHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        /// <summary>
        /// Tool this part needs. OnPointerEnter and Repair compare it with GameManager's SelecTool,
        /// and its ToString() is the key used both for quest registration and for
        /// CheckingComplictQuest.
        /// </summary>
        public Enumerators.Tools _tools;
        Animator _animator;

        public Image _image;
        QestObject _qestObject;

        ParticleSystem _particleSystem;
        ParticleSystem _particleSystem2;

        /// <summary>
        /// Becomes true once this part's step finishes and is not reset in this class. While it is
        /// true, OnPointerEnter does nothing, and a GAS exit leaves the cursor frozen.
        /// </summary>
        public bool IsRepair { get; private set; }

        /// <summary>
        /// Looks up the scene object named Cursor on first access and caches its transform, so
        /// later reads skip the scene search.
        /// </summary>
        public Transform Cursors
        {
            get
            {
                if (_cursor == null)
                {
                    _cursor = GameObject.Find("Cursor").transform;
                }

                return _cursor;
            }
        }
        private Transform _cursor;


        /// <summary>
        /// Refreshed from the cursor's first child on each enter that passes the early guards.
        /// Timer callbacks and ComplictPump/ComplictGas use whichever ClickPoint was stored last.
        /// </summary>
        ClickPoint _clickPoint;

        GamePage _gamepage;

        public void Start()
        {
            IsRepair = false;

            // The animator, the image and both particle systems all live under the child named
            // Image.
            _animator = gameObject.transform.Find("Image").GetComponent<Animator>();
            _image = transform.Find("Image").GetComponent<Image>();

            // Registers this part for stage First under the tool's name. The returned object
            // receives Complicting() when the step finishes.
            _qestObject = AppManager.QuestManager.AddQestObject(Enumerators.StateRepair.First, _tools.ToString(), transform);

            _gamepage = AppManager.UiManager.Get(Enumerators.Page.GAME_PAGE) as GamePage;

            _particleSystem = transform.Find("Image/Particle_Reg").GetComponent<ParticleSystem>();
            
            // The second particle system is looked up only for RAG, which is the only branch that
            // plays it.
            if (_tools == Enumerators.Tools.RAG)
            {
                _particleSystem2 = transform.Find("Image/Particle_Reg2").GetComponent<ParticleSystem>();
            }

            // Stopped at start so the effect appears only when a step progresses or finishes.
            _particleSystem.Stop();
        }

        /// <summary>
        /// Down, click and up only log; the repair logic runs from the enter and exit events.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            Debug.Log("OnPointerDown");
        }

        public void OnPointerClick(PointerEventData eventData)
        {
            Debug.Log("OnPointerClick");
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            Debug.Log("OnPointerUp");           
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Guards run in order: wrong tool, already repaired, empty cursor. _clickPoint is
            // captured before the isWorking check, so it is refreshed even while a GPL animation
            // keeps the quest manager busy.
            if (_tools != AppManager.GameManager.Get().SelecTool)
            {
                return;
            }

            if (IsRepair)
            {
                return;
            }

            if (Cursors.childCount == 0)
            {
                return;
            }
            
            _clickPoint = Cursors.GetChild(0).GetComponent<ClickPoint>();

            if (AppManager.QuestManager.isWorking)
            {
                return;
            }

            switch (_tools)
            {
                case Enumerators.Tools.MOLOTOK:
                    // Each enter with x scale above zero schedules Repair through AddTimerIteraciy
                    // with 0.2 and 10 and starts this tool's ClickPoint animation. Repair removes
                    // 0.1 per tick, so from scale 1 about ten ticks bring x to zero.
                    if (_image.transform.localScale.x > 0)
                    {
                        AppManager.TimerManager.AddTimerIteraciy(Repair, new object[0], 0.2f, 10);
                        AppManager.AnimationManager.Get().ClickPointsFirst[_tools].IsPlayAnimation(true);
                    }
                    else
                    {
                        // Reached when the image is already at or below zero scale: the step
                        // finishes at once and any pending Repair timer is stopped.
                        IsRepair = true;
                        _qestObject.Complicting();

                        _particleSystem.Play();

                        AppManager.TimerManager.StopTimer(Repair);

                        // The cursor is frozen and its drag ended through OnEndDrag(null) only
                        // when CheckingComplictQuest returns true for stage First.
                        if (AppManager.QuestManager.CheckingComplictQuest(Enumerators.StateRepair.First, _tools.ToString()))
                        {
                            _clickPoint.IsStopCursor = true;
                            _clickPoint.OnEndDrag(null);
                        }
                    }
                    return;

                case Enumerators.Tools.GPL:
                    // goUseGPL runs after 0.25 seconds. OnPointerExit stops that timer, so the
                    // pointer has to stay over the part that long for the GPL step to start.
                    AppManager.TimerManager.AddTimer(goUseGPL, new object[0], 0.25f, false);
                    return;

                case Enumerators.Tools.RAG:

                    // Each qualifying enter removes 0.1 alpha while alpha is above 0.3. From full
                    // opacity that takes seven or eight fading passes (1.0, 0.9 … 0.3), and the
                    // next pass, at or below 0.3, finishes the step.
                    if (_image.color.a > 0.3)
                    {
                        _image.color = new Color(_image.color.r, _image.color.g, _image.color.b, _image.color.a - 0.1f);

                        // The particles and the USE_RAG sound restart only when the particles are
                        // stopped or paused, not on every pass.
                        if (_particleSystem.isStopped || _particleSystem.isPaused)
                        {
                            _particleSystem.Play();
                            AppManager.SoundManager.PlaySound(Enumerators.SoundCode.USE_RAG);
                        }
                    }
                    else
                    {
                        IsRepair = true;
                        // Alpha is set to exactly zero instead of being left at the last faded
                        // value.
                        _image.color = new Color(_image.color.r, _image.color.g, _image.color.b, 0);
                        _qestObject.Complicting();
                        _particleSystem2.Play();

                        if (AppManager.QuestManager.CheckingComplictQuest(Enumerators.StateRepair.First, _tools.ToString()))
                        {
                            _clickPoint.IsStopCursor = true;
                            _clickPoint.OnEndDrag(null);
                        }
                    }

                    break;

                case Enumerators.Tools.GAS:                    
                    // GAS snaps the cursor to PosGas, freezes it, shows the ClickPoint's first
                    // grandchild and passes this part to the popup through setPump before showing
                    // it. Finishing is left to ComplictGas or ComplictPump.
                    Cursors.position = PosGas;
                    _clickPoint.IsStopCursor = true;

                    _clickPoint.transform.GetChild(0).GetChild(0).gameObject.SetActive(true);

                    GasPopup gas = AppManager.UiManager.Get(Enumerators.Popup.GAS_POPUP) as GasPopup;

                    if (gas != null)
                    {
                        gas.setPump(this);
                    }

                    AppManager.UiManager.ShowPopup(Enumerators.Popup.GAS_POPUP);
                    break;
            }
        }            

        /// <summary>
        /// Setting isWorking makes OnPointerEnter on every CarHandle return right after capturing
        /// _clickPoint, until StopAnimation clears it. Meanwhile the click-point image is hidden,
        /// isActiv starts the animation and the back button is disabled.
        /// </summary>
        void goUseGPL(object[] p)
        {
            AppManager.QuestManager.isWorking = true;                        

            _clickPoint.IsStopCursor = true;

            if (_clickPoint != null)
            {
                _clickPoint.Image.enabled = false;
            }

            _animator.SetBool("isActiv",true);


            _gamepage._back.interactable = false;

            // FindTimer stops a later pass from queuing a second StopAnimation while one is
            // pending, so the animation ends 2 seconds after the first goUseGPL.
            if (AppManager.TimerManager.FindTimer(StopAnimation))
            {
                return;
            }

            AppManager.TimerManager.AddTimer(StopAnimation, new object[0], 2f, false);
        }

        /// <summary>
        /// Public finishing path with the same finishing steps used in OnPointerEnter, but without
        /// any timer or popup handling.
        /// </summary>
        public void ComplictPump()
        {
            IsRepair = true;
            _qestObject.Complicting();
            _particleSystem.Play();

            if (AppManager.QuestManager.CheckingComplictQuest(Enumerators.StateRepair.First, _tools.ToString()))
            {
                _clickPoint.IsStopCursor = true;
                _clickPoint.OnEndDrag(null);
            }
        }

        /// <summary>
        /// Hides the gas popup before finishing. It hides the grandchild shown on enter and runs
        /// the quest check only if a ClickPoint was captured, then disables the Image on this
        /// object's first child.
        /// </summary>
        public void ComplictGas()
        {
            AppManager.UiManager.HidePopup(Enumerators.Popup.GAS_POPUP);

            IsRepair = true;
            _qestObject.Complicting();
            _particleSystem.Play();
            
            if (_clickPoint != null)
            {
                _clickPoint.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);

                if (AppManager.QuestManager.CheckingComplictQuest(Enumerators.StateRepair.First, _tools.ToString()))
                {
                    _clickPoint.IsStopCursor = true;
                    _clickPoint.OnEndDrag(null);
                }
            }

            gameObject.transform.GetChild(0).GetComponent<Image>().enabled = false;
        }

        /// <summary>
        /// Undoes goUseGPL's changes: the click-point image, isActiv, isWorking and the back
        /// button. It then finishes the step. Unlike the other tools, it always ends the drag with
        /// OnEndDragGPL and asks the active GameCar to ChackFinalFirstStat instead of calling
        /// CheckingComplictQuest.
        /// </summary>
        void StopAnimation(object[] param)
        {               
            _clickPoint.Image.enabled = true;
            _animator.SetBool("isActiv", false);

            AppManager.QuestManager.isWorking = false;

            IsRepair = true;

            _gamepage._back.interactable = true;

            _clickPoint.OnEndDragGPL();

            AppManager.GameManager.Get().GetGameCarActiv().ChackFinalFirstStat();

            _qestObject.Complicting();
            _particleSystem.Play();
        }

        /// <summary>
        /// Timer callback. If the selected tool has changed, MOLOTOK stops its timer and animation,
        /// but its break only leaves the inner switch, so this tick still shrinks the image once
        /// more. GPL stops and returns.
        /// </summary>
        public void Repair(object[] p)
        {
            if (_tools != AppManager.GameManager.Get().SelecTool)
            {
                switch (_tools)
                {
                    case Enumerators.Tools.MOLOTOK:

                        AppManager.TimerManager.StopTimer(Repair);
                        AppManager.AnimationManager.Get().ClickPointsFirst[_tools].IsPlayAnimation(false);
                        break;

                    case Enumerators.Tools.GPL:

                        AppManager.TimerManager.StopTimer(Repair);
                        AppManager.AnimationManager.Get().ClickPointsFirst[_tools].IsPlayAnimation(false);
                        return;
                }
            }

            Vector3 currentScal = _image.transform.localScale;

            switch (_tools)
            {
                case Enumerators.Tools.MOLOTOK:
                    // MOLOTOK shrinks all three axes by 0.1 per tick and GPL shrinks only x and y;
                    // for example, scale 1 goes to 0.9, then 0.8, and so on.
                    _image.transform.localScale = new Vector3(currentScal.x - 0.1f, currentScal.y - 0.1f, currentScal.z - 0.1f);
                    break;

                case Enumerators.Tools.GPL:
                    _image.transform.localScale = new Vector3(currentScal.x - 0.1f, currentScal.y - 0.1f, currentScal.z);
                    break;
            }

            // The step finishes once x reaches zero or below, and the timer stops itself here.
            // Only MOLOTOK runs the quest check that freezes the cursor.
            if (_image.transform.localScale.x <= 0)
            {
                IsRepair = true;
                _qestObject.Complicting();

                _particleSystem.Play();

                AppManager.AnimationManager.Get().ClickPointsFirst[_tools].IsPlayAnimation(false);

                AppManager.TimerManager.StopTimer(Repair);

                
                if (_tools == Enumerators.Tools.MOLOTOK && AppManager.QuestManager.CheckingComplictQuest(Enumerators.StateRepair.First, _tools.ToString()))
                {
                    _clickPoint.IsStopCursor = true;
                    _clickPoint.OnEndDrag(null);
                }
            }
        }

        /// <summary>
        /// Runs on every exit, whatever tool is selected and whether or not the part is repaired.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            switch (_tools)
            {
                // Stopping Repair on exit means MOLOTOK only shrinks while the pointer stays over
                // the part; each new enter schedules it again.
                case Enumerators.Tools.MOLOTOK:
                    AppManager.TimerManager.StopTimer(Repair);
                    AppManager.AnimationManager.Get().ClickPointsFirst[_tools].IsPlayAnimation(false);
                    break;

                case Enumerators.Tools.GPL:
                    AppManager.TimerManager.StopTimer(goUseGPL);
                    AppManager.TimerManager.StopTimer(Repair);
                    AppManager.AnimationManager.Get().ClickPointsFirst[_tools].IsPlayAnimation(false);
                    break;

                // GAS hides the popup and, if the part is not yet repaired, releases the cursor
                // and hides the grandchild shown on enter. IsPump is cleared on the popup in
                // either case.
                case Enumerators.Tools.GAS:
                    AppManager.UiManager.HidePopup(Enumerators.Popup.GAS_POPUP);
                    if (_clickPoint != null)
                    {
                        if (!IsRepair)
                        {
                            _clickPoint.IsStopCursor = false;

                            _clickPoint.transform.GetChild(0).GetChild(0).gameObject.SetActive(false);                            
                        }
                    }

                    GasPopup gas = AppManager.UiManager.Get(Enumerators.Popup.GAS_POPUP) as GasPopup;                    

                    if (gas != null)
                    {
                        gas.IsPump = false;
                    }

                    break;
            }
        }

        public Vector3[] PosPump;
        /// <summary>
        /// World position the cursor is moved to on a GAS enter.
        /// </summary>
        public Vector3 PosGas;

        public int indexTire;
    }
}
