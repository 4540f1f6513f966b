using System.IO;
using UnityEngine;

namespace DraleNor.Tests
{
    /// <summary>
    /// The game booted inside the test process, once (Main's static flag and AppManager's static
    /// services allow no second boot), as the player boots it; what it prints is dropped.
    /// </summary>
    public static class Booted
    {
        static Booted()
        {
            Engine.Output = TextWriter.Null;
            Player.Start(true);
        }

        public static void Game()
        {
        }
    }
}
