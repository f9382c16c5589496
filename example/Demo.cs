// The host's part: builds the scene in code, feeds it input lines and runs the frame loop.
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

var demo = new Demo();
for (int i = 0; i < 4; i++) Console.WriteLine($"panel vertex {i}: {Demo.Colour(demo.Quad, i)}");
for (string line; (line = Console.ReadLine()) != null;)
{
    // Each space-separated token is parsed with the invariant culture, so "0.5" reads the same on
    // any locale. A token that fails to parse becomes NaN, and the check below then rejects the
    // whole line. For example, "50 0 1 0 0 400 300" plays 50 frames with Vertical held at 1 and
    // the mouse at the screen centre.
    var n = line.Split(' ', StringSplitOptions.RemoveEmptyEntries).Select(s => float.TryParse(s, CultureInfo.InvariantCulture, out var f) ? f : float.NaN).ToArray();
    if (n.Length != 7 || n.Any(float.IsNaN)) { Console.WriteLine("expected: frames horizontal vertical fire1 jump mouseX mouseY"); continue; }
    Input.mousePosition = new(n[5], n[6], 0);
    // The frame count is truncated, so 2.9 plays 2 frames. Zero or a negative count plays none but
    // still sets the axes.
    Demo.Play((int)n[0], n[1], n[2], n[3], n[4]);
    Console.WriteLine(demo.Status());
}

public class Demo
{
    static readonly Vector3 One = new(1, 1, 1);
    public readonly GameObject Ground, Tank, Turret, Cam, Wall, Lone, Debris, Panel, Shell, Explosion, Force;
    public readonly VertexHelper Quad = NewQuad();
    public bool Merged => Wall.GetComponent<MeshRenderer>().enabled;

    public Demo()
    {
        // Engine keeps the scene in static lists, and each Demo (every test builds one) empties
        // them first. Without this, objects from an earlier Demo would keep getting frames and
        // contacts.
        Engine.Clear();
        // Naming layer 8 makes LayerMask.GetMask("Shootable") give 1 << 8 = 256; the ground and
        // wall go on that layer.
        LayerMask.names[8] = "Shootable";
        // The box is centred at y -0.5 with height 1, so its top face is at y 0.
        Ground = Make(null, new(0, -0.5f, 0), new(100, 1, 100), typeof(Collider));
        Tank = Make(null, new(0, 0.5f, 0), One, typeof(Rigidbody), typeof(Collider), typeof(PlayerMovement));
        var drive = Tank.GetComponent<PlayerMovement>();
        (Tank.tag, drive.PlayerSpeed, drive.RotationSpeed) = ("Player", 0.1f, 45);
        Turret = Make(Tank.transform, new(0, 0.75f, 0), One, typeof(PlayerFire), typeof(LineRenderer));
        Make(Turret.transform, new(0, 0, 1), One);
        Cam = Make(null, new(0, 6, -6), One, typeof(Camera), typeof(CameraFollow));
        var follow = Cam.GetComponent<CameraFollow>();
        (Cam.tag, Cam.transform.rotation, follow.CamTarget, follow.SmoothCam) = ("MainCamera", Quaternion.Euler(30, 0, 0), Tank.transform, 5);
        Wall = Make(null, new(0, 1, 8), new(6, 3, 2), typeof(Collider), typeof(MergeMesh));
        (Ground.layer, Wall.layer, Wall.GetComponent<Collider>().isTrigger) = (8, 8, true);
        // The bits of the index pick the corner: x = i % 2, y = i / 2 % 2, z = i / 4, then each is
        // shifted by -0.5. For example, i = 5 gives (0.5, -0.5, 0.5).
        var cube = new Mesh { vertices = Enumerable.Range(0, 8).Select(i => new Vector3(i % 2, i / 2 % 2, i / 4) - One * 0.5f).ToArray() };
        // The pieces form four columns by two rows in the wall's local space. Local x times the
        // wall's width 6 puts their centres at world x -1.5, -0.5, 0.5 and 1.5, and local y ±1/6
        // times height 3 gives world y 0.5 and 1.5. Each piece is a 1 by 1 by 1 box, and all of
        // them share one cube mesh.
        for (int i = 0; i < 8; i++)
            Piece(Make(Wall.transform, new((i % 4 - 1.5f) / 6, (i / 4 - 0.5f) / 3, 0), new(1 / 6f, 1 / 3f, 0.5f), typeof(MeshFilter), typeof(Collider), typeof(Rigidbody))).GetComponent<MeshFilter>().sharedMesh = cube;
        Lone = Piece(Make(null, new(10, 0.5f, 0), One, typeof(Collider)));
        Debris = Make(null, new(10, 6, 0), One, typeof(Collider), typeof(Rigidbody), typeof(DestroyFalling));
        Debris.GetComponent<Rigidbody>().velocity = new(0, -1, 0);
        // Explosion, Force and Shell are never activated, so they get no frames and serve only as
        // templates for Instantiate, whose copies are active.
        Explosion = Make(null, default, One * 2, typeof(Collider), typeof(ExplosionDestroy));
        Force = Make(null, default, One * 3, typeof(Collider), typeof(ExplosionDestroy));
        Force.GetComponent<ExplosionDestroy>().Destroyer = false;
        Shell = Make(null, default, One * 0.2f, typeof(Rigidbody), typeof(Collider), typeof(ProjectileCont));
        var shell = Shell.GetComponent<ProjectileCont>();
        (Shell.tag, shell.FirePower, shell.ExplosionObj, shell.ExplosionForce) = ("Bullet", 15, Explosion, Force);
        var fire = Turret.GetComponent<PlayerFire>();
        (fire.StartP, fire.MainGunProj) = (new(0, 0, 0.5f), Shell);
        Panel = Make(null, default, One, typeof(Gradient));
        var curve = Make(null, default, One, typeof(CurveTool)).GetComponent<CurveTool>();
        (curve.p0, curve.p1) = (new(0, 0, 0), new(0, 2, 8));
        foreach (var g in new[] { Ground, Tank, Cam, Wall, Lone, Debris, Panel, curve.gameObject }) g.SetActive(true);
        Panel.GetComponent<Gradient>().ModifyMesh(Quad);
    }

    // Built inactive, so that fields are set before Awake, as in a loaded scene.
    static GameObject Make(Transform parent, Vector3 position, Vector3 scale, params Type[] components)
    {
        var g = new GameObject();
        // A root stays inactive until the caller activates it. A child is marked active, but once
        // it is parented under an inactive root it is inactive in the hierarchy. Its components
        // therefore wake only when the root is activated, after every field has been set.
        g.SetActive(parent != null);
        g.transform.SetParent(parent, false);
        (g.transform.localPosition, g.transform.localScale) = (position, scale);
        foreach (var t in components) g.AddComponent(t);
        return g;
    }

    static GameObject Piece(GameObject g)
    {
        g.tag = "BuildingWall";
        return g;
    }

    public static VertexHelper NewQuad()
    {
        var quad = new VertexHelper();
        quad.AddUIVertexQuad(new[] { new Vector3(0, 0, 0), new(0, 100, 0), new(200, 100, 0), new(200, 0, 0) }.Select(p => new UIVertex { position = p }).ToArray());
        return quad;
    }

    public static Color32 Colour(VertexHelper quad, int i)
    {
        var vertex = new UIVertex();
        quad.PopulateUIVertex(ref vertex, i);
        return vertex.color;
    }

    /// <summary>
    /// All four axes are written on each call, so an axis that is not passed is released to 0. Each
    /// axis keeps its value for every frame of the call.
    /// </summary>
    public static void Play(int frames, float horizontal = 0, float vertical = 0, float fire = 0, float jump = 0)
    {
        (Input.axes["Horizontal"], Input.axes["Vertical"], Input.axes["Fire1"], Input.axes["Jump"]) = (horizontal, vertical, fire, jump);
        for (int i = 0; i < frames; i++) Engine.Frame();
    }

    /// <summary>
    /// Only components on objects active in the hierarchy are counted, so templates and destroyed
    /// objects are left out.
    /// </summary>
    public static int Count<T>() => GameObject.FindObjectsOfType<T>().Length;

    public string Status()
    {
        var aim = Turret.GetComponent<LineRenderer>();
        return $"tank {Tank.transform.position} facing {Tank.transform.forward} | camera {Cam.transform.position} | turret facing {Turret.transform.forward}"
            + $" | aim {(aim.enabled ? $"on {aim.GetPosition(0)} -> {aim.GetPosition(1)}" : "off")} | shells {Count<ProjectileCont>()}"
            + $" explosions {Count<ExplosionDestroy>()} | wall {(Merged ? "merged" : "in pieces")}, {Wall.transform.childCount} pieces"
            + $" | lone piece {(Lone == null ? "gone" : "standing")}";
    }
}
