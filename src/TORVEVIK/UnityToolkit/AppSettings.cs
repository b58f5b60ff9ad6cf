/*
 * Keeps one Data object in memory, read lazily from the settings file on first access and written
 * back in full on every change. The setter goes through Load first, so it never saves a null
 * object.
 */
using System;

namespace TORVEVIK.UnityToolkit
{
    /// <summary>
    /// Player settings, kept in a small file of the persistent data folder.
    /// </summary>
    public class AppSettings : UniqueInstance<AppSettings>
    {
        private const string FILE = "settings.json";
        private Data data;

        public bool VibrationsEnabled
        {
            get { return Load().vibrationsEnabled; }
            set
            {
                Load().vibrationsEnabled = value;
                PersitantDataUtils.SaveData(FILE, data);
            }
        }

        private Data Load()
        {
            // When the field is still empty and LoadData returns false, defaults are used, which
            // means vibrations on.
            if (data == null && !PersitantDataUtils.LoadData(FILE, out data))
            {
                data = new Data();
            }
            return data;
        }

        [Serializable]
        public class Data
        {
            public bool vibrationsEnabled = true;
        }
    }
}
