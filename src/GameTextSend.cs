using UnityEngine;
using System.Collections;

/// <summary>
/// A text window with an icon and a name, that types its text one character at a time.
/// </summary>
public class GameTextSend : MonoBehaviour {

    [SerializeField]
    private UISprite icon = null;
    [SerializeField]
    private UILabel name_label = null;
    [SerializeField]
    private UILabel text_label = null;

    public bool IsActive {
        get { return gameObject.activeSelf; }
        set { gameObject.SetActive(value); }
    }
    public string Icon {
        set { icon.spriteName = value; }
    }
    public string NameLabel {
        set { name_label.text = value; }
    }

    /// <summary>
    /// Opens the window if open is set, waits start_wait, types one character each char_interval,
    /// waits end_wait, closes the window if close is set, then calls callback where one is given.
    /// </summary>
    public IEnumerator SetText(string text, System.Action callback, bool open, float start_wait, float end_wait, bool close, float char_interval) {
        if (open) { IsActive = true; }
        text_label.text = "";
        yield return new WaitForSeconds(start_wait);
        for (int i = 1; i <= text.Length; i++) {
            text_label.text = text.Substring(0, i);
            yield return new WaitForSeconds(char_interval);
        }
        yield return new WaitForSeconds(end_wait);
        if (close) { IsActive = false; }
        if (callback != null) { callback(); }
    }
}
