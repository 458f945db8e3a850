using UnityEngine;

/// <summary>
/// The game's data, read from Resources/GameData by GameDataExtension.Load.
/// </summary>
[System.Serializable]
public class Data {

    public EnemyData EnemyDatas;
    public WarshipData WarshipDatas;
    // Tap missile damage by GameManager.TapMissileType.
    public long[] TapDamages;

    [System.Serializable]
    public class EnemyData {

        public BossData[] Bosss;

        [System.Serializable]
        public class BossData {
            public string Name;
            public long HP;
            public long GetCoin;
            public string ArrivalText;
            public string DestoryedText;
            public Sprite BossSprite { get { return Resources.Load<Sprite>(Name); } }
        }
    }

    /// <summary>
    /// Powers holds one ship each. Rate scales every bullet's damage; ships fire every Interval seconds.
    /// </summary>
    [System.Serializable]
    public class WarshipData {
        public string Name;
        public string ArrivalText;
        public float Rate;
        public float Interval;
        public long[] Powers;
    }
}
