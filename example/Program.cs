// The host's part, in place of Unity and the wallpaper's Android service: builds what the scene would
// hold with the real scripts, runs the frame loop and passes on the messages typed to it.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;

public class Wallpaper
{
    /// <summary>
    /// Nine animator states: a name longer than four characters (such as "aod2lock") is added with
    /// length 0.5 and tag "trans", while "aod", "lock" and "home" get length 1 and no tag. "aod" is
    /// added first, so it is current at start. State() maps the current state back to a name by
    /// searching this list.
    /// </summary>
    static readonly string[] stateNames = { "aod", "lock", "home", "aod2lock", "lock2aod", "aod2home", "home2aod", "lock2home", "home2lock" };
    public readonly List<GameObject> objects = new List<GameObject>();
    public GameObject camera;
    public CameraCtrl ctrl;
    public Animator anim;
    public GameObject canvas;
    public Text fpsText;

    /// <summary>
    /// Builds the scene on a phone screen of 1080 x 2340, with the engine's state as at launch.
    /// </summary>
    public static Wallpaper Build()
    {
        // These are static engine globals that outlive any one Wallpaper, so each Build resets
        // them to launch values. A second Build, as the tests do, does not inherit a previous
        // run's time scale, input or frame interval.
        Time.timeScale = 1;
        Time.deltaTime = 0;
        OnDemandRendering.renderFrameInterval = 1;
        Input.mouseButtons = new bool[3];
        Input.touches = new Touch[0];
        Screen.SetResolution(1080, 2340, true);

        Wallpaper w = new Wallpaper();
        GameObject mountain = w.Add("Mountain", null);
        MeshRenderer mountainMesh = w.Add("MountainMesh", mountain).AddComponent<MeshRenderer>();
        // State() reads these by index: 0 is "center" and 1 is "core".
        mountainMesh.sharedMaterials = new[] { new Material("center"), new Material("core") };
        MeshRenderer skyMesh = w.Add("Sky", null).AddComponent<MeshRenderer>();
        skyMesh.sharedMaterials = new[] { new Material("sky") };

        Transform[] clouds = new Transform[9];
        Color[] colors = new Color[9];
        Vector4[] intensities = new Vector4[9];
        int[] remap = new int[9];
        // Slices run 1 to 9 through remap. Colours move from blue to red in eighths, so i = 4
        // gives (0.5, 0.5, 0.5, 1). Each cloud holds a Drift and a HomePlay particle system, so at
        // most 18 can be playing.
        for (int i = 0; i < 9; i++)
        {
            GameObject cloud = w.Add("Cloud" + (i + 1), null);
            w.Add("Drift", cloud).AddComponent<ParticleSystem>();
            GameObject homePlay = w.Add("HomePlay", cloud);
            homePlay.tag = "HomePlay";
            homePlay.AddComponent<ParticleSystem>();
            clouds[i] = cloud.transform;
            colors[i] = new Color(i / 8f, 0.5f, 1 - i / 8f, 1);
            intensities[i] = new Vector4(i + 1, 0, 0, 1);
            remap[i] = i + 1;
        }

        Vector3 lookAt = new Vector3(0, 2, 0);
        w.camera = w.Add("Main Camera", null);
        w.camera.tag = "MainCamera";
        w.camera.transform.position = new Vector3(0, 2, -10);
        // The camera sits at (0, 2, -10) and the direction to lookAt is (0, 0, 10), so the forward
        // setter gives pitch 0 and yaw 0.
        w.camera.transform.forward = lookAt - w.camera.transform.position;
        w.camera.AddComponent<Camera>();
        w.anim = w.camera.AddComponent<Animator>();
        foreach (string s in stateNames)
            w.anim.AddState(s, s.Length > 4 ? 0.5f : 1, s.Length > 4 ? "trans" : "");
        w.ctrl = w.camera.AddComponent<CameraCtrl>();
        w.ctrl.mountain = mountain.transform;
        w.ctrl.mountainMesh = mountainMesh;
        w.ctrl.skyMesh = skyMesh;
        w.ctrl.clouds = clouds;
        w.ctrl.AOColor = colors;
        w.ctrl.AOIntensity = intensities;
        w.ctrl.timeRemap = remap;
        w.ctrl.forceRemap = 0;
        w.ctrl.maxRot = new Vector2(10, 0);
        w.ctrl.rotValue = 1;
        w.ctrl.lookAt = lookAt;

        w.canvas = w.Add("Canvas", null);
        w.canvas.AddComponent<HideUI>();
        GameObject fps = w.Add("FPS", w.canvas);
        w.fpsText = fps.AddComponent<Text>();
        fps.AddComponent<ShowFPS>();
        w.Add("Button", w.canvas);
        w.Add("Clock", w.canvas);
        w.Add("Date", w.canvas);
        return w;
    }

    /// <summary>
    /// Only objects made here receive Start, Update and LateUpdate. They receive them in creation
    /// order, so a parent always gets them before its children.
    /// </summary>
    GameObject Add(string name, GameObject parent)
    {
        GameObject o = new GameObject(name);
        if (parent != null)
            o.transform.SetParent(parent.transform);
        objects.Add(o);
        return o;
    }

    public void Start()
    {
        foreach (GameObject o in objects)
            o.SendMessage("Start");
    }

    /// <summary>
    /// One frame as Unity runs it: Update on every object, the animator, then LateUpdate.
    /// </summary>
    public void Frame()
    {
        // At 60 frames a second and timeScale 1, this gives about 0.0167. A timeScale of 0 stops
        // the animator, which advances by deltaTime times speed over the state's length.
        Time.deltaTime = 1f / Application.targetFrameRate * Time.timeScale;
        foreach (GameObject o in objects)
            o.SendMessage("Update");
        // The animator runs between the two passes, so LateUpdate sees the state as advanced in
        // this frame.
        anim.Update(Time.deltaTime);
        foreach (GameObject o in objects)
            o.SendMessage("LateUpdate");
    }

    public void Run(float seconds)
    {
        // The frame count is seconds times targetFrameRate, rounded. At 30, Run(1) calls Frame 30
        // times. A count of zero or below runs no frames.
        for (int i = (int)Math.Round(seconds * Application.targetFrameRate); i > 0; i--)
            Frame();
    }

    /// <summary>
    /// A line as the wallpaper service sends it, or the touch screen's `drag DX` and `click`.
    /// </summary>
    public void Take(string line)
    {
        // "click" goes to the canvas scripts' ButtonClic. The number after "drag " is parsed with
        // the invariant culture, so "drag -12.5" works in a comma locale. Any other line is passed
        // as the value to the camera scripts' Message. A parse failure throws to Main.
        if (line == "click")
            canvas.SendMessage("ButtonClic");
        else if (line.StartsWith("drag "))
            Drag(float.Parse(line.Substring(5), CultureInfo.InvariantCulture));
        else
            camera.SendMessage("Message", line);
    }

    /// <summary>
    /// Holds the first mouse button at the screen's centre and moves it dx pixels over four frames.
    /// </summary>
    void Drag(float dx)
    {
        // The first frame shows a press that has not moved yet. Each of the next four frames adds
        // a quarter of dx: with dx = 200, x goes 540, 590, 640, 690, 740.
        Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
        Input.mouseButtons[0] = true;
        Frame();
        for (int i = 0; i < 4; i++)
        {
            Input.mousePosition.x += dx / 4;
            Frame();
        }
        // The button is released without a frame, so the next frame run by Run sees it already up.
        Input.mouseButtons[0] = false;
    }

    public string State()
    {
        AnimatorStateInfo info = anim.GetCurrentAnimatorStateInfo(0);
        int playing = 0;
        foreach (Transform cloud in ctrl.clouds)
        {
            foreach (ParticleSystem p in cloud.GetComponentsInChildren<ParticleSystem>())
                playing += p.isPlaying ? 1 : 0;
        }
        string ui = "";
        // There is one digit per canvas child in order FPS, Button, Clock, Date, so "1011" means
        // Button is hidden.
        for (int i = 0; i < canvas.transform.childCount; i++)
            ui += canvas.transform.GetChild(i).gameObject.activeSelf ? "1" : "0";
        Material[] mountainMtl = ctrl.mountainMesh.sharedMaterials;
        return "view=" + ctrl.curState
            + " anim=" + Array.Find(stateNames, info.IsName) + " normalizedTime=" + F(info.normalizedTime)
            + " renderFrameInterval=" + OnDemandRendering.renderFrameInterval
            + " targetFrameRate=" + Application.targetFrameRate
            + " slice=" + ctrl.curTimeSlice + " _FadeIn=" + F(Shader.GetGlobalFloat("_FadeIn"))
            + " center=" + Tex(mountainMtl[0]) + " core=" + Tex(mountainMtl[1]) + " sky=" + Tex(ctrl.skyMesh.sharedMaterials[0])
            + " mountainYaw=" + F(ctrl.mountain.localEulerAngles.y) + " mountainHeight=" + F(ctrl.mountain.position.y)
            + " cameraYaw=" + F(camera.transform.localEulerAngles.y)
            + " screen=" + Screen.width + "x" + Screen.height + " timeScale=" + F(Time.timeScale)
            + " particlesPlaying=" + playing + " fpsText=\"" + fpsText.text + "\" canvasActive=" + ui;
    }

    static string Tex(Material m)
    {
        Texture t = m.GetTexture("_MainTex");
        // Only the part after the last '/' is kept, so "a/b/c" gives "c". A material with no
        // _MainTex gives "none".
        return t ? t.name.Substring(t.name.LastIndexOf('/') + 1) : "none";
    }

    static string F(float v)
    {
        // This gives at most three decimals in the invariant culture: 0.5 gives "0.5", 1/3 gives
        // "0.333" and 2 gives "2".
        return v.ToString("0.###", CultureInfo.InvariantCulture);
    }
}

public static class Program
{
    /// <summary>
    /// Starts the wallpaper, shows its state after one second, then takes a line at a time from
    /// standard input and shows the state one second after each.
    /// </summary>
    public static void Main()
    {
        Wallpaper w = Wallpaper.Build();
        w.Start();
        w.Run(1);
        Console.WriteLine("start: " + w.State());
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            try
            {
                // A failing line stops only its own handling. A second is still run and the state
                // printed, as for any other line.
                w.Take(line);
            }
            catch (Exception e)
            {
                // Unity logs an exception from a message and goes on.
                Console.WriteLine(e.GetType().FullName + ": " + e.Message);
            }
            w.Run(1);
            Console.WriteLine(line + ": " + w.State());
        }
    }
}
