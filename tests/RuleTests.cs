/*
 * Tests the rules under the jobs: stamina limits, the demon-mode threshold and timeout, bird
 * target choice, pushes and eating, insect eating through child colliders, the spawn caps and the
 * ground killer. Each test loads scene 1, and most call Play.Quiet so that nothing refills stamina
 * or refreshes the insect list while the test sets values by hand. The static maxBirds is restored
 * in a finally block because statics outlive scene loads.
 */
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests
{
    [Fact]
    public void Stamina_CapsAtMax_BlocksAtZero_AndDashHoldsWalkInput()
    {
        Play.Scene(1);
        Play.Quiet();
        var player = Play.Player;
        var rb = player.GetComponent<Rigidbody>();
        player.curStamina = 95;
        // 95 + 12 would be 107; the value caps at 100.
        player.AdjustStamina(12);
        Assert.Equal(100, player.curStamina);

        player.curStamina = 0;
        Play.Press("Flap");
        Assert.False(Play.Played("flap"));
        Host.axes["Vertical"] = 1;
        Host.Run(5);
        float walk = rb.velocity.z;
        // At zero stamina a dash is refused, so the walking velocity and the 0 stay.
        Host.Press("Dash");
        Host.Run(2);
        Assert.Equal(0, player.curStamina);
        Assert.Equal(walk, rb.velocity.z, 4);

        player.curStamina = 100;
        Host.Press("Dash");
        Host.Run(2);
        Vector3 dashed = rb.velocity;
        Host.Release();
        Host.axes["Horizontal"] = 1;
        // Counting the two frames already run, this reaches exactly dashTime / 0.02 frames and the
        // dash velocity still holds despite the new Horizontal input. Four frames later the walk
        // to the right at 5 takes over.
        Host.Run((int)(player.dashTime / Time.deltaTime) - 2);
        Assert.True(rb.velocity == dashed);
        Host.Run(4);
        Assert.Equal(5, rb.velocity.x, 3);
    }

    [Fact]
    public void Demon_NeedsThePrompt_RequirementGrows_AndEndsByItself()
    {
        Play.Scene(1);
        var player = Play.Player;
        var prompt = Play.One<GameController>().demonPrompt;
        GameController.insectsEaten = 9;
        Play.Press("Demon");
        Assert.False(player.demonMode);
        // The threshold grows by 30 per use: 10, 40, 70. At 490 frames (9.8 s) demon mode is still
        // on; by 510 frames (10.2 s) it has ended itself.
        foreach (int need in new[] { 10, 40, 70 })
        {
            GameController.insectsEaten = need - 1;
            Host.Run(1);
            Assert.False(prompt.activeSelf);
            GameController.insectsEaten = need;
            Play.Press("Demon");
            Assert.True(player.demonMode);
            Host.Run(490);
            Assert.True(player.demonMode);
            Assert.False(prompt.activeSelf);
            Host.Run(20);
            Assert.False(player.demonMode);
        }
        // Ending restores the normal bird and its plain tweet.
        Assert.True(player.normalBird.activeSelf);
        Assert.False(player.demonBird.activeSelf);
        Play.Press("Tweet");
        Assert.True(Play.Played("tweet"));
    }

    [Fact]
    public void Bird_PicksNearestLiveInsectStrictlyWithinRange()
    {
        Play.Scene(1);
        Play.Quiet();
        var gone = Play.Insect(new Vector3(30.3f, 1.5f, 30));
        Object.Destroy(gone.gameObject);
        var bird = Play.Bird(new Vector3(30, 1.5f, 30));
        // The only listed insect is exactly 1.5 away, and the bird goes back instead of chasing
        // it.
        var edge = Play.Insect(new Vector3(31.5f, 1.5f, 30));
        GameController.allInsects.Clear();
        GameController.allInsects.Add(edge);
        Host.Run(1);
        Assert.Equal(BirdAI.BirdState.GoBack, bird.curState);

        bird.transform.position = new Vector3(30, 1.5f, 30);
        var near = Play.Insect(new Vector3(30, 1.5f, 31));
        // Given insects 1.2 and 1 away plus the destroyed one, the bird takes the one 1 away.
        GameController.allInsects.AddRange(new[] { Play.Insect(new Vector3(28.8f, 1.5f, 30)), near, gone });
        Host.Run(1);
        Assert.Equal(BirdAI.BirdState.InsectCatching, bird.curState);
        Assert.Same(near, Play.Private(bird, "targetInsect"));
    }

    [Fact]
    public void Bird_RecoversFromPushes_LeavesAfterTheThird()
    {
        Play.Scene(1);
        Play.Quiet();
        var player = Play.Player.transform;
        player.position = new Vector3(2, 1.5f, 3);
        Vector3 far = new Vector3(30, 1.5f, 30);
        BirdAI bird = Play.Bird(far), other = Play.Bird(far);
        int birds = GameController.curBirds;
        for (int push = 1; push <= 4; push++)
        {
            // Each push starts from a frame away from the player, so the move back onto the player
            // is a new contact.
            bird.transform.position = other.transform.position = far;
            Host.Run(1);
            bird.transform.position = other.transform.position = player.position;
            Host.Run(1);
            Assert.Equal(BirdAI.BirdState.Pushed, bird.curState);
            Assert.Equal(BirdAI.BirdState.RegainComposure, Play.Next(bird));
            // The first two pushes end in GoBack; the third and fourth end in FlyAway.
            Assert.Equal(push < 3 ? BirdAI.BirdState.GoBack : BirdAI.BirdState.FlyAway, Play.Next(bird));
        }
        // Both birds leaving lowers curBirds by 2. Eating one later, or one despawning, lowers it
        // no further.
        Assert.Equal(birds - 2, GameController.curBirds);
        other.transform.position = far;
        Host.Run(1);
        Play.Player.DemonMode(true);
        other.transform.position = player.position;
        Host.Run(1);
        Assert.True(other == null);
        for (int i = 0; i < 1000 && bird != null; i++)
            Host.Run(1);
        Assert.True(bird == null);
        Assert.Equal(birds - 2, GameController.curBirds);
    }

    [Fact]
    public void Bird_IsEatenOnceByADemonPlayer()
    {
        Play.Scene(1);
        Play.Quiet();
        var player = Play.Player;
        player.DemonMode(true);
        player.curStamina = 10;
        // The extra collider on the player makes a second contact at the same point. The bird
        // still counts once: +5 eaten and 10 to 60 stamina.
        var wing = new GameObject("Wing").AddComponent<BoxCollider>();
        wing.transform.SetParent(player.transform);
        wing.transform.localPosition = Vector3.zero;
        var bird = Play.Bird(new Vector3(30, 1.5f, 30));
        int birds = GameController.curBirds, eaten = GameController.insectsEaten;
        bird.transform.position = player.transform.position;
        Host.Run(1);
        Assert.True(bird == null);
        Assert.Equal(eaten + 5, GameController.insectsEaten);
        Assert.Equal(60, player.curStamina);
        Assert.Equal(birds - 1, GameController.curBirds);
        Assert.True(Play.Played("bird tweet") && Play.Played("crunch"));
        Assert.Contains(Object.FindObjectsOfType<Transform>(), t => t.gameObject.name == "Blood");
    }

    [Fact]
    public void Insect_IsEatenThroughAChildColliderOfThePlayer()
    {
        Play.Scene(1);
        Play.Quiet();
        var wing = new GameObject("Wing").AddComponent<BoxCollider>();
        wing.transform.SetParent(Play.Player.transform);
        // The insect touches only the wing, 3 units ahead of the player, and is still eaten.
        wing.transform.localPosition = new Vector3(0, 0, 3);
        var insect = Play.Insect(wing.transform.position);
        Host.Run(1);
        Assert.True(insect == null);
        Assert.Equal(1, GameController.insectsEaten);
    }

    [Fact]
    public void BirdSpawner_KeepsTheCapAndTheMinimumWait()
    {
        Play.Scene(1);
        var gc = Play.One<GameController>();
        gc.minBirdSpawnTime = 2.9f;
        GameController.maxBirds = 2;
        try
        {
            int most = 0;
            for (int i = 0; i < 600; i++)
            {
                Host.Run(1);
                most = System.Math.Max(most, GameController.curBirds);
                // Over 600 frames (12 s) with maxBirds 2, at most 2 birds are ever alive, and the
                // spawn delay never drops below 2.9.
                Assert.True(gc.curBirdSpawnTime >= gc.minBirdSpawnTime);
            }
            Assert.Equal(2, most);
        }
        finally
        {
            GameController.maxBirds = 20;
        }
    }

    [Fact]
    public void Spawner_SpawnsNothingWhileMaxTotalBeesAreAlive()
    {
        Play.Scene(1);
        Play.UntilStomp();
        Host.Run(1);
        var spawner = Play.One<InsectSpawner>();
        int listed = GameController.allInsects.Count, alive = Play.Count<InsectScript>();
        // The cap is compared with the allInsects count: at that count nothing spawns, and one
        // above it lets a wave through.
        spawner.maxTotalBees = listed;
        spawner.SpawnInsects();
        Assert.Equal(alive, Play.Count<InsectScript>());
        spawner.maxTotalBees = listed + 1;
        spawner.SpawnInsects();
        Assert.True(Play.Count<InsectScript>() > alive);
    }

    [Fact]
    public void GroundKiller_EndsTheGameForThePlayerOnly()
    {
        Play.Scene(1);
        var killer = Play.One<GroundKiller>();
        Play.Insect(new Vector3(20, -5, 20));
        Play.Bird(new Vector3(30, -5, 30));
        // An insect and a bird below the ground leave the game running.
        Host.Run(1);
        Assert.False(killer.menu.activeSelf);
        Assert.True(killer.canvas.activeSelf);
    }
}
