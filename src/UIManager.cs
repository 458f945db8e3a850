using UnityEngine;

/// <summary>
/// Draws the coin, play time and tap count labels. The menu panel is opened by its button in the scene.
/// </summary>
public class UIManager : Singleton<UIManager> {

    [SerializeField]
    private UILabel coin_label = null;
    [SerializeField]
    private UILabel time_label = null;
    [SerializeField]
    private UILabel tapcount_label = null;
    [SerializeField]
    private GameObject menu_obj = null;

    public bool MenuActive { get { return menu_obj.activeSelf; } }

    void Start() {
        DrawCoin();
    }

    public void Run() {
        time_label.text = Singleton<GameManager>.Instance.GameTimer.ToString("#,0");
        tapcount_label.text = Singleton<GameManager>.Instance.TapCount.ToString("#,0");
    }

    public void DrawCoin() {
        coin_label.text = Singleton<GameManager>.Instance.Coin.ToString("#,0");
    }

    public void OnMenuClose() {
        menu_obj.SetActive(false);
        Singleton<GameManager>.Instance.OnMenuCloseAd();
    }
}
