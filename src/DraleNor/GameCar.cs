/*
 * Runs one car-repair level through its stages START, First, Second, Third and Finish. PlayGame
 * loads and instantiates the level and animation prefabs for the chosen level, collects the repair
 * handles and touch-zone images of the first two stages, and starts a chain of timers that ends by
 * setting the state to First and calling NextState. NextState advances a stage only when the
 * matching IsFirstRepair, IsSecondRepair or IsThirdRepair flag is set, and each advance calls
 * NextState once more to run the new stage's entry steps. Update and FixedUpdate pass on to the
 * third-stage DesignCar, and DistroyGame tears the level down and stops the timers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DraleNor
{
    public class GameCar : IGameService
    {
        private Transform _parentTransform;
        private GameObject _prefabs;
        private GameObject _prefabsAnim;
        /// <summary>
        /// Set by PlayGame; it is also the resource name that Prefabs and PrefabsAnim load by.
        /// </summary>
        private Enumerators.Level _level;
        private Transform _objectLevel;
        private Enumerators.StateRepair _stateRepair;
        private GamePage _page;
        /// <summary>
        /// For each first-stage tool, the CarHandle of every direct child of
        /// FirstRepair/&lt;tool&gt;; FinalStat needs every one of them repaired.
        /// </summary>
        private Dictionary<Enumerators.Tools, List<CarHandle>> _repairsFirst;
        /// <summary>
        /// For each second-stage tool, the CarDnoHandle of every direct child of that tool's object
        /// in the chosen SecondRepair_&lt;n&gt; layout.
        /// </summary>
        private Dictionary<Enumerators.ToolsSecond, List<CarDnoHandle>> _repairsSecond;
        private DesignCar _repairsThird;
        private SpriteRenderer _carSpriteRenderer;
        private SpriteRenderer _disc1;
        private SpriteRenderer _disc2;
        private SpriteRenderer _disc3;
        private SpriteRenderer _disc4;
        /// <summary>
        /// Pixels of the third stage's Back texture as read in PlayGame, before any painting;
        /// SetDefoldTextur writes them back onto the car texture.
        /// </summary>
        private Color[] _pixelsBack;
        private Transform _repairFirst;
        private Transform _repairSecond;
        private Transform _repairThird;
        public AnimationControllCar AnimationControllCar;
        private GameObject _animationCar;
        /// <summary>
        /// For each first-stage tool, the images that PlayGame found with raycastTarget on and
        /// switched off; the dictionary is rebuilt on every PlayGame.
        /// </summary>
        public Dictionary<Enumerators.Tools, List<Image>> TuchZoneTool;
        public Dictionary<Enumerators.ToolsSecond, List<Image>> TuchZoneTool2;
        private Animator _animator;

        /// <summary>
        /// Only stores the parent and resets the state and flags; no prefab or scene object is
        /// touched until PlayGame.
        /// </summary>
        public GameCar(Transform parent)
        {
            _parentTransform = parent;
            _stateRepair = Enumerators.StateRepair.START;
            IsFirstRepair = false;
            IsSecondRepair = false;
            IsThirdRepair = false;
        }

        public Enumerators.Level Level => _level;
        public Enumerators.StateRepair StateRepair => _stateRepair;

        public DesignCar RepairsThird => _repairsThird;

        public bool IsFirstRepair { get; private set; }
        public bool IsSecondRepair { get; private set; }
        public bool IsThirdRepair { get; private set; }


        public GameObject Prefabs
        {
            // The first read loads Object/Car/<level> and caches it, so later reads return that
            // prefab whatever _level holds then; the result is null when no GameObject is found at
            // the path, and Object.Instantiate in PlayGame throws on null.
            get { return _prefabs ?? (_prefabs = GetResources("Object/Car/" + _level)); }
        }

        public GameObject PrefabsAnim
        {
            // Uses the same load-once caching as Prefabs, reading from
            // Object/Car_Animation/<level>.
            get { return _prefabsAnim ?? (_prefabsAnim = GetResources("Object/Car_Animation/" + _level)); }
        }
        public GameObject GetResources(string path)
        {
            // Resources.Load returns null for a missing path, and the as-cast gives null for an
            // asset that is not a GameObject.
            return Resources.Load(path) as GameObject;
        }

        public void Init()
        {
            // Scales the game canvas so that a layout 720 pixels high fills the screen height; for
            // example, 1080 px gives 1.5 and 540 px gives 0.75.
            AppManager.GameManager.Get().CanvasGame.GetComponent<CanvasScaler>().scaleFactor =
                Screen.height / 720f;
        }

        public void Update()
        {
            // Third-stage input runs only while the state is Third; FixedUpdate below has no state
            // check.
            if (_stateRepair == Enumerators.StateRepair.Third && _repairsThird != null)
            {
                _repairsThird.Update();
            }
        }

        /// <summary>
        /// Проверка выполнения квеста, первый объект
        /// </summary>
        public void ChackFinalFirstStat()
        {
            // NextState reads this flag in the First case, so the stage can be left only after a
            // check made during First has found every handle repaired.
            IsFirstRepair = FinalStat(_stateRepair);
        }

        /// <summary>
        /// Проверка выполнения квеста, второй объект
        /// </summary>
        // ReSharper disable once InconsistentNaming
        public void ChackFinalSecondStat()
        {
            // Both checks go through FinalStat with the current state, so the result is true
            // only when the state matches the stage being checked.
            IsSecondRepair = FinalStat(_stateRepair);
        }

        /// <summary>
        /// Расчет выполнения квеста
        /// </summary>
        /// <param name="repair"></param>
        /// <returns></returns>
        private bool FinalStat(Enumerators.StateRepair repair)
        {
            // Only First and Second are checked; every other state, including Third, gives false.
            switch (repair)
            {
                case Enumerators.StateRepair.First:
                    // Stops at the first unrepaired handle; an empty list counts as done, so a
                    // tool object with no children never holds the stage back.
                    foreach (Enumerators.Tools tool in _repairsFirst.Keys)
                    {
                        foreach (CarHandle car in _repairsFirst[tool])
                        {
                            if (!car.IsRepair)
                            {
                                IsFirstRepair = false;
                                return false;
                            }
                        }
                    }

                    // With every handle repaired, the Next button is switched on once, and a
                    // repeat check leaves it as it is.
                    if (!_page.ButtonActiv())
                    {
                        _page.OnActivButtonNext(true);
                    }

                    return true;
                case Enumerators.StateRepair.Second:
                    // Applies the same rule to the second stage's handles.
                    foreach (Enumerators.ToolsSecond tool in _repairsSecond.Keys)
                    {
                        foreach (CarDnoHandle car in _repairsSecond[tool])
                        {
                            if (!car.IsRepair)
                            {
                                IsSecondRepair = false;
                                return false;
                            }
                        }
                    }

                    if (!_page.ButtonActiv())
                    {
                        _page.OnActivButtonNext(true);
                    }

                    return true;
            }

            return false;
        }


        public void FixedUpdate()
        {
            if (_repairsThird != null)
            {
                _repairsThird.FixedUpdate();
            }
        }


        /// <summary>
        /// Перевод в следующию стадию ремонта автомобиля
        /// </summary>
        public void NextState()
        {
            // Each advancing case sets _stateRepair first and then calls NextState again, so the
            // new state's case runs its entry steps before the object visibility after that call
            // is set.
            switch (_stateRepair)
            {
                // START does nothing here; the intro timer chain sets First itself.
                case Enumerators.StateRepair.START:
                    break;

                // ReSharper disable once InconsistentNaming
                case Enumerators.StateRepair.First:
                    // Runs on entry to First and on every later call while in First: it shows the
                    // third-stage object and the first stage, hides the second stage and sets the
                    // car animation to IDLE.
                    AppManager.StateManager.ChangeApplicationState(Enumerators.AppState.GAME);
                    _repairThird.gameObject.SetActive(true);
                    _repairSecond.gameObject.SetActive(false);
                    _repairFirst.gameObject.SetActive(true);
                    OnAnimatoinRepairFirst();
                    if (_page != null)
                    {
                        _page.SetActiveTools(_stateRepair);
                    }

                    AnimationControllCar.StatAnimation = Enumerators.AnimationCar.IDLE;
                    // Until ChackFinalFirstStat has set the flag, each call stops here after
                    // YManager.InterstitialShow.
                    if (!IsFirstRepair)
                    {
                        YManager.InterstitialShow();
                        return;
                    }

                    _stateRepair = Enumerators.StateRepair.Second;
                    _animator.SetBool("NextState", false);
                    _animator.SetBool("Start", true);

                    // This call runs the Second case, where IsSecondRepair is still false because
                    // it is set only by a check made during Second, so it returns at once and only
                    // the steps below take effect.
                    NextState();
                    _repairFirst.gameObject.SetActive(false);
                    _repairSecond.gameObject.SetActive(true);
                    _repairThird.gameObject.SetActive(false);
                    if (_page != null)
                    {
                        _page.SetActiveTools(_stateRepair);
                        _page.OnActivButtonNext(false);
                    }

                    GamePage page = AppManager.UiManager.Get(Enumerators.Page.GAME_PAGE) as GamePage;
                    if (page != null)
                    {
                        // Tool touch input is blocked during the switch, and UnBlockTool restores
                        // it from a timer of 1.5.
                        page.PageTransform.GetComponent<ControllTools>().OffRaycastTarget();
                    }
                    AppManager.TimerManager.AddTimer(UnBlockTool, new object[0], 1.5f, false);
                    break;
                // ReSharper disable once InconsistentNaming
                case Enumerators.StateRepair.Second:
                    // The state stays at Second until ChackFinalSecondStat has found every
                    // second-stage handle repaired.
                    if (!IsSecondRepair)
                    {
                        return;
                    }

                    _stateRepair = Enumerators.StateRepair.Third;

                    // OnAnimatoinRepairFirst hid Back and Front for the first stage, and the third
                    // stage needs them visible again.
                    _repairThird.Find("Back").gameObject.SetActive(true);
                    _repairThird.Find("Front").gameObject.SetActive(true);

                    _animator.SetBool("NextState", false);
                    _animator.SetBool("Start", true);

                    // This call runs the Third case, which stops the car animation and copies
                    // _repairsThird.IsRepair into IsThirdRepair without advancing.
                    NextState();
                    _repairFirst.gameObject.SetActive(false);
                    _repairSecond.gameObject.SetActive(false);
                    _repairThird.gameObject.SetActive(true);

                    if (!_page.ButtonActiv())
                    {
                        _page.OnActivButtonNext(true);
                    }

                    // The third stage opens with the stickers tool selected.
                    _repairsThird.ChangeStateTool(Enumerators.ToolsThird.PAINT_STICKERS);
                    if (_page != null)
                    {
                        _page.SetActiveTools(_stateRepair);
                    }

                    break;
                // ReSharper disable once InconsistentNaming
                case Enumerators.StateRepair.Third:
                    if (AnimationControllCar != null)
                    {
                        AnimationControllCar.StartStop = false;
                        AnimationControllCar.StatAnimation = Enumerators.AnimationCar.IDLE;
                    }

                    // The flag is read before it is refreshed, so Third is left only on a call
                    // after the one that found _repairsThird.IsRepair true; the call that takes
                    // the sample always returns.
                    if (!IsThirdRepair)
                    {
                        IsThirdRepair = _repairsThird.IsRepair;
                        return;
                    }

                    _stateRepair = Enumerators.StateRepair.Finish;
                    // This call runs Finish, which copies the painted texture and the disc sprite
                    // onto the animated car and queues its finish animation.
                    NextState();
                    _repairFirst.gameObject.SetActive(false);
                    _repairSecond.gameObject.SetActive(false);
                    _repairThird.gameObject.SetActive(true);
                    if (_page != null)
                    {
                        _page.SetActiveTools(_stateRepair);
                    }
                    break;

                case Enumerators.StateRepair.Finish:

                    // Both copy from the third-stage objects, so ThirdRepair must still hold Back
                    // and Tire/tire_front_1/disk at this point.
                    SetCarSpriteRenderer();
                    SetSpritedisc();

                    AppManager.TimerManager.AddTimer(AnimatoinFinishs, new object[0], 0.5f, false);
                    break;
            }
        }

        /// <summary>
        /// Undoes the OffRaycastTarget from NextState's switch from First to Second; the argument
        /// array is ignored.
        /// </summary>
        private void UnBlockTool(object[] p)
        {
            GamePage page = AppManager.UiManager.Get(Enumerators.Page.GAME_PAGE) as GamePage;
            if (page != null)
            {
                page.PageTransform.GetComponent<ControllTools>().OnRaycastTarget();
            }
        }


        public void SetCarSpriteRenderer()
        {
            // Copies every pixel of Back into the texture of the animated car's Background sprite;
            // the array is laid out by Back's width, so both textures need the same size for the
            // rows to line up, and both must be readable for GetPixels and SetPixels.
            Sprite backGround = _repairThird.Find("Back").GetComponent<Image>().sprite;
            Color[] pixels = backGround.texture.GetPixels(0, 0, backGround.texture.width, backGround.texture.height);

            Texture2D newTexture2D = _carSpriteRenderer.sprite.texture;
            // Writes into the existing texture in place, so every sprite sharing that texture
            // shows the change; Apply uploads the change to the GPU.
            newTexture2D.SetPixels(0, 0, newTexture2D.width, newTexture2D.height, pixels);
            newTexture2D.Apply();
        }

        public void SetSpritedisc()
        {
            // One sprite, the front tire's disk, goes onto all four wheel renderers.
            Sprite disc = _repairThird.Find("Tire/tire_front_1/disk").GetComponent<Image>().sprite;
            _disc1.sprite = disc;
            _disc2.sprite = disc;
            _disc3.sprite = disc;
            _disc4.sprite = disc;
        }

        public Transform RepairSecond
        {
            get { return _repairSecond; }
        }

        /// <summary>
        /// Запуск ремонта автомобиля
        /// </summary>
        /// <param name="level"></param>
        public void PlayGame(Enumerators.Level level)
        {
            // Prefabs and PrefabsAnim build their path from _level, so it must be set before they
            // are first read below.
            _level = level;
            // Fresh dictionaries for each level, because Add below would throw on a key left over
            // from an earlier level.
            TuchZoneTool = new Dictionary<Enumerators.Tools, List<Image>>();
            TuchZoneTool2 = new Dictionary<Enumerators.ToolsSecond, List<Image>>();
            _objectLevel = Object.Instantiate(Prefabs).transform;
            _objectLevel.SetParent(_parentTransform, false);

            // Unlike the level object, the animated car is not parented under _parentTransform.
            _animationCar = Object.Instantiate(PrefabsAnim);
            AnimationControllCar = _animationCar.GetComponent<AnimationControllCar>();
            _carSpriteRenderer =
                _animationCar.transform.Find("Background").GetComponent<SpriteRenderer>();

            // The four wheel renderers vehicle_disk_0 to vehicle_disk_3 receive their sprite from
            // SetSpritedisc at Finish.
            _disc1 =
                _animationCar.transform.Find("vehicle_disk_0").GetComponent<SpriteRenderer>();
            _disc2 =
                _animationCar.transform.Find("vehicle_disk_1").GetComponent<SpriteRenderer>();
            _disc3 =
                _animationCar.transform.Find("vehicle_disk_2").GetComponent<SpriteRenderer>();
            _disc4 =
                _animationCar.transform.Find("vehicle_disk_3").GetComponent<SpriteRenderer>();

            _stateRepair = Enumerators.StateRepair.START;

            // Random.Range with int bounds excludes the maximum, so ran is 1, 2 or 3 and picks one
            // of three second-stage layouts; for example, 2 selects SecondRepair_2.
            int ran = UnityEngine.Random.Range(1, 4);

            _repairFirst = _objectLevel.Find("FirstRepair");
            _repairSecond = _objectLevel.Find("SecondRepair_" + ran);
            _repairThird = _objectLevel.Find("ThirdRepair");
            _page = AppManager.UiManager.Get(Enumerators.Page.GAME_PAGE) as GamePage;
            _repairsFirst = new Dictionary<Enumerators.Tools, List<CarHandle>>();
            _repairsSecond = new Dictionary<Enumerators.ToolsSecond, List<CarDnoHandle>>();

            // The third-stage DesignCar is built over ThirdRepair and also receives this GameCar.
            _repairsThird = new DesignCar(_repairThird, this);
            Sprite backGround = _repairThird.Find("Back").GetComponent<Image>().sprite;
            _pixelsBack = backGround.texture.GetPixels(0, 0, backGround.texture.width, backGround.texture.height);

            // Enum names form the child paths, such as FirstRepair/<tool name>; NONE is skipped,
            // and a missing object makes Find return null, so childCount below throws.
            foreach (Enumerators.Tools tool in Enum.GetValues(typeof(Enumerators.Tools)))
            {
                if (tool == Enumerators.Tools.NONE)
                {
                    continue;
                }

                Transform obj = _objectLevel.Find("FirstRepair/" + tool);

                //Блокировка кнопки
                var repairFirst = new List<CarHandle>();
                // Each direct child is expected to carry a CarHandle; a child without one adds
                // null to the list that FinalStat walks.
                for (int i = 0; i < obj.childCount; i++)
                {
                    repairFirst.Add(obj.GetChild(i).GetComponent<CarHandle>());
                }

                var objList = new List<Image>();
                // Images that accept raycasts are switched off and remembered, so the touch zones
                // start blocked; GetComponentsInChildren without arguments skips inactive objects,
                // and images already switched off are left out.
                foreach (Image image in obj.GetComponentsInChildren<Image>())
                {
                    if (image.raycastTarget)
                    {
                        image.raycastTarget = false;
                        objList.Add(image);
                    }
                }

                TuchZoneTool.Add(tool, objList);
                _repairsFirst.Add(tool, repairFirst);
            }

            foreach (Enumerators.ToolsSecond tool in Enum.GetValues(typeof(Enumerators.ToolsSecond)))
            {
                if (tool == Enumerators.ToolsSecond.NONE)
                {
                    continue;
                }

                Transform obj;
                // WIRE sits directly under the chosen SecondRepair_<ran>, while every other tool
                // sits under its Bottom_Machine.
                switch (tool)
                {
                    case Enumerators.ToolsSecond.WRENCH:
                        obj = _objectLevel.Find("SecondRepair_" + ran + "/Bottom_Machine/" + tool);
                        break;
                    case Enumerators.ToolsSecond.WIRE:
                        obj = _objectLevel.Find("SecondRepair_" + ran + "/" + tool);
                        break;
                    default:
                        obj = _objectLevel.Find("SecondRepair_" + ran + "/Bottom_Machine/" + tool);
                        break;
                }

                //Блокировка кнопки
                var repairsSecond = new List<CarDnoHandle>();
                for (int i = 0; i < obj.childCount; i++)
                {
                    repairsSecond.Add(obj.GetChild(i).GetComponent<CarDnoHandle>());
                }

                var objList = new List<Image>();
                foreach (Image image in obj.GetComponentsInChildren<Image>())
                {
                    if (image.raycastTarget)
                    {
                        image.raycastTarget = false;
                        objList.Add(image);
                    }
                }

                TuchZoneTool2.Add(tool, objList);
                _repairsSecond.Add(tool, repairsSecond);
            }


            // The level root's Animator takes the Start, NextState and MoveStateDisk flags set by
            // this class.
            _animator = _objectLevel.GetComponent<Animator>();
            // Only ThirdRepair stays visible while the intro runs.
            _repairThird.gameObject.SetActive(true);
            _repairSecond.gameObject.SetActive(false);
            _repairFirst.gameObject.SetActive(false);
            IsFirstRepair = false;
            IsSecondRepair = false;
            IsThirdRepair = false;
            // Intro chain: AnimatoinStart fires at 0.5 and queues AnimatoinStartNext at 2.9, which
            // queues AnimatoinStartFinish at 3, so the First stage begins 0.5 + 2.9 + 3 = 6.4
            // after PlayGame; the crash sound at 0.8 runs alongside.
            AppManager.TimerManager.AddTimer(AnimatoinStart, new object[0], 0.5f, false);
            AppManager.TimerManager.AddTimer(PlaySoundCrash, new object[0], 0.8f, false);
        }

        private void PlaySoundCrash(object[] p)
        {
            AppManager.SoundManager.PlaySound(Enumerators.SoundCode.CRASH_CAR, false, 1f);
        }

        private void AnimatoinStart(object[] p)
        {
            if (AnimationControllCar != null)
            {
                AnimationControllCar.StartStop = true;
                AnimationControllCar.StatAnimation = Enumerators.AnimationCar.START;
            }

            AppManager.TimerManager.AddTimer(AnimatoinStartNext, new object[0], 2.9f, false);
        }

        private void AnimatoinFinishs(object[] p)
        {
            if (AnimationControllCar != null)
            {
                AnimationControllCar.StartStop = false;
                AnimationControllCar.StatAnimation = Enumerators.AnimationCar.START;
            }
        }

        private void AnimatoinStartNext(object[] p)
        {
            // Every stage is hidden while the smoke plays, and the NextState call from
            // AnimatoinStartFinish shows them again for First.
            _repairThird.gameObject.SetActive(false);
            _repairSecond.gameObject.SetActive(false);
            _repairFirst.gameObject.SetActive(false);
            AppManager.GameManager.Get().StartPage.AnimationStop();
            AppManager.GameManager.Get().Smoke.Play();
            AppManager.TimerManager.AddTimer(AnimatoinStartFinish, new object[0], 3f, false);
        }

        private void AnimatoinStartFinish(object[] p)
        {
            // Sets First directly, bypassing the START case, and then lets NextState run the First
            // entry steps.
            _stateRepair = Enumerators.StateRepair.First;
            NextState();
        }

        /// <summary>
        /// Возникновение первого события при активации первой стадии коллизии
        /// </summary>

        private void OnAnimatoinRepairFirst()
        {
            _repairThird.Find("Back").gameObject.SetActive(false);
            _repairThird.Find("Front").gameObject.SetActive(false);

            // Sibling index 1 draws ThirdRepair above its first sibling and under any later ones
            // in UI order.
            _repairThird.SetSiblingIndex(1);

           
            // Turns NextState off and Start on; OffAnimatoinRepairFirst sets the reverse pair.
            _animator.SetBool("NextState", false);
            _animator.SetBool("Start", true);
        }

        /// <summary>
        /// Возникновение первого события при скрытии первой стадии коллизии
        /// </summary>

        public void OffAnimatoinRepairFirst()
        {
            
           
            _animator.SetBool("Start", false);
            _animator.SetBool("NextState", true);
            
        }

        public void FinishAnimation()
        {
            // Does the same as OffAnimatoinRepairFirst and also clears MoveStateDisk.
            _animator.SetBool("Start", false);
            _animator.SetBool("MoveStateDisk", false);
            _animator.SetBool("NextState", true);
        }


        public void SetDefoldTextur()
        {
            // Restores the car texture to the Back pixels taken in PlayGame, with the same size
            // and readability needs as SetCarSpriteRenderer.
            Texture2D newTexture2D = _carSpriteRenderer.sprite.texture;
            newTexture2D.SetPixels(0, 0, newTexture2D.width, newTexture2D.height, _pixelsBack);
            newTexture2D.Apply();
        }

        /// <summary>
        /// Возникновение события уничтожения объекта
        /// </summary>
        public void DistroyGame()
        {
            // Destroys this level's two instances; StopTimerAll then clears every pending timer in
            // the manager, including any intro or unblock callbacks that would reach the destroyed
            // objects.
            Object.Destroy(_objectLevel.gameObject);
            Object.Destroy(_animationCar);
            IsFirstRepair = false;
            IsSecondRepair = false;
            IsThirdRepair = false;
            AppManager.TimerManager.StopTimerAll();
            AppManager.QuestManager.DistroyObject();
            // _page is set in PlayGame, so this call needs PlayGame to have run first.
            _page.OnActivButtonNext(false);
        }
    }
}
