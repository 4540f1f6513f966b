/*
 * Finish screen page: the prefab is loaded from Resources on first use, Init instantiates it under
 * the canvas and hides it right away, and Show closes all popups before making it visible. Update
 * and Reset do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DraleNor
{
    public class FinishPage : IUiElement
    {

        /// <summary>
        /// Канвас префаб
        /// </summary>
        private readonly Transform _canvasTransform;
        
        private Transform _page;
        
        private GameObject _prefabs;

        #region Get Page Object

       
        public GameObject Prefabs
        {
            get
            {
                // Cached after the first load; Init must run before Show or Hide, which use _page.
                return _prefabs ?? (_prefabs = GetResources("UI/Page/FinishPage"));
            }
        }
        #endregion
        #region Start,OnClick and other

        public FinishPage(GameObject canvas)
        {
            _canvasTransform = canvas.transform;
        }


        public void Init()
        {
            _page = UnityEngine.Object.Instantiate(Prefabs).transform;
            _page.SetParent(_canvasTransform, false);
 
            Hide();
        }
        
        public GameObject GetResources(string path)
        {
            return Resources.Load(path) as GameObject;
        }




       
        #endregion



       

        
        #region Default

        public void Update()
        {
            
        }

        public void Reset()
        {
            
        }

        public void Show()
        {
            AppManager.UiManager.HideAllPopup();
            _page.gameObject.SetActive(true);
        }

        public void Hide()
        {
            _page.gameObject.SetActive(false);
        }

        #endregion
    }
    
}
