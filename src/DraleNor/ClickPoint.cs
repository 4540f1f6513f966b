/*
 * Makes a UI tool icon draggable by pointer. Pressing the icon selects the tool and reparents the
 * icon under the shared "Cursor" object with a per-tool offset; each drag event then moves that
 * Cursor, not the icon. Releasing deselects the tool and sets isActive, after which Update eases
 * the icon back to the world position recorded in Start and, on arrival, reattaches it to its
 * original parent. The active car's touch zones for this tool accept raycasts only from pickup to
 * return, and the tool panel's raycasts are off for the same span. OnPointerDown runs OnBeginDrag
 * itself and then sets _isActivDrag, so the event system's own begin-drag call for that press is
 * skipped.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace DraleNor
{
    public class ClickPoint : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerUpHandler
    {
        /// <summary>
        /// Home parent, taken in Start. The icon goes back under it when the return ends, and a
        /// name match with the current parent tells that the icon is already home.
        /// </summary>
        private Transform _transform;
        /// <summary>
        /// Home point in world space, taken in Start before any reparenting. Update stops easing
        /// once the icon is within 0.1 units of it.
        /// </summary>
        private Vector3 _pos;

        /// <summary>
        /// Unity serializes this field. It picks the offset, sounds and popups below, and keys both
        /// the AnimationManager registration and the car's touch-zone lookup.
        /// </summary>
        public Enumerators.Tools Tool;

        /// <summary>
        /// Found by name in Start. While the icon is held it is a child of this object, so moving
        /// the Cursor moves the icon.
        /// </summary>
        private Transform Cursor;

        private Animator _animator;

        private Canvas Canvas;
        public  Image  Image;
        private ControllTools _controllTools;

        
        /// <summary>
        /// Set only for GAS. It is the child named "Image", shown in place of the main Image while
        /// the icon is held.
        /// </summary>
        private Image _pumpIcon;

        /// <summary>
        /// True from release until the icon has eased home. While it is false, Update does nothing.
        /// </summary>
        private bool isActive;
        /// <summary>
        /// While true, OnDrag leaves the Cursor where it is. Update clears it on arrival home, and
        /// the public setter lets other code freeze the Cursor.
        /// </summary>
        public bool IsStopCursor { get; set; }
        /// <summary>
        /// Set after OnPointerDown has already done the begin-drag work, so the event system's
        /// later OnBeginDrag returns at once. OnEndDrag clears it.
        /// </summary>
        private bool _isActivDrag;

        public void Start()
        {
            IsStopCursor = false;
            switch (Tool)
            {
                // The pump icon and its first child stay hidden until a GAS drag begins.
                case Enumerators.Tools.GAS:
                    _pumpIcon = transform.Find("Image").GetComponent<Image>();
                    _pumpIcon.enabled = false;
                    _pumpIcon.transform.GetChild(0).gameObject.SetActive(false);
                    break;
            }

            Cursor = GameObject.Find("Cursor").transform;
            _transform = gameObject.transform.parent;
            _pos = transform.position;

            Image = gameObject.GetComponent<Image>();

            _animator = GetComponent<Animator>();

            AppManager.AnimationManager.Get().ClickPointsFirst.Add(Tool,this);

            Canvas = AppManager.UiManager.Canvas.GetComponent<Canvas>();

            isActive = false;

            // OnBeginDrag and Update call _controllTools without a check, so the game page must be
            // a GamePage when this runs.
            if (AppManager.UiManager.Get(Enumerators.Page.GAME_PAGE) is GamePage gamePage)
            {
                _controllTools = gamePage.PageTransform.GetComponent<ControllTools>();
            }
        }

        public void UseTool()
        {
            switch (Tool)
            {
                case Enumerators.Tools.MOLOTOK:
                    AppManager.SoundManager.PlaySound(Enumerators.SoundCode.USE_MOLOTOK, false, 0.8f);
                    break;
            }
        }

        /// <summary>
        /// Sets the animator bool "IsRepair" and does nothing if this object has no Animator. Every
        /// call in this file passes false.
        /// </summary>
        public void IsPlayAnimation(bool isActiv = false)
        {
            if(_animator==null)return;
            _animator.SetBool("IsRepair",isActiv);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if(_isActivDrag)return;
          
            // Passing false keeps local values, so the offsets set next are measured from the
            // Cursor's point. For example, MOLOTOK sits 5 units left of and 5 units above the
            // pointer.
            transform.SetParent(Cursor, false);
            _controllTools.OffRaycastTarget();

            switch (Tool)
            {
                case Enumerators.Tools.GPL:
                    gameObject.transform.localPosition = new Vector3(-90f, 90f, 0f);
                    break;
                case Enumerators.Tools.MOLOTOK:
                    gameObject.transform.localPosition = new Vector3(-5f, 5f, 0f);
                    break;
                case Enumerators.Tools.RAG:
                    gameObject.transform.localPosition = new Vector3(-10f, 65f, 0f);
                    break;
                case Enumerators.Tools.GAS:
                    gameObject.transform.localPosition = new Vector3(-200f, 100f, 0f);
                    Image.enabled = false;
                    _pumpIcon.enabled = true;
                    break;
            }

            // The icon is enlarged while held. OnEndDrag shrinks it to 0.8 unless it is already
            // home.
            gameObject.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
            AppManager.SoundManager.PlaySound(Enumerators.SoundCode.GET_TOOL, false, 0.8f);
            Debug.Log("Enumerators.SoundCode.GET_TOOL");
            AppManager.QuestManager.ShowArrow(Enumerators.StateRepair.First,Tool.ToString());
            // Lets this tool's touch zones on the active car receive raycasts while the icon is
            // held.
            SetActivRaycastTarget(true);
        }
        

        /// <summary>
        /// Sets raycastTarget on every image listed for this Tool in the active car's TuchZoneTool.
        /// It is called with true on pickup and with the default false once the icon is home.
        /// </summary>
        private void SetActivRaycastTarget(bool isActiv = false)
        {
            foreach (var image in AppManager.GameManager.GetGameCarActiv().TuchZoneTool[Tool])
            {
                image.raycastTarget = isActiv;
            }
        }
        public void OnDrag(PointerEventData eventData)
        {
            if (IsStopCursor) return;
            // Reads Input.mousePosition rather than eventData and converts it through the canvas's
            // worldCamera into canvas local space. The result is then turned back into world space
            // for the Cursor.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(Canvas.transform as RectTransform,
                Input.mousePosition, Canvas.worldCamera, out var pos);
            Cursor.position = Canvas.transform.TransformPoint(pos);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            _isActivDrag = false;
            switch (Tool)
            {
                case Enumerators.Tools.GAS:
                    // GAS stops pumping, hides its popup and swaps back to the main Image before
                    // the return starts.
                    if (AppManager.UiManager.Get(Enumerators.Popup.GAS_POPUP) is GasPopup gasPopup)
                    {
                        gasPopup.IsPump = false;
                    }
                    AppManager.UiManager.HidePopup(Enumerators.Popup.GAS_POPUP);
                    AppManager.GameManager.Get().SelectingTool(Enumerators.Tools.NONE);
                    Image.enabled = true;
                    _pumpIcon.enabled = false;
                    IsPlayAnimation(false);
                    isActive = true;
                    _pumpIcon.transform.GetChild(0).gameObject.SetActive(false);
                    AppManager.QuestManager.HideArrow(Enumerators.StateRepair.First,Tool.ToString());
                    break;
                // MOLOTOK and RAG share one ending: deselect, stop the animation, start the return
                // and hide the arrow.
                case Enumerators.Tools.MOLOTOK:
                case Enumerators.Tools.RAG:
                    AppManager.GameManager.Get().SelectingTool(Enumerators.Tools.NONE);
                    IsPlayAnimation(false);
                    isActive = true;
                    AppManager.QuestManager.HideArrow(Enumerators.StateRepair.First,Tool.ToString());
                    break;
                case Enumerators.Tools.GPL:
                    // GPL starts its return only while its Image is enabled. Otherwise nothing
                    // here sets isActive, and OnEndDragGPL is the public entry that does.
                    if(Image.enabled)
                    OnEndDragGPL();
                    break;
            }

            // Matching parent names mean the icon is already home, so its scale is left alone.
            if (_transform.name == gameObject.transform.parent.name) return;
            gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }

        /// <summary>
        /// Same ending as MOLOTOK and RAG, plus re-enabling Image, and it also applies the 0.8
        /// scale when the icon is away from home.
        /// </summary>
        public void OnEndDragGPL()
        {
            AppManager.GameManager.Get().SelectingTool(Enumerators.Tools.NONE);
            IsPlayAnimation(false);
            Image.enabled = true;
            isActive = true;
            AppManager.QuestManager.HideArrow(Enumerators.StateRepair.First,Tool.ToString());
            if (_transform.name == gameObject.transform.parent.name) return;
            gameObject.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
        }
        public void Update()
        {
            if (isActive)
            {
                // Vector3.Lerp only approaches _pos and never lands on it, so this threshold ends
                // the return.
                if (Vector3.Distance(transform.position, _pos) < 0.1f)
                {
                    // Passing true keeps the icon where it is while it changes parent. Index 0
                    // makes it the first child, so it is drawn before, and under, its siblings.
                    transform.SetParent(_transform, true);
                    transform.SetSiblingIndex(0);
                    isActive = false;
                    IsStopCursor = false;
                    // Undoes the pickup: touch zones off, tool panel raycasts back on, back button
                    // usable again.
                    SetActivRaycastTarget();
                    _controllTools.OnRaycastTarget();
                    if (AppManager.UiManager.Get(Enumerators.Page.GAME_PAGE) is GamePage gamePage)
                    {
                        gamePage._back.interactable = true;
                    }
                    // The quest is checked only after the icon has arrived home.
                    AppManager.QuestManager.CheckComplictQuest(Enumerators.StateRepair.First,Tool.ToString());
                    return;
                }

                LerpPos();
            }
        }

        /// <summary>
        /// Each frame moves 10 times deltaTime of the remaining gap. At 60 fps t is about 0.167, so
        /// a 300-unit gap shrinks to about 250 in one frame. Lerp clamps t at 1, so at a deltaTime
        /// of 0.1 s or more the icon jumps straight to _pos.
        /// </summary>
        public void LerpPos()
        {
            transform.position = Vector3.Lerp(transform.position, _pos, 10 * Time.deltaTime);
        }

        /// <summary>
        /// The press alone begins the drag. It selects the tool, locks the back button, picks up
        /// the icon, snaps the Cursor to the pointer and then sets _isActivDrag.
        /// </summary>
        public void OnPointerDown(PointerEventData eventData)
        {
            AppManager.GameManager.Get().SelectingTool(Tool);
            if (AppManager.UiManager.Get(Enumerators.Page.GAME_PAGE) is GamePage gamePage)
            {
                gamePage._back.interactable = false;
            }
            OnBeginDrag(eventData);
            OnDrag(eventData);
            _isActivDrag = true;
        }

        /// <summary>
        /// Release ends the drag even if the pointer never moved. After a real drag, OnEndDrag is
        /// reached both from here and from the event system.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            OnEndDrag(eventData);
        }
    }
}
