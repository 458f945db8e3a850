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

    // A tap of type 2 at the boss's pixel: the missile starts on the boss and hits in the next frame.
    private void TapOnBoss() {
        game.TapMissileType = 2;
        Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2 + 200);
        game.OnBackGroundTap();
        Host.Step(Scene.Frame);
    }

    [Fact]
    public void TapsLaunchMissilesThatHitTheBoss() {
        Launch();
        game.OnBackGroundTap();
        Transform first = ((TapEffect)Object.FindObjectOfType(typeof(TapEffect))).transform;
        Assert.Equal((Screen.width / 2 + 256) / 100f, first.position.x, 3);
        Assert.InRange(first.position.y, game.Area.min.y, game.Area.max.y);
        TapOnBoss();
        int objects = Host.Objects(true).Count;
        TapOnBoss();
        Assert.Equal(objects, Host.Objects(true).Count);
        Assert.Equal(3, game.TapCount);
        Assert.Equal(Bosses[0].HP - 2 * GameDataExtension.Data.TapDamages[2], boss.Life);
        Assert.Equal(1f - 60f / 1200f, enemy.LifeBar, 5);
        Assert.Equal("30", Scene.Popups[1].text);
        Assert.Equal("攻撃ヒット", boss.Anim.state);
    }

    [Fact]
    public void HitsWithTheMenuOpenShowNothingAndDoranekoDealsZero() {
        Launch();
        Scene.Menu.SetActive(true);
        TapOnBoss();
        Assert.Equal(Bosses[0].HP - 30, boss.Life);
        Assert.DoesNotContain(Scene.Popups, p => p.gameObject.activeSelf);
        Assert.Null(boss.Anim.state);
        Scene.Menu.SetActive(false);
        GameObject doraneko = new GameObject("Doraneko") { tag = "DoranekoAttack" };
        boss.gameObject.SendMessage("OnTriggerStay2D", doraneko.AddComponent<Collider2D>());
        Assert.Equal(Bosses[0].HP - 30, boss.Life);
        Assert.Equal("0", Scene.Popups[0].text);
        Assert.Equal("攻撃ヒット", boss.Anim.state);
        Scene.Menu.SetActive(true);
        Scene.Wait(Animator.ClipLength);
        Assert.Equal("待機", boss.Anim.state);
    }
}
