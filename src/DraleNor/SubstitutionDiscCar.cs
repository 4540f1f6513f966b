/*
 * Swaps the wheel disc sprites on a car. The constructor finds four Image components at fixed
 * child paths under the car transform, and every one of those paths must exist. SelectContent puts
 * one sprite on all four images and plays the substitution sound. IsRepair starts false and
 * nothing in this class changes it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DraleNor
{
    public class SubstitutionDiscCar : IObjectScenThird
    {
        public SubstitutionDiscCar(Transform obj, DesignCar designCar)
        {
            IsRepair = false;
            _discFront = obj.Find("Tire/tire_front_1/disk").GetComponent<Image>();
            _discBack = obj.Find("Tire/tire_front_2/disk").GetComponent<Image>();
            _discFront2 = obj.Find("Tire/tire_front_1/disk_2").GetComponent<Image>();
            _discBack2 = obj.Find("Tire/tire_front_2/disk_2").GetComponent<Image>();
        }

        private Image _discFront;
        private Image _discBack;
        private Image _discFront2;
        private Image _discBack2;
        public bool IsRepair { get; private set; }

        public void Update()
        {
            
        }

        public void FixedUpdate()
        {
            
        }

        public void CreatingTexture()
        {
            
        }

        public void SelectContent(object param)
        {
            // This is a direct cast, so param must be a Sprite or null; any other type throws
            // InvalidCastException.
            Sprite t = (Sprite) param;
            _discFront.sprite = t;
            _discBack.sprite = t;
             
            _discFront2.sprite = t;
            _discBack2.sprite = t;
            
            AppManager.SoundManager.PlaySound(Enumerators.SoundCode.USE_SUBSTITUTION,false,0.8f);
        }
    }
}
