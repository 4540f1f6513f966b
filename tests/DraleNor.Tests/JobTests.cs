using System.Linq;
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
            var run = new PlayerRun("screen");
            var screen = run.After("screen");
            Assert.Contains("page: MainMenu(Clone)\n", screen);
            Assert.Contains("popups: -\n", screen);
            Assert.Contains("BACKGROUND_1 [AudioSource playing loop volume=0.3]", screen);
            Assert.StartsWith("sound: BACKGROUND_1 loop=True volume=0.3", run.Output.Substring(run.Output.IndexOf("sound:")));
        }

        [Fact]
        public void Job2_MainMenuButtonsAskTheAdPluginOnlyWhenItIsThere()
        {
            const string menu = "Canvas/MainMenu(Clone)/";
            var ads = new PlayerRun($"tap {menu}Button_Rat/Button_Rat\ntap {menu}Button_Home/Button_Home\n" +
                                    $"tap {menu}Button_Play\nscreen Canvas\ntap {Choose}/Button_MainMenu\ntap {menu}Button_Exit/Button_Exit\nscreen");
            Assert.Contains("sound: CLICK_1 loop=False volume=0.5\nad: RateApp", ads.After($"tap {menu}Button_Rat/Button_Rat"));
            Assert.Contains("sound: CLICK_1 loop=False volume=0.5\nad: OpenSite", ads.After($"tap {menu}Button_Home/Button_Home"));
            Assert.Contains("sound: CLICK_1 loop=False volume=0.5\nad: InterstitialShow", ads.After("tap " + menu + "Button_Play"));
            Assert.StartsWith("screen Canvas\npage: ChooseCarPage(Clone)\n", ads.After("screen Canvas"));
            Assert.Contains("ad: AppTryExit\nquit\n", ads.After($"tap {menu}Button_Exit/Button_Exit"));
            Assert.DoesNotContain("> screen\n", ads.Output);

            var noAds = new PlayerRun($"tap {menu}Button_Rat/Button_Rat\ntap {menu}Button_Home/Button_Home\n" +
                                      $"tap {menu}Button_Exit/Button_Exit\ntap {menu}Button_Play\nscreen Canvas", "--no-ads");
            Assert.DoesNotContain("ad:", noAds.Output);
            Assert.Equal(4, noAds.Output.Split("sound: CLICK_1").Length - 1);
            Assert.StartsWith("screen Canvas\npage: ChooseCarPage(Clone)\n", noAds.After("screen Canvas"));
        }

        [Fact]
        public void Job3_CarChoiceStepsToEachEndAndStartsTheCentredCar()
        {
            string down = Times(10, $"tap {Choose}/Button_Next_Car/Button_Next_Car\nwait 1\n");
            string up = Times(10, $"tap {Choose}/Button_Last_Car_Alt\nwait 1\n");
            var run = new PlayerRun($"tap Canvas/MainMenu(Clone)/Button_Play\nscreen {Choose}\n" +
                                    $"tap {Choose}/Button_Next_Car_Alt\nwait 0.1\nscreen {Choose}\nwait 0.4\ntap {Choose}/Button_Next_Car_Alt\nscreen Canvas\nwait 1\n" + down +
                                    $"screen {Choose}\n" + up + $"tap {Choose}/Button_Last_Car/Button_Last_Car\nwait 1\nscreen {Choose}\n" +
                                    $"tap {Choose}/Button_Next_Car/Button_Next_Car\nwait 1\ntap {Choose}/Scroll/List/Item_11\n" +
                                    $"tap {Choose}/Scroll/List/Item_10\ntap {Choose}/Scroll/List/Item_10\nwait 0.4\nscreen Canvas\nwait 0.2\nscreen Canvas\n" +
                                    "wait 7\ntap Canvas/GamePage(Clone)/Button_Back/Button_Back\nwait 1\n" +
                                    $"tap {Choose}/Button_MainMenu\nscreen Canvas");
            var opened = run.After("screen " + Choose);
            Assert.Contains("Scroll [ScrollRect 1]", opened);
            Assert.Contains("Item_11 pos=3300,0 [Image] [PointButton] [Animator]", opened);
            Assert.DoesNotContain("Button_Last_Car [", opened);
            Assert.DoesNotContain("Button_Last_Car_Alt", opened);
            var stepping = run.After("screen " + Choose, 1);
            Assert.Contains("Button_Next_Car_Alt pos=400,-200 [Image] [Button locked]", stepping);
            Assert.Contains("Item_10 pos=3000,0 [Image] [PointButton] [Animator run]", stepping);
            Assert.Contains("Item_11 pos=3300,0 [Image] [PointButton off] [Animator]", stepping);
            Assert.Contains("time scale: 0.5\n", stepping);
            Assert.DoesNotContain("sound", run.After($"tap {Choose}/Button_Next_Car_Alt", 1));
            Assert.Contains("time scale: 0.8\n", run.After("screen Canvas"));
            var first = run.After("screen " + Choose, 2);
            Assert.Contains("Scroll [ScrollRect 0]", first);
            Assert.Contains("Item_0 [Image] [PointButton] [Animator]", first);
            Assert.DoesNotContain("Button_Next_Car [", first);
            Assert.DoesNotContain("Button_Next_Car_Alt", first);
            var last = run.After("screen " + Choose, 3);
            Assert.Contains("Scroll [ScrollRect 1]", last);
            Assert.Contains("Item_11 pos=3300,0 [Image] [PointButton] [Animator]", last);
            Assert.DoesNotContain("Button_Last_Car [", last);
            Assert.DoesNotContain("Button_Last_Car_Alt", last);
            Assert.DoesNotContain("sound", run.After("tap " + Choose + "/Scroll/List/Item_11"));
            Assert.Contains("sound: SELECT_CAR loop=False volume=0.8", run.After("tap " + Choose + "/Scroll/List/Item_10"));
            Assert.DoesNotContain("sound", run.After("tap " + Choose + "/Scroll/List/Item_10", 1));
            Assert.StartsWith("screen Canvas\npage: ChooseCarPage(Clone)\npopups: -\ntime scale: 1\n", run.After("screen Canvas", 1));
            Assert.StartsWith("screen Canvas\npage: StartPage(Clone)\n", run.After("screen Canvas", 2));
            Assert.Single(run.Output.Split("sound: CRASH_CAR"), p => p != run.Output.Split("sound: CRASH_CAR")[0]);
            Assert.StartsWith("screen Canvas\npage: MainMenu(Clone)\n", run.After("screen Canvas", 3));
        }
    }
}
