// Stand-in for the NGUI toolkit's NGUITools helpers (not the real library): activation, adding prefab children and finding a component above an object.
using UnityEngine;

public static class NGUITools
{
    // Like NGUI: activating an object whose children are all inactive activates them too (recursively).
    public static void SetActive(GameObject go, bool state)
    {
        if (go == null) return;
        if (state) Activate(go.transform);
        else go.SetActive(false);
    }

    static void Activate(Transform t)
    {
        t.gameObject.SetActive(true);
        for (int i = 0; i < t.childCount; ++i)
            if (t.GetChild(i).gameObject.activeSelf) return;
        for (int i = 0; i < t.childCount; ++i)
            Activate(t.GetChild(i));
    }

    public static bool GetActive(GameObject go)
    {
        return go != null && go.activeInHierarchy;
    }

    // The nearest T on go or on an object above it, inactive ones included.
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        for (var t = go.transform; t != null; t = t.parent)
        {
            var found = t.GetComponent<T>();
            if (found != null) return found;
        }
        return null;
    }

    // Instantiates the prefab (or makes an empty object) under parent with an identity local pose.
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        var go = prefab != null ? (GameObject)Object.Instantiate(prefab) : new GameObject("GameObject");
        if (parent != null)
        {
            var t = go.transform;
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
        }
        return go;
    }
}
