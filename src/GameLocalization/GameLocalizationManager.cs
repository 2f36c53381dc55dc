/*
 * Translated texts by key, read once from the text resource Localization/Localization, a JSON
 * object of key and text. A key without a text comes back as itself.
 */
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

namespace Fenrivel.GameLocalization
{
    public static class GameLocalizationManager
    {
        private static Dictionary<string, object> _texts;

        public static string GetTranslateText(string key)
        {
            if (_texts == null)
            {
                TextAsset textAsset = Resources.Load("Localization/Localization", typeof(TextAsset)) as TextAsset;
                _texts = (Dictionary<string, object>)Json.Deserialize(textAsset.text);
            }
            object text;
            return _texts.TryGetValue(key, out text) ? (string)text : key;
        }
    }
}
