/*
 * Loads Unity assets from Resources: single objects by path, all textures in a folder's Image
 * subfolder keyed by asset name, and all audio clips in a folder. LoaderObject also implements
 * IService with empty lifecycle hooks, so a service locator can register it and tick it without
 * effect.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Utilites
{
    public interface ILoaderObject
    {
        T GetObject<T>(string path) where T : Object;
        void GetAllImagesInFolder(string folderName, out Dictionary<string, Texture2D> list);
        void GetAllSoundsInFolder(string folderName, out AudioClip[] list);
    }
    public class LoaderObject : ILoaderObject, DraleNor.IService
    {
        public T GetObject<T>(string path) where T : Object
        {
            // Any exception from Resources.Load is swallowed and returns null, the same result as
            // an asset that is not found.
            try
            {
                return Resources.Load<T>(path);
            }
            catch {
                return null; 
            }
        }

        public void Init()
        {

        }

        public void Update()
        {

        }

        public void FixedUpdate()
        {

        }

        public void GetAllImagesInFolder(string folderName, out Dictionary<string, Texture2D> list)
        {
            // Example: folderName "Level1" loads from "Level1/Image/".
            string path = folderName + "/Image/";
            Object[] textureList = Resources.LoadAll(path, typeof(Texture2D));
            list = new Dictionary<string, Texture2D>();

            for (int i = 0; i < textureList.Length; i++)
            {
                try
                {
                    // Dictionary.Add throws on a repeated name. The catch logs it and keeps the
                    // first texture, so later textures with the same name are dropped.
                    list.Add(textureList[i].name, (Texture2D)textureList[i]);
                }
                catch (System.Exception e) { Debug.Log(e.Message); }
            }
        }

        public void GetAllSoundsInFolder(string folderName, out AudioClip[] list)
        {
            Object[] soundList = Resources.LoadAll(folderName, typeof(AudioClip));
            // One slot per loaded clip, in the order Resources.LoadAll returns them.
            list = new AudioClip[soundList.Length];
            for (int i = 0; i < soundList.Length; i++)
            {
                try
                {
                    list[i] = (AudioClip)soundList[i];
                }
                catch (System.Exception e) { Debug.Log(e.Message); }
            }
        }
    }
}
