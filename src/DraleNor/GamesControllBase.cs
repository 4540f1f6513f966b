/*
 * Keeps one game service per Level and forwards Update and FixedUpdate to the one being played, if
 * any. PlayGame destroys the current game before starting the next one. Nothing in this class adds
 * to Games.
 */
using System.Collections.Generic;

namespace DraleNor
{
    public abstract class GamesControllBase
    {
        protected IGameService ActivGameService;

        protected Dictionary<Enumerators.Level, IGameService> Games = new Dictionary<Enumerators.Level, IGameService>();

        protected GamesControllBase() { }

        public virtual void InitGame()
        {
            foreach (var game in Games.Values)
            {
                game.Init();
            }
        }
        public virtual void Update()
        {
            if(ActivGameService==null)return;
            ActivGameService.Update();
        }
        public virtual void FixedUpdate()
        {
            if(ActivGameService==null)return;
            ActivGameService.FixedUpdate();
        }

        public void PlayGame(Enumerators.Level level)
        {
            DistroyGame();
            // A level missing from Games throws KeyNotFoundException here, after the previous game
            // has already been destroyed.
            ActivGameService = Games[level];
            ActivGameService.PlayGame(level);
        }

        /// <summary>
        /// Needs an active game, because ActivGameService is not checked here.
        /// </summary>
        public virtual void NextState()
        {
            ActivGameService.NextState();
        }

        public virtual void DistroyGame()
        {
            if(ActivGameService==null)return;
            ActivGameService.DistroyGame();
            ActivGameService = null;
        }
    }
}
