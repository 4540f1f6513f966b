/*
 * Paints the selected sticker's texture onto the third-stage car image, following the mouse with
 * the same coordinate mapping as PaintCar. The constructor finds one hidden image for each sticker
 * value under Mask/Mask_Sticker, and SelectContent picks the active sticker and copies the colour
 * from the object that DesignCar.GetPaintCar returns. After CreatingTexture has made a copy of the
 * Back texture, Update maps mouse positions to texture pixels and passes each segment, together
 * with the sticker texture, to Drawing.PaintLineStiker.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DraleNor
{
    public class PaintStickersCar : IObjectScenThird
    {
        private Image pintCarObj;
        /// <summary>
        /// This stays NONE until SelectContent runs, and Update paints nothing while it is NONE.
        /// </summary>
        private Enumerators.Stiker _stikerActiv;
        private Texture2D _texBackground;
        private float _zoom;
        private CanvasScaler _canvasScaler;
        private Rect _imgRect;
        private Vector2 _preDrag;
        private Vector2 _dragStart;
        private Vector2 _dragEnd;
        public bool IsRepair { get; private set; }
        private Color _col;
        private Dictionary<Enumerators.Stiker, Image> _stikerObjects;
        private DesignCar _designCar;

        public PaintStickersCar(Transform obj, DesignCar designCar)
        {
            IsRepair = false;
            _designCar = designCar;
            _stikerActiv = Enumerators.Stiker.NONE;
            pintCarObj = obj.Find("Back").GetComponent<Image>();
            _canvasScaler = GameObject.Find("CanvasGame").GetComponent<CanvasScaler>();
            _brush = new BrushTool();

            _zoom = Screen.height / 720f;
            // The colour is white until SelectContent copies the paint colour.
            _col = Color.white;

            _stikerObjects = new Dictionary<Enumerators.Stiker, Image>();
            // Image numbers follow the enum order of the non-NONE values starting at 1, so the
            // first sticker maps to Stiker_1 and the second to Stiker_2; a missing child makes
            // Find return null, and GetComponent then throws.
            int num = 1;
            foreach (Enumerators.Stiker stik in Enum.GetValues(typeof(Enumerators.Stiker)))
            {
                if (stik == Enumerators.Stiker.NONE)
                {
                    continue;
                }

                Image image = obj.Find("Mask/Mask_Sticker/Stiker_" + num).GetComponent<Image>();
                // These images are hidden; only their sprite textures are used, as the pattern
                // that is painted.
                image.enabled = false;

                _stikerObjects.Add(stik, image);
                num++;
            }
        }

        public void Update()
        {
            if (_texBackground == null)
            {
                return;
            }

            // Press, drag and release are all ignored until a sticker is chosen, so no stroke is
            // tracked before then.
            if (_stikerActiv == Enumerators.Stiker.NONE)
            {
                return;
            }

            Vector2 mp = Input.mousePosition;
            // Flips y to a top-left origin, offsets by the rect, flips y again for the texture's
            // bottom-left origin and divides by zoom, giving texture pixels.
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
                    // Vector2.zero means "no stroke", so a press that maps to pixel (0, 0) is
                    // ignored in the same way.
                    _dragStart = Vector2.zero;
                }

                _dragEnd = mp - new Vector2(_imgRect.x, _imgRect.y);
                _dragEnd.x = Mathf.Clamp(_dragEnd.x, 0, _imgRect.width);
                _dragEnd.y = _imgRect.height - Mathf.Clamp(_dragEnd.y, 0, _imgRect.height);
                _dragEnd.x = Mathf.Round(_dragEnd.x / _zoom);
                _dragEnd.y = Mathf.Round(_dragEnd.y / _zoom);
            }

            if (Input.GetKey("mouse 0"))
            {
                if (_dragStart == Vector2.zero)
                {
                    return;
                }

                _dragEnd = mp - new Vector2(_imgRect.x, _imgRect.y);
                _dragEnd.x = Mathf.Clamp(_dragEnd.x, 0, _imgRect.width);
                _dragEnd.y = _imgRect.height - Mathf.Clamp(_dragEnd.y, 0, _imgRect.height);
                _dragEnd.x = Mathf.Round(_dragEnd.x / _zoom);
                _dragEnd.y = Mathf.Round(_dragEnd.y / _zoom);

                // At zoom 1.25 the pointer must move 5 texture pixels before another segment is
                // painted.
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
                // The first segment of a stroke uses the same start and end, so it stamps at a
                // single point.
                preDrag = dragEnd;
            }

            SetBrush(dragEnd, preDrag, _texBackground);
        }

        private void SetBrush(Vector2 p1, Vector2 p2, Texture2D tex)
        {
            // The active sticker's sprite texture is passed as the pattern; the dictionary lookup
            // throws for a value without an entry, and Update's NONE check keeps NONE from
            // reaching it.
            Drawing.PaintLineStiker(0, p1, p2, _brush.Width, _col, _brush.Hardness, tex,
                _stikerObjects[_stikerActiv].sprite.texture);

            tex.Apply();
            // Only segments of 6 pixels or more play the sound, and a sound that is already
            // playing is not restarted.
            if (Vector2.Distance(p1, p2) < 6)
            {
                return;
            }

            if (!AppManager.SoundManager.IsPlaySound(Enumerators.SoundCode.USE_PAINT_STICKERS))
            {
                AppManager.SoundManager.PlaySound(Enumerators.SoundCode.USE_PAINT_STICKERS, false, 1f);
            }
        }

        public void FixedUpdate()
        {
        }

        public void CreatingTexture()
        {
            // Painting goes into a copy, so the original Back texture asset is left unchanged.
            _texBackground = Object.Instantiate(pintCarObj.sprite.texture);
            pintCarObj.sprite = Sprite.Create(_texBackground, new Rect(0, 0, _texBackground.width, _texBackground.height), pintCarObj.sprite.pivot,
                pintCarObj.sprite.pixelsPerUnit, 0, SpriteMeshType.FullRect, Vector4.zero);
            _zoom = Screen.height / 720f;
            _canvasScaler.scaleFactor = _zoom;
            // For example, a 1920×1080 screen gives zoom 1.5, and a 1000×600 texture then covers x
            // 210, y 90, width 1500 and height 900.
            _imgRect = new Rect((Screen.width - _texBackground.width * _zoom) / 2.0f,
                (Screen.height - _texBackground.height * _zoom) / 2.0f,
                _texBackground.width * _zoom, _texBackground.height * _zoom);
        }

        public void SelectContent(object param)
        {
            // param must be a boxed Stiker value; the colour is copied at this moment, so a later
            // colour change applies only after another SelectContent.
            _stikerActiv = (Enumerators.Stiker) param;
            _col = _designCar.GetPaintCar()._col;
        }



        public class BrushTool
        {
            public float Width;
            public float Hardness;
            public float Spacing;

            public BrushTool()
            {
                // Uses the same sizing as the colour brush: 60 × zoom up to zoom 1.5, and 41 ×
                // zoom above it.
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

        private BrushTool _brush;
    }
}
