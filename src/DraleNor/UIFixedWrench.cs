/*
 * A rotary knob used as a wrench. Pointer drags rotate the transform around its centre, and the
 * angle becomes a knob value reported through OnValueChanged. direction sets which way raises the
 * value, snapping rounds it to steps per loop, loops lets several turns add up, and maxValue caps
 * the total. The game canvas switches to overlay mode while a drag starts and back to camera mode
 * when it ends. Hovering with a tool under the cursor links the tool to this wrench and starts
 * dragging at once.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace DraleNor
{
    /// <summary>
    /// This serializable UnityEvent&lt;float&gt; subclass lets OnValueChanged be wired up in the
    /// Inspector.
    /// </summary>
    [System.Serializable]
    public class KnobFloatValueEvent : UnityEvent<float>
    {
    }

    public class UIFixedWrench : MonoBehaviour, IPointerDownHandler, IPointerUpHandler,
        IPointerEnterHandler, IPointerExitHandler,
        IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public enum Direction
        {
            CW,
            CCW
        }

        public Direction direction;

        [Tooltip("The current value of the knob")]
        public float knobValue;

        [Tooltip("The max value of the knob, or 0 for no maximum")]
        public float maxValue;

        [Tooltip("Whether knobValue is clamped between 0 and 1")]
        public bool clampOutput01;

        [Tooltip("Whether knob snaps from position to position")]
        public bool snapToPosition;

        [Tooltip("Number of loops needed to reach 1.0 (2 = 2 full rotations clockwise or counter clockwise to get to 1.0)")]
        public int loops = 1;

        [Tooltip("The number of snap steps in one loop")]
        public int snapStepsPerLoop = 10;

        [Tooltip("Triggered when the knob value changes")]
        public KnobFloatValueEvent OnValueChanged;


        // PRIVATE
        private float _currentLoops;
        /// <summary>
        /// The last knobValue applied to the rotation, used to spot a wrap across the 0/1 seam as a
        /// jump larger than 0.5.
        /// </summary>
        private float _previousValue;
        private float _initAngle;
        private float _currentAngle;
        private Vector2 _currentVector;
        private Quaternion _initRotation;
        private bool _canDrag;
        private Canvas Canvas;
        
        private void Start()
        {
            // GameManager's CanvasGame must carry a Canvas, because the drag handlers change its
            // render mode.
            Canvas = AppManager.GameManager.Get().CanvasGame.GetComponent<Canvas>();
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            _canDrag = true;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            _canDrag = false;
        }

        private Transform _cursor;
        private ClickTool _clickTool;

        public void OnPointerEnter(PointerEventData eventData)
        {
            // Needs an active object named "Cursor". If it has no child, nothing else happens and
            // dragging stays off.
            _cursor = GameObject.Find("Cursor").transform;

            if (_cursor.childCount == 0)
            {
                return;
            }

            // Links the held tool to this wrench and makes its image fully transparent.
            _clickTool = _cursor.GetChild(0).GetComponent<ClickTool>();
            _clickTool.Wrench = this;
            _clickTool.GetComponent<Image>().color = new Color(1, 1, 1, 0);

            
            // Starting the drag on hover lets the wrench turn without a press.
            OnBeginDrag(eventData);
            _canDrag = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            _canDrag = false;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            // In overlay mode the transform's position is in screen pixels, matching
            // eventData.position in the angle calculations.
            Canvas.renderMode = RenderMode.ScreenSpaceOverlay;
            SetInitPointerData(eventData);
            
        }

        /// <summary>
        /// Records the start rotation and the pointer's angle from the knob centre. Later drag
        /// steps rotate by the change from this angle.
        /// </summary>
        private void SetInitPointerData(PointerEventData eventData)
        {
            _initRotation = transform.rotation;
            _currentVector = eventData.position - (Vector2) transform.position;
            _initAngle = Mathf.Atan2(_currentVector.y, _currentVector.x) * Mathf.Rad2Deg;
        }

        public void OnDrag(PointerEventData eventData)
        {
            // While dragging is off, the reference keeps following the pointer so the knob does
            // not jump when dragging resumes.
            if (!_canDrag)
            {
                SetInitPointerData(eventData);
                return;
            }

            _currentVector = eventData.position - (Vector2) transform.position;
            _currentAngle = Mathf.Atan2(_currentVector.y, _currentVector.x) * Mathf.Rad2Deg;
            // Builds the change in angle since the reference, applied about the knob's forward
            // axis.
            Quaternion rotation = Quaternion.AngleAxis(_currentAngle - _initAngle, transform.forward);
            
            // Keeps only the Z rotation.
            rotation.eulerAngles = new Vector3(0,0,rotation.eulerAngles.z);
            
            Quaternion newRotation = _initRotation * rotation;

            if (direction == Direction.CW)
            {
                // Unity's Z angle grows counter-clockwise, so for CW a rotation of 90° gives 1 -
                // 0.25 = 0.75. For CCW the same 90° gives 0.25.
                knobValue = 1.0f - (newRotation.eulerAngles.z / 360.0f);
                if (snapToPosition)
                {
                    SnapToPosition(ref knobValue);
                    // The rotation is rebuilt from the snapped value, so the knob visibly jumps
                    // between steps.
                    newRotation.eulerAngles = new Vector3(0.0f, 0.0f, 360.0f - (360.0f * knobValue));
                }
            }
            else
            {
                knobValue = (newRotation.eulerAngles.z / 360.0f);
                if (snapToPosition)
                {
                    SnapToPosition(ref knobValue);
                    newRotation.eulerAngles = new Vector3(0.0f, 0.0f, 360.0f * knobValue);
                }
            }

            // handle wrapping from 0 to 1 or vice versa
            if (Mathf.Abs(knobValue - _previousValue) > 0.5f)
            {
                // A jump larger than 0.5 means the seam was crossed. For example, going from 0.95
                // to 0.05 adds a loop if another is allowed, and going from 0.05 to 0.95 removes
                // one.
                if (knobValue < 0.5f && loops > 1 && _currentLoops < (loops - 1))
                {
                    _currentLoops += 1.0f;
                }
                else if (knobValue > 0.5f && _currentLoops >= 1.0f)
                {
                    _currentLoops -= 1.0f;
                }
                else
                {
                    // On loop 0 a backward wrap is blocked: the value is pinned to 0, the rotation
                    // is reset and the reference restarts.
                    if (knobValue > 0.5f && _currentLoops == 0.0f)
                    {
                        knobValue = 0.0f;
                        transform.localEulerAngles = Vector3.zero;
                        SetInitPointerData(eventData);
                        InvokeEvents(knobValue + _currentLoops);
                        return;
                    }

                    // On the last loop a forward wrap is blocked: the value is pinned to 1, and
                    // the rotation is likewise reset to zero.
                    if (knobValue < 0.5f && _currentLoops == (loops - 1))
                    {
                        knobValue = 1.0f;
                        transform.localEulerAngles = Vector3.zero;
                        SetInitPointerData(eventData);
                        InvokeEvents(knobValue + _currentLoops);
                        return;
                    }
                }
            }

            // knob must not go past max value
            if (maxValue > 0.0f && knobValue + _currentLoops > maxValue)
            {
                // Past the cap, knobValue becomes maxValue and the event reports it without adding
                // _currentLoops. For example, with maxValue 0.8 and CW, the angle is 360 - 288 =
                // 72°.
                knobValue = maxValue;
                float angle = (direction == Direction.CW ? 360.0f - (360.0f * maxValue) : 360.0f * maxValue);
                transform.localEulerAngles = new Vector3(0.0f, 0.0f, angle);
                SetInitPointerData(eventData);
                InvokeEvents(knobValue);
            }
            else
            {
                // Only here is _previousValue updated; the pinned branches above leave it
                // unchanged.
                transform.rotation = newRotation;

                InvokeEvents(knobValue + _currentLoops);
                _previousValue = knobValue;
            }
        }

        private void SnapToPosition(ref float knobValue)
        {
            // With 10 steps the factor is 0.1, so 0.347 becomes round(3.47) × 0.1 = 0.3.
            float snapFactor = 1.0f / snapStepsPerLoop;
            knobValue = Mathf.Round(knobValue / snapFactor) * snapFactor;
        }

        private void InvokeEvents(float value)
        {
            if (clampOutput01)
            {
                // The total is divided by loops. For example, with 2 loops a total of 1.5 is
                // reported as 0.75.
                value /= loops;
            }

            OnValueChanged.Invoke(value);
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            // Puts the canvas back into camera mode once the drag ends.
            Canvas.renderMode = RenderMode.ScreenSpaceCamera;
        }
    }
}
