/*
 * Helpers the test classes call to load scenes, press inputs for a span of frames, find
 * components, check played clips and place birds or insects by hand. Scene and Press release held
 * inputs and clear recorded sounds first, so Played sees only what the current step produced. Bird
 * needs a scene-1 load first, since only that load caches the bird prefab.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// The stand-in's scene and statics are global, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example's scenes through the stand-in's host, as the example does.</summary>
static class Play
{
    static GameObject birdPrefab;

    public static void Scene(int index)
    {
        Scenes.Register();
        Host.Release();
        Host.sounds.Clear();
        Host.Load(index);
        Host.Run(1);
        // The prefab stays in the static field after other scenes load.
        if (index == 1)
            birdPrefab = One<GameController>().aiBirbPrefab;
    }

    public static void Press(string name, int frames = 1)
    {
        Host.Release();
        Host.sounds.Clear();
        Host.Press(name);
        Host.Run(frames);
        // Releasing afterwards limits the press to these frames.
        Host.Release();
    }

    public static void UntilStomp()
    {
        for (int i = 0; i < 200 && !Played("stomp"); i++)
        {
            Host.sounds.Clear();
            Host.Run(1);
        }
    }

    public static T One<T>() where T : Component => Object.FindObjectsOfType<T>().First();
    public static int Count<T>() where T : Component => Object.FindObjectsOfType<T>().Length;
    public static PlayerScript Player => One<CameraControl>().lookAt.GetComponent<PlayerScript>();
    /// <summary>
    /// Matching by prefix means "tweet" does not match a "demon tweet" clip.
    /// </summary>
    public static bool Played(string clip) => Host.sounds.Any(s => s.clip.name.StartsWith(clip));
    public static object Private(object o, string field) => o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
    public static bool Inside(Bounds b, Vector3 p) => p.x >= b.min.x && p.x <= b.max.x && p.y >= b.min.y && p.y <= b.max.y && p.z >= b.min.z && p.z <= b.max.z;

    /// <summary>Stops bird spawning, the HUD's refresh of allInsects and stamina regain, for tests that place things by hand.</summary>
    public static void Quiet()
    {
        One<GameController>().gameObject.SetActive(false);
        One<StaminaRegain>().gameObject.SetActive(false);
    }

    public static BirdAI Bird(Vector3 at)
    {
        var bird = Object.Instantiate(birdPrefab, at, Quaternion.identity).GetComponent<BirdAI>();
        Host.Run(1);
        // The bird is put back after its first frame, undoing any move it made then.
        bird.transform.position = at;
        return bird;
    }

    public static InsectScript Insect(Vector3 at)
    {
        var insect = Object.Instantiate(One<InsectSpawner>().insectPrefab, at, Quaternion.identity).GetComponent<InsectScript>();
        // A goal equal to the spawn point keeps the insect where it was put.
        insect.goToPos = at;
        return insect;
    }

    public static BirdAI.BirdState Next(BirdAI bird)
    {
        var state = bird.curState;
        // Returns the unchanged state if nothing changes within 100 frames.
        for (int i = 0; i < 100 && bird.curState == state; i++)
            Host.Run(1);
        return bird.curState;
    }
}
