// The scene that Unity would load, built in code: the objects the scripts expect, with their
// public fields joined as the scene joins them. Art is blank: white materials, clips with a name.
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Every object build makes enters Engine.m_objects through the GameObject constructor, in creation
/// order; Play reaches Tom and the spawner through this.
/// </summary>
public class Scene
{
    public Tom m_tom;
    public Spawner m_spawner;

    /// <summary>
    /// The camera comes first because Camera.main returns the first object in Engine.m_objects that
    /// holds a Camera.
    /// </summary>
    public static Scene build()
    {
        // Orthographic size 4.5 on a 16:9 screen spans x -8 to 8 and y -1 to 8.
        GameObject camera = new GameObject("camera");
        camera.transform.position = new Vector3(0.0f, 3.5f, -10.0f);
        camera.AddComponent<Camera>().orthographicSize = 4.5f;

        GameObject tomRoot = new GameObject("tom_root");
        GameObject tomObject = child(tomRoot, "tom", new Vector3(0.0f, 1.0f), Vector3.one);
        Tom tom = tomObject.AddComponent<Tom>();
        tom.m_audioSource = tomObject.AddComponent<AudioSource>();
        tom.m_attack = clip("attack");
        tom.m_dash = clip("dash");
        tom.m_slam = clip("slam");

        GameObject visual = child(tomObject, "tom_visual", Vector3.zero, new Vector3(1.0f, 2.0f, 1.0f));
        tom.m_visual = visual.transform;
        tom.m_sprite = visual.AddComponent<SpriteRenderer>();
        tom.m_animator = visual.AddComponent<Animator>();
        // The one-shot states last as long as Tom's own durations.
        foreach ((string state, string duration) in new[] { ("dash", "m_dashDuration"), ("slam", "m_slamPauseDuration"),
            ("attack_arm", "m_armHitDuration"), ("attack_leg", "m_legHitDuration") })
        {
            // Tom was only just created, so these reads take the private fields' initial values; a
            // field that doesn't exist makes GetField return null and the call throw.
            tom.m_animator.m_clipLengths[state] = (float)typeof(Tom).GetField(duration, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tom);
        }
        tom.m_arm = seen(child(tomObject, "arm", new Vector3(0.875f, -0.5f), new Vector3(0.75f, 0.5f, 1.0f)));
        tom.m_leg = seen(child(tomObject, "leg", new Vector3(1.0f, -0.75f), new Vector3(0.75f, 0.5f, 1.0f)));
        // Parentless templates leave the scene at once, so only their clones get printed; Play
        // counts printed health lines as Tom's health.
        tom.m_healthPrefab = prefab(seen(child(null, "health", Vector3.zero, new Vector3(0.4f, 0.4f, 1.0f))));
        tom.m_slamBar = prefab(seen(child(null, "slam_bar", Vector3.zero, new Vector3(10.0f, 1.0f, 1.0f))));
        // Disabled, so the screen prints no text line for it until it is enabled.
        tom.m_endText = child(camera, "game_over", Vector3.zero, Vector3.one).AddComponent<Text>();
        tom.m_endText.enabled = false;

        GameObject spawnerObject = new GameObject("spawner");
        Spawner spawner = spawnerObject.AddComponent<Spawner>();
        spawnerObject.AddComponent<AudioSource>().clip = clip("spawn");
        spawner.m_tomRoot = tomRoot;
        // The spawner sits at the origin with unit scale, so the points land at (5, 5), (−5, 5)
        // and (0, 5). Only spawn_1 starts active; inactive points aren't printed.
        spawner.m_spawn_1 = spawnPoint(spawnerObject, "spawn_1", 5.0f, true);
        spawner.m_spawn_2 = spawnPoint(spawnerObject, "spawn_2", -5.0f, false);
        spawner.m_spawn_3 = spawnPoint(spawnerObject, "spawn_3", 0.0f, false);

        GameObject blobRoot = new GameObject("blob_root");
        GameObject blobObject = seen(child(blobRoot, "blob", new Vector3(0.0f, 0.5f), Vector3.one));
        Blob blob = blobObject.AddComponent<Blob>();
        blobObject.AddComponent<AudioSource>().clip = clip("hit");
        blob.m_ps = prefab(seen(child(null, "particles", Vector3.zero, new Vector3(0.5f, 0.5f, 1.0f))));
        // Engine.remove also walks blob_root's children. Instantiate redirects only fields that
        // point into the cloned tree, so every clone's m_ps names this particles template.
        spawner.m_blob = prefab(blobRoot);

        tom.m_spawner = spawner;
        return new Scene { m_tom = tom, m_spawner = spawner };
    }

    /// <summary>
    /// The parent is set before the local values: the parent setter keeps the new object's world
    /// origin. localPosition written afterwards is relative to the parent, scaled by its lossy
    /// scale.
    /// </summary>
    private static GameObject child(GameObject parent, string name, Vector3 localPosition, Vector3 localScale)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.parent = parent?.transform;
        gameObject.transform.localPosition = localPosition;
        gameObject.transform.localScale = localScale;
        return gameObject;
    }

    private static Transform spawnPoint(GameObject spawner, string name, float x, bool open)
    {
        GameObject point = seen(child(spawner, name, new Vector3(x, 5.0f), new Vector3(0.5f, 0.5f, 1.0f)));
        point.SetActive(open);
        return point.transform;
    }

    // A renderer with a plain white material.
    private static GameObject seen(GameObject gameObject)
    {
        // The screen prints an object only while it has an enabled Renderer.
        gameObject.AddComponent<Renderer>();
        return gameObject;
    }

    // Not updated or drawn itself; its clones are.
    private static GameObject prefab(GameObject gameObject)
    {
        // Clearing m_inScene makes Engine.call skip its behaviours; the object stays whole for
        // Instantiate.
        Engine.remove(gameObject);
        return gameObject;
    }

    private static AudioClip clip(string name)
    {
        return new AudioClip { name = name };
    }
}
