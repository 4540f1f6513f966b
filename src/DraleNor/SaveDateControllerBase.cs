/*
 * Keeps saved values as compact JSON strings per SaveData key. SaveFile writes the whole
 * dictionary, itself as JSON, to saveDate.txt in Application.persistentDataPath, so each value is
 * a JSON string nested inside a JSON object. LoadFile replaces Data with the file's contents,
 * which discards any entries set before it runs.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace DraleNor
{
    public class SaveDateControllerBase
    {
        public Dictionary<Enumerators.SaveData, string> Data = new Dictionary<Enumerators.SaveData, string>();

        /// <summary>
        /// Both branches leave the newest serialization stored under the key.
        /// </summary>
        public void SaveData(Enumerators.SaveData saveKey, object data)
        {
            if (Data.ContainsKey(saveKey))
            {
                Data[saveKey] = JsonConvert.SerializeObject(data, Formatting.None);
            }
            else
            {
                Data.Add(saveKey, JsonConvert.SerializeObject(data, Formatting.None));
            }
        }

        public string GetJsonData(Enumerators.SaveData saveKey)
        {
            // A missing key gives string.Empty rather than null.
            return Data.ContainsKey(saveKey) ? Data[saveKey] : string.Empty;
        }

        public void SaveFile()
        {
            foreach (var value in Data.Values)
            {
                Debug.Log(value);
            }

            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            var json = JsonConvert.SerializeObject(Data, Formatting.None);
            // FileMode.Create truncates an existing file, so the file holds only the latest
            // dictionary.
            System.IO.FileStream fileStream = new System.IO.FileStream(Application.persistentDataPath + "/saveDate.txt",
                System.IO.FileMode.Create);
            Debug.Log(json);
            byte[] b = System.Text.Encoding.UTF8.GetBytes(json);
            fileStream.Write(b, 0, b.Length);

            fileStream.Close();
        }

        public void LoadFile()
        {
            // On the first run an empty file is created and Data is left as it is.
            if (!System.IO.File.Exists(Application.persistentDataPath + "/saveDate.txt"))
            {
                System.IO.FileStream fileS = new System.IO.FileStream(Application.persistentDataPath + "/saveDate.txt",
                    System.IO.FileMode.Create, System.IO.FileAccess.Write);
                fileS.Close();
                Debug.Log("Creat file saveDate.txt");
                return;
            }

            var data = System.IO.File.ReadAllLines(Application.persistentDataPath + "/saveDate.txt");
            var dat = string.Empty;
            // An empty file, such as the one created above, has no lines and leaves Data
            // unchanged.
            if (data.Length <= 0) return;
            foreach (var line in data)
            {
                // Lines are joined without separators. SaveFile writes with Formatting.None, which
                // puts no line breaks in the JSON.
                dat += line;
            }

            Data = JsonConvert.DeserializeObject<Dictionary<Enumerators.SaveData, string>>(dat);
        }

        public void DeleteFile()
        {
            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            System.IO.File.Delete(Application.persistentDataPath + "/saveDate.txt");
        }
    }
}
