using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {

    private GameManager game;
    private EnemyManager enemy;
    private BossBase boss;

    public GameTests() {
        PlayerPrefs.DeleteAll();
        GameDataExtension.Load();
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

    [Fact]
    public void TheFleetFiresEveryInterval() {
        Launch();
        Scene.Wait(2.7f);
        // Three volleys have hit: 3 ships of power 10 at rate 1.5.
        Assert.Equal(Bosses[0].HP - 3 * 45, boss.Life);
    }

    [Fact]
    public void AFallenBossPaysAndTheNextArrives() {
        PlayerPrefs.SetString(Bosses[0].Name + "_体力", "1");
        PlayerPrefs.SetInt("actadratemenu", 10);
        Launch();
        Scene.Menu.SetActive(true);
        Scene.Wait(2);
        Assert.True(enemy.BossDestroy);
        Assert.False(Scene.Menu.activeSelf || Scene.Panels[2].activeSelf);
        for (int i = 0; i < 1000 && enemy.BossDestroy; i++) { Host.Step(Scene.Frame); }
        Assert.Equal(Bosses[0].GetCoin, game.Coin);
        Assert.Equal(Bosses[0].GetCoin, game.TotalCoin);
        Assert.Equal(1, PlayerPrefs.GetInt("ボス番号"));
        Assert.Equal(1, PlayerPrefs.GetInt("撃破ボス"));
        Assert.Equal(Bosses[1].Name, boss.Name);
        Assert.Equal(Bosses[1].HP, boss.Life);
        Assert.Equal(1f, enemy.LifeBar);
        Assert.Null(Object.FindObjectOfType(typeof(AnimationCompleted2DToPool)));
    }

    [Fact]
    public void TheLastBossEndsInED() {
        PlayerPrefs.SetInt("ボス番号", Bosses.Length - 1);
        PlayerPrefs.SetString(Bosses[Bosses.Length - 1].Name + "_体力", "1");
        Launch();
        Scene.Wait(8);
        Assert.Equal("ED", Application.loadedLevelName);
        Assert.True(enemy.BossDestroy);
        Assert.Equal(0, game.Coin);
        Assert.Equal(Bosses.Length - 1, PlayerPrefs.GetInt("ボス番号"));
    }

    [Fact]
    public void QuitSavesAndTheNextStartLoads() {
        Launch();
        TapOnBoss();
        game.CoinUp(1234);
        Host.Send("OnApplicationQuit");
        PlayerPrefs.DeleteKey("初回起動");
        Launch();
        Assert.Equal(1234, game.Coin);
        Assert.Equal(1234, game.TotalCoin);
        Assert.Equal(1, game.TapCount);
        Assert.Equal(2, game.TapMissileType);
        Assert.Equal(Bosses[0].HP - 30, boss.Life);
        PlayerPrefs.SetString("総コイン", "1,2x");
        Launch();
        Assert.Equal(0, game.Coin);
    }

    [Fact]
    public void ResumePaysForEachSecondAway() {
        Launch();
        while (System.DateTime.UtcNow.Millisecond > 900) { System.Threading.Thread.Sleep(10); }
        Host.Send("OnApplicationPause", true);
        // Away 90 s, saved as seconds since 2000 so that a minute boundary between counts.
        PlayerPrefs.SetInt("バックグラウンド時間", (int)(System.DateTime.UtcNow - new System.DateTime(2000, 1, 1)).TotalSeconds - 90);
        // A second pause before the resume saves nothing more.
        Host.Send("OnApplicationPause", true);
        Host.Send("OnApplicationPause", false);
        Assert.Equal(game.warship_manager.WarshipAllPower / 2 * 90, game.Coin);
    }

    [Fact]
    public void ClosingTheMenuOpensTheRectanglePanelByItsRate() {
        PlayerPrefs.SetInt("actadratemenu", 10);
        Launch();
        GameObject rectangle = Scene.Panels[2];
        Singleton<UIManager>.Instance.OnMenuClose();
        Assert.True(rectangle.activeSelf);
        game.OnRectangleClose();
        Host.Send("OnApplicationPause", true);
        Singleton<UIManager>.Instance.OnMenuClose();
        Assert.False(rectangle.activeSelf);
        PlayerPrefs.SetInt("actadratemenu", 0);
        Launch();
        Singleton<UIManager>.Instance.OnMenuClose();
        Assert.False(Scene.Panels[2].activeSelf);
    }

    [Fact]
    public void SaveDeleteClearsEveryBossLifeAndTheBossNumber() {
        PlayerPrefs.SetInt("ボス番号", 1);
        PlayerPrefs.SetInt("撃破ボス", 1);
        PlayerPrefs.SetString(Bosses[0].Name + "_体力", "5");
        Launch();
        Host.Send("OnApplicationPause", true);
        game.OnSaveDelete();
        Assert.DoesNotContain(Bosses, b => PlayerPrefs.HasKey(b.Name + "_体力"));
        Assert.Equal(0, PlayerPrefs.GetInt("ボス番号", -1));
        Assert.Equal(1, PlayerPrefs.GetInt("撃破ボス"));
    }

    [Fact]
    public void CoinsStopAtTheCeilingAndANegativeAmountLowersCoinOnly() {
        decimal ceiling = 9999999999999999999999999m;
        Launch();
        game.CoinUp(ceiling - 1);
        game.CoinUp(5);
        Assert.Equal(ceiling, game.Coin);
        Assert.Equal(ceiling, game.TotalCoin);
        game.CoinUp(-10);
        Assert.Equal(ceiling - 10, game.Coin);
        Assert.Equal(ceiling, game.TotalCoin);
    }
}
