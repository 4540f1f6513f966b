/*
 * Runs DataManager and the loader object through the booted game. The save test points
 * PERSISTENT_DATA_PATH at a fresh temporary folder, stores values by SaveData key, saves, reloads
 * them into a new DataManager and deletes the file. The finally block clears the variable and
 * removes the folder even when an assertion fails. The loader test checks resources by path and by
 * folder: a named object, image counts and sizes, and sound clips ordered by SoundCode.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

namespace DraleNor.Tests
{
    /// <summary>The jobs run through the game's services, in the booted game.</summary>
    public class ServiceJobTests
    {
        [Fact]
        public void Job11_DataIsSavedReadWrittenLoadedAndDeleted()
        {
            Booted.Game();
            // A GUID makes the folder unique to each run.
            var folder = Path.Combine(Path.GetTempPath(), "dralenor-" + Guid.NewGuid());
            Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
            try
            {
                var file = Path.Combine(folder, "saveDate.txt");
                var fresh = new DataManager();
                fresh.LoadFile();
                // Loading when no file exists leaves an empty saveDate.txt and no entries.
                Assert.Equal(0, new FileInfo(file).Length);
                Assert.Empty(fresh.Data);

                var data = (DataManager)AppManager.DataManager;
                Enumerators.SaveData first = (Enumerators.SaveData)1, second = (Enumerators.SaveData)2;
                data.SaveData(first, new[] { 1, 2 });
                data.SaveData(second, "car");
                // Saving under an existing key replaces its value, so first reads "3" and not the
                // array.
                data.SaveData(first, 3);
                Assert.Equal("3", data.GetJsonData(first));
                // Values are held as JSON, so a string keeps its quotes.
                Assert.Equal("\"car\"", data.GetJsonData(second));
                // A key that was never saved reads as an empty string.
                Assert.Equal("", data.GetJsonData((Enumerators.SaveData)7));
                data.SaveFile();

                var loaded = new DataManager();
                // A new instance that reads from disk shows that SaveFile wrote both values.
                loaded.LoadFile();
                Assert.Equal("3", loaded.GetJsonData(first));
                Assert.Equal("\"car\"", loaded.GetJsonData(second));
                loaded.DeleteFile();
                Assert.False(File.Exists(file));
            }
            finally
            {
                Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", null);
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void Job12_LoaderGivesTheGamesOwnResources()
        {
            Booted.Game();
            var loader = AppManager.LoaderObject;
            Assert.Equal("Arrow", loader.GetObject<GameObject>("UI/Arrow").name);
            // A path with no resource gives null.
            Assert.Null(loader.GetObject<GameObject>("UI/Nothing"));

            loader.GetAllImagesInFolder("Art", out var images);
            Assert.Equal(24, images.Count);
            Assert.Equal(400, images["car_back"].width);
            loader.GetAllImagesInFolder("Nothing", out var noImages);
            Assert.Empty(noImages);

            loader.GetAllSoundsInFolder("Sounds", out var clips);
            // There is one clip for each SoundCode below NONE, and each clip's index equals its
            // code's value.
            Assert.Equal((int)Enumerators.SoundCode.NONE, clips.Length);
            for (int i = 0; i < clips.Length; i++)
                Assert.EndsWith(((Enumerators.SoundCode)i).ToString(), clips[i].name);
            loader.GetAllSoundsInFolder("Nothing", out var noClips);
            Assert.Empty(noClips);
        }
    }
}
