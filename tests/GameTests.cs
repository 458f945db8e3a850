using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {

    private GameManager game;
    private EnemyManager enemy;
    private BossBase boss;

    public GameTests() {
        PlayerPrefs.DeleteAll();
    }

    private static Data.EnemyData.BossData[] Bosses { get { return GameDataExtension.Data.EnemyDatas.Bosss; } }

    // Loads the scene and steps frames until GameManager has set IsInit.
    private void Launch() {
        Scene.Load();
        game = Singleton<GameManager>.Instance;
        enemy = Singleton<EnemyManager>.Instance;
        boss = enemy.Boss;
        for (int i = 0; i < 1000 && !game.IsInit; i++) { Host.Step(Scene.Frame); }
        Assert.True(game.IsInit);
    }

    [Fact]
    public void LaunchLoadsTheFirstBossAtFullLife() {
        Launch();
        Assert.Equal(Bosses[0].HP, boss.Life);
        Assert.Equal(1f, enemy.LifeBar);
        Assert.False(game.TextWindowIsActive);
    }
}
