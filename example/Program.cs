// The example host: does Unity's part for the game's scenes. Each line of standard input is one step
// (words, then an optional number of 0.02 s frames); after it, one status line shows what a player would see.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;

// Registers the scene builders, loads the scene given by the first argument (0 if there is none),
// then reads standard input until it ends or the game quits. Each line is checked before anything
// changes: one unknown word skips the whole line and leaves input, sounds and frames untouched. A
// valid line clears the last step's input and recorded sounds, applies its presses, menu clicks
// and axis values, runs its frames and prints Status. The invariant culture keeps float parsing
// and the 0.00 formats on '.' on any machine.
CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
string[] buttons = { "Flap", "Dash", "Tweet", "Demon", "P", "R", "UpArrow", "DownArrow" };
Scenes.Register();
Host.Load(args.Length > 0 ? int.Parse(args[0]) : 0);
string line;
while (!Host.quit && (line = Console.ReadLine()) != null)
{
    // A trailing integer is the frame count: "Flap 25" presses Flap for 25 frames, a bare "10"
    // runs 10 frames with no input, and an empty line runs one frame.
    var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).ToList();
    int frames = 1;
    if (words.Count > 0 && int.TryParse(words[^1], out var n))
    {
        frames = n;
        words.RemoveAt(words.Count - 1);
    }
    // An axis word needs exactly one '=', a non-empty name and a float, so "Horizontal=-1" passes
    // while "a=b=c" and "=1" do not.
    var unknown = words.FirstOrDefault(w => !buttons.Contains(w) && w != "click:StartGame" && w != "click:QuitGame"
        && !(w.Split('=') is [var name, var value] && name != "" && float.TryParse(value, out _)));
    if (unknown != null)
    {
        Console.WriteLine($"unknown word: {unknown} (line skipped)");
        continue;
    }
    Host.Release();
    Host.sounds.Clear();
    // An underscore in an axis name stands for a space, because spaces already split the words.
    foreach (var w in words)
        if (buttons.Contains(w))
            Host.Press(w);
        else if (w.StartsWith("click:"))
        {
            // This is the first active MenuScript. In the game scene the game-over menu stays
            // inactive until it is shown, so a click does nothing before then.
            var menu = UnityEngine.Object.FindObjectsOfType<MenuScript>().FirstOrDefault();
            if (w == "click:StartGame")
                menu?.StartGame();
            else
                menu?.QuitGame();
        }
        else
            Host.axes[w.Split('=')[0].Replace('_', ' ')] = float.Parse(w.Split('=')[1]);
    Host.Run(frames);
    Console.WriteLine(Status());
}

static string V(Vector3 v) => $"({v.x:0.00}, {v.y:0.00}, {v.z:0.00})";

static string Status()
{
    var cam = GameObject.FindGameObjectWithTag("MainCamera");
    string head = $"t={Host.time:0.00}s scene {Application.loadedLevel}:";
    string view = $"postFX {(cam.GetComponent<PostProcessingBehaviour>().enabled ? "on" : "off")}, cursor {Cursor.lockState} {(Cursor.visible ? "visible" : "hidden")}";
    if (Host.quit)
        return head + " quit";
    if (Application.loadedLevel == 0)
        return $"{head} {view}";
    if (Application.loadedLevel == 2)
    {
        var wheel = UnityEngine.Object.FindObjectsOfType<ExampleWheelController>()[0];
        var amount = wheel.motionVectorRenderer.material.floats.TryGetValue(Shader.PropertyToID("_MotionAmount"), out var a) ? a : 0;
        return $"{head} wheel angularVelocity.x {wheel.GetComponent<Rigidbody>().angularVelocity.x:0.00}, _MotionAmount {amount:0.00}";
    }
    var gc = UnityEngine.Object.FindObjectsOfType<GameController>()[0];
    var killer = UnityEngine.Object.FindObjectsOfType<GroundKiller>()[0];
    // The player may be inactive after game over, so it is reached through the camera that follows it.
    var player = UnityEngine.Object.FindObjectsOfType<CameraControl>()[0].lookAt.GetComponent<PlayerScript>();
    // Each entry is one bird state that is present, with the number of birds in it.
    var birds = UnityEngine.Object.FindObjectsOfType<BirdAI>().GroupBy(b => b.curState).Select(g => $"{g.Key} {g.Count()}");
    var sounds = Host.sounds.Select(s => s.clip.name).Distinct();
    return $"{head} insects eaten \"{gc.insectCounter.text}\", stamina bar {gc.staminaBar.value}, "
        + $"demon prompt {(gc.demonPrompt.activeInHierarchy ? "shown" : "hidden")}, game-over menu {(killer.menu.activeSelf ? "shown" : "hidden")}; "
        + $"player {V(player.transform.position)} {(player.gameObject.activeSelf ? "active" : "inactive")}{(player.demonMode ? " DEMON" : "")}; "
        + $"birds [{string.Join(", ", birds)}]; insects alive {UnityEngine.Object.FindObjectsOfType<InsectScript>().Length}; "
        + $"animal y {GameObject.FindGameObjectWithTag("AnimalRide").transform.position.y:0.00}; camera {V(cam.transform.position)}; {view}; "
        + $"sounds [{string.Join(", ", sounds)}]";
}
