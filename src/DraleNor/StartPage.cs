/*
 * Shows the start screen. Init instantiates its prefab, hands the smoke particle system and the
 * page itself to the game manager, and then hides the page. Show closes all popups and runs the
 * page animator at half speed, and AnimationStop freezes the animator until the next Show.
 */
using UnityEngine;

namespace DraleNor
{
    public class StartPage : IUiElement
    {
        private readonly Transform _canvasTransform;
        private Transform _page;
        
        private GameObject _prefabs;
        private ParticleSystem _smoke;
        private Animator _animator;

        public StartPage(GameObject canvas)
        {
            _canvasTransform = canvas.transform;
        }

        public GameObject Prefabs
        {
            get
            {
                return _prefabs == null
                    ? _prefabs = GetResources(@"UI/Page/StartPage")
                    : _prefabs;
            }
        }

        public void Init()
        {
            _page = GameObject.Instantiate(Prefabs).transform;
            _page.SetParent(_canvasTransform, false);

            _smoke = _page.Find("Smoke").GetComponent<ParticleSystem>();
            // Published so the game manager holds references to the smoke effect and to this page.
            AppManager.GameManager.Get().Smoke = _smoke;
            _animator = _page.GetComponent<Animator>();
            AppManager.GameManager.Get().StartPage = this;
            Hide();
        }

        public void AnimationStop()
        {
            // Speed 0 pauses the animator on its current frame until Show sets it back to 0.5.
            _animator.speed = 0;
        }

        public GameObject GetResources(string path)
        {
            return Resources.Load(path) as GameObject;
        }

        public void Update()
        {
        }

        public void Reset()
        {
        }

        public void Show()
        {
            AppManager.UiManager.HideAllPopup();
            _animator.speed = 0.5f;
            _page.gameObject.SetActive(true);
        }


        public void Hide()
        {
            _page.gameObject.SetActive(false);
        }
    }
}
