/*
 * Lets a wire UI element be dragged with the pointer. While it moves, the element is published in
 * the static BeingDragged, its CanvasGroup stops blocking raycasts, and an electro effect and a
 * looping sound play. On release it snaps back to where the drag started.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DraleNor
{
    public class DragHandeler : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Static, so it is shared by every DragHandeler; Start on any instance resets it to null.
        /// </summary>
        public static GameObject BeingDragged { get; private set; }

        public Enumerators.Wire WireColor;

        private Vector3 _startPosition;
        private Transform _startParent;

        private Canvas _canvas;

        private CanvasGroup _canvasGroup;

        public ParticleSystem Electro;

        public void Start()
        {
            BeingDragged = null;
            _canvas = AppManager.UiManager.Canvas.GetComponent<Canvas>();
            _canvasGroup = GetComponent<CanvasGroup>();
            Electro.gameObject.SetActive(false);
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            BeingDragged = gameObject;

            _startPosition = transform.position;
            // With raycasts not blocked, pointer events reach whatever lies beneath the dragged
            // wire.
            _canvasGroup.blocksRaycasts = false;

            Electro.gameObject.SetActive(true);
            Electro.Play();

            AppManager.SoundManager.PlaySound(Enumerators.SoundCode.USE_WIRE,true);
        }

        public void OnDrag(PointerEventData eventData)
        {
            Vector2 pos;

            // Converts the mouse position into the canvas's local space and back to world space,
            // so the wire follows the pointer under the canvas camera.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(_canvas.transform as RectTransform, Input.mousePosition, _canvas.worldCamera, out pos);

            transform.position = _canvas.transform.TransformPoint(pos);
        }

        public void OnEndDrag(PointerEventData eventData)
        {            
            BeingDragged = null;

            _canvasGroup.blocksRaycasts = true;

            // The wire always returns to its start position, whatever it was released over.
            transform.position = _startPosition;

            Electro.gameObject.SetActive(false);

            Electro.Pause();

            AppManager.SoundManager.StopLoopSound(Enumerators.SoundCode.USE_WIRE);
        }        
    }
}
