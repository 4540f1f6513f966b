/*
 * Instantiates the loader page prefab under the canvas in Init. Show and Hide have empty bodies,
 * so the Hide call in Init leaves the instance in the active state it was created with, and Update
 * and Reset do nothing.
 */
using UnityEngine;

namespace DraleNor
{
    public class LoadingPage : IUiElement
    {
        private readonly Transform _canvasTransform;
        private Transform _page;
       
        private GameObject _prefabs;

        public LoadingPage(GameObject canvas)
        {
            _canvasTransform = canvas.transform;
        }

        public GameObject Prefabs
        {
            get
            {
                // The prefab is loaded on first read and cached. A null result leaves the cache
                // empty, so the next read retries.
                return _prefabs == null
                    ? _prefabs = GetResources(@"UI/Page/LoaderPage")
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
            Debug.Log("Init");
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
        }


        public void Hide()
        {
        }
    }
}
