/*
 * Represents one quest marker: an arrow prefab loaded from "UI/Arrow" and placed under a scene
 * object, plus a completion flag. QuestManager shows and hides these markers. No arrow is created
 * for the "WIRE" tool, so Show and Hide do nothing for it. Complicting plays the fix sound only on
 * the first completion and hides the arrow, and Show never reveals a completed marker again.
 */
using Utilites;
using UnityEngine;

namespace DraleNor
{
    public class QestObject
    {
        public bool Complict { get; private set; }

        public GameObject Prefabs
        {
            // Loaded from Resources once per object and cached. A failed load stays null and is
            // retried on the next read.
            get { return _prefabs ?? (_prefabs = GetResources("UI/Arrow")); }
        }

        public QestObject(QuestManager manager, Transform obj,Enumerators.StateRepair repair,string nameTool,bool isActiv = false)
        {
            Complict = isActiv;

            if (nameTool != "WIRE")
            {
                _objArrow = Object.Instantiate(Prefabs).transform;

                _objArrow.SetParent(obj, false);

                // Needs a child named "Image" under obj. The arrow starts at that child's world
                // position.
                Vector3 pos = obj.Find("Image").position;

                _objArrow.position = pos;

                switch (nameTool)
                {
                    case "GPL" :
                        // GPL moves the arrow 15 units right in world space. WRENCH instead places
                        // it at a local offset 30 units above the parent.
                        _objArrow.position = new Vector3(pos.x + 15.0f,pos.y,pos.z);
                        break;
                    case "WRENCH" :
                        _objArrow.localPosition = new Vector3(0,30.0f,0);
                        break;
                }
            
            }
            

            

            // Every new marker starts hidden, even when isActiv marks it complete.
            Hide();
        }

        public void Complicting()
        {
            if (!Complict)
            {
                AppManager.SoundManager.PlaySound(Enumerators.SoundCode.FIXED_CRASH_1,false,0.8f);
            }
            
            Complict = true;
            Hide();
        }


        public GameObject GetResources(string path)
        {
            return Resources.Load(path) as GameObject;
        }

        public void Show()
        {
            if (_objArrow == null)
            {
                return;
            }
            
            if (!Complict)
            {
                _objArrow.gameObject.SetActive(true);    
            }
        }

        public void Hide()
        {
            if (_objArrow == null)
            {
                return;
            }
            
            _objArrow.gameObject.SetActive(false);
        }
        private Transform _objArrow;
        private GameObject _prefabs;
    }
}
