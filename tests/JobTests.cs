/*
 * Tests each gameplay job end to end. They load a scene through Play, feed named inputs and axes
 * to Host, step frames, and assert on positions, stamina, sounds and scene changes. Inputs,
 * recorded sounds and statics such as GameController.insectsEaten outlive a test, so every test
 * but the material one begins by loading a scene. Time.deltaTime is fixed at 0.02, so 50 frames
 * make one second, which is how the rates below are worked out.
 */
using System;
using UnityEngine;
using UnityEngine.PostProcessing;
using Xunit;

/// <summary>One test for each job in ../shared/jobs.md, through the example's scenes.</summary>
public class JobTests
{
    [Fact]
    public void Menu_TogglesPostFx_StartsAndQuits()
    {
        Play.Scene(0);
        var postFX = Play.One<PostProcessingBehaviour>();
        Assert.True(Cursor.visible);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        // Two presses of P turn post-processing off and back on, so P toggles it rather than
        // setting it.
        Play.Press("P");
        Assert.False(postFX.enabled);
        Play.Press("P");
        Assert.True(postFX.enabled);
        // Flap in the menu starts the game: within the one pressed frame the loaded level becomes
        // 1.
        Play.Press("Flap");
        Assert.Equal(1, Application.loadedLevel);
        Play.Scene(0);
        // QuitGame is called directly, and Application.Quit here only sets Host.quit.
        Play.One<MenuScript>().QuitGame();
        Assert.True(Host.quit);
    }

    [Fact]
    public void Player_FlapsTweetsWalksDashesAndSinks()
    {
        Play.Scene(1);
        // Quiet stops regain and the HUD, so stamina moves only through flapping and dashing.
        Play.Quiet();
        var player = Play.Player;
        // Holding Flap for 25 frames, half a second, leaves 99 of a full 100 stamina and lifts the
        // player above y 2.
        Play.Press("Flap", 25);
        Assert.Equal(99, player.curStamina);
        Assert.True(Play.Played("flap"));
        Assert.True(player.transform.position.y > 2);
        Play.Press("Tweet");
        Assert.True(Play.Played("tweet"));
        Assert.Equal(99, player.curStamina);

        // One frame of Mouse X 90 turns the player. The walk afterwards is checked as x = 5·cos
        // 45° ≈ 3.536 and z ≈ 0.
        Host.axes["Mouse X"] = 90;
        Host.Run(1);
        Host.Release();
        Host.axes["Vertical"] = 1;
        Host.Run(1);
        var rb = player.GetComponent<Rigidbody>();
        Assert.Equal(5 * Math.Cos(Math.PI / 4), rb.velocity.x, 3);
        Assert.Equal(0, rb.velocity.z, 3);
        // Dash costs 3 stamina (99 to 96) and pushes x above the walking 3.536.
        Host.Press("Dash");
        Host.Run(1, false);
        Host.Run(1);
        Assert.Equal(96, player.curStamina);
        Assert.True(rb.velocity.x > 4);

        Host.Release();
        // With inputs released, a player set at x 20 drops below y 1 within 50 frames.
        player.transform.position = new Vector3(20, 1.5f, 0);
        Host.Run(50);
        Assert.True(player.transform.position.y < 1);
    }

    [Fact]
    public void Camera_OrbitsThePlayerWithClampedPitch()
    {
        Play.Scene(1);
        var cam = Play.One<CameraControl>().transform;
        // After 30 frames the camera is 10 units from the player at a 45° pitch, so its height is
        // player.y + 10·sin 45° ≈ player.y + 7.071.
        Host.Run(30);
        Vector3 player = Play.Player.transform.position;
        Assert.Equal(10, Vector3.Distance(cam.position, player), 3);
        Assert.Equal(player.y + 10 * Math.Sin(Math.PI / 4), cam.position.y, 3);
        // One frame of Mouse Y 100 raises the pitch by 5°, to 50°, giving player.y + 10·sin 50° ≈
        // player.y + 7.660.
        Host.axes["Mouse Y"] = 100;
        Host.Run(1);
        Assert.Equal(player.y + 10 * Math.Sin(50 * Math.PI / 180), cam.position.y, 3);
        Host.Release();
        // One frame of Stick Y -20 leaves the camera exactly level with the player, a pitch of 0°.
        // Scene 1 keeps the cursor locked and hidden.
        Host.axes["Stick Y"] = -20;
        Host.Run(1);
        Assert.Equal(player.y, cam.position.y, 3);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Cursor.visible);
    }

    [Fact]
    public void Animal_RisesDropsAndStompsWithShake()
    {
        Play.Scene(1);
        Play.UntilStomp();
        Assert.NotEmpty(UnityEngine.Object.FindObjectsOfType<InsectScript>());
        // Rotating (0, 0, -10) by 45° about x gives the resting offset (0, 7.071, -7.071) from the
        // player.
        Vector3 orbit = Play.Player.transform.position + Quaternion.Euler(45, 0, 0) * new Vector3(0, 0, -10);
        // Just after the stomp the camera is 1e-4 to 0.09 off that point, which is the shake.
        // Thirty frames later it is back within 4 decimals.
        Assert.InRange(Vector3.Distance(Play.One<CameraControl>().transform.position, orbit), 1e-4f, 0.09f);
        Host.Run(30);
        Assert.Equal(0, Vector3.Distance(Play.One<CameraControl>().transform.position, orbit), 4);
        var animal = GameObject.FindGameObjectWithTag("AnimalRide").transform;
        float top = animal.position.y;
        int stomps = 0;
        // Over 150 frames the animal peaks at y -2 and plays exactly one stomp. Clearing sounds
        // each frame means each stomp is seen in one frame only.
        for (int i = 0; i < 150; i++)
        {
            Host.sounds.Clear();
            Host.Run(1);
            top = Math.Max(top, animal.position.y);
            stomps += Play.Played("stomp") ? 1 : 0;
        }
        Assert.Equal(-2, top, 3);
        Assert.Equal(1, stomps);
    }

    [Fact]
    public void Spawner_SpawnsInItsAreasOnAStomp()
    {
        Play.Scene(1);
        Play.UntilStomp();
        var spawner = Play.One<InsectSpawner>();
        var insects = UnityEngine.Object.FindObjectsOfType<InsectScript>();
        // The upper bound maxSpawns - 1 means maxSpawns itself is never reached.
        Assert.InRange(insects.Length, spawner.minSpawns, spawner.maxSpawns - 1);
        foreach (var insect in insects)
        {
            Assert.True(Play.Inside(spawner.spawnArea.bounds, insect.transform.position));
            Assert.True(Play.Inside(spawner.goToArea.bounds, insect.goToPos));
        }
    }

    [Fact]
    public void Insects_EaseWanderAndAreEatenByPlayerOrBird()
    {
        Play.Scene(1);
        Play.Quiet();
        var player = Play.Player;
        // Eating one insect at 50 stamina gives 62, so an insect is worth 12. The beak's Tweet
        // trigger fires once, since the Animator here counts triggers.
        player.curStamina = 50;
        Play.Insect(player.transform.position);
        Host.Run(1);
        Assert.Equal(1, GameController.insectsEaten);
        Assert.Equal(62, player.curStamina);
        Assert.True(Play.Played("crunch"));
        Assert.Equal(1, player.normalBird.transform.GetChild(0).Find("Beak").GetComponent<Animator>().values["Tweet"]);

        // A bird's catch destroys the insect but leaves insectsEaten at 1. The bird's beak is
        // found at Body/beak.
        var bird = Play.Bird(new Vector3(30, 1.5f, 30));
        var prey = Play.Insect(bird.transform.position);
        Host.Run(1);
        Assert.True(prey == null);
        Assert.Equal(1, GameController.insectsEaten);
        Assert.Equal(1, bird.transform.GetChild(0).Find("Body").Find("beak").GetComponent<Animator>().values["Tweet"]);
        UnityEngine.Object.Destroy(bird.gameObject);

        var wanderer = Play.Insect(new Vector3(1.5f, 0.2f, -1.5f));
        // An insect nudged 0.5 off its goal eases back. After 50 frames it is still 0.1 to 0.2
        // away, with bee on it; after 600 more it rests on the goal and bee has moved off.
        wanderer.transform.position += new Vector3(0.5f, 0, 0);
        Host.Run(50);
        Assert.InRange(Vector3.Distance(wanderer.transform.position, wanderer.goToPos), 0.1f, 0.2f);
        Assert.True(wanderer.bee.position == wanderer.transform.position);
        Host.Run(600);
        Assert.True(wanderer.transform.position == wanderer.goToPos);
        Assert.False(wanderer.bee.position == wanderer.transform.position);
    }

    [Fact]
    public void Hud_FollowsThePlayerAndDemonModeSwapsTheBird()
    {
        Play.Scene(1);
        var gc = Play.One<GameController>();
        var player = Play.Player;
        // The prompt stays hidden until 10 insects are eaten. One frame then copies the counter
        // and the stamina bar into the HUD.
        Assert.False(gc.demonPrompt.activeSelf);
        GameController.insectsEaten = 10;
        player.curStamina = 70;
        Host.Run(1);
        Assert.Equal("10", gc.insectCounter.text);
        Assert.Equal(player.curStamina, gc.staminaBar.value);
        Assert.Equal(player.maxStamina, gc.staminaBar.maxValue);
        Assert.True(gc.demonPrompt.activeSelf);
        // Demon swaps normalBird for demonBird. Tweet then plays a clip named from demon tweet.
        Play.Press("Demon");
        Assert.True(player.demonMode);
        Assert.True(player.demonBird.activeSelf);
        Assert.False(player.normalBird.activeSelf);
        Play.Press("Tweet");
        Assert.True(Play.Played("demon tweet"));
    }

    [Fact]
    public void Birds_SpawnFarOutThenRideTheBack()
    {
        Play.Scene(1);
        while (Play.Count<BirdAI>() == 0)
            Host.Run(1);
        var bird = Play.One<BirdAI>();
        Assert.Equal(1, GameController.curBirds);
        // The first bird spawns 70 to 129 out on both x and z, on either side of zero.
        Assert.InRange(Math.Abs(bird.transform.position.x), 70, 129);
        Assert.InRange(Math.Abs(bird.transform.position.z), 70, 129);
        // Given up to 1000 frames (20 s) to land, the bird ends inside walkArea's x and z bounds.
        for (int i = 0; i < 1000 && bird.curState != BirdAI.BirdState.BackRiding; i++)
            Host.Run(1);
        Assert.Equal(BirdAI.BirdState.BackRiding, bird.curState);
        Bounds back = Play.One<AnimalRide>().walkArea.bounds;
        Assert.InRange(bird.transform.position.x, back.min.x, back.max.x);
        Assert.InRange(bird.transform.position.z, back.min.z, back.max.z);
    }

    [Fact]
    public void StaminaRegain_AddsTwoPerSecondUpToMax()
    {
        Play.Scene(1);
        var player = Play.Player;
        player.curStamina = 50;
        // Sixty frames are 1.2 s. The test expects 50 to become exactly 52, and 100 to stay at the
        // cap.
        Host.Run(60);
        Assert.Equal(52, player.curStamina);
        player.curStamina = 100;
        Host.Run(60);
        Assert.Equal(100, player.curStamina);
    }

    [Fact]
    public void GameOver_ShowsTheMenuThenRestartsOrReturns()
    {
        Play.Scene(1);
        var player = Play.Player;
        var killer = Play.One<GroundKiller>();
        // Walking forward for 300 frames ends the game: the player is deactivated, the HUD hidden
        // and the game-over menu shown.
        Host.axes["Vertical"] = 1;
        Host.Run(300);
        Assert.False(player.gameObject.activeSelf);
        Assert.False(killer.canvas.activeSelf);
        Assert.True(killer.menu.activeSelf);
        Play.Press("P"); // the game-over menu's MenuScript leaves P to GameController outside scene 0
        Assert.False(Play.One<PostProcessingBehaviour>().enabled);
        // Flap reloads scene 1 with a new, active player, and R returns to scene 0.
        Play.Press("Flap");
        Assert.Equal(1, Application.loadedLevel);
        Assert.NotSame(player, Play.Player);
        Assert.True(Play.Player.gameObject.activeSelf);
        Play.Press("R");
        Assert.Equal(0, Application.loadedLevel);
    }

    [Fact]
    public void Ground_ScrollsTowardMinusZAndWraps()
    {
        Play.Scene(1);
        var ground = Play.One<GroundScroller>().transform;
        float z = ground.position.z;
        // The ground moves 10 units toward -z every 50 frames, 10 per second.
        Host.Run(50);
        Assert.Equal(z - 10, ground.position.z, 3);
        // From -199.9 one frame of 0.2 would pass -200; the ground instead snaps to the origin.
        ground.position = new Vector3(0, 0, -199.9f);
        Host.Run(1);
        Assert.True(ground.position == Vector3.zero);
    }

    [Fact]
    public void Sounds_VaryPitchAndPositionalOnesAreRemoved()
    {
        Play.Scene(0);
        var source = new GameObject().AddComponent<AudioSource>();
        source.pitch = 2;
        var clip = new AudioClip("clip", 0.5f);
        // The clip plays at source pitch 2 varied within ±0.5, yet source.pitch reads 2
        // afterwards.
        GameController.PlaySound(clip, source, 1);
        Assert.InRange(Host.sounds[^1].pitch, 1.5f, 2.5f);
        Assert.Equal(2, source.pitch);
        // A positional sound uses pitch 0.75 to 1.25 and a temporary AudioSource with spatialBlend
        // 1. For this 0.5 s clip, that source outlives 74 frames and is gone at frame 75 (1.5 s).
        GameController.PlaySoundAtPosition(clip, new Vector3(1, 2, 3));
        Assert.InRange(Host.sounds[^1].pitch, 0.75f, 1.25f);
        Assert.True(Host.sounds[^1].position == new Vector3(1, 2, 3));
        var temp = Array.Find(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => a.spatialBlend == 1);
        Host.Run(74);
        Assert.False(temp == null);
        Host.Run(1);
        Assert.True(temp == null);
    }

    [Fact]
    public void Wheel_FeedsClampedMotionAmount()
    {
        Play.Scene(2);
        var wheel = Play.One<ExampleWheelController>();
        int id = Shader.PropertyToID("_MotionAmount");
        Host.Press("UpArrow");
        // Ten frames (0.2 s) of UpArrow give 0.1, a rate of 0.5 per second. Forty more would reach
        // 0.5, but the value stops at 0.25, and DownArrow takes it to -0.25.
        Host.Run(10);
        Assert.Equal(0.1f, wheel.motionVectorRenderer.material.floats[id], 3);
        Host.Run(40);
        Assert.Equal(0.25f, wheel.motionVectorRenderer.material.floats[id]);
        Host.Release();
        Host.Press("DownArrow");
        Host.Run(100);
        Assert.Equal(-0.25f, wheel.motionVectorRenderer.material.floats[id]);
    }

    [Fact]
    public void MaterialFactory_CachesPerShaderAndDisposes()
    {
        Host.LoadShader("Hidden/Post FX/Uber");
        var factory = new MaterialFactory();
        // Get names the material PostFX - Uber, marks it DontSave and returns the same instance
        // again for that shader.
        var material = factory.Get("Hidden/Post FX/Uber");
        Assert.Equal("PostFX - Uber", material.name);
        Assert.Equal(HideFlags.DontSave, material.hideFlags);
        Assert.Same(material, factory.Get("Hidden/Post FX/Uber"));
        Assert.Throws<ArgumentException>(() => factory.Get("Hidden/Missing"));
        // Dispose destroys the cached material, which then compares equal to null, and the next
        // Get builds a new one.
        factory.Dispose();
        Assert.True(material == null);
        var fresh = factory.Get("Hidden/Post FX/Uber");
        Assert.False(fresh == null);
        Assert.NotSame(material, fresh);
    }
}
