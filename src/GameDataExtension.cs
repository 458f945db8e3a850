/*
 * Parses the GameData text asset as JSON into one shared Data; IsLoad tells whether that has
 * happened.
 */
using UnityEngine;

public static class GameDataExtension {

    public static Data Data { get; private set; }
    public static bool IsLoad { get { return Data != null; } }

    public static void Load() {
        Data = JsonUtility.FromJson<Data>(Resources.Load<TextAsset>("GameData").text);
    }
}
