/*
 * Game service that creates one GameCar per level, tracks the selected tool and clears the UI when
 * a game is torn down. The constructor builds a GameCar for every Level value under the
 * "CanvasGame" object and scales that canvas to the screen height. Init hands control to the base
 * class's InitGame. GetGameCarActiv and GetGame cast the stored games back to GameCar.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DraleNor
{
    public class GameManager : GamesControllBase,IGameManager, IService
    {
        public Enumerators.Tools SelecTool { get; private set; }
        private GameObject _canvasGame;

        public GameManager()
        {
            foreach (Enumerators.Level level in System.Enum.GetValues(typeof(Enumerators.Level)))
            {
                Games.Add(level,new GameCar(CanvasGame.transform));
            }

            // The scale factor grows with screen height; for example, a screen 1168 pixels high
            // gives 1168 / 584 = 2.
            CanvasGame.GetComponent<CanvasScaler>().scaleFactor = Screen.height / 584f;
        }


        public GameManager Get()
        {
            return this;
        }


        public GameObject CanvasGame
        {
            // Found by name once and cached. A null result is stored as null, so the next read
            // searches again.
            get { return _canvasGame ?? (_canvasGame = GameObject.Find("CanvasGame")); }
        }

        public UnityEngine.ParticleSystem Smoke { get; set; }
        public StartPage StartPage { get; set; }

        private GamePage _gamePage;

        public GamePage GamePage
        {
            // The as-cast gives null if the page is missing or is not a GamePage, and the lookup
            // then repeats on the next read.
            get { return _gamePage ?? (_gamePage = AppManager.UiManager.Get(Enumerators.Page.GAME_PAGE) as GamePage); }
        }

        
        public void SelectingTool(Enumerators.Tools tools)
        {
            SelecTool = tools;
        }

        public void Init()
        {
            InitGame();
        }

        

        public GameCar GetGameCarActiv()
        {
            return (ActivGameService as GameCar);
        }

        /// <summary>
        /// Clears the tool selection, popups and pages first, then lets the base class destroy the
        /// game.
        /// </summary>
        public override void DistroyGame()
        {
            SelecTool = Enumerators.Tools.NONE;

            AppManager.UiManager.ResetPopup();
            AppManager.UiManager.ResetPage();
            
            base.DistroyGame();
        }

        public GameCar GetGame(Enumerators.Level level)
        {
            // An unknown level returns null instead of throwing.
            if (!Games.ContainsKey(level))
            {
                return null;
            }

            return (GameCar) Games[level];
        }
    }
}
