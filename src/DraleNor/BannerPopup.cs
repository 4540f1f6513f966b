/*
 * Loads a banner popup prefab from Resources, creates one instance under the given canvas and
 * shows or hides it by activating or deactivating that instance. Init must run before Show or
 * Hide, since both use the instance Init creates.
 */
using UnityEngine;

namespace DraleNor
{
    public class BannerPopup : IUiElement
    {
        private readonly Transform _canvasTransform;
        private Transform _page;

        private GameObject _prefabs;
        
        public BannerPopup(GameObject canvas)
        {
            _canvasTransform = canvas.transform;
        }

        public GameObject Prefabs
        {
            get
            {
                // The prefab is cached after the first successful load. If the load yields null or
                // a non-GameObject, the cache stays null and the next read tries again.
                return _prefabs == null
                    ? _prefabs = GetResources(@"UI/Popup/Banner")
                    : _prefabs;
            }
        }

        public GameObject GetResources(string path)
        {
            return Resources.Load(path) as GameObject;
        }

        public void Init()
        {
            _page = GameObject.Instantiate(Prefabs).transform;
            _page.SetParent(_canvasTransform, false);

            Hide();
        }

        public void Update()
        {
        }

        public void Reset()
        {
        }

        public void Show()
        {
            _page.gameObject.SetActive(true);
        }


        public void Hide()
        {
            _page.gameObject.SetActive(false);
        }
    }
}
