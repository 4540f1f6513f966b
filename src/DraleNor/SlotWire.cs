/*
 * Drop target for one wire colour in the scan popup's wire puzzle. When a dragged wire of the
 * matching colour lands here, the slot hides the defect images and its own first child and shows
 * the repaired wire image. It ends the drag and hides the dragged wire, then marks that colour
 * done and counts it on the DisplayScanPopup. A particle effect plays and a 1.5-second timer stops
 * it.
 */
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace DraleNor
{
    public class SlotWire : MonoBehaviour, IDropHandler
    {
        public Enumerators.Wire SlotWireColor;
        public Image[] DefectWireImage;
        public Image WireImage;
        private DisplayScanPopup _displayScanPopup;
        public ParticleSystem Finish;


        public void Start()
        {
            // Cached once in Start; OnDrop uses it without a null check.
            _displayScanPopup = AppManager.UiManager.Get(Enumerators.Popup.DISPLAY_SCAN_POPUP) as DisplayScanPopup;
        }

        public void OnDrop(PointerEventData eventData)
        {
            // Needs the static DragHandeler.BeingDragged to be set and to carry a DragHandeler
            // component.
            DragHandeler wireComponent = DragHandeler.BeingDragged.GetComponent<DragHandeler>();
            Enumerators.Wire currentWireColor = wireComponent.WireColor;


            // The colour must match, and the dragged object must not be this slot's own first
            // child, so dropping a slot's own wire back onto it does nothing.
            if (SlotWireColor == currentWireColor && DragHandeler.BeingDragged != transform.GetChild(0).gameObject)
            {
                // DefectWireImage must hold at least two images.
                DefectWireImage[0].enabled = false;
                DefectWireImage[1].enabled = false;
                // Sibling index 0 draws the wire image behind the slot's other UI children.
                WireImage.transform.SetSiblingIndex(0);
                WireImage.enabled = true;
                transform.GetChild(0).gameObject.SetActive(false);

                // Runs the handler's end-of-drag step by hand, with null event data, before its
                // object is deactivated.
                wireComponent.OnEndDrag(null);
                wireComponent.gameObject.SetActive(false);

                
                // A colour other than RED, GREEN or BLUE sets no flag but still increments
                // CountWire.
                switch (SlotWireColor)
                {
                    case Enumerators.Wire.RED:
                        _displayScanPopup.RedWire = true;
                        break;
                    case Enumerators.Wire.GREEN:
                        _displayScanPopup.GreenWire = true;
                        break;
                    case Enumerators.Wire.BLUE:
                        _displayScanPopup.BlueWire = true;
                        break;
                }

                _displayScanPopup.CountWire += 1;

                // CountWire goes up once per matched drop, so the wire sound plays only on the first
                // two.
                if (_displayScanPopup.CountWire < 3)
                {
                    AppManager.SoundManager.PlaySound(Enumerators.SoundCode.COMPLICT_WIRE,false,0.5f);
                }

                Finish.Play();
                // The empty argument array reaches StopParticle, which ignores it.
                AppManager.TimerManager.AddTimer(StopParticle, new object[] { }, 1.5f, false);
            }
        }

        private void StopParticle(params object[] p)
        {
            Finish.Stop();
        }
    }
}
