/*
 * Builds a fresh demo scene for each test and drives it frame by frame through Demo.Play, the
 * Input statics and direct changes to positions and velocities. The tests then assert on
 * positions, counts and flags. Engine and Input hold static state shared by every test, so
 * parallel runs are turned off.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test plays the example's scene; building it clears the scene first.
public class JobTests
{
    readonly Demo d = new();
    /// <summary>
    /// Vector3.ToString rounds each axis to two decimals, so 4.386 and 4.394 both match 4.39.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual) => Assert.Equal(expected.ToString(), actual.ToString());
    void MoveTank(float z) { d.Tank.transform.position = new(0, 0.5f, z); Demo.Play(1); }
    /// <summary>
    /// Mouse x 400 is the centre column of the screen. This helper plays one frame with Fire1 fully
    /// held, then one frame with every axis released.
    /// </summary>
    static void AimAndRelease(float mouseY) { Input.mousePosition = new(400, mouseY, 0); Demo.Play(1, fire: 1); Demo.Play(1); }

    [Fact]
    public void CameraKeepsItsStartOffsetAndClosesAFractionEachStep()
    {
        Demo.Play(1);
        d.Tank.transform.position = new(10, 0.5f, 0);
        Demo.Play(1);
        // An x of 1 is a tenth of the tank's 10-unit move, the same as SmoothCam 5 times deltaTime
        // 0.02.
        Near(new(1, 6, -6), d.Cam.transform.position);
    }

    [Fact]
    public void TankTurnsAndIsPushedOnlyWhileVerticalIsHeld()
    {
        var body = d.Tank.GetComponent<Rigidbody>();
        Demo.Play(1, horizontal: 1);
        Assert.True(d.Tank.transform.forward.x == 0 && body.velocity.z == 0);
        Demo.Play(1, horizontal: 1, vertical: 1);
        // 0.9 degrees is RotationSpeed 45 times deltaTime 0.02.
        Assert.Equal(0.9f, MathF.Asin(d.Tank.transform.forward.x) * 180 / MathF.PI, 3);
        Assert.Equal(0.04f, body.velocity.z, 4);
    }

    [Fact]
    public void RammedWallPieceIsRemovedAndOtherObjectsStay()
    {
        // The tank box then spans y -0.3 to 0.7 and z 0.1 to 1.1, which overlaps both the lone
        // piece and the ground, so only the tagged piece is expected to go.
        d.Tank.transform.position = new(10, 0.2f, 0.6f);
        Demo.Play(1);
        Assert.True(d.Lone == null && d.Ground != null);
    }

    [Fact]
    public void FullyHeldFireAimsTheLineAndEasesTheTurretToTheHit()
    {
        var line = d.Turret.GetComponent<LineRenderer>();
        Input.mousePosition = new(400, 300, 0);
        Demo.Play(1, fire: 0.5f);
        Assert.False(line.enabled);
        Demo.Play(1, fire: 1);
        Assert.True(line.enabled);
        Near(new(0, 0, 0.5f), line.GetPosition(0));
        Near(new(0, -1.25f, 4.39f), line.GetPosition(1));
        Assert.InRange(d.Turret.transform.forward.y, -0.2f, -0.01f);
    }

    [Fact]
    public void ReleaseAfterAimingFiresOneShellFromTheMuzzle()
    {
        // At y 600 the ray leaves 30 degrees above the camera's forward, which Euler(30, 0, 0)
        // tips 30 degrees down. The ray therefore runs level and meets no Shootable box.
        AimAndRelease(600);
        Assert.Equal(0, Demo.Count<ProjectileCont>());
        AimAndRelease(300);
        var shell = Assert.Single(GameObject.FindObjectsOfType<ProjectileCont>()).transform;
        Near(d.Turret.transform.GetChild(0).position + d.Turret.transform.forward * 0.3f, shell.position);
    }

    [Fact]
    public void ShellOnTwoPiecesExplodesOnceAndAShellThatHitsNothingRunsOutOfFuel()
    {
        Demo.Play(1);
        // x 0 is where the two middle bottom-row pieces meet, with centres at x -0.5 and 0.5 and
        // each 1 wide, so the 0.2 box lies across both.
        GameObject.Instantiate(d.Shell, new(0, 0.5f, 6.45f), Quaternion.identity);
        var stray = GameObject.Instantiate(d.Shell, new(0, 5, 0), Quaternion.Euler(-90, 0, 0));
        Demo.Play(4);
        var blasts = GameObject.FindObjectsOfType<ExplosionDestroy>();
        Assert.Equal(new[] { true, false }, blasts.Select(b => b.Destroyer));
        Near(new(0, 0.5f, 7.65f), blasts[0].transform.position);
        // Together with the four frames above, this makes 100 frames, or 2 seconds at 0.02. The
        // stray shell must still exist now and be gone one frame later.
        Demo.Play(96);
        Assert.True(Demo.Count<ProjectileCont>() == 1 && stray != null);
        Demo.Play(1);
        Assert.True(stray == null);
    }

    [Fact]
    public void ExplosionRemovesTouchedPiecesOnlyWhenDestroyerAndThenItself()
    {
        var force = GameObject.Instantiate(d.Force, d.Lone.transform.position, Quaternion.identity);
        Demo.Play(1);
        Assert.True(d.Lone != null);
        var blast = GameObject.Instantiate(d.Explosion, d.Lone.transform.position, Quaternion.identity);
        Demo.Play(1);
        Assert.True(d.Lone == null && d.Ground != null && blast != null);
        Demo.Play(16);
        Assert.True(blast == null && force == null);
    }

    [Fact]
    public void FallingDebrisRemovesTheWallPieceItStrikes()
    {
        // The debris base starts at y 1.1, 0.1 above the lone piece's top, and sinks 0.02 per
        // frame, so they overlap from about the sixth frame.
        d.Debris.transform.position = new(10, 1.6f, 0);
        Demo.Play(60);
        Assert.True(d.Lone == null && d.Ground != null);
    }

    [Fact]
    public void WallMergesAtStartBreaksOnEntryAndMergesOnExitOnceAsleepOrOnJump()
    {
        var bodies = d.Wall.transform.GetComponentsInChildren<Rigidbody>();
        Demo.Play(1);
        var vertices = d.Wall.GetComponent<MeshFilter>().mesh.vertices;
        // The 64 vertices are the 8 corners of each of the 8 pieces. The largest x, 0.25 + 1/12 =
        // 1/3, shows they are in the wall's local space.
        Assert.True(d.Merged && vertices.Length == 64 && !bodies[0].gameObject.activeSelf);
        Assert.Equal(1 / 3f, vertices.Max(v => v.x), 4);
        MoveTank(6.8f);
        Assert.True(!d.Merged && bodies[0].gameObject.activeSelf);
        bodies[0].velocity = bodies[1].velocity = Vector3.forward;
        MoveTank(0);
        Assert.True(d.Merged);
        foreach (var body in bodies) body.velocity = new(0, 0, 0.1f);
        MoveTank(6.8f);
        MoveTank(0);
        Assert.False(d.Merged);
        GameObject.Destroy(bodies[0].gameObject);
        Demo.Play(1, jump: 1);
        Assert.True(d.Merged);
        MoveTank(6.8f);
        Assert.False(d.Merged);
        foreach (var body in bodies) body.velocity = default;
        Demo.Play(1);
        Assert.True(d.Merged);
    }

    [Fact]
    public void GradientBlendsBottomToTopUnlessInactiveOrEmpty()
    {
        // Vertices 0 and 3 form the bottom edge, and vertices 1 and 2 the top.
        Assert.Equal(new byte[] { 0, 255, 255, 0 }, Enumerable.Range(0, 4).Select(i => Demo.Colour(d.Quad, i).r));
        var (gradient, quad) = (d.Panel.GetComponent<Gradient>(), Demo.NewQuad());
        gradient.enabled = false;
        gradient.ModifyMesh(quad);
        Assert.Equal(0, Demo.Colour(quad, 1).r);
        gradient.enabled = true;
        gradient.ModifyMesh(new VertexHelper());
        gradient.GradContrast = 0.5f;
        gradient.ModifyMesh(quad);
        // 127 is half of 255, rounded down.
        Assert.Equal(127, Demo.Colour(quad, 1).r);
    }
}
