using System;
using System.IO;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The stand-in engine keeps its state in statics, as the engine does.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>The jobs of ../shared/JOBS.md, each from a fresh scene, 0.25 s a frame.</summary>
public class JobTests
{
    private readonly StringWriter console = new StringWriter();

    public JobTests()
    {
        Console.SetOut(console);
        // No Builder is set in the tests, so this load builds nothing.
        Engine.Load(0);
        Cursor.visible = true;
    }

    [Fact]
    public void PlayLoadsBuildIndex1()
    {
        Add<ButtonClick>().LoadGame();
        // LoadScene only marks the index pending, so a frame must end before Scene changes.
        Steps(1);
        Assert.Equal(1, Engine.Scene);
    }

    [Fact]
    public void QuitEndsTheFrameLoopAndLogs()
    {
        Add<ExitButton>().QuitGame();
        Assert.False(Application.isPlaying);
        Assert.Equal("Game is exiting", console.ToString().Trim());
    }

    [Theory]
    [InlineData(true, 8)]
    [InlineData(false, 0)]
    public void NarrationTypesEachLineThenFadesAndLoadsTheSwim(bool spriteRenderer, int frameFrames)
    {
        NarratorSpeech narrator = Narrator(0.5f, 0.5f);
        if (spriteRenderer)
            narrator.frame0000.AddComponent<SpriteRenderer>();
        Image white = narrator.whiteBG.GetComponent<Image>();
        // Starting at 0.3 shows that the later alpha of 1 is set by the narration.
        white.color = new Color { a = 0.3f };

        // Five frames, 1.25 s, type the first line and play its sound; two more start the second
        // line with its first letter.
        Steps(5);
        Assert.Equal("Hi", narrator.textBox.text);
        Assert.Equal("PlayOneShot a1", console.ToString().Trim());
        Assert.False(narrator.frame0000.activeSelf);
        Steps(2);
        Assert.Equal("Y", narrator.textBox.text);
        Assert.Contains("PlayOneShot a2", console.ToString());
        // Eight extra frames, 2 s, are needed when frame0000 has a SpriteRenderer, before
        // frame0000 shows and whiteBG hides.
        Steps(frameFrames + 15);
        Assert.True(narrator.frame0000.activeSelf);
        Assert.False(narrator.whiteBG.activeSelf);
        Steps(1);
        Assert.False(narrator.frame0000.activeSelf);
        Assert.Equal(1, white.color.a);
        // The fade runs alpha from 1 to 0 over eight frames, 0.5 at the fourth; at its end the
        // canvas hides and index 2 loads, leaving the last line shown.
        Steps(4);
        Assert.Equal(0.5f, white.color.a);
        Steps(4);
        Assert.Equal(0, white.color.a);
        Assert.False(narrator.canvas.activeSelf);
        Assert.Equal(2, Engine.Scene);
        Assert.Equal("Yo", narrator.textBox.text);
    }

    [Fact]
    public void NarrationWithArraysOfDifferentLengthsStartsNothing()
    {
        NarratorSpeech narrator = Narrator(0.5f);
        Steps(40);
        Assert.StartsWith("Error: ", console.ToString());
        Assert.DoesNotContain("PlayOneShot", console.ToString());
        Assert.True(narrator.frame0000.activeSelf);
    }

    [Fact]
    public void SwimMovesTheTargetFasterOffThePathAndForwardFasterOnIt()
    {
        PlayerController player = Add<PlayerController>();
        Input.SetAxis("Mouse X", 3);
        Input.SetAxis("Mouse Y", 4);
        Input.SetKey(KeyCode.Space, true);
        Steps(1);
        Assert.False(Cursor.visible);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        // Off the path, target (0.6, 0.8, 1) * 5 * 0.25; the player goes a tenth of the way.
        At(player.transform.position, 0.075f, 0.1f, 0.125f);
        player.OnPath = true;
        Steps(1);
        // On it, target + (0.6, 0.8, 3) * 2.5 * 0.25: (1.125, 1.5, 3.125).
        At(player.transform.position, 0.18f, 0.24f, 0.425f);
    }

    [Fact]
    public void CameraKeepsItsStartingOffsetFromThePlayer()
    {
        CameraController camera = Add<CameraController>();
        // The target is the player plus the starting offset (0, 5, -10), that is (2, 5, -7);
        // LerpSpeed 2 times 0.25 s moves half the way each frame: (1, 5, -8.5), then (1.5, 5,
        // -7.75).
        camera.transform.position = new Vector3(0, 5, -10);
        camera.Player = new GameObject("Player").transform;
        camera.Player.position = new Vector3(2, 0, 3);
        camera.LerpSpeed = 2;
        Steps(1);
        At(camera.transform.position, 1, 5, -8.5f);
        Steps(1);
        At(camera.transform.position, 1.5f, 5, -7.75f);
    }

    [Fact]
    public void PathTriggerTracksOnlyThePlayer()
    {
        PlayerController player = Add<PlayerController>();
        // Every box is 1 wide, so one at z 10 is outside a trigger at z 0: 10 * 2 is not under 1 +
        // 1.
        Box(0, true).gameObject.AddComponent<PathHandler>().Player = player;
        Collider body = Box(0, false);
        body.gameObject.tag = "Player";
        Collider fish = Box(0, false);
        Steps(2);
        Assert.True(player.OnPath);
        // The untagged fish leaving and returning never changes OnPath; only the tagged body
        // leaving clears it.
        Move(fish, 10);
        Assert.True(player.OnPath);
        Move(body, 10);
        Assert.False(player.OnPath);
        Move(fish, 0);
        Steps(1);
        Assert.False(player.OnPath);
    }

    [Fact]
    public void EncounterTypesItsTextOnceUntilThreeSecondsOffThePathAndBloemPlaysNothing()
    {
        PlayerController player = Add<PlayerController>();
        player.EncounterManager = Add<EncounterManager>();
        EncounterText text = player.EncounterManager.PlanktonText = Add<EncounterText>();
        text.texts = new[] { "Hi" };
        text.waitTimes = new[] { 0.5f };
        text.audioEvents = new[] { "plankton" };
        text.delay = 0.25f;
        text.textBox = Add<TextMeshProUGUI>();
        // The body starts inside Plankton's trigger at z 0; Bloem's sits at z 20.
        foreach ((Encounters encounter, float z) in new[] { (Encounters.Plankton, 0f), (Encounters.Bloem, 20f) })
        {
            EncounterTrigger trigger = Box(z, true).gameObject.AddComponent<EncounterTrigger>();
            trigger.Player = player;
            trigger.Encounter = encounter;
        }
        Collider body = Box(0, false);
        player.OnPath = true;

        Steps(3);
        Assert.Equal("Hi", text.textBox.text);
        Assert.Equal("PlayOneShot plankton", console.ToString().Trim());
        Steps(3);
        Assert.Equal("", text.textBox.text);
        // Leaving and re-entering Plankton, then touching Bloem, play nothing more while OnPath
        // stays true.
        Move(body, 10);
        Move(body, 0);
        Move(body, 20);
        Assert.Equal(1, Played());
        // OnPath goes false here: the entry at z 0 comes 2.5 s later and plays nothing, the next
        // at 3 s plays the line again.
        player.OnPath = false;
        Steps(9);
        Move(body, 0);
        Assert.Equal(1, Played());
        Move(body, 10);
        Move(body, 0);
        Assert.Equal(2, Played());
    }

    [Fact]
    public void TransformParserSetsEachPairsWorldToLocalMatrixOnlyWithRendererAndMaterial()
    {
        Transform target = new GameObject("Target").transform;
        target.position = new Vector3(1, 2, 3);
        target.rotation = new Quaternion { y = MathF.Sqrt(0.5f), w = MathF.Sqrt(0.5f) };
        TransformParser parser = Add<TransformParser>();
        Pair(parser, target);
        // A frame with no renderer and one with a renderer but no material must run without
        // failing; the third frame writes the matrix.
        Steps(1);
        Renderer renderer = parser.gameObject.AddComponent<SpriteRenderer>();
        Steps(1);
        Material material = renderer.sharedMaterial = new Material();
        Steps(1);
        // A quarter turn about y: local x = 3 - world z, local y = world y - 2, local z = world x - 1.
        Matrix4x4 m = material.GetMatrix("_Target");
        Assert.Equal(new[] { -1f, 3, -2, 1, -1 }, new[] { m[0, 2], m[0, 3], m[1, 3], m[2, 0], m[2, 3] }, Near);
    }

    private static T Add<T>() where T : Component, new() => new GameObject(typeof(T).Name).AddComponent<T>();

    private static void Steps(int frames)
    {
        for (int i = 0; i < frames; i++)
            Engine.Step(0.25f);
    }

    private static bool Near(float a, float b) => MathF.Abs(a - b) < 1e-4f;

    private static void At(Vector3 v, float x, float y, float z) => Assert.Equal(new[] { x, y, z }, new[] { v.x, v.y, v.z }, Near);

    private static Collider Box(float z, bool isTrigger)
    {
        Collider c = Add<Collider>();
        c.isTrigger = isTrigger;
        c.transform.position = new Vector3(0, 0, z);
        return c;
    }

    // Puts a collider at z, then runs a frame.
    private static void Move(Collider c, float z)
    {
        c.transform.position = new Vector3(0, 0, z);
        Steps(1);
    }

    /// <summary>
    /// n one-shots split the text into n + 1 pieces.
    /// </summary>
    private int Played() => console.ToString().Split("PlayOneShot").Length - 1;

    /// <summary>
    /// pairs is private, so it is filled by reflection as the engine's serializer would.
    /// </summary>
    private static void Pair(TransformParser parser, Transform transform) =>
        typeof(TransformParser).GetField("pairs", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(parser, new[] { new TransformParser.NameTransformPair { Name = "_Target", Transform = transform } });

    private static NarratorSpeech Narrator(params float[] waitTimes)
    {
        NarratorSpeech narrator = Add<NarratorSpeech>();
        narrator.texts = new[] { "Hi", "Yo" };
        narrator.waitTimes = waitTimes;
        narrator.audioEvents = new[] { "a1", "a2" };
        narrator.delay = 0.25f;
        narrator.textBox = Add<TextMeshProUGUI>();
        narrator.frame0000 = new GameObject("frame0000");
        narrator.whiteBG = Add<Image>().gameObject;
        narrator.canvas = new GameObject("Canvas");
        return narrator;
    }
}
