using UnityEngine;

/// <summary>
/// Flies to the boss. BossBase takes DamageValue and calls BossHit, which sends it back to the pool.
/// </summary>
public class BulletBase : MonoBehaviour {

    [SerializeField]
    private float speed = 10f;

    public decimal DamageValue { get; set; }

    void Update() {
        transform.position = Vector3.MoveTowards(transform.position, Singleton<GameManager>.Instance.Boss.position, speed * Time.deltaTime);
    }

    public void BossHit(BossBase boss) {
        gameObject.SetActive(false);
    }
}
