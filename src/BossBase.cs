/*
 * Runs one boss: Init loads its stats by table index, restores saved life from PlayerPrefs and
 * links the EnemyManager that triggers, camera getters and the life bar all go through, so Init
 * must run first. Trigger hits become a damage value, a popup and a hit animation, then
 * DamageCheck lowers Life, updates the bar and at zero reports the defeat. Save writes Life under
 * a key built from Name, the same key Init reads back.
 */
using UnityEngine;
using System.Collections;
using System.Text;

public class BossBase : BaseObject {

    [SerializeField]
    protected Animator anim;
    [SerializeField]
    private SpriteRenderer bosssprite;
    [SerializeField]
    private Transform damage_point;

    protected EnemyManager enemy_manager;

    private bool play_damage = false;

    private decimal MaxLife;

    private Camera viewcamera;
    private Camera bgcamera;
    private Camera uicamera;

    public PopupDamageGen damage_effect = null;

    public Animator Anim { get { return anim; } }

    public string Name { get; private set; }
    public int Number { get; private set; }
    public decimal Life { get; private set; }
    public decimal Power { get; private set; }
    public decimal Point { get; private set; }
    public bool IsDestroy { get; private set; }

    /// <summary>
    /// Looked up from the GameManager on first use and cached, which needs Init to have set
    /// enemy_manager.
    /// </summary>
    public Camera ViewCamera {
        get {
            if (viewcamera == null) { viewcamera = enemy_manager.Manager.ViewCamera; }
            return viewcamera;
        }
    }
    public Camera BGCamera {
        get {
            if (bgcamera == null) { bgcamera = enemy_manager.Manager.BGCamera; }
            return bgcamera;
        }
    }
    public Camera UICamera {
        get {
            if (uicamera == null) { uicamera = enemy_manager.Manager.UICamera; }
            return uicamera;
        }
    }

    protected virtual void Awake() {
        base.Awake();
    }

    public virtual void Init(EnemyManager _enemy_manager, int number) {

        damage_effect.Init();

        Number = number;

        Data.EnemyData enemy_data = GameDataExtension.Data.EnemyDatas;
        Data.EnemyData.BossData data = enemy_data.Bosss[Number];

        Name = data.Name;
        MaxLife = data.HP;
        bosssprite.sprite = data.BossSprite;
        // Fades in only from full transparency, the state SetAlpha(false) leaves after a defeat.
        if(bosssprite.color.a <= 0) {
            StartCoroutine(SetAlpha(true));
        }
        anim.enabled = true;
        IsDestroy = false;
        collider2D.enabled = true;

        StringBuilder lifebuild = new StringBuilder();
        lifebuild.Append(Name);
        lifebuild.Append("_体力");
        // A saved value wins over table HP; an unparseable one leaves TryParse's 0, so Life starts
        // at 0.
        if(!PlayerPrefs.HasKey(lifebuild.ToString())) {
            Life = data.HP;
        } else {
            decimal life = 0;
            string lifedata = PlayerPrefs.GetString(lifebuild.ToString());
            decimal.TryParse(lifedata, out life);
            Life = life;
        }
        Point = data.GetCoin;

        enemy_manager = _enemy_manager;

        BarUpdate();
    }

    public virtual void Run() {

    }

    protected virtual void Destroy() {

    }

    /// <summary>
    /// Runs on every physics step of overlap, so damage is applied per call, not once per contact.
    /// </summary>
    protected virtual void OnTriggerStay2D(Collider2D other) {

        bool is_damage = false;
        decimal value = 0;
        if (other.tag == "ShipAttack") {
            is_damage = true;
            BulletBase bullet = other.transform.parent.GetComponent<BulletBase>();
            if (bullet != null) {
                bullet.BossHit(this);
                // Ship damage is scaled by the fleet-wide rate: DamageValue 10 at rate 1.5 deals
                // 15.
                value = bullet.DamageValue * Singleton<GameManager>.Instance.warship_manager.WarshipAllRate;
            }
        } else if (other.tag == "TapAttack") {
            is_damage = true;
            TapEffect tap = other.transform.parent.GetComponent<TapEffect>();
            if (tap != null) {
                tap.BossHit();
                value = tap.DamageValue;
            }
        }else if(other.tag == "DoranekoAttack") {
            is_damage = true;
            value = 0;
        }

        if(!IsDestroy && is_damage) {
            AudioController.Play("爆発");
            // With the menu open the popup and animation are skipped, but damage still applies.
            if(!enemy_manager.Manager.ui_manager.MenuActive) {
                Vector3 random = (Vector3.up * Random.Range(-128f, 128f)) + (Vector3.right * Random.Range(-128f, 128f));
                // Floor, then group digits: 1234.9 shows as 1,234.
                damage_effect.Popup(random, decimal.Floor(value).ToString("#,0"));
                anim.Play("攻撃ヒット");
                play_damage = true;
            } else {
                damage_effect.Init();
            }
            DamageCheck(value);
        }

    }

    private void DamageCheck(decimal value) {

        Life -= value;

        // Overkill clamps to 0 (life 5 hit for 8 gives -3, then 0); IsDestroy and the disabled
        // collider stop further hits, so the manager is told once.
        if (Life <= 0) {

            IsDestroy = true;
            Life = 0;
            collider2D.enabled = false;
            anim.enabled = false;
            enemy_manager.BossDestroyed();
        }

        BarUpdate();
    }

    private void BarUpdate() {
        // Ratio from 0 to 1 for the gauge: 250 of 1000 gives 0.25.
        float per = (float)(Life / MaxLife);
        enemy_manager.LifeBar = per;
    }

    /// <summary>
    /// Fades alpha from 0 to 1 when sign is true and from 1 to 0 otherwise, over one second of
    /// level time; Lerp clamps t, so the last frame lands exactly on the target.
    /// </summary>
    public IEnumerator SetAlpha(bool sign) {
        float starttime = Time.timeSinceLevelLoad;
        float interval = 1f;
        float diff = Time.timeSinceLevelLoad - starttime;
        float min = sign ? 0 : 1;
        float max = sign ? 1 : 0;
        while (diff <= interval) {
            diff = Time.timeSinceLevelLoad - starttime;
            float alpha = Mathf.Lerp(min, max, diff / interval);
            MyException.SetColor(bosssprite, alpha);
            yield return null;
        }
        yield return null;
    }

    /// <summary>
    /// The key must match the one Init and EnemyManager build from the boss name.
    /// </summary>
    public void Save() {
        StringBuilder lifebuild = new StringBuilder();
        lifebuild.Append(Name);
        lifebuild.Append("_体力");

        PlayerPrefs.SetString(lifebuild.ToString(), Life.ToString());
    }

    /// <summary>
    /// Clears the hit flag and returns the animator to its idle state.
    /// </summary>
    void HitAnimationCompleted() {
        play_damage = false;
        anim.Play("待機");
    }
}
