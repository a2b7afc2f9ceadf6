/*
 * Drives the camera and a mountain-and-sky scene. Each frame it turns mouse or first-touch drags
 * into a clamped camera yaw, eases the mountain's yaw and height toward targets, picks an
 * on-demand render interval from animator transitions and the saved refresh rate, and advances a
 * time-of-day slice that crossfades textures and switches cloud particle groups. Outside control
 * arrives as strings through Message, which switches among the AOD, LOCK and HOME animator states
 * and sets offsets, refresh rate, time scale, resolution and sun times. Start must run first
 * because it caches the animator, the mountain's base pose and the shared material arrays that
 * every later step indexes. TimeChange loads new textures into the "_MainTex2" slots and starts
 * fadeTimer, and UpdateTime advances that timer and promotes the textures once it passes 1.
 */
using System;
using System.Globalization;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// Needs an Animator on the same GameObject, plus the mountain, mountainMesh, skyMesh and clouds
/// references set in the inspector, because Start and Update use them without null checks.
/// </summary>
public class CameraCtrl : MonoBehaviour
{
    Animator anim;
    public bool AutoFrameRate = true;
    /// <summary>
    /// Render interval used during animator transitions, after a state switch and after an AOD
    /// offset; 1 renders every frame.
    /// </summary>
    public int startRate = 1;
    Material[] mountainMtl;
    Material[] skyMtl;
    /// <summary>
    /// Only x is read, as the symmetric drag-yaw limit in degrees, so yaw stays within -maxRot.x to
    /// +maxRot.x.
    /// </summary>
    public Vector2 maxRot = Vector2.zero;
    public float transTime = 0.2f;
    /// <summary>
    /// Fraction of the remaining gap to tgtRot that curRot covers per second of game time.
    /// </summary>
    public float speed = 1;
    public float maxYaw = 10;
    public enum State { AOD, LOCK, HOME };
    public float curRot;
    /// <summary>
    /// Set by DeskChange from "Offset_" messages; curRot chases it and Lerp clamps it to 0..1 when
    /// it is turned into yaw.
    /// </summary>
    public float tgtRot;
    public Vector3 mountainOrg = Vector3.zero;
    public Vector3 orgrot = Vector3.zero;
    /// <summary>
    /// Blend weight from the mountain's original rotation (0) to the offset rotation (1).
    /// </summary>
    public float rotValue;
    public Transform mountain;
    /// <summary>
    /// Clamped to 0..1 and published each frame as the global shader float "_State".
    /// </summary>
    public float darkState = 0;
    public float stateValue;
    public Vector3 lookAt = Vector3.zero;
    Vector2 orgscreen = Vector2.zero;

    /// <summary>
    /// Both times are seconds since local midnight: 21600 is 06:00 and 64800 is 18:00.
    /// </summary>
    public int sunriseTime = 21600;
    public int sunsetTime = 64800;
    public int[] sliceSet;
    [NonSerialized]
    public int curTimeSlice;
    public MeshRenderer mountainMesh;
    public MeshRenderer skyMesh;
    /// <summary>
    /// Maps a one-based slice to the numeric suffix of the "Textures/center", "core" and "sky"
    /// resources.
    /// </summary>
    public int[] timeRemap;
    /// <summary>
    /// 0 means no fade is running; TimeChange sets it above 0 to start one, and UpdateTime raises
    /// it to 1 and then resets it to 0.
    /// </summary>
    float fadeTimer=0;

    public Color[] AOColor;
    /// <summary>
    /// Indexed by slice - 1, so these arrays need an entry for every slice that can occur, up to 9.
    /// </summary>
    public Vector4[] AOIntensity;
    public Transform[] clouds;
    [NonSerialized]
    public string javaClass = null;
    /// <summary>
    /// Zero means no drag is in progress, so the next pressed frame only records a position.
    /// </summary>
    Vector2 prevPos = Vector2.zero;

    /// <summary>
    /// Frame countdown of idle time; once it reaches 0 with saverate above 60, Update drops
    /// rendering to every third frame.
    /// </summary>
    public int goStop = 5;
    public bool autoTime = true;
    /// <summary>
    /// When 1 or more, it replaces the computed slice. With the default 4, every TimeChange uses
    /// slice 4 and timeRemap[3] whatever the clock or ForceTime says.
    /// </summary>
    public int forceRemap = 4;

    Vector3 lookatoffset = Vector3.zero;
    float targetheight;
    float curheight;
    /// <summary>
    /// 0 applies curheight in full and 1 cancels it, through Lerp(curheight, 0, value).
    /// </summary>
    public float targetheightvalue=0;
    /// <summary>
    /// Copied into heightSpeed at the end of each height step, so a faster speed set by AODOffsetTo
    /// lasts for only one step.
    /// </summary>
    public float targetheightSpeed = 3;
    [NonSerialized]
    public State curState = State.AOD;
    [NonSerialized]
    public State prevState = State.AOD;
    float heightSpeed=0;
    public float resScale = 1;
    /// <summary>
    /// swidth and sheight hold the screen size seen at Start. sswidth and ssheight hold the
    /// reference system size that SetSystemRes replaces; their ratio rescales AOD offsets.
    /// </summary>
    float swidth;
    float sheight;
    float sswidth;
    float ssheight;

    [NonSerialized]
    public int saverate;
    void Start()
    {
        // Sets saverate to 120 before anything reads it, so idle throttling is enabled from the
        // first frame.
        SetRefresh(120);
        // The screen size is captured before SetResolution scales it. Later scale changes are then
        // computed from this base and do not compound.
        sswidth = swidth = Screen.width;
        ssheight = sheight = Screen.height;
        SetResolution( resScale );
        if (AutoFrameRate) OnDemandRendering.renderFrameInterval = startRate;
        anim = GetComponent<Animator>();
        // Update rebuilds the mountain's rotation and position from these base values every frame,
        // so other writes to that transform are overwritten.
        orgrot = mountain.localEulerAngles;
        mountainOrg = mountain.position;
        // Edits go to the shared material assets, so they reach every renderer using them. The
        // mountain needs at least two materials and the sky at least one, since indices 0 and 1
        // are used.
        mountainMtl = mountainMesh.sharedMaterials;
        skyMtl = skyMesh.sharedMaterials;
    }
    /// <summary>
    /// Returns the seconds since local midnight plus offset, wrapped at one day: 23:59:30 with an
    /// offset of 60 gives (86370 + 60) % 86400 = 30. An offset that makes the sum negative yields a
    /// negative result, because C# keeps the sign in %.
    /// </summary>
    public int getTime(int offset)
    {
        DateTime d = DateTime.Now;
        
        int h = d.Hour;  
        int m = d.Minute;  
        int s = d.Second;  

        return ((h * 3600) + (m * 60) + s + offset) % 86400;
    }
    //判断时间段
    public int getTimeSlice()
    {
        // With the default times the slices are: 1 for 18000–21599, 2 for 21600–28799, 3 for
        // 28800–43199, 4 for 43200–61199, 5 for 61200–64799, 6 for 64800–67199, 7 for 67200–69599,
        // 8 for 69600–71999, and 9 for the rest, including midnight to 17999. The tests run in
        // order, so when the sun times sit close together an earlier range wins any overlap.
        int tm = getTime(0);
        //黎明
        if (tm >= sunriseTime - 60 * 60 && tm < sunriseTime)
        {
            return 1;
        }
        //日出
        if (tm >= sunriseTime && tm < sunriseTime + 60 * 60 * 2)
        {
            return 2;
        }
        //上午
        if (tm >= sunriseTime + 60 * 60 * 2 && tm < (sunriseTime + sunsetTime) / 2)
        {
            return 3;
        }
        //下午
        if (tm >= (sunriseTime + sunsetTime) / 2 && tm < sunsetTime - 60 * 60)
        {
            return 4;
        }
        //日落
        if (tm >= sunsetTime - 3600 && tm < sunsetTime)
        {
            return 5;
        }
        //日落后
        if (tm >= sunsetTime && tm < sunsetTime + 60 * 40)
        {
            return 6;
        }
        //晚间
        if (tm >= sunsetTime + 60 * 40 && tm < sunsetTime + 60 * 80)
        {
            return 7;
        }
        //夜间
        if (tm >= sunsetTime + 60 * 80 && tm < sunsetTime + 60 * 120)
        {
            return 8;
        }
        //午夜
        return 9;
    }
    void ForceTime(int ti)
    {
        // Turning off autoTime makes UpdateTime keep curTimeSlice from then on. The change is
        // applied only when no fade is running; otherwise only the freeze takes effect.
        autoTime = false;
        if (fadeTimer == 0)
        {
            TimeChange(ref ti);
        }
    }
    void UpdateTime()
    {
        // Runs once per frame from the end of Update. TimeChange is called every frame, but it
        // does work only when the slice differs.
        int ti = curTimeSlice;
        if (autoTime)
        {
             ti = getTimeSlice();
        }
        TimeChange(ref ti);
        // This test runs after TimeChange, so a fade started this frame begins advancing at once:
        // at 60 fps, about 60 frames pass before the timer reaches 1.
        if (fadeTimer > 0 && fadeTimer < 1.0f)
        {
            fadeTimer += Time.deltaTime;
            if (fadeTimer >= 1.0f)
            {
                // At the end of the fade the incoming texture becomes the main one and the source
                // and target contour and intensity are made equal, so the shader blend stays put.
                // Here ti is the value TimeChange wrote back, which may be forceRemap.
                fadeTimer = 0;
                Texture tmp = mountainMtl[0].GetTexture("_MainTex2");
                mountainMtl[0].SetTexture("_MainTex",tmp);
                mountainMtl[0].SetTexture("_MainTex2", null);
                mountainMtl[0].SetColor("_ColorContour", AOColor[ti - 1]);
                mountainMtl[0].SetColor("_ColorContourTo", AOColor[ti - 1]);
                mountainMtl[0].SetVector("_Intensity", AOIntensity[ti - 1]);
                mountainMtl[0].SetVector("_IntensityTo", AOIntensity[ti - 1]);

                tmp = mountainMtl[1].GetTexture("_MainTex2");
                mountainMtl[1].SetTexture("_MainTex", tmp);
                mountainMtl[1].SetTexture("_MainTex2", null);
                mountainMtl[1].SetColor("_ColorContour", AOColor[ti - 1]);
                mountainMtl[1].SetColor("_ColorContourTo", AOColor[ti - 1]);
                mountainMtl[1].SetVector("_Intensity", AOIntensity[ti - 1]);
                mountainMtl[1].SetVector("_IntensityTo", AOIntensity[ti - 1]);

                tmp = skyMtl[0].GetTexture("_MainTex2");
                skyMtl[0].SetTexture("_MainTex", tmp);
                skyMtl[0].SetTexture("_MainTex2", null);

                // Frees the textures that the promotion just replaced.
                Resources.UnloadUnusedAssets();
            }
            // Also publishes the 0 left after a finished fade.
            Shader.SetGlobalFloat("_FadeIn", fadeTimer);
        }
    }

    void CloudOnOff()
    {
        // Toggles each particle system in the current slice's cloud group: playing ones are
        // stopped and cleared, stopped ones are played. Slices without a valid group are ignored.
        if (curTimeSlice > 0 && curTimeSlice <= clouds.Length && clouds[curTimeSlice-1] != null)
        {
            ParticleSystem[] parts = clouds[curTimeSlice - 1].GetComponentsInChildren<ParticleSystem>();
            for (int j = 0; j < parts.Length; j++)
            {
                if (parts[j].isPlaying)
                {
                    parts[j].Stop();
                    parts[j].Clear();
                }
                else
                {
                    parts[j].Play();
                }
            }
        }
    }
    void TimeChange(ref int ti )
    {
        // ti is passed by ref so the caller sees the slice chosen here, including a forceRemap
        // override.
        int remapti = ti;
        if (forceRemap >= 1)
        {
            remapti = timeRemap[forceRemap - 1];
            ti = forceRemap;
        }
        else
        {
            remapti = timeRemap[ti - 1];
        }
        // A change restarts fadeTimer even while a fade is running; ForceTime avoids that by
        // checking fadeTimer first.
        if (ti != curTimeSlice )
        {
            if (curTimeSlice > 0 && curTimeSlice <= clouds.Length && clouds[curTimeSlice-1] != null)
            {
                ParticleSystem[] parts = clouds[curTimeSlice - 1].GetComponentsInChildren<ParticleSystem>();
                for (int j = 0; j < parts.Length; j++)
                {
                    parts[j].Stop();
                    parts[j].Clear();
                }
            }
            curTimeSlice = ti;
            // ti is at least 1 here, because timeRemap[ti - 1] or forceRemap would already have
            // failed for 0. Only the upper bound needs checking.
            if (ti <= clouds.Length && clouds[ti-1] != null)
            {
                ParticleSystem[] parts = clouds[ti-1].GetComponentsInChildren<ParticleSystem>();
                for (int j = 0; j < parts.Length; j++)
                {
                    // Particles tagged "HomePlay" start only in the HOME state, matching what
                    // switchTo does when entering and leaving HOME.
                    if (parts[j].gameObject.tag != "HomePlay" || curState==State.HOME)
                    {
                        parts[j].Play();
                    }
                }
            }

            // A remapti of 3 loads "Textures/center3". When a texture is missing, that material
            // keeps its previous "_MainTex2" and target colours.
            Texture t = (Texture)Resources.Load("Textures/center" + remapti);
            if (t)
            {
                mountainMtl[0].SetTexture("_MainTex2", t);
                mountainMtl[0].SetColor("_ColorContourTo", AOColor[ti - 1]);
                mountainMtl[0].SetVector("_IntensityTo", AOIntensity[ti-1]);
            }
            t = (Texture)Resources.Load("Textures/core" + remapti);
            if (t)
            {
                mountainMtl[1].SetTexture("_MainTex2", t);
                mountainMtl[1].SetColor("_ColorContourTo", AOColor[ti - 1]);
                mountainMtl[1].SetVector("_IntensityTo", AOIntensity[ti - 1]);
            }
            t = (Texture)Resources.Load("Textures/sky" + remapti);
            if (t)
            {
                skyMtl[0].SetTexture("_MainTex2", t);
            }
            // A value above 0 marks the fade as running for UpdateTime.
            fadeTimer=Time.deltaTime;
        }
    }
    void Update()
    {
        //rot
        Vector3 tmp = transform.localEulerAngles;
        // localEulerAngles reports 0..360, so the yaw is mapped to -180..180 before the symmetric
        // clamp.
        if (tmp.y > 180)
            tmp.y -= 360;
        // Mouse input takes priority over touch. A horizontal drag of 100 pixels adds 1 degree of
        // yaw, clamped to ±maxRot.x.
        if (Input.GetMouseButton(0))
        {
            if (prevPos.sqrMagnitude != 0)
            {
                Vector2 cur = Input.mousePosition;
                Vector2 offset = cur - prevPos;
                tmp.y += offset.x * 0.01f;
                if (tmp.y > maxRot.x)
                    tmp.y = maxRot.x;
                else if (tmp.y < -maxRot.x)
                    tmp.y = -maxRot.x;
                transform.localEulerAngles = tmp;
                prevPos = cur;
            }
            else
                prevPos = Input.mousePosition;
        }
        else if ( Input.touchCount > 0 )
        {
            if (prevPos.sqrMagnitude != 0)
            {
                Vector2 cur = Input.touches[0].position;
                Vector2 offset = cur - prevPos;
                tmp.y += offset.x * 0.01f;
                if (tmp.y > maxRot.x)
                    tmp.y = maxRot.x;
                else if (tmp.y < -maxRot.x)
                    tmp.y = -maxRot.x;
                transform.localEulerAngles = tmp;
                prevPos = cur;
            }
            else
                prevPos = Input.touches[0].position;
        }
        else
            prevPos = Vector2.zero;
        // curRot covers speed * deltaTime of the remaining gap: with speed 1, dt 0.016 and a gap
        // of 0.5, it moves 0.008. The yaw offset is added only while curRot and tgtRot still
        // differ.
        Vector3 org = orgrot;
        if (tgtRot != curRot)
        {
            curRot += (tgtRot - curRot) * speed * Time.deltaTime;
            org.y += Mathf.Lerp(0, maxYaw, curRot);
        }
        mountain.localEulerAngles = Vector3.Lerp(orgrot, org, rotValue);
        Shader.SetGlobalFloat("_State", Mathf.Clamp01(darkState));
        // Frame-rate policy. During a "trans"-tagged animator state that has not finished, or one
        // about to start, it renders at startRate. While the desk offset is easing, it uses
        // intervals 2, 3 and 1 for saverates 90, 120 and 60 (45, 40 and 60 rendered fps).
        // Otherwise it counts goStop down and then uses an interval of 3.
        if ( (anim.GetCurrentAnimatorStateInfo(0).IsTag("trans") && anim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1) 
            || anim.GetNextAnimatorStateInfo(0).IsTag("trans"))
        {
            goStop = 5;
            if (AutoFrameRate)
            {
                if (OnDemandRendering.renderFrameInterval != startRate)
                {
                    OnDemandRendering.renderFrameInterval = startRate;
                    // anim.speed goes back to 1 here only when the interval had to change. A
                    // freeze set by AODOffsetTo can therefore outlast this branch.
                    anim.speed = 1;
                }
            }
        }
        else if ( DeskChanging() )
        {
            goStop = 5;
            if (AutoFrameRate)
            {
                if (OnDemandRendering.renderFrameInterval != 2 && saverate == 90 )
                {
                    OnDemandRendering.renderFrameInterval = 2;
                }
                else if (OnDemandRendering.renderFrameInterval != 3 && saverate == 120 )
                {
                    OnDemandRendering.renderFrameInterval = 3;
                }
                else if (OnDemandRendering.renderFrameInterval != 1 && saverate == 60 )
                {
                    OnDemandRendering.renderFrameInterval = 1;
                }
                anim.speed = 1;
            }
        }
        else
        {
            // When saverate is 60 or less, goStop keeps falling below 0, because the reset to 0
            // happens only inside the throttling test.
            goStop--;
            if (AutoFrameRate)
            {
                if ( anim.GetCurrentAnimatorStateInfo(0).normalizedTime > 1 ||
                    !anim.GetCurrentAnimatorStateInfo(0).IsTag("trans") )
                {
                    if (saverate > 60 && goStop <= 0)
                    {
                        goStop = 0;
                        OnDemandRendering.renderFrameInterval = 3;
                    }
                }
            }
        }

        //height
        if( targetheight > curheight)
        {
            curheight+=Time.deltaTime*Mathf.Abs(targetheight-curheight)*heightSpeed;
            if (curheight > targetheight )
            {
                curheight = targetheight;
            }
        }
        else if (targetheight < curheight)
        {
            curheight -= Time.deltaTime * Mathf.Abs(targetheight-curheight) * heightSpeed;
            if (curheight < targetheight)
            {
                curheight = targetheight;
            }
        }
        // Restores the normal speed after AODOffsetTo's snap; the step above has already used the
        // faster value.
        if (heightSpeed != targetheightSpeed){
            heightSpeed = targetheightSpeed;
             
        }
        // The height offset is purely vertical and is added to the cached base position, not to
        // the current one.
        lookatoffset = Vector3.up * Mathf.Lerp(curheight,0,targetheightvalue);
        mountain.position = mountainOrg + lookatoffset;
        // The time-of-day update runs last, after input, rotation and the render-interval choice.
        UpdateTime();
    }
    void LateUpdate()
    {
        // Runs after Update and animation, so the camera aims at lookAt from wherever the animator
        // left it.
        Vector3 dir = lookAt - transform.position;
        transform.forward = dir.normalized;
    }
    public void Message(string op)
    {
        // Exact matches are tested first and substring matches after, in order. "AODOffset" must
        // come before "Offset", and "SunTime" before "Time", because the later substrings also
        // match the longer names.
        if (op == "Lock")
        {
            switchTo(1);
        }
        else if (op == "Desk")
        {
            // "Desk" selects HOME; the substate only matters when the target is AOD.
            switchTo(2);
        }
        else if (op == "AOD")
        {
            switchTo(0);
        }
        else if (op == "AOD_0")
        {
            switchTo(0, 0);
        }
        else if (op == "AOD_1")
        {
            switchTo(0, 1);
        }
        else if (op == "AOD_2")
        {
            switchTo(0, 2);
        }
        else if (op == "MsgIn")
        {
            switchTo(1, 1);
        }
        else if (op == "MsgOut")
        {
            switchTo(1, 1);
        }
        else if (op == "ForceAOD")
        {
            switchTo(0, 1, true);
        }
        else if (op == "ForceAOD_0")
        {
            switchTo(0, 0, true);
        }
        else if (op == "ForceAOD_1")
        {
            switchTo(0, 1, true);
        }
        else if (op == "ForceAOD_2")
        {
            switchTo(0, 2, true);
        }
        else if (op == "ForceLock")
        {
            switchTo(1, 0, true);
        }
        else if (op == "ForceLand")
        {
            switchTo(2, 0, true);
        }
        else if( !( op == "ZoomIn" || op == "ZoomOut" || op == "LoadAll"))
        {
            // Any other text containing "Land" does nothing, because this test comes before all
            // the others.
            if (op.IndexOf("Land") >= 0)
            {
            }
            else if (op.IndexOf("BindClass") >= 0)
            {
                // IndexOf returns -1 when there is no underscore, so i becomes 0 and the whole
                // string is taken as the class name. "InitFinish" is then sent to the bound class.
                int i = op.IndexOf("_") + 1;
                javaClass = op.Substring(i);
                SendMsgToOS("InitFinish");
            }
            else if (op.IndexOf("AODOffset") >= 0)
            {
                int i = op.IndexOf("_") + 1;
                string v = op.Substring(i);
                int j = v.IndexOf("_") + 1;
                string h = v.Substring(j);
                // "AODOffset_120_340" gives v = "120_340", j = 4, then x = 120 and y = 340.
                // int.Parse uses the current culture and throws FormatException on malformed text.
                i = int.Parse(v.Substring(0, j - 1));
                j = int.Parse(h);
                AODOffsetTo(i, j);
            }
            else if (op.IndexOf("Offset") >= 0)
            {
                int i = op.IndexOf("_") + 1;
                string v = op.Substring(i);
                // The value is a percentage: "Offset_50" sets tgtRot to 0.5.
                DeskChange(float.Parse(v, CultureInfo.InvariantCulture) / 100f);
            }
            else if (op.IndexOf("Refresh") >= 0)
            {
                int i = op.IndexOf("_") + 1;
                string v = op.Substring(i);
                SetRefresh(int.Parse(v));
            }
            else if (op.IndexOf("Speed") >= 0)
            {
                int i = op.IndexOf("_") + 1;
                string v = op.Substring(i);
                SpeedChange(int.Parse(v));
            }
            else if (op.IndexOf("ResScale") >= 0)
            {
                int i = op.IndexOf("_") + 1;
                string v = op.Substring(i);
                SetResolution(float.Parse(v, CultureInfo.InvariantCulture));
            }
            else if (op.IndexOf("SunTime") >= 0)
            {
                int i = op.IndexOf("_") + 1;
                string v = op.Substring(i);
                int j = v.IndexOf("_") + 1;
                string h = v.Substring(j);
                i = int.Parse(v.Substring(0, j - 1));
                j = int.Parse(h);
                // Both values are seconds since midnight, the same units as getTime.
                sunriseTime = i;
                sunsetTime = j;
            }
            else if (op.IndexOf("Time") >= 0)
            {
                int i = op.IndexOf("_") + 1;
                string v = op.Substring(i);
                ForceTime(int.Parse(v));
            }
            else if (op == "SunTest")
            {
                // Sets 07:24 (26640) and 16:50 (60600).
                sunriseTime = 7 * 3600 + 24 * 60;
                sunsetTime = 16 * 3600 + 50 * 60;
            }
            else if (op == "CloudOnOff")
            {
                CloudOnOff();
            }
            else if (op.IndexOf("SysRes") >= 0)
            {
                int i = op.IndexOf("_") + 1;
                string v = op.Substring(i);
                int j = v.IndexOf("_") + 1;
                string h = v.Substring(j);
                i = int.Parse(v.Substring(0, j-1));
                j = int.Parse(h);
                SetSystemRes(i,j);
            }
        }
    }
    public void AODOffsetTo(int x,int y)
    {
        // Rendering is forced to startRate and the animator is frozen. A goStop of 3 lets
        // throttling come back sooner than after a state switch.
        goStop = 3;
        if (AutoFrameRate)
            OnDemandRendering.renderFrameInterval = startRate;
        anim.speed = 0;
        if (curState == State.AOD)
        {
            // The offsets are scaled from the reference system size to the screen size captured at
            // Start.
            x = (int)(x * (swidth / sswidth));
            y = (int)(y * (sheight / ssheight));
            // Casts a ray through the screen's centre column at height y (measured from the top
            // and scaled by resScale) onto the z = 0 plane. The hit distance is then the depth for
            // ScreenToWorldPoint, whose world y becomes the target height.
            Plane plane = new Plane(Vector3.forward, 0);
            Ray camray = Camera.main.ScreenPointToRay(new Vector3(Screen.width * 0.5f, Screen.height - y * resScale, 0));
            float dis = 0;
            plane.Raycast(camray, out dis);
            Vector3 pos = camray.GetPoint(dis) - transform.position;
            targetheight = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width * 0.5f, Screen.height-y*resScale, pos.magnitude)).y;
            targetheight += lookAt.magnitude - 0.163140f;
            // Makes the next height step in Update snap to the target, after which the speed is
            // restored.
            heightSpeed = 10000;
        }

    }
    public float quartIn(float per)
    {
        // Type 2 with power 3 gives p^4: 0.5 becomes 0.0625.
        return getEaseRatio(per, 2, 3);
    }

    float getEaseRatio(float p, float _type, float _power)
    {
        float n;
        // Type 1 eases out from 1 - p, type 2 eases in from p, and any other type eases in-out,
        // folding p around 0.5.
        n = _type == 1 ? 1.0f - p : _type == 2? p : p < 0.5f ? p * 2.0f : (1.0f - p) * 2.0f;
        // Powers 1 to 4 raise n to the 2nd, 3rd, 4th or 5th power; any other power leaves n
        // linear.
        if (_power == 1)
        {
            n *= n;
        }
        else if (_power == 2)
        {
            n *= n * n;
        }
        else if (_power == 3)
        {

            n *= n * n * n;
        }
        else if (_power == 4)
        {

            n *= n * n * n * n;
        }
        // In-out example: type 3, p 0.25, power 1 gives n = 0.5, then 0.25, and the result is 0.25
        // / 2 = 0.125.
        return _type != 1 ? _type != 2 ? p < 0.5f ? n / 2.0f : 1.0f - n / 2.0f : n : 1.0f - n;
    }
    public void switchTo(int state,int substate=1, bool force = false)
    {
        State tgt = (State)state;
        // Calling with the current state does nothing, including when force is set.
        if (curState != tgt)
        {
            goStop = 5;
            anim.speed = 1;
            if (AutoFrameRate)
                OnDemandRendering.renderFrameInterval = startRate;
            if (tgt == State.AOD)
            {
                if (curState == State.LOCK)
                {
                    float trans = 0;
                    if (anim.GetCurrentAnimatorStateInfo(0).IsTag("trans"))
                    {

                        // When a "trans" state is playing, its unplayed fraction is eased and
                        // doubled into a time offset for the new transition: a normalizedTime of
                        // 0.5 gives quartIn(0.5) * 2 = 0.125 seconds.
                        trans = 1 - Mathf.Clamp(anim.GetCurrentAnimatorStateInfo(0).normalizedTime,0,1);
                        trans = quartIn(trans) * 2;
                    }
                    float dur = transTime;
                    // Forcing jumps straight to the end-state clip at its start, with no
                    // cross-fade.
                    if (force)
                    {
                        dur = 0;
                        anim.CrossFadeInFixedTime("aod", dur, 0, 0);
                    }
                    else
                        anim.CrossFadeInFixedTime("lock2aod", dur, 0, trans);
                }
                else if (curState == State.HOME)
                {
                    float trans = 0;
                    if (anim.GetCurrentAnimatorStateInfo(0).IsTag("trans"))
                    {
                        trans = 1 - Mathf.Clamp(anim.GetCurrentAnimatorStateInfo(0).normalizedTime,0,1);
                        trans = quartIn(trans) * 2;
                    }
                    float dur = transTime;
                    if (force)
                    {
                        dur = 0;
                        anim.CrossFadeInFixedTime("aod", dur, 0, 0);
                    }
                    else
                        anim.CrossFadeInFixedTime("home2aod", dur, 0, trans);
                }
                // Sets the AOD height target: substate 1 gives 0, 2 gives -8 and 0 gives 8; any
                // other value stays 0. It then eases at the normal height speed.
                targetheight = 0;
                if (substate == 1) { targetheight = 0; }
                else if (substate == 2) { targetheight = -8.0f; }  
                else if (substate == 0) { targetheight = 8; }
                // Leaving HOME stops the current slice's "HomePlay" particles.
                if (curTimeSlice > 0 && curTimeSlice <= clouds.Length && clouds[curTimeSlice - 1] != null)
                {
                    ParticleSystem[] parts = clouds[curTimeSlice - 1].GetComponentsInChildren<ParticleSystem>();
                    for (int j = 0; j < parts.Length; j++)
                    {
                        if (parts[j].gameObject.tag == "HomePlay")
                            parts[j].Stop();
                    }
                }
            }
            else if (tgt == State.LOCK)
            {
                if (curState == State.AOD)
                {
                    float trans = 0;
                    if (anim.GetCurrentAnimatorStateInfo(0).IsTag("trans"))
                    {

                        trans = 1 - Mathf.Clamp(anim.GetCurrentAnimatorStateInfo(0).normalizedTime,0,1);
                        trans = quartIn(trans) * 2;
                    }
                    float dur = transTime;
                    if (force)
                    {
                        dur = 0;
                        anim.CrossFadeInFixedTime("lock", dur, 0, 0);
                    }
                    else
                        anim.CrossFadeInFixedTime("aod2lock", dur, 0, trans);
                }
                else if (curState == State.HOME)
                {
                    float trans = 0;
                    if (anim.GetCurrentAnimatorStateInfo(0).IsTag("trans"))
                    {
                        trans = 1 - Mathf.Clamp(anim.GetCurrentAnimatorStateInfo(0).normalizedTime,0,1);
                        trans = quartIn(trans) * 2;
                    }
                    float dur = transTime;
                    if (force)
                    {
                        dur = 0;
                        anim.CrossFadeInFixedTime("lock", dur, 0, 0);
                    }
                    else
                        anim.CrossFadeInFixedTime("home2lock", dur, 0, trans);
                }
                if (curTimeSlice > 0 && curTimeSlice <= clouds.Length && clouds[curTimeSlice - 1] != null)
                {
                    ParticleSystem[] parts = clouds[curTimeSlice - 1].GetComponentsInChildren<ParticleSystem>();
                    for (int j = 0; j < parts.Length; j++)
                    {
                        if (parts[j].gameObject.tag == "HomePlay")
                            parts[j].Stop();
                    }
                }
            }
            else if (tgt == State.HOME)
            {
                if (curState == State.AOD)
                {
                    float trans = 0;
                    if (anim.GetCurrentAnimatorStateInfo(0).IsTag("trans"))
                    {

                        trans = 1 - Mathf.Clamp(anim.GetCurrentAnimatorStateInfo(0).normalizedTime,0,1);
                        trans = quartIn(trans) * 2;
                    }
                    float dur = transTime;
                    if (force)
                    {
                        dur = 0;
                        anim.CrossFade("home", dur, 0, 0);
                    }
                    else
                        anim.CrossFadeInFixedTime("aod2home", dur, 0, trans);
                }
                else if (curState == State.LOCK)
                {
                    float trans = 0;
                    if (anim.GetCurrentAnimatorStateInfo(0).IsTag("trans"))
                    {
                        trans = 1 - Mathf.Clamp(anim.GetCurrentAnimatorStateInfo(0).normalizedTime,0,1);
                        trans = quartIn(trans) * 2;
                    }
                    float dur = transTime;
                    if (force)
                    {
                        dur = 0;
                        anim.CrossFade("home", dur, 0, 0);
                    }
                    else
                        anim.CrossFadeInFixedTime("lock2home", dur, 0, trans);
                }
                // Entering HOME starts the current slice's "HomePlay" particles.
                if (curTimeSlice > 0 && curTimeSlice <= clouds.Length && clouds[curTimeSlice - 1] != null)
                {
                    ParticleSystem[] parts = clouds[curTimeSlice - 1].GetComponentsInChildren<ParticleSystem>();
                    for (int j = 0; j < parts.Length; j++)
                    {
                        if (parts[j].gameObject.tag == "HomePlay")
                            parts[j].Play();
                    }
                }
            }
            // Both fields change only on a real state change.
            prevState = curState;
            curState = tgt;
        }
    }
    public void DeskChange(float value)
    {
        tgtRot = value;
    }
    
    public bool DeskChanging()
    {
        // The 0.01 tolerance ends the desk-easing frame-rate branch before curRot fully settles.
        if (Mathf.Abs(tgtRot - curRot) > 0.01f)
            return true;
        else
            return false;
    }
    public void SpeedChange(float s)
    {
        // Time.timeScale also scales deltaTime, so fades and easing speed up or stop with it.
        // Message passes whole numbers only, and 0 halts deltaTime-driven motion.
        Time.timeScale = s;
    }

    public void SetResolution(float v)
    {
        // orgscreen is recorded only once, when still zero.
        if (orgscreen.sqrMagnitude == 0)
        {
            orgscreen.x = Screen.width;
            orgscreen.y = Screen.height;
        }
        resScale = v;
        // Uses the size from Start rather than the current one: a 1080x2400 base with 0.5 gives
        // 540x1200 in fullscreen, however many times this is called.
        Screen.SetResolution((int)(swidth * resScale), (int)(sheight * resScale), true);
    }
    /// <summary>
    /// Replaces the reference size used to rescale AOD offsets.
    /// </summary>
    public void SetSystemRes(int w, int h)
    {
        orgscreen.x = w;
        orgscreen.y = h;
        sswidth = w;
        ssheight = h;

    }
    public void SetRefresh(int rate)
    {
        saverate = rate; 
        // Above 60 the render interval is reset to startRate; Update can throttle it again
        // afterwards.
        if ( rate > 60 && AutoFrameRate)
            OnDemandRendering.renderFrameInterval = startRate;
        Application.targetFrameRate = rate;
    }
    public void SendMsgToOS(string msg)
    {
        if ( javaClass != null)
        {
            
            // Looks up the bound Android class, takes its static "mCurrentWallpaper" object and
            // calls "OnUnityMessage" on it. The using blocks release both JNI references.
            using (AndroidJavaClass javaClass = new AndroidJavaClass(this.javaClass))
            {
                using ( AndroidJavaObject _platform = javaClass.GetStatic<AndroidJavaObject>("mCurrentWallpaper"))
                {
                    _platform.Call("OnUnityMessage", msg);
                }
            }
        }
    }
}
