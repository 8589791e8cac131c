// Plays the engine's part: builds the scenes, clicks Play or Quit, runs the frames, feeds mouse and Space.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

// Each frame advances the engine 0.05 s, so twenty frames make one second.
const float FrameTime = 0.05f;
ButtonClick play = null;
ExitButton quit = null;
TextMeshProUGUI intro = null;
Image white = null;
PlayerController player = null;
CameraController camera = null;
Material material = null;
List<TextMeshProUGUI> boxes = new List<TextMeshProUGUI>();
float time = 0;
int scene = 0;
// The last status printed; a line is written only when the status changes.
string shown = "";

// Builder has to be set before the first Load, since Load calls it to make the objects of the new
// index.
Engine.Builder = Build;
Engine.Load(0);
// A first argument of quit presses Quit; any other argument, or none, presses Play.
if (args.FirstOrDefault() == "quit")
    quit.QuitGame();
else
    play.LoadGame();

// Play's load runs at the end of the first frame, so intro and white exist before they are read.
while (Application.isPlaying && Engine.Scene != 2)
{
    Frame();
    string now = $"text \"{intro.text}\"" + (white.gameObject.activeSelf ? $", whiteBG alpha {white.color.a:F1}" : "");
    if (now != shown)
        Console.WriteLine($"{time:F2}s {shown = now}");
}

string line;
// Each line holds four numbers: seconds to run, Mouse X, Mouse Y, and Space held when non-zero; "1
// 0 0 1" holds Space and runs 20 frames.
while (Application.isPlaying && (line = Console.ReadLine()) != null)
{
    float[] v = line.Split(' ').Select(float.Parse).ToArray();
    Input.SetAxis("Mouse X", v[1]);
    Input.SetAxis("Mouse Y", v[2]);
    Input.SetKey(KeyCode.Space, v[3] != 0);
    // Seconds are rounded to whole frames: 0.12 s runs 2 frames, 0.13 s runs 3, and under 0.025 s
    // runs none.
    for (int i = 0; i < Math.Round(v[0] / FrameTime); i++)
        Frame();
    // The matrix TransformParser wrote under the player's pair name, printed row by row.
    Matrix4x4 m = material.GetMatrix("_PlayerWorldToLocal");
    Console.WriteLine($"{time:F2}s player {player.transform.position} camera {camera.transform.position} OnPath {player.OnPath}");
    Console.WriteLine("  matrix: " + string.Join(" | ", Enumerable.Range(0, 4).Select(r => $"{m[r, 0]:F2} {m[r, 1]:F2} {m[r, 2]:F2} {m[r, 3]:F2}")));
    foreach (TextMeshProUGUI box in boxes.Where(b => b.text != ""))
        Console.WriteLine($"  {box.gameObject.name}: {box.text}");
}

void Frame()
{
    Engine.Step(FrameTime);
    time += FrameTime;
    // Load sets Engine.Scene inside Step, so a changed index means this frame ended with a scene
    // load.
    if (Engine.Scene != scene)
        Console.WriteLine($"{time:F2}s build index {scene = Engine.Scene} loaded");
}

void Build(int buildIndex)
{
    if (buildIndex == 0)
    {
        play = new GameObject("Play").AddComponent<ButtonClick>();
        quit = new GameObject("Quit").AddComponent<ExitButton>();
    }
    else if (buildIndex == 1)
    {
        NarratorSpeech narrator = new GameObject("Narrator").AddComponent<NarratorSpeech>();
        // The three arrays are kept the same length, one entry per line of narration.
        narrator.texts = new[] { "Diep in de zee...", "volg het pad." };
        narrator.waitTimes = new[] { 1f, 1.5f };
        narrator.audioEvents = new[] { "event:/Narrator/Line1", "event:/Narrator/Line2" };
        narrator.textBox = intro = new GameObject("Text").AddComponent<TextMeshProUGUI>();
        narrator.frame0000 = new GameObject("frame0000");
        narrator.frame0000.AddComponent<SpriteRenderer>();
        narrator.whiteBG = (white = new GameObject("whiteBG").AddComponent<Image>()).gameObject;
        narrator.canvas = new GameObject("Canvas");
    }
    else
    {
        // The non-trigger Collider is what the triggers overlap, and PathHandler reacts only to
        // the Player tag.
        GameObject body = new GameObject("Player") { tag = "Player" };
        body.AddComponent<Collider>();
        player = body.AddComponent<PlayerController>();
        EncounterManager manager = player.EncounterManager = new GameObject("EncounterManager").AddComponent<EncounterManager>();
        manager.Player = player;
        manager.PlanktonText = Text("Plankton", "Kleine lichtjes!");
        manager.KwalText = Text("Kwal", "Een kwal.");
        manager.ZeepaardjesText = Text("Zeepaardjes", "Ze dansen.");
        manager.VisjeText = Text("Visje", "Een visje.");

        // The camera starts 5 above and 10 behind the player at the origin, the offset it keeps
        // while following.
        camera = new GameObject("Camera").AddComponent<CameraController>();
        camera.transform.position = new Vector3(0, 5, -10);
        camera.Player = body.transform;
        camera.LerpSpeed = 2;

        // Six path triggers centred at z 5 to 55, each 10 deep, cover z 0 to 60 end to end.
        for (int z = 0; z < 60; z += 10)
            Trigger("Path", z + 5, 10).AddComponent<PathHandler>().Player = player;
        Encounters[] encounters = { Encounters.Plankton, Encounters.Kwal, Encounters.Zeepaardjes, Encounters.Visje, Encounters.Bloem };
        for (int i = 0; i < encounters.Length; i++)
        {
            // Encounter triggers sit at z 10, 20, 30, 40 and 50, each 2 deep; the manager is given
            // no text for Bloem.
            EncounterTrigger trigger = Trigger(encounters[i].ToString(), 10 * i + 10, 2).AddComponent<EncounterTrigger>();
            trigger.Player = player;
            trigger.Encounter = encounters[i];
        }

        GameObject particles = new GameObject("Particles");
        material = particles.AddComponent<Renderer>().sharedMaterial = new Material();
        // A private [SerializeField], set as the engine's serializer sets it.
        typeof(TransformParser).GetField("pairs", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(particles.AddComponent<TransformParser>(),
            new[] { new TransformParser.NameTransformPair { Name = "_PlayerWorldToLocal", Transform = body.transform } });
    }
}

EncounterText Text(string name, string line)
{
    EncounterText encounter = new GameObject(name + "Text").AddComponent<EncounterText>();
    encounter.texts = new[] { line };
    encounter.waitTimes = new[] { 1f };
    // The audio path follows the name, so Plankton asks for event:/Encounters/Plankton.
    encounter.audioEvents = new[] { "event:/Encounters/" + name };
    boxes.Add(encounter.textBox = encounter.gameObject.AddComponent<TextMeshProUGUI>());
    return encounter;
}

// A trigger box 4 wide and high, depth long, centred on the path at z.
GameObject Trigger(string name, float z, float depth)
{
    Collider c = new GameObject(name).AddComponent<Collider>();
    c.transform.position = new Vector3(0, 0, z);
    c.size = new Vector3(4, 4, depth);
    c.isTrigger = true;
    return c.gameObject;
}
