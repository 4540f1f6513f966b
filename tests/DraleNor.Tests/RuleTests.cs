/*
 * Checks the game's managers in-process, without the player: timers driven frame by frame,
 * state-change events, which pages and popups the UI shows, quest arrows and completion, and how
 * sounds replace one another. Booted.Game sets up the game before the tests that use AppManager or
 * the engine. Engine.RunFrame advances one frame, after which destroyed objects are gone. xUnit
 * makes a fresh instance for each test, so _calls starts empty in every test.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Utilites;
using Xunit;
using static DraleNor.Enumerators;

namespace DraleNor.Tests
{
    /// <summary>The rules the game's jobs rest on, through the game's own classes, in-process.</summary>
    public class RuleTests
    {
        /// <summary>
        /// One frame's time; timers set to multiples of it fire on a known pass.
        /// </summary>
        private const float Frame = Engine.FrameTime;
        private readonly List<object> _calls = new List<object>();

        /// <summary>
        /// Timer callback that records the first argument, or null when there are no arguments.
        /// </summary>
        private void Record(object[] p) => _calls.Add(p?[0]);

        /// <summary>One engine frame (it sets Time.deltaTime), then one pass of the timers.</summary>
        private static void Pass(TimerManager timers)
        {
            // Forced to 1 so each pass advances the timers by exactly one Frame.
            Time.timeScale = 1;
            Engine.RunFrame();
            timers.Update();
        }

        [Fact]
        public void Timer_OneShotFiresOnceAndIsRemovedOnTheNextPass()
        {
            Booted.Game();
            var timers = new TimerManager();
            // A non-looping timer of two frames, which should fire on the second pass.
            timers.AddTimer(Record, new object[] { "a" }, 2 * Frame, false);

            Pass(timers);
            Assert.Empty(_calls);
            // Two frames have elapsed, so it fires.
            Pass(timers);
            Assert.Equal(new object[] { "a" }, _calls);
            // It is still registered right after firing and is removed on the following pass.
            Assert.True(timers.FindTimer(Record));
            Pass(timers);
            Assert.False(timers.FindTimer(Record));
            Pass(timers);
            Assert.Single(_calls);
        }

        [Fact]
        public void Timer_LoopsUntilStoppedAndCountedStopsAfterItsCount()
        {
            Booted.Game();
            var timers = new TimerManager();
            timers.AddTimer(Record, new object[] { "loop" }, Frame, true);
            OnTimerHandler counted = p => _calls.Add("counted");
            // Fires every frame for three runs, then is dropped.
            timers.AddTimerIteraciy(counted, null, Frame, 3);

            // Over six passes the loop fires six times and the counted timer three.
            for (int i = 0; i < 6; i++) Pass(timers);
            Assert.Equal(6, _calls.Count(c => (string)c == "loop"));
            Assert.Equal(3, _calls.Count(c => (string)c == "counted"));
            Assert.True(timers.FindTimer(Record));
            Assert.False(timers.FindTimer(counted));
        }

        [Fact]
        public void Timer_StopsByHandlerAndIdByHandlerAndAll()
        {
            Booted.Game();
            var timers = new TimerManager();
            OnTimerHandler other = p => _calls.Add(p[0]);
            timers.AddTimer(Record, new object[] { 1 }, Frame, 1); // the id overload loops by default
            timers.AddTimer(Record, new object[] { 2 }, Frame, 2);
            timers.AddTimer(other, new object[] { 3 }, Frame, true);

            // Stops only the Record timer with id 1; id 2 and the other handler keep firing, once
            // per pass each.
            timers.StopTimer(Record, 1);
            Pass(timers);
            Pass(timers);
            // Sorted, so the check does not rely on the order in which timers fire.
            Assert.Equal(new object[] { 2, 2, 3, 3 }, _calls.OrderBy(c => (int)c));

            _calls.Clear();
            // Without an id, every timer of the handler stops.
            timers.StopTimer(Record);
            Pass(timers);
            Assert.Equal(new object[] { 3 }, _calls);
            Assert.False(timers.FindTimer(Record));

            // Stops the remaining handler too, so the count stays at one.
            timers.StopTimerAll();
            Pass(timers);
            Assert.Single(_calls);
            Assert.False(timers.FindTimer(other));
        }

        [Fact]
        public void State_ChangeRaisesEvenWhenUnchangedAssigningRaisesNothing()
        {
            var states = new StateManager();
            states.Init();
            var seen = new List<AppState>();
            int scenes = 0;
            states.OnStateChange += seen.Add;
            states.OnSceneChange += () => scenes++;

            // Raised on every call, even when the state is already MAIN.
            states.ChangeApplicationState(AppState.MAIN);
            states.ChangeApplicationState(AppState.MAIN);
            states.ChangeApplicationState(AppState.GAME);
            // Assigning State directly changes it without raising an event.
            states.State = AppState.FINISH;
            Assert.Equal(new[] { AppState.MAIN, AppState.MAIN, AppState.GAME }, seen);
            Assert.Equal(AppState.FINISH, states.State);
            // State changes never raise the scene event.
            Assert.Equal(0, scenes);

            // SceneChange raises its own event and no state event.
            states.SceneChange();
            Assert.Equal(1, scenes);
            Assert.Equal(3, seen.Count);
        }

        /// <summary>
        /// Names of a canvas's active direct children, in child order.
        /// </summary>
        private static string[] Active(GameObject canvas) =>
            Enumerable.Range(0, canvas.transform.childCount).Select(i => canvas.transform.GetChild(i).gameObject)
                .Where(g => g.activeSelf).Select(g => g.name).ToArray();

        [Fact]
        public void UiManager_EachStateShowsItsPageAlone()
        {
            Booted.Game();
            var ui = AppManager.UiManager;
            var states = AppManager.StateManager;
            void Shows(AppState state, string page)
            {
                // Exactly one page is active for each state.
                states.ChangeApplicationState(state);
                Assert.Equal(new[] { page + "(Clone)" }, Active(ui.Canvas));
            }

            Shows(AppState.MAIN, "MainMenu");
            Shows(AppState.CHOOSE_CAR, "ChooseCarPage");
            // ERORR shows the car-choice page.
            Shows(AppState.ERORR, "ChooseCarPage");
            Shows(AppState.START, "StartPage");
            Shows(AppState.GAME, "GamePage");
            Shows(AppState.FINISH, "FinishPage");

            // Hiding the shown page leaves nothing; ShowPage then shows a page by itself; LOADER
            // shows no page.
            ui.HidePage(Page.FINISH_PAGE);
            Assert.Empty(Active(ui.Canvas));
            ui.ShowPage(Page.START_PAGE);
            Assert.Equal(new[] { "StartPage(Clone)" }, Active(ui.Canvas));
            states.ChangeApplicationState(AppState.LOADER);
            Assert.Empty(Active(ui.Canvas));

            // After a scene change a popup shown first builds the popups, and the next state the pages.
            states.SceneChange();
            // After the scene change, the popup is shown first and the state changes second.
            ui.ShowPopup(Popup.FINISH_POPUP);
            Shows(AppState.START, "StartPage");
            ui.HideAllPopup();
            Shows(AppState.MAIN, "MainMenu");
        }

        [Fact]
        public void UiManager_PopupsShowHideAndHideAll()
        {
            Booted.Game();
            var ui = AppManager.UiManager;
            AppManager.StateManager.ChangeApplicationState(AppState.MAIN);
            ui.HideAllPopup();
            Assert.Empty(Active(ui.CanvasPopup));

            ui.ShowPopup(Popup.FINISH_POPUP);
            ui.ShowPopup(Popup.GAS_POPUP);
            // Sorted, so the check does not depend on child order.
            Assert.Equal(new[] { "FinishPopup(Clone)", "GAS_Popup(Clone)" }, Active(ui.CanvasPopup).OrderBy(n => n));
            // Hiding one popup leaves the others shown.
            ui.HidePopup(Popup.FINISH_POPUP);
            Assert.Equal(new[] { "GAS_Popup(Clone)" }, Active(ui.CanvasPopup));
            ui.ShowPopup(Popup.FINISH_POPUP);
            ui.HideAllPopup();
            Assert.Empty(Active(ui.CanvasPopup));
        }

        /// <summary>
        /// A bare target shaped like a repair spot: an object with an Image child.
        /// </summary>
        private static GameObject Target(string name)
        {
            var target = new GameObject(name);
            new GameObject("Image").transform.SetParent(target.transform);
            return target;
        }

        /// <summary>
        /// Whether the arrow under the target is active.
        /// </summary>
        private static bool ArrowShown(GameObject target) => target.transform.Find("Arrow(Clone)").gameObject.activeSelf;

        [Fact]
        public void Quest_ArrowsShowAndHideButNeverForACompletedTargetOrWire()
        {
            Booted.Game();
            var quests = new QuestManager();
            GameObject a = Target("DentA"), b = Target("DentB"), wire = Target("Wire");
            // Registering a target adds an arrow under it, hidden at first.
            var questA = quests.AddQestObject(StateRepair.First, "MOLOTOK", a.transform);
            quests.AddQestObject(StateRepair.First, "MOLOTOK", b.transform);
            quests.AddQestObject(StateRepair.Second, "WIRE", wire.transform);
            Assert.False(ArrowShown(a));

            // ShowArrow and HideArrow act on every target registered under the same stage and
            // tool.
            quests.ShowArrow(StateRepair.First, "MOLOTOK");
            Assert.True(ArrowShown(a) && ArrowShown(b));
            quests.HideArrow(StateRepair.First, "MOLOTOK");
            Assert.False(ArrowShown(a) || ArrowShown(b));

            // A completed target gets no arrow, even while the rest of its group is shown.
            questA.Complicting();
            quests.ShowArrow(StateRepair.First, "MOLOTOK");
            Assert.False(ArrowShown(a));
            Assert.True(ArrowShown(b));

            quests.ShowArrow(StateRepair.Second, "WIRE");
            // Wire targets get no arrow at all.
            Assert.Null(wire.transform.Find("Arrow(Clone)"));
            foreach (var o in new[] { a, b, wire }) Object.Destroy(o);
        }

        [Fact]
        public void Quest_CompleteOnlyWhenEveryTargetOfThePairIsAndUnknownPairsCountDone()
        {
            Booted.Game();
            var quests = new QuestManager();
            GameObject a = Target("StainA"), b = Target("StainB");
            var questA = quests.AddQestObject(StateRepair.First, "RAG", a.transform);
            var questB = quests.AddQestObject(StateRepair.First, "RAG", b.transform);

            // A stage and tool pair with no registered targets counts as done.
            Assert.True(quests.CheckingComplictQuest(StateRepair.Second, "RAG"));
            Assert.True(quests.CheckingComplictQuest(StateRepair.First, "GPL"));
            // Done only once both targets of the pair are completed.
            Assert.False(quests.CheckingComplictQuest(StateRepair.First, "RAG"));
            questA.Complicting();
            Assert.False(quests.CheckingComplictQuest(StateRepair.First, "RAG"));
            questB.Complicting();
            Assert.True(quests.CheckingComplictQuest(StateRepair.First, "RAG"));
            Object.Destroy(a);
            Object.Destroy(b);
        }

        /// <summary>A fresh SoundManager (its own SoundContainer under UICamera) and the source it made last.</summary>
        private static SoundManager Sounds(out System.Func<AudioSource> last)
        {
            Booted.Game();
            var sounds = new SoundManager();
            sounds.Init();
            var camera = GameObject.Find("UICamera").transform;
            // Init adds its SoundContainer as the last child of UICamera.
            var container = camera.GetChild(camera.childCount - 1);
            // Reads the container's last child on each call, so it returns the newest source.
            last = () => container.GetChild(container.childCount - 1).GetComponent<AudioSource>();
            return sounds;
        }

        [Fact]
        public void Sound_OneBackgroundAndOneTrackedLoop()
        {
            var sounds = Sounds(out var last);
            // A second background stops the first.
            sounds.PlaySound(SoundCode.BACKGROUND_1, true, 0.3f);
            var background1 = last();
            sounds.PlaySound(SoundCode.BACKGROUND_1, true, 0.3f);
            var background2 = last();
            Assert.False(background1.isPlaying);
            Assert.True(background2.isPlaying);

            // A tracked loop stops the background.
            sounds.PlaySound(SoundCode.USE_RAG, true, 1);
            var rag = last();
            Assert.False(background2.isPlaying);
            sounds.PlaySound(SoundCode.USE_MOLOTOK, true, 1);
            var hammer = last();
            // The destroy takes effect once the frame runs, so the rag check comes after it; ==
            // null uses Unity's test for destroyed objects.
            Engine.RunFrame();
            Assert.True(rag == null, "the earlier loop is destroyed");
            Assert.True(hammer.isPlaying);
            Assert.True(background1 != null, "a replaced background is kept");

            // StopLoopSound stops the loop without waiting for another frame.
            sounds.StopLoopSound(SoundCode.USE_MOLOTOK);
            Assert.False(hammer.isPlaying);

            sounds.PlaySound(SoundCode.BACKGROUND_1, true, 0.3f);
            var background3 = last();
            // USE_TOOL_GAS loops without stopping the background.
            sounds.PlaySound(SoundCode.USE_TOOL_GAS, true, 1);
            Assert.True(background3.isPlaying, "a tool-gas loop leaves the background on");
        }

        [Fact]
        public void Sound_OneShotReplacesItsOwnCodeAndNoClipPlaysNothing()
        {
            var sounds = Sounds(out var last);
            // A one-shot source whose clip is named after its code.
            sounds.PlaySound(SoundCode.CLICK_1, false, 1);
            var click1 = last();
            Assert.EndsWith("CLICK_1", click1.clip.name);
            Assert.True(sounds.IsPlaySound(SoundCode.CLICK_1));
            sounds.PlaySound(SoundCode.CLICK_2, false, 1);
            var other = last();
            // Playing CLICK_1 again destroys the first CLICK_1 source but leaves the CLICK_2
            // source playing.
            sounds.PlaySound(SoundCode.CLICK_1, false, 1);
            var click2 = last();
            Engine.RunFrame();
            Assert.True(click1 == null, "the earlier source of the code is destroyed");
            Assert.True(other.isPlaying && click2.isPlaying);

            // StopSound ends only the sources of the given code.
            sounds.StopSound(SoundCode.CLICK_1);
            Assert.False(sounds.IsPlaySound(SoundCode.CLICK_1));
            Assert.True(sounds.IsPlaySound(SoundCode.CLICK_2));

            // NONE plays nothing and is never reported as playing.
            sounds.PlaySound(SoundCode.NONE, false, 1);
            Assert.False(last().isPlaying);
            Assert.False(sounds.IsPlaySound(SoundCode.NONE));
        }
    }
}
