/*
 * Lets the player paint the third-stage car image with a colour. CreatingTexture swaps the Back
 * image's sprite for one built over a copy of its texture and works out the screen rectangle that
 * the image is taken to cover; until it runs, Update does nothing. Each frame, Update turns the
 * mouse position into texture pixel coordinates and paints a line from the previous point with
 * Drawing.PaintLine, while SelectContent sets the colour used.
 */
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
namespace DraleNor
{
    public class PaintCar : IObjectScenThird
    {
        private Transform _object;
        private Image _imageCar;
        private Texture2D _texBackground;
        private float _zoom;
        private CanvasScaler _canvasScaler;
        private Rect _imgRect;
        private Vector2 _preDrag;
        private Vector2 _dragStart;
        private Vector2 _dragEnd;
        public bool IsRepair { get; private set; }
        public Texture2D Mask { get; set; }

        public PaintCar(Transform obj, DesignCar designCar)
        {
            _object = obj;
            IsRepair = false;
            _imageCar = _object.Find("Back").GetComponent<Image>();
            _canvasScaler = GameObject.Find("CanvasGame").GetComponent<CanvasScaler>();
            _brush = new BrushTool();


            _zoom = Screen.height / 720f;
            // Painting is red until SelectContent picks another colour.
            _col = Color.red;
        }

        public void CreatingTexture()
        {
            // Painting goes into a copy, so the original texture asset stays unchanged.
            _texBackground = Object.Instantiate(_imageCar.sprite.texture);
            _imageCar.sprite = Sprite.Create(_texBackground, new Rect(0, 0, _texBackground.width, _texBackground.height), _imageCar.sprite.pivot,
                _imageCar.sprite.pixelsPerUnit, 0, SpriteMeshType.FullRect, Vector4.zero);
            _zoom = Screen.height / 720f;
            _canvasScaler.scaleFactor = _zoom;
            // Assumes the image is drawn centred at its pixel size times the scale factor; for
            // example, a 1280×720 screen at zoom 1 with an 800×600 texture gives x 240, y 60,
            // width 800 and height 600.
            _imgRect = new Rect((Screen.width - _texBackground.width * _zoom) / 2.0f,
                (Screen.height - _texBackground.height * _zoom) / 2.0f,
                _texBackground.width * _zoom, _texBackground.height * _zoom);
        }

        public void SelectContent(object param)
        {
            // param must be a boxed Color; any other type throws InvalidCastException.
            _col = (Color) param;
        }
        public void Update()
        {
            if (_texBackground == null)
            {
                return;
            }

            Vector2 mp = Input.mousePosition;
            // Input uses a bottom-left origin, and flipping y gives the top-left origin that
            // _imgRect uses.
            mp.y = Screen.height - mp.y;

            if (Input.GetKeyDown("mouse 0"))
            {
                _dragStart = mp - new Vector2(_imgRect.x, _imgRect.y);
                _dragStart.y = _imgRect.height - _dragStart.y;
                _dragStart.x = Mathf.Round(_dragStart.x / _zoom);
                _dragStart.y = Mathf.Round(_dragStart.y / _zoom);
                // A press outside the image starts no stroke.
                if (!_imgRect.Contains(mp))
                {
                    // Vector2.zero marks "no stroke", so a press that maps to pixel (0, 0) is
                    // ignored as well.
                    _dragStart = Vector2.zero;
                }

                _dragEnd = mp - new Vector2(_imgRect.x, _imgRect.y);
                // Clamping keeps the end point on the texture when the pointer leaves it.
                _dragEnd.x = Mathf.Clamp(_dragEnd.x, 0, _imgRect.width);
                _dragEnd.y = _imgRect.height - Mathf.Clamp(_dragEnd.y, 0, _imgRect.height);
                _dragEnd.x = Mathf.Round(_dragEnd.x / _zoom);
                _dragEnd.y = Mathf.Round(_dragEnd.y / _zoom);
            }

            // GetKey is also true in the press frame, so painting starts in the same frame as the
            // press.
            if (Input.GetKey("mouse 0"))
            {
                if (_dragStart == Vector2.zero)
                {
                    return;
                }

                // With the rect above, a pointer at (640, 360) is (400, 300) from the rect corner,
                // y flips to 600 - 300 = 300, and dividing by zoom 1 gives texture pixel (400,
                // 300).
                _dragEnd = mp - new Vector2(_imgRect.x, _imgRect.y);
                _dragEnd.x = Mathf.Clamp(_dragEnd.x, 0, _imgRect.width);
                _dragEnd.y = _imgRect.height - Mathf.Clamp(_dragEnd.y, 0, _imgRect.height);
                _dragEnd.x = Mathf.Round(_dragEnd.x / _zoom);
                _dragEnd.y = Mathf.Round(_dragEnd.y / _zoom);

                // The distance is in texture pixels but scales with zoom: at zoom 1.5 the pointer
                // must move 6 pixels before the next segment is painted.
                if (Vector2.Distance(_dragEnd, _preDrag) < 4 * _zoom)
                {
                    return;
                }

                Brush(_dragEnd, _preDrag);
                _preDrag = _dragEnd;
            }

            if (Input.GetKeyUp("mouse 0"))
            {
                _dragStart = Vector2.zero;
                _dragEnd = Vector2.zero;
                _preDrag = Vector2.zero;
            }
        }

        private void Brush(Vector2 dragEnd, Vector2 preDrag)
        {
            if (preDrag == Vector2.zero)
            {
                // The first segment of a stroke has no previous point, so it paints a dot at the
                // current one.
                preDrag = dragEnd;
            }

            SetBrush(dragEnd, preDrag, _texBackground);
        }

        private void SetBrush(Vector2 p1, Vector2 p2, Texture2D tex)
        {
            Drawing.PaintLine(0, p1, p2, _brush.Width, _col, _brush.Hardness, tex);
            tex.Apply();

            // Segments shorter than 6 pixels paint silently, and a sound that is already playing
            // is not restarted.
            if (Vector2.Distance(p1,p2) < 6)
            {
                return;
            }

            if (!AppManager.SoundManager.IsPlaySound(Enumerators.SoundCode.USE_PAINTING))
            {
                AppManager.SoundManager.PlaySound(Enumerators.SoundCode.USE_PAINTING, false, 0.8f);
            }
        }

        public void FixedUpdate()
        {
        }

        public class BrushTool
        {
            public float Width;
            public float Hardness;
            public float Spacing;

            public BrushTool()
            {
                // Width is 60 × zoom up to zoom 1.5 and 41 × zoom above it; a screen 1080 px high
                // gives 90, and one 1440 px high gives 82.
                if (Screen.height / 720f <= 1.5)
                {
                    Width = 60 * (Screen.height / 720f);
                }
                else
                {
                    Width = 41 * (Screen.height / 720f);
                }

                Hardness = 1.0f;
                Spacing = 15.0f;
            }
        }

        /// <summary>
        /// The current paint colour, set by SelectContent.
        /// </summary>
        public Color _col;
        private BrushTool _brush;
    }
}
