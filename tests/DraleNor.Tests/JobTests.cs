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
    }
}
