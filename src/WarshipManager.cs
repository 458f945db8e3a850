/*
 * Init copies the fleet settings from the loaded game data, so it must run before Run or
 * IArrivalText. Run is polled; it fires a volley of pooled bullets once Interval seconds have
 * passed since the last volley, Init or IntervalReset.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// The player's fleet. Each ship fires one bullet at the boss every interval, with its power as damage.
/// </summary>
public class WarshipManager : MonoBehaviour {

    [SerializeField]
    private Transform[] ships = null;
    [SerializeField]
    private GameObject bullet = null;
    [SerializeField]
    private GameTextSend shiptext = null;

    private Data.WarshipData data;
    private float starttime;

    public decimal WarshipAllPower { get; private set; }
    public decimal WarshipAllRate { get; private set; }

    public IEnumerator Init() {
        data = GameDataExtension.Data.WarshipDatas;
        WarshipAllPower = 0;
        // The fleet's total power is the sum of every entry in Powers; for example, 10, 20 and 30
        // give 60.
        for (int i = 0; i < data.Powers.Length; i++) { WarshipAllPower += data.Powers[i]; }
        WarshipAllRate = (decimal)data.Rate;
        IntervalReset();
        yield break;
    }

    public void Run() {
        // With Interval 1 and a reset at 2.0 seconds, the first volley comes on the first Run at
        // or after 3.0.
        if (Time.timeSinceLevelLoad - starttime < data.Interval) { return; }
        starttime = Time.timeSinceLevelLoad;
        for (int i = 0; i < ships.Length; i++) {
            BulletBase shot = ObjectPool.GetGameObject(bullet, ships[i].position, ships[i].rotation).GetComponent<BulletBase>();
            // Ship i takes Powers[i], so Powers needs at least as many entries as there are ships.
            // Rate is not applied to the damage here.
            shot.DamageValue = data.Powers[i];
        }
    }

    public void IntervalReset() {
        starttime = Time.timeSinceLevelLoad;
    }

    public IEnumerator IArrivalText() {
        shiptext.Icon = PublicMethod.StringBuild("アイコン(", data.Name, ")");
        shiptext.NameLabel = data.Name;
        // The coroutine ends only after the window has typed its text, waited 1.5 seconds and
        // closed.
        yield return StartCoroutine(shiptext.SetText(data.ArrivalText, null, true, 0.25f, 1.5f, true, 0.05f));
    }
}
