using UnityEngine;

/// <summary>
/// Flies to the boss. BossBase takes DamageValue and calls BossHit, which sends it back to the pool.
/// One that reaches the boss's centre unhit, as while the boss falls, goes back to the pool as well.
/// </summary>
public class BulletBase : MonoBehaviour {

    [SerializeField]
    private float speed = 10f;

    public decimal DamageValue { get; set; }

    void Update() {
        Vector3 target = Singleton<GameManager>.Instance.Boss.position;
        transform.position = Vector3.MoveTowards(transform.position, target, speed * Time.deltaTime);
        if (transform.position.x == target.x && transform.position.y == target.y) { gameObject.SetActive(false); }
    }

    public void BossHit(BossBase boss) {
        gameObject.SetActive(false);
    }
}
