/*
 * Static helpers create bare game objects with the tag, layer, collider, trigger flag, camera tag
 * or active state a test needs, and one helper asserts that two vectors are close.
 */
using UnityEngine;
using Xunit;

// The engine stand-in's state is shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Builds what a scene file would hold: objects with their tag, layer and collider.
/// </summary>
static class Scene
{
    /// <summary>
    /// Objects are named after the component type unless a name is given.
    /// </summary>
    public static T Add<T>(string name = null) where T : Component, new() => new GameObject(name ?? typeof(T).Name).AddComponent<T>();

    public static Collider Body(string tag = "Untagged", string layer = null, bool trigger = false)
    {
        // The object's name and tag are both the tag, and the layer is looked up by name only when
        // one is given.
        GameObject go = new GameObject(tag) { tag = tag };
        if (layer != null) go.layer = LayerMask.NameToLayer(layer);
        Collider c = go.AddComponent<Collider>();
        c.isTrigger = trigger;
        return c;
    }

    public static Transform Point(float x, float y, float z)
    {
        Transform point = new GameObject().transform;
        point.position = new Vector3(x, y, z);
        return point;
    }

    public static Transform MainCamera(float pitch, float yaw)
    {
        // The MainCamera tag is what Camera.main looks up.
        Camera camera = new GameObject { tag = "MainCamera" }.AddComponent<Camera>();
        camera.transform.rotation = Quaternion.Euler(pitch, yaw, 0f);
        return camera.transform;
    }

    public static Collider Trigger<T>(out T script) where T : Component, new()
    {
        Collider zone = Body(trigger: true);
        script = zone.gameObject.AddComponent<T>();
        return zone;
    }

    public static GameObject Shown(bool active = true)
    {
        GameObject go = new GameObject();
        go.SetActive(active);
        return go;
    }

    /// <summary>
    /// Passes when the vectors are less than the tolerance apart (default 0.001), and prints both
    /// vectors on failure.
    /// </summary>
    public static void Near(Vector3 expected, Vector3 actual, float tolerance = 1e-3f) =>
        Assert.True(Vector3.Distance(expected, actual) < tolerance, $"expected {expected}, got {actual}");
}
