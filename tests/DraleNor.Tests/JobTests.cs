/*
 * Plays the game end to end as a player would. Each test builds a script of typed commands (tap,
 * press, over, leave, release, move, drag, mousedown, wait, screen), hands it to a PlayerRun that
 * runs the player in its own process, and then checks the text printed after chosen commands.
 * After(command, n) picks the n-th echo of one exact command line, so a repeated command is
 * counted from 0 in script order. Longer runs start from the shared prefixes ToStageOne, StageOne,
 * StageTwo and ToFinish, so each stage's test begins where the previous stage's script left the
 * car. Assertions read screen dumps (page, popups, time scale, one line per object with position
 * and components) and the sound:, ad: and quit lines the player prints.
 */
using Xunit;
using static DraleNor.Tests.PlayerRun;

namespace DraleNor.Tests
{
    /// <summary>One test a job, through the player as a player plays.</summary>
    public class JobTests
    {
        [Fact]
        public void Job1_StartShowsTheMainMenuAloneWithBackgroundLooping()
        {
            // A lone screen command; PlayerRun appends quit, so this run checks only the dump
            // taken right after start.
            var run = new PlayerRun("screen");
            var screen = run.After("screen");
            Assert.Contains("page: MainMenu(Clone)\n", screen);
            Assert.Contains("popups: -\n", screen);
            Assert.Contains("BACKGROUND_1 [AudioSource playing loop volume=0.3]", screen);
            // The first sound line anywhere in the output must be the background loop, so nothing
            // plays before it.
            Assert.StartsWith("sound: BACKGROUND_1 loop=True volume=0.3", run.Output.Substring(run.Output.IndexOf("sound:")));
        }

        [Fact]
        public void Job2_MainMenuButtonsAskTheAdPluginOnlyWhenItIsThere()
        {
            // Prefix of the main menu's buttons; some buttons sit one level deeper under a child
            // of the same name.
            const string menu = "Canvas/MainMenu(Clone)/";
            // With ads on: Rate, Home and Play each click and call the plugin, Button_MainMenu on
            // the choice page returns to the menu, then Exit; a final screen is typed after Exit.
            var ads = new PlayerRun($"tap {menu}Button_Rat/Button_Rat\ntap {menu}Button_Home/Button_Home\n" +
                                    $"tap {menu}Button_Play\nscreen Canvas\ntap {Choose}/Button_MainMenu\ntap {menu}Button_Exit/Button_Exit\nscreen");
            // Each tapped button prints its click directly before its ad call, checked as one
            // adjacent pair.
            Assert.Contains("sound: CLICK_1 loop=False volume=0.5\nad: RateApp", ads.After($"tap {menu}Button_Rat/Button_Rat"));
            Assert.Contains("sound: CLICK_1 loop=False volume=0.5\nad: OpenSite", ads.After($"tap {menu}Button_Home/Button_Home"));
            Assert.Contains("sound: CLICK_1 loop=False volume=0.5\nad: InterstitialShow", ads.After("tap " + menu + "Button_Play"));
            // Play still opens the car choice after its interstitial call.
            Assert.StartsWith("screen Canvas\npage: ChooseCarPage(Clone)\n", ads.After("screen Canvas"));
            // Exit calls the plugin and then the player prints quit.
            Assert.Contains("ad: AppTryExit\nquit\n", ads.After($"tap {menu}Button_Exit/Button_Exit"));
            // No bare screen command is echoed: the process stops at Exit's quit, so the last line
            // of the script never runs.
            Assert.DoesNotContain("> screen\n", ads.Output);

            // The same buttons with the --no-ads argument and Exit tapped before Play; Play and
            // screen still print after Exit here, so the run goes on.
            var noAds = new PlayerRun($"tap {menu}Button_Rat/Button_Rat\ntap {menu}Button_Home/Button_Home\n" +
                                      $"tap {menu}Button_Exit/Button_Exit\ntap {menu}Button_Play\nscreen Canvas", "--no-ads");
            Assert.DoesNotContain("ad:", noAds.Output);
            // Four taps give exactly four clicks; Split yields one more piece than there are
            // matches.
            Assert.Equal(4, noAds.Output.Split("sound: CLICK_1").Length - 1);
            Assert.StartsWith("screen Canvas\npage: ChooseCarPage(Clone)\n", noAds.After("screen Canvas"));
        }

        [Fact]
        public void Job3_CarChoiceStepsToEachEndAndStartsTheCentredCar()
        {
            // Ten single steps towards one end of the list and ten back, each given a second to
            // finish moving.
            string down = Times(10, $"tap {Choose}/Button_Next_Car/Button_Next_Car\nwait 1\n");
            string up = Times(10, $"tap {Choose}/Button_Last_Car_Alt\nwait 1\n");
            // Script order, which the After indexes below follow: a first choice screen; one step
            // with Button_Next_Car_Alt and a screen 0.1 s into it; a second step tap 0.5 s after
            // the first; ten steps down and a screen; ten steps up plus Button_Last_Car and a
            // screen; one step, then a tap on Item_11 and two on Item_10; screens 0.4 s and 0.6 s
            // after the choice; the intro wait, Back, and Button_MainMenu.
            var run = new PlayerRun($"tap Canvas/MainMenu(Clone)/Button_Play\nscreen {Choose}\n" +
                                    $"tap {Choose}/Button_Next_Car_Alt\nwait 0.1\nscreen {Choose}\nwait 0.4\ntap {Choose}/Button_Next_Car_Alt\nscreen Canvas\nwait 1\n" + down +
                                    $"screen {Choose}\n" + up + $"tap {Choose}/Button_Last_Car/Button_Last_Car\nwait 1\nscreen {Choose}\n" +
                                    $"tap {Choose}/Button_Next_Car/Button_Next_Car\nwait 1\ntap {Choose}/Scroll/List/Item_11\n" +
                                    $"tap {Choose}/Scroll/List/Item_10\ntap {Choose}/Scroll/List/Item_10\nwait 0.4\nscreen Canvas\nwait 0.2\nscreen Canvas\n" +
                                    "wait 7\ntap Canvas/GamePage(Clone)/Button_Back/Button_Back\nwait 1\n" +
                                    $"tap {Choose}/Button_MainMenu\nscreen Canvas");
            // Checks a list end: the scroll value, the centred item shown idle with its
            // PointButton on, and the button that would step past this end gone in both its plain
            // and Alt forms.
            void AtEnd(string screen, string scroll, string centred, string hiddenButton)
            {
                Assert.Contains($"Scroll [ScrollRect {scroll}]", screen);
                Assert.Contains(centred + " [Image] [PointButton] [Animator]", screen);
                Assert.DoesNotContain(hiddenButton + " [", screen);
                Assert.DoesNotContain(hiddenButton + "_Alt", screen);
            }
            // On arrival the list rests at scroll 1 with Item_11 centred, so there is no Last_Car
            // button.
            AtEnd(run.After("screen " + Choose), "1", "Item_11 pos=3300,0", "Button_Last_Car");
            // 0.1 s into a step its button is locked, the next item runs its animation, the old
            // item's PointButton is off and time scale is 0.5.
            var stepping = run.After("screen " + Choose, 1);
            Assert.Contains("Button_Next_Car_Alt pos=400,-200 [Image] [Button locked]", stepping);
            Assert.Contains("Item_10 pos=3000,0 [Image] [PointButton] [Animator run]", stepping);
            Assert.Contains("Item_11 pos=3300,0 [Image] [PointButton off] [Animator]", stepping);
            Assert.Contains("time scale: 0.5\n", stepping);
            // A second step tap 0.5 s after the first prints no sound.
            Assert.DoesNotContain("sound", run.After($"tap {Choose}/Button_Next_Car_Alt", 1));
            // Shortly after that second tap the time scale reads 0.8.
            Assert.Contains("time scale: 0.8\n", run.After("screen Canvas"));
            // After the ten steps down the list sits at scroll 0 with Item_0 centred and Next_Car
            // gone.
            AtEnd(run.After("screen " + Choose, 2), "0", "Item_0", "Button_Next_Car");
            // Ten steps up and one more Last_Car tap bring it back to the first end.
            AtEnd(run.After("screen " + Choose, 3), "1", "Item_11 pos=3300,0", "Button_Last_Car");
            // One Next_Car step later Item_10 is centred, so tapping Item_11 prints no sound.
            Assert.DoesNotContain("sound", run.After("tap " + Choose + "/Scroll/List/Item_11"));
            // Tapping the centred item chooses it with the SELECT_CAR sound; the repeat tap is
            // silent.
            Assert.Contains("sound: SELECT_CAR loop=False volume=0.8", run.After("tap " + Choose + "/Scroll/List/Item_10"));
            Assert.DoesNotContain("sound", run.After("tap " + Choose + "/Scroll/List/Item_10", 1));
            // 0.4 s after the choice the page is unchanged and time scale is back to 1; by 0.6 s
            // the start page shows.
            Assert.StartsWith("screen Canvas\npage: ChooseCarPage(Clone)\npopups: -\ntime scale: 1\n", run.After("screen Canvas", 1));
            Assert.StartsWith("screen Canvas\npage: StartPage(Clone)\n", run.After("screen Canvas", 2));
            // Length 2 means exactly one CRASH_CAR, from the one intro this run plays.
            Assert.Equal(2, run.Output.Split("sound: CRASH_CAR").Length);
            // Back from the game leads to the choice page, whose Button_MainMenu reaches the menu.
            Assert.StartsWith("screen Canvas\npage: MainMenu(Clone)\n", run.After("screen Canvas", 3));
        }

        [Fact]
        public void Job4_IntroOfTwoCarsEndsOnStageOnesTools()
        {
            // Intro timings counted from choosing a car: a start-page screen at 0.55 s, the crash
            // sound within the next 0.8 s, a full screen at 4.05 s and the game page at 7.05 s.
            const string intro = "wait 0.55\nscreen CanvasGame\nwait 0.8\nwait 2.7\nscreen\nwait 3\nscreen Canvas\n";
            // CAR_12 comes from Item_11 first; Back and one Next_Car step then give Item_10, whose
            // car is CAR_11, and the intro runs again.
            var run = new PlayerRun($"tap Canvas/MainMenu(Clone)/Button_Play\ntap {Choose}/Scroll/List/Item_11\n" + intro +
                                    $"tap {Game}/Button_Back/Button_Back\nwait 1\ntap {Choose}/Button_Next_Car/Button_Next_Car\nwait 1\n" +
                                    $"tap {Choose}/Scroll/List/Item_10\n" + intro);
            // Each car is paired with the occurrence index of its own intro's commands.
            foreach (var (car, n) in new[] { ("CAR_12", 0), ("CAR_11", 1) })
            {
                var start = run.After("screen CanvasGame", n);
                Assert.Contains("page: StartPage(Clone)\npopups: -\n", start);
                Assert.Contains($"  {car}(Clone) [Animator]\n    ThirdRepair\n", start);
                // Equal, not Contains: the 0.8 s wait prints the crash sound and nothing else.
                Assert.Equal("wait 0.8\nsound: CRASH_CAR loop=False volume=1\n", run.After("wait 0.8", n));
                var crashed = run.After("screen", n);
                // After the crash the start page's animator is stopped at speed 0 and its smoke
                // plays.
                Assert.Contains("StartPage(Clone) [Animator speed=0]\n    Smoke [ParticleSystem playing]", crashed);
                Assert.Contains($"  {car}(Clone) [Animator]\nCursor", crashed);
                Assert.Contains($"{car}(Clone) pos=", crashed);
                var game = run.After("screen Canvas", n);
                Assert.Contains("page: GamePage(Clone)\n", game);
                // The game page opens with Back shown and Next listed with no child under it yet.
                Assert.Contains("    Button_Back pos=-400,250\n      Button_Back [Image] [Button]\n    Button_Next pos=400,250\n    Background_1", game);
                Assert.Contains("Tool_Button_5_1 [Image] [ClickPoint] [Animator]", game);
                // Scen_2 and Scen_3 are listed with no children between them.
                Assert.Contains("    Scen_2\n    Scen_3\n", game);
            }
        }

        [Fact]
        public void Job5_StageOneRepairsEverySpotWithItsOwnTool()
        {
            // Path to the hammer's dents under the car's first repair.
            const string dents = Car + "/FirstRepair/MOLOTOK";
            // Order: pick the hammer, screens of the cursor and the dents; a stain with the wrong
            // tool; half a second on Dent_1, leave, a dents screen; then Dent_1 for 2 s and Dent_2
            // for 2.2 s; eight rag passes per stain; a 0.1 s headlight touch, leave, a GPL screen,
            // then 2.4 s more; the gas tank with popup screens at 3 s and 9.5 s; a game screen,
            // Next, and screens 1.9 s and 2.1 s later.
            var run = new PlayerRun(ToStageOne + $"press {Tool1}1/Tool_Button_1_1\nscreen Cursor\nscreen {dents}\n" + Spot("RAG/Stain_1") +
                                    Spot("MOLOTOK/Dent_1") + "wait 0.5\nleave\nwait 0.5\nscreen " + dents + "\n" + Spot("MOLOTOK/Dent_1") + "wait 2\n" +
                                    Spot("MOLOTOK/Dent_2") + "wait 2.2\nrelease\nwait 1\nscreen " + Game + "\n" +
                                    $"press {Tool1}2/Tool_Button_2_1\n" + Times(8, Spot("RAG/Stain_1") + "leave\n") + Times(8, Spot("RAG/Stain_2") + "leave\n") + "release\nwait 1\n" +
                                    $"press {Tool1}3/Tool_Button_3_1\n" + Spot("GPL/Headlight_1") + "wait 0.1\nleave\nwait 0.5\nscreen " + Car + "/FirstRepair/GPL\n" +
                                    Spot("GPL/Headlight_1") + "wait 2.4\nrelease\nwait 1\n" +
                                    $"press {Tool1}5/Tool_Button_5_1\n" + Spot("GAS/Tank_1") + "wait 3\nscreen CanvasPopup\nwait 6.5\nscreen CanvasPopup\nrelease\nwait 1\n" +
                                    $"screen {Game}\ntap {Game}/Button_Next/Button_Next\nwait 1.9\nscreen {Game}\nwait 0.2\nscreen {Game}");
            // The carried tool follows the cursor enlarged to 1.5, with its Image marked noray.
            Assert.Contains("Tool_Button_1_1 pos=-5,5 scale=1.5,1.5 [Image noray] [ClickPoint]", run.After("screen Cursor"));
            Assert.Contains("sound: GET_TOOL", run.After($"press {Tool1}1/Tool_Button_1_1"));
            // Two arrows show under the dents while the hammer is held.
            Assert.Equal(2, run.After("screen " + dents).Split("Arrow(Clone) [Image noray]").Length - 1);
            var left = run.After("screen " + dents, 1);
            // Half a second on Dent_1 shrinks its image to 0.8, while the untouched Dent_2 keeps
            // full size.
            Assert.Contains("Dent_1 pos=-120,40 [CarHandle]\n    Image scale=0.8,0.8 [Image]", left);
            Assert.Contains("Dent_2 pos=60,30 [CarHandle]\n    Image [Image]", left);
            var hammered = run.After("screen " + Game);
            // Finishing the dents still leaves Next without its button.
            Assert.Contains("Button_Back [Image] [Button]\n  Button_Next pos=400,250\n  Background_1", hammered);
            // The used hammer's button is shrunk to 0.8, with its ClickPoint off and an OK mark
            // shown.
            Assert.Contains("scale=0.8,0.8 [Image] [ClickPoint off] [Animator]\n      OK", hammered);
            // Six fixes in the run, one per spot worked: two dents, two stains, the headlight and
            // the tank.
            Assert.Equal(6, run.Output.Split("sound: FIXED_CRASH_1").Length - 1);
            // 0.1 s on the headlight starts its image's animation, which is still there after
            // leaving.
            Assert.Contains("Image [Image] [Animator]", run.After("screen " + Car + "/FirstRepair/GPL"));
            var pumping = run.After("screen CanvasPopup");
            // Trim drops the newline that After adds back itself; this matches the first over on
            // the tank, which starts the gas loop.
            Assert.Contains("sound: USE_TOOL_GAS loop=True volume=0.8", run.After(Spot("GAS/Tank_1").Trim()));
            Assert.Contains("popups: GAS_Popup(Clone)", pumping);
            // The gauge arrow's rotation 3 s into pumping is pinned by the test.
            Assert.Contains("Arrow rot=116", pumping);
            // By 9.5 s the popup is gone.
            Assert.Contains("popups: -", run.After("screen CanvasPopup", 1));
            Assert.Contains("sound: BUTTON_NEXT", run.Output);
            // Four tools used, four buttons off with OK marks, and only now does Next get its
            // button.
            var done = run.After("screen " + Game, 1);
            Assert.Equal(4, done.Split("[ClickPoint off]").Length - 1);
            Assert.Equal(4, done.Split("OK [Image noray]").Length - 1);
            Assert.Contains("Button_Next [Image] [Button]", done);
            // 1.9 s after Next, stage one's tools still show; by 2.1 s the stage two flag and
            // tools are up.
            Assert.Contains("Tool_Button_1_1", run.After("screen " + Game, 2));
            Assert.Contains("[Animator isScen2]", run.After("screen " + Game, 3));
            Assert.Contains("Tool_Button_4_2", run.After("screen " + Game, 3));
        }

        [Fact]
        public void Job6_StageTwoRepairsEveryFaultAndTheWires()
        {
            // Order: the spray button dropped away from any target, picked up again from the
            // cursor and dropped; the wrench over Bolt_1 with a drag; spray 0.5 s, leave, screen,
            // then 1.5 s more; one brush pass, screen, seven more; the wire tool until the scan
            // popup opens; one wrong wire drag and its screen, then the three matching drags; Next
            // and a screen 2.5 s later.
            var run = new PlayerRun(StageOne +
                $"press {Tool2}2/Tool_Button_2_2\nmove 500 300\nrelease\nwait 0.1\npress Cursor/Tool_Button_2_2\nmove 400 300\nrelease\nwait 2\nscreen {Tool2}2\n" +
                $"press {Tool2}1/Tool_Button_1_2\nover {Bottom}WRENCH/Bolt_1/Image\nmove 600 250\nscreen {Bottom}WRENCH\nwait 2.4\nrelease\nwait 1\n" +
                $"press {Tool2}2/Tool_Button_2_2\nover {Bottom}SPRAY_WITH_OIL/Rust_1/Image\nwait 0.5\nleave\nwait 0.5\nscreen {Bottom}SPRAY_WITH_OIL\n" +
                $"over {Bottom}SPRAY_WITH_OIL/Rust_1/Image\nwait 1.5\nleave\nover {Bottom}SPRAY_WITH_OIL/Rust_1/Image\nrelease\nwait 1\n" +
                $"press {Tool2}3/Tool_Button_3_2\nover {Bottom}METAL_BRUSH/Dirt_1/Image\nleave\nscreen {Bottom}METAL_BRUSH\n" +
                Times(7, $"over {Bottom}METAL_BRUSH/Dirt_1/Image\nleave\n") + "release\nwait 1\n" +
                $"press {Tool2}4/Tool_Button_4_2\nover {Car}/SecondRepair_3/WIRE/Wire_1\nwait 0.3\nscreen {Car}/SecondRepair_3/WIRE\nwait 1.7\nscreen CanvasPopup\n" +
                $"drag {Scan}/Red_1/Image {Scan}/Green_2/Image\nscreen {Scan}/Green_2\ndrag {Scan}/Red_1/Image {Scan}/Red_2/Image\n" +
                $"drag {Scan}/Green_1/Image {Scan}/Green_2/Image\ndrag {Scan}/Blu_1/Image {Scan}/Blu_2/Image\nwait 3\nrelease\nwait 1\n" +
                $"screen {Game}\ntap {Game}/Button_Next/Button_Next\nwait 2.5\nscreen {Game}");
            // The spray button released off target ends back in its slot, near zero offset and at
            // scale 0.4.
            Assert.Contains("Tool_Button_2_2 pos=-0.08,0.06 scale=0.4,0.4", run.After($"screen {Tool2}2"));
            var turned = run.After("screen " + Bottom + "WRENCH");
            // Dragging over the bolt turns it and marks the wrench animator IsActiv.
            Assert.Contains("Bolt_1 pos=-140,-70 rot=", turned);
            Assert.Contains("[Animator IsActiv]", turned);
            // Half a second of spray shrinks the rust image to 0.8.
            Assert.Contains("Image scale=0.8,0.8 [Image]", run.After("screen " + Bottom + "SPRAY_WITH_OIL"));
            // One brush pass fades the dirt to alpha 0.9.
            Assert.Contains("Image [Image a=0.9]", run.After("screen " + Bottom + "METAL_BRUSH"));
            // 0.3 s on the wire shows its icon, both images marked noray, before the scan opens at
            // 2 s.
            Assert.Contains("Icon_Wire [Image noray]\n      Image [Image noray]", run.After($"screen {Car}/SecondRepair_3/WIRE"));
            Assert.Contains("popups: ScanDisplay_Popup(Clone)", run.After("screen CanvasPopup"));
            // A red wire dropped on the green slot is refused: Green_2 still holds its own
            // draggable image.
            Assert.Contains("Green_2 pos=200,-100 [SlotWire]\n  Image [Image] [DragHandeler] [CanvasGroup]", run.After($"screen {Scan}/Green_2"));
            Assert.Equal(2, run.Output.Split("sound: COMPLICT_WIRE").Length - 1);
            // Ten fixes in all: six from stage one, as in Job5, and four in this stage.
            Assert.Equal(10, run.Output.Split("sound: FIXED_CRASH_1").Length - 1);
            var done = run.After("screen " + Game);
            Assert.Contains("popups: -", done);
            // All four stage two tool buttons end with ClickTool off and an OK mark.
            Assert.Equal(4, done.Split("[ClickTool off]").Length - 1);
            Assert.Equal(4, done.Split("OK [Image noray]").Length - 1);
            Assert.Contains("Button_Next [Image] [Button]", done);
            // 2.5 s after Next the stage three flag is set.
            Assert.Contains("[Animator isScen3]", run.After("screen " + Game, 1));
        }

        /// <summary>A press below the car's image, dragged along beside it.</summary>
        private const string Outside = "mousedown 640 100\nmove 700 100\nmouseup\n";

        [Fact]
        public void Job7_StageThreePaintsStampsAndChangesDiscs()
        {
            // Order: paint tool and its popup; a stroke before any colour and a screen; Color_1, a
            // drag outside, a screen, then a real stroke; Color_5 and a stroke higher up; stickers
            // with a popup screen, Sticker_3, an outside drag, a screen and a stamp stroke; discs
            // with a popup screen, Disc_4, then a screen of the repair.
            var run = new PlayerRun(StageTwo +
                $"tap {Tool3}1/Tool_Button_1_3\nwait 0.5\nscreen CanvasPopup\nmousedown 600 360\nmove 650 360\nmouseup\nscreen {Car}/ThirdRepair/Back\n" +
                $"tap CanvasPopup/Colors_Popup(Clone)/Colors_Popup/Color_1\n{Outside}screen {Car}/ThirdRepair/Back\nmousedown 600 360\nmove 640 360\nmove 680 370\nmouseup\n" +
                $"tap {Tool3}1/Tool_Button_1_3\ntap CanvasPopup/Colors_Popup(Clone)/Colors_Popup/Color_5\nmousedown 600 300\nmove 650 300\nmouseup\n" +
                $"tap {Tool3}2/Tool_Button_2_3\nscreen CanvasPopup\ntap CanvasPopup/Sticker_Popup(Clone)/Sticker_Popup/Sticker_3\n{Outside}screen {Car}/ThirdRepair/Back\nmousedown 500 400\nmove 560 400\nmouseup\n" +
                $"tap {Tool3}3/Tool_Button_3_3\nwait 0.5\nscreen CanvasPopup\ntap CanvasPopup/Disc_Popup(Clone)/Disc_Popup/Disc_4\nscreen {Car}/ThirdRepair");
            // The colour popup holds twelve buttons at full scale.
            Assert.Equal(12, run.After("screen CanvasPopup").Split("scale=1,1 [Image] [Button]").Length - 1);
            // Nothing is painted before a colour is chosen, nor after one when the press starts
            // outside the car's image.
            Assert.DoesNotContain("px=", run.After($"screen {Car}/ThirdRepair/Back"));
            Assert.DoesNotContain("px=", run.After($"screen {Car}/ThirdRepair/Back", 1));
            // An outside drag with a sticker chosen adds no #404040 pixels.
            Assert.DoesNotContain("#404040", run.After($"screen {Car}/ThirdRepair/Back", 2));
            // Moving while pressed with a colour chosen starts the painting sound.
            Assert.Contains("sound: USE_PAINTING", run.After("move 640 360"));
            // The sticker popup offers ten buttons and the disc popup ten disc sprites.
            Assert.Equal(10, run.After("screen CanvasPopup", 1).Split("[Button]").Length - 1);
            Assert.Equal(10, run.After("screen CanvasPopup", 2).Split("scale=1,1 [Image sprite=disc_").Length - 1);
            Assert.Contains("sound: USE_PAINT_STICKERS", run.Output);
            var car = run.After($"screen {Car}/ThirdRepair");
            // Three distinct colours end up in the car's pixels.
            Assert.Contains("#404040FF*", car);
            Assert.Contains("#AFD600FF*", car);
            Assert.Contains("#CF1111FF*", car);
            // Disc_4 is applied to four images.
            Assert.Equal(4, car.Split("[Image noray sprite=disc_4]").Length - 1);
        }

        /// <summary>Stage three with one colour painted and a disc chosen, then Next.</summary>
        private static readonly string ToFinish = StageTwo +
            $"tap {Tool3}1/Tool_Button_1_3\ntap CanvasPopup/Colors_Popup(Clone)/Colors_Popup/Color_1\nmousedown 600 360\nmove 680 370\nmouseup\n" +
            $"tap {Tool3}3/Tool_Button_3_3\ntap CanvasPopup/Disc_Popup(Clone)/Disc_Popup/Disc_4\ntap {Game}/Button_Next/Button_Next\nwait 2.6\n";

        [Fact]
        public void Job8_FinishDrivesThePaintedCarAndGoesBackToTheCarChoice()
        {
            // Order: two car screens a second apart on the finish page; the popup's touch button;
            // Back; a popup screen at 1.5 s and a full screen at 2.6 s; CAR_12 chosen again and
            // screened after its intro.
            var run = new PlayerRun(ToFinish + "screen CAR_12(Clone)\nwait 1\nscreen CAR_12(Clone)\ntap CanvasPopup/FinishPopup(Clone)/TuchButton\n" +
                                    "tap CanvasPopup/FinishPopup(Clone)/Button_Back/Button_Back\nwait 1.5\nscreen CanvasPopup\nwait 1.1\nscreen\n" +
                                    $"tap {Choose}/Scroll/List/Item_11\nwait 7\nscreen CAR_12(Clone)\nscreen Canvas");
            var finish = run.After("screen CAR_12(Clone)");
            Assert.Contains("page: FinishPage(Clone)\npopups: FinishPopup(Clone)\n", finish);
            // The finish scene's SpriteRenderer carries the painted pixels and the four discs
            // chosen in stage three.
            Assert.Contains("Background [SpriteRenderer sprite=car_body px=#FFFFFFFF*", finish);
            Assert.Contains("#CF1111FF*", finish);
            Assert.Equal(4, finish.Split("[SpriteRenderer sprite=disc_4]").Length - 1);
            // The text between the first " pos=" and the next space is the car's position; it
            // changes within a second, so the car is moving.
            Assert.NotEqual(finish.Split(" pos=")[1].Split(' ')[0], run.After("screen CAR_12(Clone)", 1).Split(" pos=")[1].Split(' ')[0]);
            Assert.Contains("sound: FUFU_1 loop=False volume=1", run.After("tap CanvasPopup/FinishPopup(Clone)/TuchButton"));
            Assert.Contains("sound: CLICK_1", run.After("tap CanvasPopup/FinishPopup(Clone)/Button_Back/Button_Back"));
            var fading = run.After("screen CanvasPopup");
            // While fading out, Back is locked and the Frontground is at alpha 1.
            Assert.Contains("Button_Back [Image] [Button locked]", fading);
            Assert.Contains("Frontground [Image a=1]", fading);
            var back = run.After("screen");
            // The menu music restarts during the last 1.1 s wait.
            Assert.Contains("sound: BACKGROUND_1 loop=True volume=0.3", run.After("wait 1.1"));
            Assert.Contains("page: ChooseCarPage(Clone)\npopups: -\n", back);
            // The finished car is gone from the choice page.
            Assert.DoesNotContain("CAR_12(Clone)", back);
            // A new CAR_12 starts with the plain sprite, the stock disk and no disc_4.
            var again = run.After("screen CAR_12(Clone)", 2);
            Assert.Contains("Background [SpriteRenderer sprite=car_body]\n", again);
            Assert.Contains("vehicle_disk_0 pos=-130,-80", again);
            Assert.DoesNotContain("disc_4", again);
            Assert.Contains("page: GamePage(Clone)", run.After("screen Canvas"));
        }

        [Fact]
        public void Job9_BackTearsTheRepairDownExceptWhileTheScanWorks()
        {
            // Order: stage one, the wire tool until the scan opens, Back during the scan and a
            // screen; the three matching drags and Back again; a screen 0.5 s later; a new CAR_12
            // with the gas pump paused by a leave and resumed, a popup screen, then Back with
            // screens at 0.2 s and 0.4 s.
            var run = new PlayerRun(StageOne +
                                    $"press {Tool2}4/Tool_Button_4_2\nover {Car}/SecondRepair_3/WIRE/Wire_1\nwait 2\ntap {Game}/Button_Back/Button_Back\nwait 1\nscreen Canvas\n" +
                                    $"drag {Scan}/Red_1/Image {Scan}/Red_2/Image\ndrag {Scan}/Green_1/Image {Scan}/Green_2/Image\ndrag {Scan}/Blu_1/Image {Scan}/Blu_2/Image\nwait 3\nrelease\n" +
                                    $"tap {Game}/Button_Back/Button_Back\nwait 0.5\nscreen\n" +
                                    $"tap {Choose}/Scroll/List/Item_11\nwait 7\npress {Tool1}5/Tool_Button_5_1\n" + Spot("GAS/Tank_1") + "wait 3\nleave\n" + Spot("GAS/Tank_1") +
                                    $"wait 0.05\nscreen CanvasPopup\nrelease\nwait 1\ntap {Game}/Button_Back/Button_Back\nwait 0.2\nscreen Canvas\nwait 0.2\nscreen");
            // Back while the scan runs does nothing: there is no ad call, and the page and scan
            // popup stay.
            Assert.DoesNotContain("ad:", run.After($"tap {Game}/Button_Back/Button_Back"));
            Assert.Contains("page: GamePage(Clone)\npopups: ScanDisplay_Popup(Clone)", run.After("screen Canvas"));
            // Once the scan has ended, Back works and asks for an interstitial.
            Assert.Contains("ad: InterstitialShow", run.After($"tap {Game}/Button_Back/Button_Back", 1));
            // Going back clicks and then restarts the menu music.
            Assert.Contains("sound: CLICK_1 loop=False volume=0.5\nsound: BACKGROUND_1 loop=True volume=0.3", run.After("wait 0.5"));
            // The gauge is checked 0.05 s after the pump resumes; its rotation is pinned by the
            // test.
            Assert.Contains("Arrow rot=124.3 ", run.After("screen CanvasPopup"));
            // 0.2 s after Back the game page still shows; the choice page follows by 0.4 s.
            Assert.Contains("page: GamePage(Clone)", run.After("screen Canvas", 1));
            // Both tear-downs end on the choice page with no popup and an empty CanvasGame.
            foreach (var screen in new[] { run.After("screen"), run.After("screen", 1) })
            {
                Assert.Contains("page: ChooseCarPage(Clone)\npopups: -\n", screen);
                // Cursor right after CanvasGame means no child remains under it, the car included.
                Assert.Contains("CanvasGame pos=640,360 [Canvas] [CanvasScaler]\nCursor", screen);
                Assert.DoesNotContain("CAR_12(Clone)", screen);
            }
        }

        [Fact]
        public void Job10_QuitGivesTheCarItsOwnTextureBack()
        {
            // Stops at the finish with the painted car; only the appended quit follows.
            var run = new PlayerRun(ToFinish + "screen CAR_12(Clone)/Background");
            Assert.Contains("#CF1111FF*", run.After("screen CAR_12(Clone)/Background"));
            // Quit's printout shows the car's Background with the plain sprite and no pixel data.
            Assert.Contains("  Background [SpriteRenderer sprite=car_body]\n", run.After("quit"));
        }
    }
}
