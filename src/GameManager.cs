/*
 * Scene-wide singleton that restores saved counters, starts the warship and boss systems in order
 * and ticks them each frame. Start is a coroutine: it parses the decimal counters from PlayerPrefs
 * strings, awaits warship init before enemy init, fades in, pays for offline time, schedules pool
 * and GC calls and shows first arrival text; IsInit is set last, so Update does nothing until
 * then. After loading, coin counters change only through CoinUp, which caps them and redraws the
 * coin display. GameSave runs on pause, quit and destroy, and pausing also stores the timestamp
 * BackgroundReturn pays from.
 */
using UnityEngine;
using System.Collections;

public class GameManager : Singleton<GameManager>
{

    [SerializeField]
    private ScreenPoint point;
    [SerializeField]
    private Camera view_camera = null;
    [SerializeField]
    private Camera ui_camera = null;
    [SerializeField]
    private Camera bg_camera = null;
    [SerializeField]
    private GameObject tapprefab = null;

    [SerializeField]
    private WarshipManager _warship_manager;
    [SerializeField]
    private EnemyManager enemy_manager;

    [SerializeField]
    private GameObject tapcollider = null;

    [SerializeField]
    private GameObject textwindow_obj = null;
    [SerializeField]
    private GameObject admovie_obj = null;
    [SerializeField]
    private GameObject rectangle_obj = null;

    [SerializeField]
    private UILabel giftcoin = null;

    [SerializeField]
    private UILabel guitext_label = null;
    [SerializeField]
    private Animation guitext_obj = null;

    [SerializeField]
    private DebugObject debug_obj;

    /// <summary>
    /// Awake passes each listed part to MyException.CheckActive with false before anything else
    /// runs.
    /// </summary>
    [System.Serializable]
    public struct DebugObject {
        [SerializeField]
        private GameObject[] parts;
        public void ActiveSwitch() {
            for(int i = 0; i < parts.Length; i++) { MyException.CheckActive(parts[i], false); }
        }
    }

    /// <summary>
    /// Corner transforms from which AreaCalculate builds Area.
    /// </summary>
    [System.Serializable]
    public struct ScreenPoint {
        public Transform max;
        public Transform min;
    }

    public decimal Coin { get; private set; }
    public decimal TotalCoin { get; private set; }
    public UIManager ui_manager { get; private set; }
    public WarshipManager warship_manager { get { return _warship_manager; } }
    public Camera ViewCamera { get { return view_camera; } }
    public Camera UICamera { get { return ui_camera; } }
    public Camera BGCamera { get { return bg_camera; } }
    public Transform Boss { get { return enemy_manager.Boss.CacheTransform; } }
    public bool IsSpecial { get; private set; }
    public float SpecialGauge { get; private set; }
    public Bounds Area { get; private set; }
    public bool IsInit { get; private set; }
    public decimal GameTimer { get; private set; }
    public decimal TapCount { get; private set; }
    public int TapMissileType { get; set; }
    public bool BossDestroy {
        get { return enemy_manager.BossDestroy; }
    }

    public bool TextWindowIsActive {
        get { return textwindow_obj.activeSelf; }
        set { textwindow_obj.SetActive(value); }
    }
    private decimal _giftcoin;
    public string GUITextWindowLabel {
        get { return guitext_label.text; }
        set { guitext_label.text = value; }
    }
    /// <summary>
    /// Reads whether the animation is still playing, so it can read false after the clip ends even
    /// though true was set.
    /// </summary>
    public bool GUITextWindowActive {
        get { return guitext_obj.isPlaying; }
        set {
            if (value) { guitext_obj.Play(); } else { guitext_obj.Stop(); }
        }
    }
    public decimal GiftCoin {
        get { return _giftcoin; }
        // Setting also refreshes the gift label with thousands separators.
        set {
            _giftcoin = value;
            giftcoin.text = PublicMethod.StringBuild(_giftcoin.ToString("#,0"), "喵\0\0");
        }
    }


    /// <summary>
    /// 秒カウント用
    /// </summary>
    private float starttime;
    private decimal addcoin = 0;

    /// <summary>
    /// Chance out of 10 that closing the menu shows the rectangle panel; the default 5 means half
    /// the time.
    /// </summary>
    private int rectangle_rate;
    private bool ispause;

    /// <summary>
    /// Game data is loaded here, before Start and the managers read it.
    /// </summary>
    void Awake() {
        debug_obj.ActiveSwitch();
        tapcollider.SetActive(true);
        if (!GameDataExtension.IsLoad) {
            GameDataExtension.Load();
        }
    }

    IEnumerator Start() {

        Screen.orientation = ScreenOrientation.Portrait;

        if (!PlayerPrefs.HasKey("オープニング")) {
            PlayerPrefs.SetInt("オープニング", 1);
        }


        FadeManager.LoadingStart();

        ui_manager = Singleton<UIManager>.Instance;

        // TryParse leaves 0 on a malformed string, so a bad save resets that counter instead of
        // throwing.
        string coindata = PlayerPrefs.GetString("総コイン", "0");
        decimal value = 0;
        decimal.TryParse(coindata, out value);

        Coin = value;

        string total_coindata = PlayerPrefs.GetString("累計コイン", "0");
        value = 0;
        decimal.TryParse(total_coindata, out value);

        TotalCoin = value;

        string tapcount = PlayerPrefs.GetString("タップカウント", "0");
        value = 0;
        decimal.TryParse(tapcount, out value);

        TapCount = value;

        string gametimer = PlayerPrefs.GetString("総経過時間", "0");
            value = 0;
        decimal.TryParse(gametimer, out value);

        GameTimer = value;

        TapMissileType = PlayerPrefs.GetInt("タップミサイルタイプ", 0);

        rectangle_rate = PlayerPrefs.GetInt("actadratemenu", 5);

        string _getcoin = PlayerPrefs.GetString("GiftCoin", "0");
        value = 0;
        decimal.TryParse(_getcoin, out value);
        GiftCoin = value;
        Debug.Log("GiftCoin------>" + GiftCoin);

        // Area must exist before any tap uses it to place missiles.
        AreaCalculate();

        // Warships are awaited before the boss is initialised.
        yield return StartCoroutine(warship_manager.Init());

        enemy_manager.Init();

        FadeManager.LoadingStop();

        yield return StartCoroutine(Singleton<FadeManager>.Instance.Brightly(0.25f));

        // Skipped on the first launch, whose flag is only set at the end of this method; later
        // launches pay for time since the last saved timestamp.
        if (PlayerPrefs.GetInt("初回起動", 0) == 1) { BackgroundReturn(); }
        AudioController.PlayMusic("戦闘中");

        // Pool check every 45 s and a forced collection every 20 s, both starting after one
        // interval.
        InvokeRepeating("PoolCheck", 45f, 45f);
        InvokeRepeating("MemoryCheck", 20f, 20);

        // Arrival text runs only when the current boss has no saved life yet.
        if (!enemy_manager.PrevBoss()) {
            TextWindowIsActive = true;
            yield return StartCoroutine(enemy_manager.IArrivalText());
            yield return StartCoroutine(warship_manager.IArrivalText());
            TextWindowIsActive = false;
        }


        if (!PlayerPrefs.HasKey("初回起動")) {
            PlayerPrefs.SetInt("初回起動", 1);
        }

        // The seconds counter starts only after setup, so loading time is not counted.
        starttime = Time.realtimeSinceStartup;
        IsInit = true;
    }

    private void PoolCheck() {
        ObjectPool.PoolCheck();
    }

    private void MemoryCheck() {
        System.GC.Collect();
    }

    void Update() {
        if (!IsInit) { return; }
        // Adds at most one second per frame and restarts from now, so a 2.5 s frame adds 1.
        if (Time.realtimeSinceStartup - starttime >= 1) {
            starttime = Time.realtimeSinceStartup;
            GameTimer++;
        }

        ui_manager.Run();
        // Warships pause during the defeat sequence.
        if (!enemy_manager.BossDestroy) { warship_manager.Run(); }

    }

    /// <summary>
    /// ispause keeps repeated pause or resume calls from saving or paying twice. Resume pays
    /// offline coins, closes the menu and shows an interstitial only when neither ad panel is open,
    /// the adEnable preference reads adon and an AdManager exists.
    /// </summary>
    void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus) {
            if (!ispause) {
                ispause = true;
                GameSave();
                // Stored after saving; BackgroundReturn reads it on resume or on the next launch.
                PlayerPrefs.SetInt("バックグラウンド時間", NowSecond());
            }
        } else {
            if (ispause)
            {
                BackgroundReturn();

                if (Singleton<UIManager>.Instance.MenuActive) {
                    Singleton<UIManager>.Instance.OnMenuClose();
                }

                
                if ((!rectangle_obj.activeSelf && !admovie_obj.activeSelf) && PlayerPrefs.GetString("adEnable", "adoff") == "adon" && Singleton<AdManager>.Instance != null) {
                    Singleton<AdManager>.Instance.InterstitialShow();
                }
                ispause = false;
            }
        }
    }

    /// <summary>
    /// Pays half of WarshipAllPower per second away, so power 100 and 30 s away give 1,500. The time
    /// is saved as NowSecond, so the seconds away count across minutes and days. A zero or negative
    /// difference, or no saved time, pays nothing.
    /// </summary>
    private void BackgroundReturn() {
        int now_second = NowSecond();
        int old_second = PlayerPrefs.GetInt("バックグラウンド時間", now_second);
        int diff_second = now_second - old_second;
        decimal background_coin = warship_manager.WarshipAllPower / 2 * diff_second;
        if (background_coin > 0) {
            GUITextWindowActive = true;
            GUITextWindowLabel = PublicMethod.StringBuild("司令不在的时候努力挣了\n", background_coin.ToString("#,0"), "\n喵！\0\0\0\0\0\0\0");
            CoinUp(background_coin);
        }
    }
    //終了時
    void OnApplicationQuit() {
        GameSave();
        // Same timestamp as on pause, so the next launch can pay for time since quitting.
        PlayerPrefs.SetInt("バックグラウンド時間", NowSecond());
    }

    // Seconds since 2000-01-01 UTC.
    private static int NowSecond() {
        return (int)(System.DateTime.UtcNow - new System.DateTime(2000, 1, 1)).TotalSeconds;
    }
    //プログラム停止時
    void OnDestroy() {
        GameSave();
    }

    /// <summary>
    /// A min of (-2,-3) and a max of (2,3) give size (4,6) and centre (0,0); the size has no depth.
    /// </summary>
    private void AreaCalculate() {
        Vector3 size = new Vector3(point.max.position.x - point.min.position.x, point.max.position.y - point.min.position.y, 0);
        Vector3 center = point.min.position + (size / 2);
        Area = new Bounds(center, size);
    }

    /// <summary>
    /// Every tap counts. Missile type 2 spawns at the touch point; other types start 256 pixels
    /// past the right screen edge at a random height inside Area. Rotation is random between 135
    /// and 225 degrees.
    /// </summary>
    public void OnBackGroundTap() {

        if (SingleTapCheck()) {
            TapCount++;
            Vector3 position = Vector3.zero;
            if (TapMissileType == 2) {
                position = ViewCamera.ScreenToWorldPoint(Input.mousePosition);
            } else {
                position = ViewCamera.ScreenToWorldPoint(Vector3.right* (Screen.width + 256));
                position.y = Random.Range(Area.min.y, Area.max.y);
            }

            TapEffect effect = ObjectPool.GetGameObject(tapprefab, position, Quaternion.Euler(0, 0, Random.Range(135f, 225f))).GetComponent<TapEffect>();
            effect.SetTapData();
        }

    }

    private bool SingleTapCheck() {
        return true;
    }

    public void OnRelief() {
    }

    public void OnSaveDelete() {
        enemy_manager.SaveDelete();
    }

    /// <summary>
    /// Both counters cap at 25 nines. Negative amounts lower Coin but leave TotalCoin, which only
    /// grows: CoinUp(-100) spends, CoinUp(100) adds to both.
    /// </summary>
    public void CoinUp(decimal addcoin) {
        decimal total = Coin + addcoin;
        Coin = (total >= 9999999999999999999999999m) ? 9999999999999999999999999m : total;
        if (addcoin > 0) {
            decimal total_coin = TotalCoin + addcoin;
            TotalCoin = (total_coin >= 9999999999999999999999999m) ? 9999999999999999999999999m : total_coin;
        }
        ui_manager.DrawCoin();
    }

    /// <summary>
    /// Pays the gift amount read at Start; GameSave does not write it, so it stays whatever the key
    /// holds.
    /// </summary>
    public void AddCoin() {
        GUITextWindowActive = true;
        GUITextWindowLabel = PublicMethod.StringBuild("谢谢喵♪\0\0\0\0" , GiftCoin.ToString("#,0"), "\n喵！\0\0\0\0\0\0\0\0\0");
        CoinUp(GiftCoin);
    }

    /// <summary>
    /// Writes the decimal counters as strings, the form Start parses back, then the boss's life.
    /// </summary>
    private void GameSave() {
        PlayerPrefs.SetString("総コイン", Coin.ToString());
        PlayerPrefs.SetString("累計コイン", TotalCoin.ToString());
        PlayerPrefs.SetString("タップカウント", TapCount.ToString());
        PlayerPrefs.SetString("総経過時間", GameTimer.ToString());
        PlayerPrefs.SetInt("タップミサイルタイプ", TapMissileType);

        enemy_manager.Save();

        Debug.Log("セーブ完了");
    }

    /// <summary>
    /// Restores the ad icon and hides the big banner that OnMenuCloseAd showed.
    /// </summary>
    public void OnRectangleClose() {
        if (Singleton<AdManager>.Instance != null) {
            Singleton<AdManager>.Instance.AdShowIcon();
            Singleton<AdManager>.Instance.AdHideBigBanner();
        }
        AudioController.Play("キャンセル");
        rectangle_obj.SetActive(false);
    }

    public void OnMenuCloseAd() {
        // No panel while paused or during the defeat sequence. Random.Range(0,10) yields 0 to 9,
        // so rate 5 shows it half the time, 10 always and 0 never.
        if (ispause || enemy_manager.BossDestroy) { return; }
        if (!rectangle_obj.activeSelf && !admovie_obj.activeSelf) {
            if (Random.Range(0, 10) < rectangle_rate) {
                rectangle_obj.SetActive(true);
                if (Singleton<AdManager>.Instance != null) {
                    Singleton<AdManager>.Instance.AdHideIcon();
                    Singleton<AdManager>.Instance.AdShowBigBanner();
                }
            }
        }
    }

    /// <summary>
    /// Hides the icon while the movie panel is open; OnAdMovieClose shows it again.
    /// </summary>
    public void OnAdMovieOpen() {
        if (Singleton<AdManager>.Instance != null) {
            Singleton<AdManager>.Instance.AdHideIcon();
        }
        AudioController.Play("決定");
        admovie_obj.SetActive(true);
    }

    public void OnAdMovieClose() {
        if (Singleton<AdManager>.Instance != null) {
            Singleton<AdManager>.Instance.AdShowIcon();
        }
        AudioController.Play("キャンセル");
        admovie_obj.SetActive(false);
    }
}
