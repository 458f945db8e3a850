using UnityEngine;

/// <summary>
/// The tap missile: a bullet whose damage is that of GameManager.TapMissileType.
/// </summary>
public class TapEffect : BulletBase {

    public void SetTapData() {
        DamageValue = GameDataExtension.Data.TapDamages[Singleton<GameManager>.Instance.TapMissileType];
    }

    public void BossHit() {
        BossHit(null);
    }
}
