using UnityEngine;

/// <summary>
/// Damage popups: each Popup shows the next of its labels in turn.
/// </summary>
public class PopupDamageGen : MonoBehaviour {

    [SerializeField]
    private UILabel[] labels = null;

    private int index = 0;

    public void Init() {
        for (int i = 0; i < labels.Length; i++) { MyException.CheckActive(labels[i].gameObject, false); }
    }

    public void Popup(Vector3 offset, string text) {
        UILabel label = labels[index];
        index = (index + 1) % labels.Length;
        label.transform.localPosition = offset;
        label.text = text;
        label.gameObject.SetActive(true);
    }
}
