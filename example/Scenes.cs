/*
 * Builds the game's three scenes in code. Register puts the builders under indexes 0, 1 and 2 in
 * Host.scenes, and Host.Load calls them after clearing the old scene. Make, Box, Clips and Model
 * create objects that the builders then set up field by field. The game scene keeps its insect and
 * bird templates under an inactive Prefabs object, so the templates get no frame calls or physics
 * and are not found by FindObjectsOfType; only their clones take part.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// The scenes Unity would load, built in code from src/'s classes with inspector-style values. There is no
/// art: clips are named placeholders with a length, models are empty objects.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Ground masks use 1 &lt;&lt; AnimalLayer, which is 256, so only the animal's layer counts as
    /// ground for the player and the AI birds.
    /// </summary>
    public const int AnimalLayer = 8, BirdLayer = 9;

    public static void Register()
    {
        Host.scenes[0] = Menu;
        Host.scenes[1] = Game;
        Host.scenes[2] = Wheel;
    }

    /// <summary>
    /// The parent is set before localPosition, so x, y and z are relative to the parent, or are
    /// world coordinates when there is no parent.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
    {
        var g = new GameObject(name);
        if (parent != null)
            g.transform.SetParent(parent);
        g.transform.localPosition = new Vector3(x, y, z);
        return g;
    }

    /// <summary>
    /// cy raises the box centre above the object's origin; Game uses it for the animal's walk area.
    /// </summary>
    static BoxCollider Box(GameObject g, float sx, float sy, float sz, bool trigger = false, float cy = 0)
    {
        var box = g.AddComponent<BoxCollider>();
        box.size = new Vector3(sx, sy, sz);
        box.center = new Vector3(0, cy, 0);
        box.isTrigger = trigger;
        return box;
    }

    /// <summary>
    /// Clips("flap") gives two 0.5 s clips named "flap 1" and "flap 2", and Status lists sounds by
    /// these names.
    /// </summary>
    static AudioClip[] Clips(string name) => new[] { new AudioClip(name + " 1", 0.5f), new AudioClip(name + " 2", 0.5f) };

    /// <summary>A bird model: an Animator with a child "Body" that holds the beak with its own Animator.</summary>
    static GameObject Model(string name, Transform parent, string beak)
    {
        var model = Make(name, parent);
        model.AddComponent<Animator>();
        Make(beak, Make("Body", model.transform).transform).AddComponent<Animator>();
        return model;
    }

    /// <summary>
    /// The camera is tagged MainCamera so Status can find it by tag, and Status reports its
    /// PostProcessingBehaviour as postFX.
    /// </summary>
    static GameObject MainCamera()
    {
        var cam = Make("Main Camera", null, 0, 5, -10);
        cam.tag = "MainCamera";
        cam.AddComponent<Camera>();
        cam.AddComponent<PostProcessingBehaviour>();
        return cam;
    }

    static void Menu()
    {
        MainCamera();
        Make("Menu").AddComponent<MenuScript>();
    }

    static void Game()
    {
        var cam = MainCamera();
        var prefabs = Make("Prefabs");
        prefabs.SetActive(false);

        var player = Make("Player", null, 0, 1.5f);
        player.tag = "Player";
        player.AddComponent<Rigidbody>();
        Box(player, 1, 1, 1);
        player.AddComponent<AudioSource>();
        var ps = player.AddComponent<PlayerScript>();
        ps.dashForce = 10;
        ps.flapForce = 1;
        ps.flapSpeed = 5;
        ps.moveSpeed = 5;
        ps.fallSpeed = 4;
        ps.groundMask = 1 << AnimalLayer;
        ps.groundDist = 1;
        ps.flapSounds = Clips("flap");
        ps.normalTweetSounds = Clips("tweet");
        ps.demonTweetSounds = Clips("demon tweet");
        ps.dashTime = 0.5f;
        ps.demonTime = 10;
        ps.normalBird = Model("normalBird", player.transform, "Beak");
        ps.demonBird = Model("demonBird", player.transform, "Beak");
        ps.demonBird.SetActive(false);

        cam.AddComponent<CameraControl>().lookAt = player.transform;
        cam.AddComponent<CameraShake>();

        var animal = Make("Animal", null, 0, -4);
        animal.tag = "AnimalRide";
        animal.layer = AnimalLayer;
        animal.AddComponent<Rigidbody>();
        Make("Voice", animal.transform).AddComponent<AudioSource>();
        var ride = animal.AddComponent<AnimalRide>();
        // The animal stands at y -4 and the box is 5 high, centred 2.5 up, so the walk area spans
        // y -4 to 1. That is just under the player's box, which spans y 1 to 2 at the start.
        ride.walkArea = Box(animal, 6, 5, 10, false, 2.5f);
        ride.stompSounds = Clips("stomp");
        // The regain zone sits 5 above the animal, at world y 1, and spans y -1 to 3, so the
        // player's box overlaps it from the first physics step.
        Box(Make("Regain zone", animal.transform, 0, 5), 6, 4, 10, true).gameObject.AddComponent<StaminaRegain>().regenSpeed = 2;

        var insect = Make("Insect", prefabs.transform);
        Box(insect, 0.5f, 0.5f, 0.5f, true);
        Make("Bee", insect.transform);
        var bug = insect.AddComponent<InsectScript>();
        bug.beeMaxTravelDist = 0.5f;
        bug.crunchSounds = Clips("crunch");
        var spawner = Make("Insect spawner");
        spawner.tag = "InsectSpawner";
        var insects = spawner.AddComponent<InsectSpawner>();
        insects.minSpawns = 3;
        insects.maxSpawns = 6;
        insects.maxTotalBees = 12;
        insects.insectPrefab = insect;
        // The spawn area is 8 by 8 at y 5. The go-to area is a 2 by 0.6 by 2 box at y 1.8,
        // spanning y 1.5 to 2.1, around the player's starting height.
        insects.spawnArea = Box(Make("Spawn area", spawner.transform, 0, 5), 8, 1, 8, true);
        insects.goToArea = Box(Make("Go-to area", spawner.transform, 0, 1.8f), 2, 0.6f, 2, true);

        var bird = Make("AI Bird", prefabs.transform);
        bird.tag = "Bird";
        bird.layer = BirdLayer;
        bird.AddComponent<Rigidbody>();
        Box(bird, 1, 1, 1);
        bird.AddComponent<AudioSource>();
        var ai = bird.AddComponent<BirdAI>();
        // The bird models are templates under Prefabs, not children of the bird template.
        ai.birds = new List<GameObject> { Model("Sparrow", prefabs.transform, "beak"), Model("Finch", prefabs.transform, "beak") };
        ai.moveSpeed = 300;
        ai.fallSpeed = 1;
        ai.flapSpeed = 5;
        ai.flapForce = 1;
        ai.declineAngle = 5;
        ai.regainSpeed = 5;
        ai.groundMask = 1 << AnimalLayer;
        ai.groundDist = 4.5f;
        ai.crunchSounds = Clips("crunch");
        ai.flapSounds = Clips("bird flap");
        ai.tweetSound = new AudioClip("bird tweet", 0.5f);
        ai.bloodFx = Make("Blood", prefabs.transform);
        ai.insectInterestDist = 1.5f;

        var canvas = Make("Canvas");
        var gc = Make("Game controller").AddComponent<GameController>();
        gc.minBirdSpawnTime = 1.5f;
        gc.curBirdSpawnTime = 3;
        gc.spawnTimeIncrement = 0.25f;
        gc.aiBirbPrefab = bird;
        gc.insectCounter = Make("Counter", canvas.transform).AddComponent<Text>();
        gc.staminaBar = Make("Stamina", canvas.transform).AddComponent<Slider>();
        gc.demonPrompt = Make("Demon prompt", canvas.transform);
        gc.demonPrompt.SetActive(false);

        // The ground killer trigger is 400 units across and spans y -6 to -4, at the level of the
        // animal's base.
        var killer = Box(Make("Ground killer", null, 0, -5), 400, 2, 400, true).gameObject.AddComponent<GroundKiller>();
        killer.canvas = canvas;
        killer.menu = Make("Game over");
        killer.menu.AddComponent<MenuScript>();
        killer.menu.SetActive(false);
        Make("Ground").AddComponent<GroundScroller>().speed = 10;
    }

    static void Wheel()
    {
        MainCamera();
        var wheel = Make("Wheel");
        wheel.AddComponent<Rigidbody>();
        var renderer = wheel.AddComponent<Renderer>();
        // LoadShader stores the new shader under "Standard" in Host.shaders and returns it.
        renderer.material = new Material(Host.LoadShader("Standard"));
        var controller = wheel.AddComponent<ExampleWheelController>();
        controller.acceleration = 50;
        // Status reads _MotionAmount from this renderer's material.
        controller.motionVectorRenderer = renderer;
    }
}
