/*
 * Drives scenes through Host and checks the splash and menu flow, a timed round, player and camera
 * movement, ghost patrolling and tinting, and two mesh-colouring scenes. Each test opens a scene
 * by name with Host.Start, then advances it with Host.Step strings: the first token is a time in
 * seconds, and any later tokens are inputs such as click:Name, Axis=value or a button name.
 * Host.Run feeds the same kind of lines from a reader. Assertions then look objects up by name or
 * type, so every test relies on the scene using those exact object names.
 */
using System;
using System.IO;
using System.Linq;
using ProBuilder2.Common;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// The engine's stand-in keeps global state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class MenuTests
{
    /// <summary>
    /// Uses activeInHierarchy, so an object whose parent is inactive counts as hidden even if its
    /// own active flag is set.
    /// </summary>
    static bool Shown(string name) => Host.Find(name).activeInHierarchy;

    static GameObject Selected => EventSystem.current.currentSelectedGameObject;

    [Fact]
    public void SplashHidesAfterFiveSecondsAndTheMenuShowsWithPlayFocused()
    {
        Host.Start("0");
        // The 4.9 s and 0.2 s steps straddle the five-second mark: the splash must still be up at
        // 4.9 s and gone by 5.1 s.
        Host.Step("4.9");
        Assert.True(Shown("Splash"));
        Assert.False(Shown("MainMenu"));
        Host.Step("0.2");
        Assert.False(Shown("Splash"));
        Assert.True(Shown("MainMenu"));
        Assert.Same(Host.Find("Play"), Selected);
    }

    [Fact]
    public void OptionsAndBackSwitchPanelsAndBackIsFocusedOnFirstShowingOnly()
    {
        Host.Start("0");
        // Passing 5.1 s first gets rid of the splash so that the menu buttons can be clicked.
        Host.Step("5.1");
        Host.Step("0.1 click:Options");
        Assert.False(Shown("MainMenu"));
        Assert.True(Shown("OptionsPanel"));
        Assert.Same(Host.Find("Back"), Selected);
        Host.Step("0.1 click:Back");
        Assert.True(Shown("MainMenu"));
        Assert.False(Shown("OptionsPanel"));
        Assert.Same(Host.Find("Play"), Selected);
        // On the second opening of Options, Play stays selected, which shows that Back takes focus
        // only the first time the panel is shown.
        Host.Step("0.1 click:Options");
        Assert.Same(Host.Find("Play"), Selected);
    }

    [Fact]
    public void PlayLoadsTheScreenThatLoadsTheLevelFiveSecondsLater()
    {
        Host.Start("0");
        Host.Step("5.1");
        Host.Step("0.1 click:Play");
        Assert.Equal("2", Engine.scene);
        // The scene has been loading for 0.1 + 4.8 = 4.9 s, still short of five, so the next 0.2 s
        // step is the one that crosses the mark.
        Host.Step("4.8");
        Assert.Equal("2", Engine.scene);
        Host.Step("0.2");
        Assert.Equal("1", Engine.scene);
    }

    [Fact]
    public void QuitEndsTheRun()
    {
        Host.Start("0");
        // Run takes one step per line. The Play click after Quit checks that nothing after Quit
        // changes the scene from "0".
        Host.Run(new StringReader("5.1\n0.1 click:Quit\n0.1 click:Play\n"));
        Assert.True(Host.quit);
        Assert.Equal("0", Engine.scene);
    }
}

public class LevelTests
{
    static string Label(string name) => Host.Find(name).GetComponent<Text>().text;

    static Color Tint(GameObject ghost) => ghost.GetComponent<Renderer>().material.color;

    static GameObject StillGhost(string name)
    {
        GameObject ghost = Host.Find(name);
        // A speed of zero stops the agent from walking the ghost away from where the test places
        // it.
        ghost.GetComponent<NavMeshAgent>().speed = 0f;
        return ghost;
    }

    [Fact]
    public void RoundCountsDownTurnsRedUnderTwentySecondsEndsInADrawAndReloads()
    {
        Host.Start("1");
        Text timer = Host.Find("Timer").GetComponent<Text>();
        // After 38.9 s the timer reads 0:21. That matches a 60 s round with the remaining 21.1 s
        // shown truncated to whole seconds. At 40.9 s it is below twenty seconds and shows red at
        // 1.4 scale. At 60.1 s it reads 0:00.
        Host.Step("38.9");
        Assert.Equal("0:21", timer.text);
        Assert.Equal(Color.white, timer.color);
        Host.Step("2");
        Assert.Equal(Color.red, timer.color);
        Assert.Equal(1.4f, timer.transform.localScale.x);
        GameManager round = Object.FindObjectOfType<GameManager>();
        Host.Step("19.2");
        Assert.Equal("0:00", timer.text);
        Assert.Equal("Draw!", Label("Message"));
        Assert.Equal("Score: 0", Label("ScoreP1"));
        Assert.Equal("Score: 0", Label("ScoreP2"));
        // Up to 4.8 s after the draw the same GameManager survives. Reaching five seconds reloads
        // scene "1", which yields a new instance.
        Host.Step("4.8");
        Assert.Same(round, Object.FindObjectOfType<GameManager>());
        Host.Step("0.2");
        Assert.NotSame(round, Object.FindObjectOfType<GameManager>());
        Assert.Equal("1", Engine.scene);
    }

    [Fact]
    public void PlayerWalksFacesTheRightStickAndLightsATorchWhileAButtonIsHeld()
    {
        Host.Start("1");
        GameObject player = Host.Find("Player1");
        GameObject longTorch = Host.Find("LongTorch");
        GameObject shortTorch = Host.Find("ShortTorch");
        Host.Step("1 Horizontal1=1");
        Assert.True(player.GetComponent<Animator>().GetBool("IsWalking"));
        // One second at full Horizontal1 must end with the player at x = -1, to three decimal
        // places.
        Assert.Equal(-1f, player.transform.position.x, 3);
        // A step without the axis token must clear IsWalking, so input lasts only for the step
        // that names it.
        Host.Step("0.1");
        Assert.False(player.GetComponent<Animator>().GetBool("IsWalking"));
        Host.Step("0.1 HorizontalR1=1");
        Assert.Equal(90f, Host.Yaw(player.transform));
        // Fire1 lights only the long torch and Fire2 only the short one. A step with neither
        // button puts both out.
        Host.Step("0.1 Fire1Player1");
        Assert.True(longTorch.activeSelf);
        Assert.False(shortTorch.activeSelf);
        Host.Step("0.1 Fire2Player1");
        Assert.False(longTorch.activeSelf);
        Assert.True(shortTorch.activeSelf);
        Host.Step("0.1");
        Assert.False(longTorch.activeSelf);
        Assert.False(shortTorch.activeSelf);
    }

    [Fact]
    public void CameraKeepsItsOffsetFromThePlayerItFollows()
    {
        Host.Start("1");
        Transform camera = Host.Find("Main Camera").transform;
        Transform player = Host.Find("Player1").transform;
        Host.Step("1 Horizontal1=1 Vertical1=0.5");
        Assert.Equal(-1f, player.position.x, 3);
        // Even after diagonal input, the camera must sit within 1e-4 of the (0, 10, -8) offset
        // from the player.
        Assert.InRange(Vector3.Distance(camera.position - player.position, new Vector3(0f, 10f, -8f)), 0f, 1e-4f);
    }

    [Fact]
    public void GhostWalksToACheckpointAndPicksAnotherOnArrival()
    {
        Host.Start("1");
        // This short first step gives the ghost time to choose its first checkpoint.
        Host.Step("0.02");
        NavMeshAgent agent = Host.Find("Ghost1").GetComponent<NavMeshAgent>();
        Vector3[] checkpoints = Object.FindObjectOfType<CheckpointsManager>().checkpoints.Select(c => c.transform.position).ToArray();
        Vector3 first = agent.destination;
        Assert.Contains(first, checkpoints);
        // The step lasts the travel time plus 0.2 s. For example, 10 units left at speed 2 gives
        // "5.2". Invariant formatting keeps a '.' decimal separator whatever the culture is.
        Host.Step(FormattableString.Invariant($"{agent.remainingDistance / agent.speed + 0.2f}"));
        // The tolerance allows for up to the 0.2 s margin of travel after arriving.
        Assert.InRange(Vector3.Distance(agent.transform.position, first), 0f, 0.2f * agent.speed + 1e-3f);
        Assert.NotEqual(first, agent.destination);
        Assert.Contains(agent.destination, checkpoints);
    }

    [Theory]
    [InlineData("Player1", "ScoreP1", 1f, 0f, "Player1 Wins!")]
    [InlineData("Player2", "ScoreP2", 0f, 1f, "Player2 Wins!")]
    public void GhostInAPlayersSphereTakesItsColourAndScoresForThatPlayer(string player, string score, float red, float blue, string result)
    {
        Host.Start("1");
        GameObject ghost = StillGhost("Ghost1");
        ghost.transform.position = Host.Find(player).transform.position;
        // 1.5 s inside the sphere is enough for the tint to settle. The 60 s step then ends the
        // round with a 1 to 0 score.
        Host.Step("1.5");
        Assert.Equal(new Color(red, 0f, blue, 1f), Tint(ghost));
        Assert.Equal("Score: 1", Label(score));
        Host.Step("60");
        Assert.Equal(result, Label("Message"));
    }

    [Fact]
    public void GhostLeavingBeforeItsBlendSettlesRevertsAndASettledOneKeepsItsTint()
    {
        Host.Start("1");
        GameObject early = StillGhost("Ghost1");
        GameObject settled = StillGhost("Ghost2");
        Vector3 sphere = Host.Find("Player1").transform.position;
        early.transform.position = sphere;
        // After 0.4 s the blend has begun but not settled. Moving the ghost far away must then
        // send it back to white, while the settled ghost keeps red even after it leaves.
        Host.Step("0.4");
        Assert.NotEqual(Color.white, Tint(early));
        early.transform.position = new Vector3(-20f, 0f, 0f);
        settled.transform.position = sphere;
        Host.Step("1.5");
        Assert.Equal(Color.white, Tint(early));
        Assert.Equal(Color.red, Tint(settled));
        settled.transform.position = new Vector3(-20f, 0f, 10f);
        Host.Step("1.5");
        Assert.Equal(Color.red, Tint(settled));
    }
}

public class MeshTests
{
    [Fact]
    public void HueCubeGivesEachCornerGroupItsOwnSaturatedHue45DegreesApart()
    {
        Host.Start("huecube");
        Host.Step("0.02");
        pb_Object cube = Object.FindObjectOfType<pb_Object>();
        Assert.Equal(8, cube.sharedIndices.Length);
        // Each of the eight shared-vertex groups must hold one colour with a maximum channel of 1
        // and a minimum of 0, and its hue must be i × 45°.
        for (int i = 0; i < 8; i++)
        {
            int[] group = cube.sharedIndices[i].array;
            Color c = cube.colors[group[0]];
            Assert.All(group, index => Assert.Equal(c, cube.colors[index]));
            Assert.Equal(1f, Math.Max(c.r, Math.Max(c.g, c.b)));
            Assert.Equal(0f, Math.Min(c.r, Math.Min(c.g, c.b)));
            // This is the usual RGB-to-hue formula for a colour whose maximum is 1 and minimum is
            // 0. Adding 360 and taking the remainder wraps negative results. For example, (0.5, 1,
            // 0) has g as its maximum and gives 60 × (2 + 0 − 0.5) = 90°, which is group 2.
            float hue = c.r == 1f ? 60f * (c.g - c.b) : c.g == 1f ? 60f * (2f + c.b - c.r) : 60f * (4f + c.r - c.g);
            Assert.Equal(i * 45f, (hue + 360f) % 360f, 3);
        }
        Assert.Equal(new Color(0.5f, 1f, 0f, 1f), cube.colors[cube.sharedIndices[2].array[0]]);
    }

    [Fact]
    public void HighlightColoursTheNearestFaceBlueAndTheOldOneWhiteAgain()
    {
        Host.Start("highlight");
        Host.Step("0.02");
        pb_Object plane = Object.FindObjectOfType<pb_Object>();
        Transform mover = Host.Find("Mover").transform;
        // Asserts that exactly one face has every distinct vertex blue, and returns that face.
        Func<pb_Face> blueFace = () => Assert.Single(plane.faces, f => f.distinctIndices.All(i => plane.colors[i] == Color.blue));
        pb_Face first = blueFace();
        // The blue face must be the one whose centre is closest to Mover.
        Assert.Same(plane.faces.OrderBy(f => Vector3.Distance(Host.Centre(plane, f), mover.position)).First(), first);
        // After ten seconds a different face must be blue, and the first face's vertices must be
        // white again.
        Host.Step("10");
        Assert.NotSame(first, blueFace());
        Assert.All(first.distinctIndices, i => Assert.Equal(Color.white, plane.colors[i]));
    }
}
