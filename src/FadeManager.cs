using UnityEngine;
using System.Collections;

/// <summary>
/// Shows the loading sign, and fades the screen with a sprite over it.
/// </summary>
public class FadeManager : Singleton<FadeManager> {

    [SerializeField]
    private SpriteRenderer fade = null;
    [SerializeField]
    private GameObject loading = null;

    public static void LoadingStart() {
        Instance.loading.SetActive(true);
    }

    public static void LoadingStop() {
        Instance.loading.SetActive(false);
    }

    public IEnumerator Brightly(float time) {
        return Fade(1, 0, time);
    }

    /// <summary>
    /// Fades out, then loads scene and calls callback where one is given.
    /// </summary>
    public IEnumerator Darkly(string scene, float time, System.Action callback) {
        yield return StartCoroutine(Fade(0, 1, time));
        Application.LoadLevel(scene);
        if (callback != null) { callback(); }
    }

    private IEnumerator Fade(float min, float max, float time) {
        float starttime = Time.timeSinceLevelLoad;
        float diff = 0;
        while (diff <= time) {
            diff = Time.timeSinceLevelLoad - starttime;
            MyException.SetColor(fade, Mathf.Lerp(min, max, diff / time));
            yield return null;
        }
    }
}
