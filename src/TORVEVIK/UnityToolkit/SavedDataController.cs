/*
 * A base component that loads one data object from a persistent JSON file at dataPath the first
 * time SavedData is read. When no file loads, it builds defaults through FillInitialData and saves
 * them right away. SaveData raises onStoredPlayerDataUpdated, logging any listener exception, and
 * then writes the current object. ResetData replaces the object with fresh defaults and saves.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace TORVEVIK.UnityToolkit
{
    public abstract class SavedDataController<DataType>: MonoBehaviour where DataType : class, new()
    {
        [SerializeField] private string dataPath = null;
        public DataType SavedData
        {
            get
            {
                if ( savedData == null)
                {
                    savedData = LoadData();
                }

                return savedData;
            }
            private set
            {
                savedData = value;
            }
        }

        private DataType savedData;
        public UnityEvent onStoredPlayerDataUpdated = new UnityEvent();

        private DataType LoadData()
        {
            DataType data;

            if( !PersitantDataUtils.LoadData<DataType>(dataPath, out data) )
            {
                data = GetInitialData();

                savedData = data;         // assign it before SaveData, which might relay on it
                SaveData();
            }

            return data;
        }

        private DataType GetInitialData()
        {
            var initialData = new DataType();
            FillInitialData(initialData);
            return initialData;
        }

        protected abstract void FillInitialData(DataType initialData);
        public void SaveData()
        {
            try
            {
                // Listeners run before the write, and their exceptions are caught, so a throwing
                // listener cannot stop the save.
                onStoredPlayerDataUpdated.Invoke();
            }
            catch (Exception ex) { Debug.LogException(ex); }

            // Reading SavedData here loads the file first if nothing has been loaded yet.
            PersitantDataUtils.SaveData(dataPath, SavedData);
        }

        public void ResetData()
        {
            SavedData = GetInitialData();
            SaveData();
        }
    }
}
