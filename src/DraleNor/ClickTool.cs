/*
 * Lets the player pick up a repair tool of the second repair stage with the pointer, move it and
 * release it. A press records the home position, reparents the tool under the shared "Cursor"
 * object and turns its own raycast target off; dragging moves the cursor to the pointer in canvas
 * space and forwards the drag to an attached Wrench. Release runs cleanup for the tool kind and
 * raises isActive, after which Update glides the tool home and, once within 0.1 units, reparents
 * it, restores raycasts and asks the quest manager to check the quest. The WIRE tool instead shows
 * a scan window that follows the cursor while its mask image stays fixed.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DraleNor
{
    /// <summary>
    /// Скрипт тулзов
    /// </summary>
    public class ClickTool : MonoBehaviour,IBeginDragHandler, IDragHandler,IEndDragHandler,IPointerUpHandler,IPointerDownHandler
    {
        /// <summary>
        /// Parent at start; the tool goes back under it after each use, and its name tells whether
        /// the tool is back home.
        /// </summary>
        private Transform _transform;
        /// <summary>
        /// Home position the tool glides back to.
        /// </summary>
        private Vector3 _pos;
        private Transform Cursor;
        private Animator _animatorSprayer;
        public Enumerators.ToolsSecond ToolsSecond;
        private Canvas Canvas;
        public Image Image;
        private ControllTools _controllTools;
        /// <summary>
        /// Кнопка перемонтажа уровня
        /// </summary>
        public GameObject ReGameObject;
        #region Проводка
        /// <summary>
        /// Объект который скетчит
        /// </summary>
        private Transform _objectCursorScan;
        /// <summary>
        /// Объект который скетчит
        /// </summary>
        public Transform ObjectCursorScan => _objectCursorScan;

        /// <summary>
        /// Объект на котором тулза должно фиксится
        /// </summary>
        private Vector3 _posState;
        /// <summary>
        /// Маска с образцом
        /// </summary>
        private Transform _objectState;
        private Vector3 _statPosScan;
        #endregion


        /// <summary>
        /// Ключ если на обьекте ключ можно продолжать дальше
        /// </summary>
        public UIFixedWrench Wrench;

        #region Tool

        /// <summary>
        /// True while the tool glides home; Update does nothing otherwise.
        /// </summary>
        private bool isActive = false;
        /// <summary>
        /// Остановить движение курсора
        /// </summary>
        public bool IsStopCursor { get; set; }

        #endregion

        public void Start()
        {
            Cursor = GameObject.Find("Cursor").transform;
            _transform = gameObject.transform.parent;
            _pos = transform.position;
            
            // One tool per kind is registered; a second instance with the same ToolsSecond is not
            // added.
            if (!AppManager.AnimationManager.Get().ClickPointsSecond.ContainsKey(ToolsSecond))
            {
                AppManager.AnimationManager.Get().ClickPointsSecond.Add(ToolsSecond, this);
            }

            Canvas = AppManager.UiManager.Canvas.GetComponent<Canvas>();
            Image = gameObject.GetComponent<Image>();
            var page = AppManager.UiManager.Get(Enumerators.Page.GAME_PAGE) as GamePage;
            if(page!=null)
                _controllTools = page.PageTransform.GetComponent<ControllTools>();

            switch (ToolsSecond)
            {
                case Enumerators.ToolsSecond.SPRAY_WITH_OIL:
                    // Only the spray gets an animator, from its first child; OnPshik and OffPshik
                    // use it.
                    _animatorSprayer = gameObject.transform.GetChild(0).GetComponent<Animator>();
                    break;
                case Enumerators.ToolsSecond.WIRE:
                     _objectCursorScan = AppManager.GameManager.GetGameCarActiv().RepairSecond.Find("Window_Scan");
                     _objectState = _objectCursorScan.Find("Mask_Window/Image_Scan_mask");
                    // The scan window stays hidden until a drag starts.
                    _objectCursorScan.gameObject.SetActive(false);
                    // Offset of the scan window from the cursor while dragging.
                    _statPosScan = new Vector3(-40,30,0);
                    break;
            }

           
        }

        public void OnPshik()
        {
            _animatorSprayer.SetBool("Pshik",true);
        }

        public void OffPshik()
        {
            _animatorSprayer.SetBool("Pshik", false);
            AppManager.SoundManager.StopSound(Enumerators.SoundCode.USE_SPRAY_WITH_OIL);
        }

        /// <summary>
        /// Set after OnPointerDown runs the begin logic itself, so the next OnBeginDrag from the
        /// event system clears it and returns instead of running that logic twice.
        /// </summary>
        private bool _isActivDrag = false;
        public void OnBeginDrag(PointerEventData eventData)
        {
            if (_isActivDrag)
            {
                _isActivDrag = false;
                return;
            }
            switch (ToolsSecond)
            {
                case Enumerators.ToolsSecond.METAL_BRUSH:
                    // Local offsets under Cursor differ per tool; WIRE hides its image instead of
                    // moving.
                    gameObject.transform.localPosition = new Vector3(-70,15,0);
                    break;
                case Enumerators.ToolsSecond.SPRAY_WITH_OIL:
                    gameObject.transform.localPosition = new Vector3(-95, 0, 0);
                    break;
                case Enumerators.ToolsSecond.WRENCH:
                    gameObject.transform.localPosition = new Vector3(-180,100,0);
                    break;
                case Enumerators.ToolsSecond.WIRE:
                    Image.enabled = false;
                    _objectCursorScan.gameObject.SetActive(true);
                    // World position of the sample, kept fixed while the window moves.
                    _posState = _objectState.position;
                    break;
            }
          
            // Parented with local values kept, so the offset set above is relative to the cursor.
            transform.SetParent(Cursor, false);
            // With the tool no longer a raycast target, pointer events reach what lies under it.
            Image.raycastTarget = false;
            _controllTools.OffRaycastTarget();
            gameObject.transform. localScale = new Vector3(1,1,1);
            AppManager.SoundManager.PlaySound(Enumerators.SoundCode.GET_TOOL,volume:0.8f);
            AppManager.QuestManager.ShowArrow(Enumerators.StateRepair.Second, ToolsSecond.ToString());
            // Enables the touch zones listed for this tool; Update disables them again once the
            // tool is home.
            SetActivRaycastTarget(true);
        }

        public void OnDrag(PointerEventData eventData)
        {
          
            // When IsStopCursor is set, the cursor stays frozen while the pointer is still down;
            // a wrench over its knob still turns it.
            if (IsStopCursor)
            {
                if (Wrench != null)
                    Wrench.OnDrag(eventData);
                return;
            }
            Vector2 pos;
            // Converts the mouse position to canvas-local coordinates and then to world space, so
            // the cursor lands under the pointer for this canvas's camera.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(Canvas.transform as RectTransform,
                Input.mousePosition, Canvas.worldCamera,
                out pos);

            var position = Canvas.transform.TransformPoint(pos);
            Cursor.position = position;

            if (ToolsSecond == Enumerators.ToolsSecond.WIRE)
            {
                // Moves the window with the cursor, then puts the sample back, so the window shows
                // a different part of a still image.
                _objectCursorScan.position = position + _statPosScan;
                _objectState.position = _posState;
            }
            //Если рука
            if(Wrench ==null)
                return;
            Wrench.OnDrag(eventData);
        }

        private void  SetActivRaycastTarget(bool isActiv = false)
        {
            foreach (Image image in AppManager.GameManager.GetGameCarActiv().TuchZoneTool2[ToolsSecond])
            {
                image.raycastTarget = isActiv;
            }
        }

        public void FixPos(Vector3 pos)
        {
            // Same as the drag step, but to a given position, keeping the sample pinned.
            _objectCursorScan.position = pos;
            _objectState.position = _posState;
        }
        public void OnEndDrag(PointerEventData eventData)
        {
            _isActivDrag = false;
            switch (ToolsSecond)
            {
                   
                case Enumerators.ToolsSecond.WRENCH:
                {
                    // OnEndDragGPL resets the selected tool and raises isActive, so the wrench
                    // starts gliding home.
                    if (Image.enabled)
                    {
                        OnEndDragGPL();
                    }
                     
                      
                        // Matching names mean the tool is back under its home parent, and the 0.4
                        // scale is skipped.
                        if (_transform.name == gameObject.transform.parent.name)
                        {
                            break;
                        }
                         gameObject.transform. localScale = new Vector3(0.4f,0.4f,0.4f);
                        
                    break;
                }

                   
                case Enumerators.ToolsSecond.METAL_BRUSH:
                {
                    
                    AppManager.QuestManager.HideArrow(Enumerators.StateRepair.Second, ToolsSecond.ToString());
                    if (AppManager.SoundManager.IsPlaySound(Enumerators.SoundCode.USE_METAL_BRUSH))
                        AppManager.SoundManager.StopSound(Enumerators.SoundCode.USE_METAL_BRUSH);
                    
                    
                    
                    // Released tools shrink to 0.4 and the wire to 0.8; the next OnBeginDrag
                    // restores scale 1.
                    gameObject.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                    isActive = true;
             
                    

                    break;
                }
                  
                case Enumerators.ToolsSecond.SPRAY_WITH_OIL:
                {
                    AppManager.QuestManager.HideArrow(Enumerators.StateRepair.Second, ToolsSecond.ToString());
                    OffPshik();
                    
                    if (AppManager.SoundManager.IsPlaySound(Enumerators.SoundCode.USE_SPRAY_WITH_OIL))
                        AppManager.SoundManager.StopSound(Enumerators.SoundCode.USE_SPRAY_WITH_OIL);
            
                
                    gameObject.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
                    isActive = true;
            
                    AppManager.TimerManager.StopTimerAll();

                    break;
                }
              
                case Enumerators.ToolsSecond.WIRE:
                    // While the quest manager reports work in progress the wire stays where it is
                    // and nothing below runs, including the Wrench release.
                    if (AppManager.QuestManager.isWorking)
                        return;
                    
                    
                    gameObject.transform. localScale = new Vector3(0.8f,0.8f,0.8f);
                    _objectCursorScan.gameObject.SetActive(false);
                    Image.enabled = true;
                  
                    isActive = true;
                  
                    break;
            }
          
                // Restored for every tool unless the WIRE case returned above.
                Image.raycastTarget = true;
            //Фиксим руку
            if (Wrench == null)
            {
                return;
            }
            // The wrench gets the end of the drag and is then detached, so a later drag starts
            // without one.
            Wrench.OnEndDrag(eventData);
            Wrench = null;
            
        }

        /// <summary>
        /// Same release steps as the WIRE case of OnEndDrag, but without the isWorking check.
        /// </summary>
        public void OnEndDragWirte()
        {
            gameObject.transform. localScale = new Vector3(0.8f,0.8f,0.8f);
            _objectCursorScan.gameObject.SetActive(false);
            Image.enabled = true;
            Image.raycastTarget = true;
            
            isActive = true;
        }
        
        public void OnEndDragGPL()
        {
       
            AppManager.GameManager.Get().SelectingTool(Enumerators.Tools.NONE);
            Image.enabled = true;
            isActive = true;
            
            AppManager.QuestManager.HideArrow(Enumerators.StateRepair.Second, ToolsSecond.ToString());
            // Same parent-name test as the wrench case of OnEndDrag.
            if (_transform.name == gameObject.transform.parent.name)
            {
                return;
            }
                       gameObject.transform. localScale = new Vector3(0.4f,0.4f,0.4f);
        }
        
       
   
        public void Update()
        {
            if (!isActive)
                return;
            if (Vector3.Distance(transform.position, _pos) < 0.1f)
            {
                // Keeps the world position while reparenting, and index 0 puts the tool first
                // among its siblings.
                transform.SetParent(_transform, true);
                transform.SetSiblingIndex(0);
                isActive = false;
                _controllTools.OnRaycastTarget();
                IsStopCursor = false;
                SetActivRaycastTarget();
                // For WIRE the quest manager's isWorking flag is left as it is.
                if(ToolsSecond != Enumerators.ToolsSecond.WIRE)
                    AppManager.QuestManager.isWorking = false;

                var page = AppManager.UiManager.Get(Enumerators.Page.GAME_PAGE) as GamePage;
                if(page !=null)
                    page._back.interactable = true;
                // Runs once per return home, since isActive is now false.
                AppManager.QuestManager.CheckComplictQuest(Enumerators.StateRepair.Second, ToolsSecond.ToString());


            }
            else
            {
               LerpPos();
            }
        }

        public void LerpPos()
        {
            // Each frame covers a 10 * Time.deltaTime share of the remaining distance, about a
            // sixth at 60 frames per second, so the tool slows as it nears home until the 0.1
            // threshold in Update ends the glide.
            transform.position = Vector3.Lerp(transform.position, _pos, 10 * Time.deltaTime);
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // A release without a drag runs the same end logic.
            OnEndDrag(eventData);
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            // The return target is captured at press time, so the tool glides back to wherever it
            // sat when it was picked up; a press while it glides back keeps that target and stops
            // the glide.
            if (!isActive)
                _pos = this.transform.position;
            isActive = false;
            var page = AppManager.UiManager.Get(Enumerators.Page.GAME_PAGE) as GamePage;
            if(page !=null)
                page._back.interactable = false;

            // Begin and drag logic run at press time, so the tool jumps to the pointer without
            // waiting for the event system's drag threshold.
            OnBeginDrag(eventData);
            OnDrag(eventData);
            _isActivDrag = true;
        }


    }
}
