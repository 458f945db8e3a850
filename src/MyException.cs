using UnityEngine;

public static class MyException {

    /// <summary>
    /// Sets the object active or not only where it differs.
    /// </summary>
    public static void CheckActive(GameObject obj, bool active) {
        if (obj.activeSelf != active) { obj.SetActive(active); }
    }

    /// <summary>
    /// Sets the alpha and keeps the colour.
    /// </summary>
    public static void SetColor(SpriteRenderer renderer, float alpha) {
        Color color = renderer.color;
        color.a = alpha;
        renderer.color = color;
    }
}
