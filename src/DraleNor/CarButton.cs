/*
 * Wraps one PointButton of the car choice list: the constructor subscribes PlayingLevel to the
 * button's parameterless click event and caches its Animator, ChooseCarPage drives the "run" and
 * "back" animator flags while scrolling, and a click starts the level given at construction.
 * IsActiv works as a lock, and while it is true clicks are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

namespace DraleNor
{
    /// <summary>
    /// Класс поппытка переделать в MVC кнопки выбора машин
    /// </summary>
    public class CarButton
    {
        /// <summary>
        /// код уровня
        /// </summary>
        private Enumerators.Level _level;
        private Animator _animator;

        public PointButton ButtonHandle;
        
        private bool _isActiv;

        public CarButton(PointButton button,Enumerators.Level level)
        {
            // Same key the page uses for this button in its dictionary.
            _level = level;
            _animator = button.gameObject.GetComponent<Animator>();
            button.OnCkick += PlayingLevel;
            ButtonHandle = button;
            _isActiv = false;
        }

        public bool IsActiv
        {
            get => _isActiv;
            set => _isActiv = value;
        }

        /// <summary>
        /// Анимация назад
        /// </summary>
        public void OnAnimationBack()
        {
            _animator.SetBool("back",true);

        }

        /// <summary>
        /// Анимация вперёд
        /// </summary>
        public void OnAnimationRun()
        {
            _animator.SetBool("run",true);

        }
        /// <summary>
        /// Остановить анимацию
        /// </summary>
        public void OnStopAnimation()
        {
            // Clears both flags, whichever one OnAnimationRun or OnAnimationBack set.
            _animator.SetBool("back",false);
            _animator.SetBool("run",false);
        }

        /// <summary>
        /// Воиспроизвести уровень
        /// </summary>
        private void PlayingLevel()
        {
            // One click per showing: the flag is raised here and only lowered from outside through
            // IsActiv, which ChooseCarPage.Show does.
            if(_isActiv)
                return;
            _isActiv = true;
            AppManager.SoundManager.PlaySound(Enumerators.SoundCode.SELECT_CAR,volume:0.8f);
            // The level starts through a one-shot 0.5 s timer, not at once; the empty array is the
            // parameter list PlayLevel receives.
            AppManager.TimerManager.AddTimer(PlayLevel, new object[0], 0.5f, false);

            // The page sets 0.5 or 0.8 while scrolling; the level begins at speed 1.
            Time.timeScale = 1f;
        }

        /// <summary>
        /// Старт уровеня
        /// </summary>
        /// <param name="p"></param>
        private void PlayLevel(object[] p)
        {
            // The state switches to START before the game manager gets the level.
            AppManager.StateManager.ChangeApplicationState(Enumerators.AppState.START);
            AppManager.GameManager.Get().PlayGame(_level);

        }
    }
}
