/*
 * Unity entry component that starts the app once and forwards frame callbacks to AppManager. Awake
 * keeps only the first Main, initialises services, sets the MAIN state, loops the background music
 * at volume 0.3 and starts mc_yManager if one is assigned. On quit it restores the active car's
 * default texture.
 */
using UnityEngine;

namespace DraleNor
{
    public class Main : MonoBehaviour
    {
        public YManager mc_yManager;

        private static bool _isThisObject;
        public static Main Instance;

        private void Awake()
        {
            // _isThisObject is static, so any later Main destroys its own GameObject and services
            // are not initialised a second time.
            if(_isThisObject)
            {
                Destroy(gameObject);
                return;
            }

            _isThisObject = true;

            Instance = this;
            AppManager.Instance.InitServices();
            AppManager.Instance.MainObject = gameObject;
            AppManager.StateManager.ChangeApplicationState(Enumerators.AppState.MAIN);

            AppManager.SoundManager.PlaySound(Enumerators.SoundCode.BACKGROUND_1, true, 0.3f);

            if (mc_yManager == null) {
                return;
            }

            mc_yManager.f_Start();
        }

        private void Start()
        {
           
        }

        private void Update()
        {
            AppManager.Instance.Update();
        }

        private void FixedUpdate()
        {
            AppManager.Instance.FixedUpdate();
        }

        private void OnApplicationQuit()
        {
            AppManager.DebugManager.LogDebug("Application Quit");
                
            // GetGameCarActiv is checked first because there is no active car when no game is
            // running.
            if (AppManager.GameManager.GetGameCarActiv() == null)
            {
                return;
            }

            AppManager.GameManager.GetGameCarActiv().SetDefoldTextur();
        }

        private void OnApplicationPause(bool pause)
        {
        }
    }
}
