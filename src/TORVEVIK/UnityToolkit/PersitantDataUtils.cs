/*
 * Stores objects as JsonUtility JSON in files under Application.persistentDataPath, each addressed
 * by a sub-path. LoadData returns false and a default value when the file is missing or parsing
 * throws. SaveData logs write errors instead of throwing, and RemoveData deletes the file only if
 * it exists.
 */
using System;
using UnityEngine;

namespace TORVEVIK.UnityToolkit
{

    public static class PersitantDataUtils
    {
        public static string GetFullPersitantPath(string subPath)
        {
            // The path is joined with a forward slash. File.WriteAllText does not create missing
            // folders, so any folders in subPath must already exist.
            return Application.persistentDataPath + "/" + subPath;
        }

        public static bool LoadData<T>(string subPath, out T obj)
        {
            var fullPath = GetFullPersitantPath(subPath);
            Debug.Log("Loading " + fullPath);

            if (System.IO.File.Exists(fullPath))
            {
                // The read sits outside the try, so an I/O error here reaches the caller instead
                // of returning false.
                var data = System.IO.File.ReadAllText(fullPath);
                try
                {
                    obj = UnityEngine.JsonUtility.FromJson<T>(data);
                    return true;
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    obj = default;
                    return false;
                }
            }

            obj = default;
            return false;
        }

        public static void SaveData<T>(string subPath, T obj)
        {
            string data = UnityEngine.JsonUtility.ToJson(obj);
            string fullPath = GetFullPersitantPath(subPath);

            try
            {
                System.IO.File.WriteAllText(fullPath, data);
            }
            catch (Exception ex) { Debug.LogException(ex); }
        }

        public static void RemoveData(string subPath)
        {
            string fullPath = GetFullPersitantPath(subPath);

            if (System.IO.File.Exists(fullPath))
            {
                System.IO.File.Delete(fullPath);
            }
        }
    }
}
