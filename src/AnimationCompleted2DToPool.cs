using UnityEngine;

/// <summary>
/// A pooled 2D animation. At the end of its animation it calls the callback and goes back to the pool.
/// </summary>
public class AnimationCompleted2DToPool : MonoBehaviour {

    [SerializeField]
    private Animator anim = null;

    private System.Action callback;

    public void StartUp(Vector3 position, System.Action _callback) {
        transform.position = position;
        callback = _callback;
        anim.Play("爆発");
    }

    // Animation event at the end of the clip.
    void AnimationCompleted() {
        if (callback != null) { callback(); }
        gameObject.SetActive(false);
    }
}
