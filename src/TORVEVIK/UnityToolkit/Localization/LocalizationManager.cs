/*
 * Looks up display text by key in a list set in the inspector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TORVEVIK.UnityToolkit.Localization
{
    public class LocalizationManager : UniqueInstance<LocalizationManager>
    {
        [SerializeField] private List<LocalizedText> texts = null;

        /// <summary>
        /// Linear search where the first match wins for duplicate keys; an unknown key comes back
        /// unchanged, e.g. "idle_rewards" returns "idle_rewards".
        /// </summary>
        public string Localize(string key)
        {
            var entry = texts.Find(t => t.key == key);
            return entry != null ? entry.text : key;
        }
    }

    [Serializable]
    public class LocalizedText
    {
        public string key;
        public string text;
    }
}
