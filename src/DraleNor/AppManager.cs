/*
 * A service locator that builds one instance of each manager and exposes them through static
 * properties. The first read of Instance runs the constructor, which registers ten services with
 * AddService. Each static property resolves its service through Get<T> on first use and caches it
 * in a static field. Main drives the locator by calling InitServices, Update and FixedUpdate on
 * Instance.
 */
using UnityEngine;
using Utilites;

namespace DraleNor
{
    public class AppManager : ServiceLocatorBase
    {
        /// <summary>
        /// Created lazily by Instance and kept for the life of the process.
        /// </summary>
        private static AppManager _instance;

        public GameObject MainObject
        {
            get { return _main; }
            set { _main = value; }
        }

        private GameObject _main;

        private static IUiManager _uiManager;
        private static ITimeManager _timerManager;
        private static ISoundManager _soundManager;
        private static IStateManager _stateManager;
        private static IDebugManager _debugManager;
        private static IDataManager _dataManager;
        private static ILoaderObject _loaderObject;
        private static IGameManager _gameManager;
        private static IAnimationManager _animationManager;
        private static IQuestManager _questManager;

        public static AppManager Instance
        {
            get
            {
                // The first read constructs the locator, so it is also the moment every service
                // constructor runs.
                return _instance ?? (_instance = new AppManager());
            }
        }

        public static IUiManager UiManager
        {
            // The cached field stays null until first read. If Get returns null, the lookup
            // repeats on the next read, because ?? only skips it for a non-null value.
            get { return _uiManager ?? (_uiManager = Get<IUiManager>()); }
        }

        public static ITimeManager TimerManager
        {
            get { return _timerManager ?? (_timerManager = Get<ITimeManager>()); }
        }

        public static ISoundManager SoundManager {
            get { return _soundManager ?? (_soundManager = Get<ISoundManager>()); }
        }

        public static IStateManager StateManager 
        {
            get { return _stateManager ?? (_stateManager = Get<IStateManager>()); }
        }
        public static IDebugManager DebugManager
        {
            get { return _debugManager ?? (_debugManager = Get<IDebugManager>()); }
        }
        public static IDataManager DataManager
        {
            get { return _dataManager ?? (_dataManager = Get<IDataManager>()); }
        }

        public static ILoaderObject LoaderObject
        {
            get { return _loaderObject ?? (_loaderObject = Get<ILoaderObject>()); }
        }
        public static IGameManager GameManager {
            get { return _gameManager ?? (_gameManager = Get<IGameManager>()); }
        }
        public static IAnimationManager AnimationManager {
            get { return _animationManager ?? (_animationManager = Get<IAnimationManager>()); }
        }

        public static IQuestManager QuestManager 
        {
            get { return _questManager ?? (_questManager = Get<IQuestManager>()); }
        }
        
        

        
        /// <summary>
        /// Service constructors run here, before InitServices. GameManager's constructor finds
        /// "CanvasGame" and SoundManager's constructor finds "UICamera" by name, so Instance must
        /// first be read once those scene objects exist.
        /// </summary>
        internal AppManager()
        {
            AddService<IDebugManager>(new DebugManager());
            AddService<ILoaderObject>(new LoaderObject());
            AddService<ITimeManager>(new TimerManager());
            AddService<IStateManager>(new StateManager());
            AddService<IUiManager>(new UiManager());
            AddService<ISoundManager>(new SoundManager());
            AddService<IQuestManager>(new QuestManager());
            AddService<IGameManager>(new GameManager());
            AddService<IAnimationManager>(new AnimationManager());
            AddService<IDataManager>(new DataManager());
        }



        /// <summary>
        /// Resolves a service from the singleton's registry, which forces Instance to be created if
        /// it does not exist yet.
        /// </summary>
        public static T Get<T>()
        {
            return Instance.GetService<T>();
        }
    }
}
