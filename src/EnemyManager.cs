/*
 * Tracks which boss table entry is current, keeps its index in PlayerPrefs and plays the defeat
 * sequence. BossBase calls BossDestroyed at zero life; the index advances, then coroutines spawn
 * explosions, show the defeat text, fade the boss out, pay its coins and re-run Init on the same
 * BossBase for the next entry, or after the last entry start FadeManager's Darkly fade.
 * BossDestroy stays true through the sequence, and destroynumber keeps the beaten index because
 * BossNumber has already moved on.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class EnemyManager : MonoBehaviour {

    [SerializeField]
    private BossBase boss;
    public BossBase Boss {
        get { return boss != null ? boss : null; }
    }

    public GameManager Manager { get; private set; }

    [SerializeField]
    private UISlider bossgauge;

    [SerializeField]
    private GameObject explosion;

    /// <summary>
    /// Null until Init; PrevBoss and the text coroutines index it.
    /// </summary>
    private Data.EnemyData.BossData[] bossdata = null;
    [SerializeField]
    private GameTextSend bosstext;
    public int BossNumber { get; private set; }
    public int BossMaxNum { get; private set; }
    public float LifeBar {
        get { return bossgauge.value; }
        set { bossgauge.value = value; }
    }
    public bool BossDestroy { get; private set; }

    private int destroynumber = 0;

    /// <summary>
    /// Shared stop flag: IBossExplosion loops while it is true and IDestroyedText clears it.
    /// </summary>
    private bool explosion_loop;

    void Start() {
        Manager = Singleton<GameManager>.Instance;
        BossMaxNum = GameDataExtension.Data.EnemyDatas.Bosss.Length;
        if (bosstext.IsActive) { bosstext.IsActive = false; }
    }

    /// <summary>
    /// The saved index defaults to 0, and the same BossBase is reused for every boss.
    /// </summary>
    public void Init() {
        bossdata = GameDataExtension.Data.EnemyDatas.Bosss;

        BossNumber = PlayerPrefs.GetInt("ボス番号", 0);

        Boss.Init(this, BossNumber);
    }

    public void Run() {

    }

    public void Save() {
        Boss.Save();
    }

    /// <summary>
    /// True once a life value has been saved for the current boss; GameManager shows arrival text
    /// only when this is false.
    /// </summary>
    public bool PrevBoss() {
        return PlayerPrefs.HasKey(PublicMethod.StringBuild(bossdata[BossNumber].Name, "_体力"));
    }

    /// <summary>
    /// Deletes every boss's life key and resets the index, leaving the defeated-boss count key as
    /// it is.
    /// </summary>
    public void SaveDelete() {
        Data.EnemyData.BossData[] datas = GameDataExtension.Data.EnemyDatas.Bosss;

        for(int i = 0; i < datas.Length; i++) {
            StringBuilder lifebuild = new StringBuilder();
            lifebuild.Append(datas[i].Name);
            lifebuild.Append("_体力");
            PlayerPrefs.DeleteKey(lifebuild.ToString());
        }

        PlayerPrefs.SetInt("ボス番号", 0);
    }

    public void BossDestroyed() {

        destroynumber = BossNumber;

        BossDestroy = true;

        if (Singleton<UIManager>.Instance.MenuActive) {
            Singleton<UIManager>.Instance.OnMenuClose();
        }

        BossNumber++;

        // With 5 bosses, beating index 3 saves 4 and runs NextBoss; beating index 4 makes
        // BossNumber 5, so LastBoss runs and the saved index is not advanced.
        if (BossNumber < BossMaxNum) {

            PlayerPrefs.SetInt("ボス番号", BossNumber);

            StartCoroutine(NextBoss());

            // Only raised, never lowered.
            if (PlayerPrefs.GetInt("撃破ボス", 0) < BossNumber) {
                PlayerPrefs.SetInt("撃破ボス", BossNumber);
            }
        } else {

            StartCoroutine(LastBoss());
        }
    }

    private IEnumerator NextBoss() {

        // Not awaited: explosions run alongside the text until IDestroyedText clears the flag.
        StartCoroutine(IBossExplosion());

        Singleton<GameManager>.Instance.TextWindowIsActive = true;

        yield return StartCoroutine(IDestroyedText());

        yield return StartCoroutine(Boss.SetAlpha(false));

        Data.EnemyData.BossData[] bossdata = GameDataExtension.Data.EnemyDatas.Bosss;

        // Uses destroynumber, since BossNumber already names the next boss.
        decimal getcoin = bossdata[destroynumber].GetCoin;

        Singleton<GameManager>.Instance.GUITextWindowActive = true;
        Singleton<GameManager>.Instance.GUITextWindowLabel = PublicMethod.StringBuild("打倒敌人获得", getcoin.ToString("#,0"), "\n喵！\0\0\0\0\0\0\0\0\0");
        Singleton<GameManager>.Instance.CoinUp(bossdata[destroynumber].GetCoin);

        yield return new WaitForSeconds(2f);

        // Re-reads the index saved above, so the same BossBase becomes the next boss and, being
        // transparent after SetAlpha(false), fades back in.
        Init();

        yield return new WaitForSeconds(0.5f);

        yield return StartCoroutine(IArrivalText());

        yield return StartCoroutine(Singleton<GameManager>.Instance.warship_manager.IArrivalText());

        Singleton<GameManager>.Instance.TextWindowIsActive = false;

        Singleton<GameManager>.Instance.warship_manager.IntervalReset();

        // Cleared last, so warships stay paused until all arrival text is done.
        BossDestroy = false;
    }

    private IEnumerator LastBoss() {

        StartCoroutine(IBossExplosion());

        Singleton<GameManager>.Instance.TextWindowIsActive = true;

        yield return StartCoroutine(IDestroyedText());

        yield return StartCoroutine(Boss.SetAlpha(false));

        yield return new WaitForSeconds(0.5f);

        StartCoroutine(Singleton<FadeManager>.Instance.Darkly("ED", 0.25f, null));
    }

    private IEnumerator IBossExplosion() {

        explosion_loop = true;

        // Spawns one pooled explosion every 0.25 s of level time; the timer restarts from the
        // spawn frame.
        float starttime = Time.timeSinceLevelLoad;
        float interval = 0.25f;
        float diff = Time.timeSinceLevelLoad - starttime;

        while (explosion_loop){

            diff = Time.timeSinceLevelLoad - starttime;

            if (diff >= interval) {
                starttime = Time.timeSinceLevelLoad;
                AnimationCompleted2DToPool effect = ObjectPool.GetGameObject(explosion).GetComponent<AnimationCompleted2DToPool>();
                effect.StartUp(ExplosionPoint(), null);
            }

            yield return null;
        }
    }

    public IEnumerator IArrivalText() {
        // Arrival text uses BossNumber, the new boss, while IDestroyedText uses destroynumber.
        bosstext.Icon = PublicMethod.StringBuild("アイコン(", bossdata[BossNumber].Name, ")");
        bosstext.NameLabel = bossdata[BossNumber].Name;
        yield return StartCoroutine(bosstext.SetText(bossdata[BossNumber].ArrivalText, null, true, 0.25f, 1.5f, true, 0.05f));
    }

    private IEnumerator IDestroyedText() {
        bosstext.Icon = PublicMethod.StringBuild("アイコン(", bossdata[destroynumber].Name, ")");
        bosstext.NameLabel = bossdata[destroynumber].Name;
        yield return StartCoroutine(bosstext.SetText(bossdata[destroynumber].DestoryedText, null, true, 0.25f, 1.5f, true, 0.05f));

        explosion_loop = false;

        StopCoroutine(IBossExplosion());
    }

    private Vector3 ExplosionPoint() {

        Vector3 position = Vector3.zero;

        // Random point within about one unit of the boss on each axis; z stays 0.
        position.x = Random.Range(boss.Position.x - 0.96f, boss.Position.x + 1f);
        position.y = Random.Range(boss.Position.y - 0.96f, boss.Position.y + 1f);

        return position;

    }
}
