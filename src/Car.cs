/*
 * Simulates, customizes and networks one drivable car built from wheel colliders. Awake rebuilds
 * the wheel visuals, collects paintable renderers and seeds per-car PlayerPrefs defaults; Start
 * then decides ownership through Photon and applies saved, random or default tuning. FixedUpdate
 * runs the full model for a car this client owns: engine revs held as RevEngineSound.pitch,
 * torque, brakes, steering, grip, camera, drift flag, recording or replay, and a pose broadcast.
 * For a car owned elsewhere it only eases toward the last SendData pose. Settings are keyed by
 * gameObject.name plus a suffix, so the object name must stay stable between sessions. Update
 * starts ShiftUp and ShiftDown coroutines, which change gear, ClutchValue and Shifting while
 * FixedUpdate reads them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.AI;
using CodeStage.AntiCheat.ObscuredTypes;

public class Car : MonoBehaviour
{
    /// <summary>
    /// Rev limit. FixedUpdate compares it as MaxRPM / 7000 against engine pitch, so 7000 maps to
    /// pitch 1.0 and the seeded 7500 allows about 1.071. SetEngine overwrites it from the RevLimit
    /// pref.
    /// </summary>
    public int MaxRPM = 7000;

    /// <summary>
    /// Seconds that ShiftUp and ShiftDown hold the clutch in before gear changes; Shifting stays
    /// true for that span.
    /// </summary>
    public float ShiftTime = 0.05f;
    /// <summary>
    /// Largest front steer angle in degrees. SteerValue of -1..1 is scaled by it, and recorded
    /// steering is stored as steer angle divided by it.
    /// </summary>
    public int SteerLock = 40;
    /// <summary>
    /// When false, the local car gets no throttle or brake, full e-brake and SteerValue 0.15. Start
    /// then skips the first upshift and the car-info broadcast, and drift scoring is skipped.
    /// </summary>
    public bool Driveble = true;

    /// <summary>
    /// Scales the speed needle angle built from wheel rpm in FixedUpdate.
    /// </summary>
    public float speed_factor = 1f;
    /// <summary>
    /// Scales the rev needle angle built from engine pitch in FixedUpdate.
    /// </summary>
    public float rpm_factor = 1f;

    /// <summary>
    /// Divides the capture and replay frame intervals. At quality 2, frames are taken every 0.025 s
    /// of counted time instead of every 0.05 s.
    /// </summary>
    public float quality = 1f;

    /// <summary>
    /// Replay of recorded frames for an AI car runs only while this is true.
    /// </summary>
    public bool Started;

    /// <summary>
    /// Chooses SetFrictionRace over SetFriction for the player's wheels on every step.
    /// </summary>
    public bool RaceMode;

    /// <summary>
    /// Steering sensitivity read from the global "Sensitivity" pref. Larger values let full lock
    /// survive to higher speeds and make the wheels follow input faster.
    /// </summary>
    public float sens;

    public Material BodyColorMaterial;
    public Material NeonColorMaterial;

    public GameObject rim_asset;
    /// <summary>
    /// Enables vertex denting of body_mesh in OnCollisionEnter; mesh_offset is added to each
    /// transformed vertex before the distance test.
    /// </summary>
    public bool Visual_Damage;
    public MeshFilter body_mesh;
    public Vector3 mesh_offset;

    /// <summary>
    /// Last pose received through SendData; the remote branch of FixedUpdate eases the rigidbody
    /// toward these values.
    /// </summary>
    private Vector3 target_pos;
    private Quaternion target_rot;

    public int year;
    public int country_index;


    public float mesh_scale = 1f;

    /// <summary>
    /// Photon view used for every RPC this car sends. isMine decides which branch of FixedUpdate
    /// runs, and isOnline gates the per-step pose send.
    /// </summary>
    private PhotonView netview;
    public bool isMine;
    public bool isOnline;
    public GameObject player_info;

    public bool random_car;

    public bool Gold_Only;
    public int Price;
    /// <summary>
    /// Gold price held as the anti-cheat ObscuredInt type.
    /// </summary>
    public ObscuredInt Price_Gold;

    public GameObject smoke;
    public GameObject crash_fx;

    /// <summary>
    /// Every friction stiffness in the SetFriction family is divided by 1 + Snow, so 0 keeps full
    /// grip and 1 halves it.
    /// </summary>
    public float Snow;

    /// <summary>
    /// Set only when a DriftScore exists in the scene. Drift state is written only when it is set.
    /// </summary>
    private DriftScore score_manager;

    public string[] parts_categories;

    public Color BodyColor;
    public Color RimsColor;

    /// <summary>
    /// Power curve sampled at engine pitch inside the WHP formulas; SetEngine replaces it with the
    /// chosen engine's curve.
    /// </summary>
    public AnimationCurve HP;
    /// <summary>
    /// Capacity of the capture buffers. An AI car replaces it with the length of the recorded
    /// arrays it replays.
    /// </summary>
    private int max_frames = 5000;

    /// <summary>
    /// SHP is the engine's power after boost and fuel-ratio scaling (SetEngine). THP is the sum
    /// from SetPower. WHP is recomputed each step and becomes motor torque at 12 times its value.
    /// </summary>
    public int SHP;
    public int THP;
    public float WHP;

    public Transform driver;
    public NavMeshAgent navi;
    public Vector3 destination;

    public AudioSource RevEngineSound;

    public bool Turbo;
    public AudioSource TurboSound;
    public AudioSource FullBoostSound;
    public AudioSource BOVSound;
    public AudioSource FullBoostBOVSound;
    public AudioSource BackfireSound;
    public AudioSource RumbleSound;
    private bool BOV_played;
    private bool BF_played;

    public GameObject Brakes;
    public ParticleSystem Backfire;

    public float NOS_Amount;
    public float NOS_Power;
    public bool NOS_Active;

    public float turbo_bar;

    public bool Shifting;

    public WheelCollider FL;
    public WheelCollider FR;
    public WheelCollider RL;
    public WheelCollider RR;

    private Transform FLWheel;
    private Transform FRWheel;
    private Transform RLWheel;
    private Transform RRWheel;

    public float Speed;
    public float rpm;
    /// <summary>
    /// Gear ratios. Forward gear n reads gears[n - 1], and reverse reads gears[0]. Awake and
    /// SetGearBox index up to gears[5], so at least six entries are required, and a seventh is
    /// optional.
    /// </summary>
    [Range(0, 6)]
    public float[] gears;
    /// <summary>
    /// -1 is reverse, 0 is neutral, and 1 up to gears.Length are forward gears.
    /// </summary>
    public int gear;
    /// <summary>
    /// Torque split: front wheels get 1 - DriveTrain and rear wheels get DriveTrain. Below 0.5,
    /// engine rpm is read from the front wheels instead of the rear.
    /// </summary>
    public float DriveTrain;

    public float ThrottleValue;
    public float BrakeValue;
    public float EBrakeValue;
    public float SteerValue;
    public float ClutchValue;
    private Vector3 localVel;
    /// <summary>
    /// Slip angle in degrees, clamped to ±90. Camera yaw, the lateral assist force and remote smoke
    /// use it.
    /// </summary>
    public float drift_angle;

    public bool AutoGearBox;


    public Transform InteriorWheel;

    public Animator driver_hands;

    /// <summary>
    /// Steering-wheel angle change since the last step; it sets the speed of the driver hands
    /// animation.
    /// </summary>
    private float delta_steer;
    private float temp_ang;


    /// <summary>
    /// Smoothed steering-wheel, speed-needle and rev-needle angles, each eased a little toward its
    /// target on every step.
    /// </summary>
    private float ang;
    private float spd;
    private float dash_rpm;

    public Transform Cam;
    /// <summary>
    /// Rest local position of the CAM child. The chase camera is eased around it and snapped back
    /// to it in reverse.
    /// </summary>
    private Vector3 CamTargetPos;

    public Transform RPM_dash;
    public Transform Speed_dash;

    /// <summary>
    /// In neutral, caps revs at pitch 0.75 with a slower climb and a hard cut; the L key toggles
    /// it.
    /// </summary>
    public bool LaunchControl;
    /// <summary>
    /// While set, each step forces full e-brake and neutral and skips automatic shifting.
    /// </summary>
    public bool WaitMode;

    /// <summary>
    /// Renderers tinted by SetBodyColor and SetRimsColor. body_paints can hold null gaps, but
    /// rims_paints is filled completely in Awake.
    /// </summary>
    public MeshRenderer[] body_paints;
    public MeshRenderer[] rims_paints;

    private WheelHit hitR;
    private WheelHit hitL;

    private float curent_drop;
    private int current_rims;
    private int current_exhaust;
    private int current_misc;

    /// <summary>
    /// Original X positions of the front and rear wheel mounts. SetCamber offsets from these, so
    /// repeated calls do not build on each other.
    /// </summary>
    private float front_offset;
    private float rear_offset;

    public Transform FrontBumpers;
    public Transform RearBumpers;
    public Transform SideSkirts;
    public Transform Wings;
    public Transform Exhaust;

    public Transform Engine;

    public Texture2D[] liveries;
    public string CurrentEngine;
    /// <summary>
    /// Engines, EnginePowers, EnginePrices, EngineSounds and EngineCurves are parallel arrays:
    /// index i of each describes the same engine.
    /// </summary>
    public string[] Engines;


    public int[] EnginePowers;

    public int[] EnginePrices;

    public AudioClip[] EngineSounds;
    public AnimationCurve[] EngineCurves;

    /// <summary>
    /// Set to 1 on a step where the e-brake is released (and on the first step) and lowered by 0.04
    /// per step, so it lasts 25 steps. Friction is divided by 1 + kick during that time.
    /// </summary>
    private float ebrake_kick;
    private bool ebrake_kicked;

    public bool AI;
    /// <summary>
    /// Time scale for AI replay. It eases toward 1 by 1.6 % per step, so replay and pose pulling
    /// start slow after spawn.
    /// </summary>
    public float soft_start;

    /// <summary>
    /// Recorded_Drift in the scene. Its arrays feed AI replay, and the player's capture writes into
    /// it.
    /// </summary>
    private Recorded_Drift capture;

    /// <summary>
    /// Per-frame pose and input buffers. They are allocated for the player and shared by reference
    /// with Recorded_Drift for AI.
    /// </summary>
    public Vector3[] position_history;
    public Quaternion[] rotation_history;
    public float[] throttle_history;
    public float[] steering_history;

    /// <summary>
    /// Counted time since the last captured or replayed frame, shared by both paths.
    /// </summary>
    private float delay_timer;

    public bool Recording;
    /// <summary>
    /// Next buffer slot to write when recording, or to read when replaying.
    /// </summary>
    private int frame;


    /// <summary>
    /// Prepares the car before Start. It caches wheel colliders and visual wheels, swaps in
    /// rim_asset on all four wheels and fills rims_paints. It then collects body renderers, seeds
    /// first-run prefs and attaches smoke emitters.
    /// </summary>
    void Awake()
    {
        netview = GetComponent<PhotonView>();

        // The prefab must contain children FL, FR, RL and RR, each with a "Collider" holding a
        // WheelCollider and a visual "Wheel"; every later lookup depends on these paths.
        FL = transform.Find("FL/Collider").GetComponent<WheelCollider>();
        FR = transform.Find("FR/Collider").GetComponent<WheelCollider>();
        RL = transform.Find("RL/Collider").GetComponent<WheelCollider>();
        RR = transform.Find("RR/Collider").GetComponent<WheelCollider>();

        FLWheel = transform.Find("FL/Wheel");
        FRWheel = transform.Find("FR/Wheel");
        RLWheel = transform.Find("RL/Wheel");
        RRWheel = transform.Find("RR/Wheel");

        // Captured before any SetCamber call moves the mounts, so camber is always applied against
        // the original layout.
        front_offset = FL.transform.parent.localPosition.x;
        rear_offset = RL.transform.parent.localPosition.x;

        // Lowers the centre of mass by 0.25 and moves it 0.2 forward in local units from the value
        // the rigidbody had.
        GetComponent<Rigidbody>().centerOfMass += new Vector3(0f, -0.25f, 0.2f);

        Cam = transform.Find("CAM");
        // Stored once so the camera can ease back to this rest point whatever FixedUpdate has done
        // to it.
        CamTargetPos = Cam.localPosition;

        // =========================RIMS==========================

        BOVSound.minDistance = 2.5f;


        // Each wheel's brake-disk mesh is moved 0.0006 along its local X.
        FLWheel.Find("WHEEL/g_Brake_Disk_LF").localPosition += new Vector3(0.0006f, 0f, 0f);
        FRWheel.Find("WHEEL/g_Brake_Disk_LF").localPosition += new Vector3(0.0006f, 0f, 0f);
        RLWheel.Find("WHEEL/g_Brake_Disk_LF").localPosition += new Vector3(0.0006f, 0f, 0f);
        RRWheel.Find("WHEEL/g_Brake_Disk_LF").localPosition += new Vector3(0.0006f, 0f, 0f);

        // =================FRONT LEFT=======================

        Destroy(FLWheel.Find("WHEEL/Rims").gameObject);
        Destroy(FLWheel.Find("WHEEL/front1").gameObject);

        // The new rim is parented under WHEEL with an identity local pose and is also named
        // "Rims". SetRim later finds it by that name, after Start's first wait, by which time
        // Destroy has removed the old child.
        GameObject FL_rim = (GameObject)Instantiate(rim_asset, FLWheel.Find("WHEEL").position, FLWheel.Find("WHEEL").rotation);
        FL_rim.transform.parent = FLWheel.Find("WHEEL");
        FL_rim.transform.localPosition = Vector3.zero;
        FL_rim.transform.localRotation = Quaternion.identity;
        FL_rim.transform.localScale = new Vector3(1f, 1f, 1f);

        FL_rim.name = "Rims";

        // One block per wheel, each as long as rim_asset's mesh list; all four instances come from
        // the same asset. With 3 meshes the array has 12 slots: FL uses 0–2, FR 3–5, RL 6–8 and RR
        // 9–11.
        rims_paints = new MeshRenderer[FL_rim.GetComponent<Rim_Asset>().meshes.Length * 4];

        for (int i = 0; i < FL_rim.GetComponent<Rim_Asset>().meshes.Length; i++)
        {
            rims_paints[i] = FL_rim.GetComponent<Rim_Asset>().meshes[i];
        }

        //=================FRONT RIGHT=======================

        Destroy(FRWheel.Find("WHEEL/Rims").gameObject);
        Destroy(FRWheel.Find("WHEEL/front1").gameObject);

        GameObject FR_rim = (GameObject)Instantiate(rim_asset, FRWheel.Find("WHEEL").position, FRWheel.Find("WHEEL").rotation);
        FR_rim.transform.parent = FRWheel.Find("WHEEL");
        FR_rim.transform.localPosition = Vector3.zero;
        FR_rim.transform.localRotation = Quaternion.identity;
        FR_rim.transform.localScale = new Vector3(1f, 1f, 1f);

        FR_rim.name = "Rims";


        for (int i = 0; i < FR_rim.GetComponent<Rim_Asset>().meshes.Length; i++)
        {
            rims_paints[FL_rim.GetComponent<Rim_Asset>().meshes.Length + i] = FR_rim.GetComponent<Rim_Asset>().meshes[i];
        }

        // ==================REAR LEFT========================

        Destroy(RLWheel.Find("WHEEL/Rims").gameObject);
        Destroy(RLWheel.Find("WHEEL/front1").gameObject);

        GameObject RL_rim = (GameObject)Instantiate(rim_asset, RLWheel.Find("WHEEL").position, RLWheel.Find("WHEEL").rotation);
        RL_rim.transform.parent = RLWheel.Find("WHEEL");
        RL_rim.transform.localPosition = Vector3.zero;
        RL_rim.transform.localRotation = Quaternion.identity;
        RL_rim.transform.localScale = new Vector3(1f, 1f, 1f);

        RL_rim.name = "Rims";


        for (int i = 0; i < RL_rim.GetComponent<Rim_Asset>().meshes.Length; i++)
        {
            rims_paints[FL_rim.GetComponent<Rim_Asset>().meshes.Length * 2 + i] = RL_rim.GetComponent<Rim_Asset>().meshes[i];
        }

        //=================REAR RIGHT=======================

        Destroy(RRWheel.Find("WHEEL/Rims").gameObject);
        Destroy(RRWheel.Find("WHEEL/front1").gameObject);

        GameObject RR_rim = (GameObject)Instantiate(rim_asset, RRWheel.Find("WHEEL").position, RRWheel.Find("WHEEL").rotation);
        RR_rim.transform.parent = RRWheel.Find("WHEEL");
        RR_rim.transform.localPosition = Vector3.zero;
        RR_rim.transform.localRotation = Quaternion.identity;
        RR_rim.transform.localScale = new Vector3(1f, 1f, 1f);

        RR_rim.name = "Rims";



        for (int i = 0; i < RR_rim.GetComponent<Rim_Asset>().meshes.Length; i++)
        {
            rims_paints[FL_rim.GetComponent<Rim_Asset>().meshes.Length * 3 + i] = RR_rim.GetComponent<Rim_Asset>().meshes[i];
        }

        // Runs after the rims are built; body renderers go into their own array, separate from
        // rims_paints.
        LoadBodyMeshes();


        // GetInt returns 0 when the key is missing, so defaults are written only on the first run
        // for this car name. The body starts white, rims and neon black, the starting engine is
        // marked owned, and the prefab gear ratios are stored.
        if (PlayerPrefs.GetInt(gameObject.name + "NewCar") != 1)
        {
            PlayerPrefs.SetFloat(gameObject.name + "BodyColorR", 1f);
            PlayerPrefs.SetFloat(gameObject.name + "BodyColorG", 1f);
            PlayerPrefs.SetFloat(gameObject.name + "BodyColorB", 1f);

            PlayerPrefs.SetFloat(gameObject.name + "RimsColorR", 0f);
            PlayerPrefs.SetFloat(gameObject.name + "RimsColorG", 0f);
            PlayerPrefs.SetFloat(gameObject.name + "RimsColorB", 0f);

            PlayerPrefs.SetFloat(gameObject.name + "NeonColorR", 0f);
            PlayerPrefs.SetFloat(gameObject.name + "NeonColorG", 0f);
            PlayerPrefs.SetFloat(gameObject.name + "NeonColorB", 0f);



            PlayerPrefs.SetString(gameObject.name + "Engine", CurrentEngine);


            for (int i = 0; i < Engines.Length; i++)
            {
                if (CurrentEngine == Engines[i])
                {
                    // Marks the engine whose name equals CurrentEngine as owned. If no name
                    // matches, only the Engine string is saved.
                    PlayerPrefs.SetInt(gameObject.name + "Engine" + i.ToString(), 1);
                }
            }



            PlayerPrefs.SetInt(gameObject.name + "Wheel", 0);

            PlayerPrefs.SetFloat(gameObject.name + "Gear1", gears[0]);
            PlayerPrefs.SetFloat(gameObject.name + "Gear2", gears[1]);
            PlayerPrefs.SetFloat(gameObject.name + "Gear3", gears[2]);
            PlayerPrefs.SetFloat(gameObject.name + "Gear4", gears[3]);
            PlayerPrefs.SetFloat(gameObject.name + "Gear5", gears[4]);
            PlayerPrefs.SetFloat(gameObject.name + "Gear6", gears[5]);
            if (gears.Length > 6)
            {
                PlayerPrefs.SetFloat(gameObject.name + "Gear7", gears[6]);
            }

            // The flag is written last, so a run cut off before this point seeds the defaults
            // again.
            PlayerPrefs.SetInt(gameObject.name + "NewCar", 1);

        }

        // Tune defaults use their own flag, so cars seeded earlier still get them. Boost 1 and
        // fuel ratio 14.7 leave SHP unchanged in SetEngine: SHP × (0.5 + 1 / 2) + (14.7 − 14.7) ×
        // 8 = SHP.
        if (PlayerPrefs.GetInt(gameObject.name + "NewTunes") != 1)
        {
            PlayerPrefs.SetFloat(gameObject.name + "Boost", 1f);
            PlayerPrefs.SetFloat(gameObject.name + "FuelRatio", 14.7f);

            PlayerPrefs.SetFloat(gameObject.name + "RevLimit", 7500f);

            PlayerPrefs.SetInt(gameObject.name + "NewTunes", 1);
        }

        // score_manager stays null when no DriftScore is present; FixedUpdate checks that before
        // writing drift state.
        if (FindObjectOfType<DriftScore>() != null)
        {
            score_manager = FindObjectOfType<DriftScore>();
        }


        //===============SMOKE=================

        GameObject FLsmoke = (GameObject)Instantiate(smoke, FL.transform.position, Quaternion.identity);
        // Each emitter is parented to its wheel collider and named "smoke", because the remote
        // branch finds it by that name. The front emitters start inactive, while the rear ones
        // stay active and are the only ones fed particles.
        FLsmoke.transform.parent = FL.transform;
        FLsmoke.name = "smoke";
        FLsmoke.SetActive(false);

        GameObject FRsmoke = (GameObject)Instantiate(smoke, FR.transform.position, Quaternion.identity);
        FRsmoke.transform.parent = FR.transform;
        FRsmoke.name = "smoke";
        FRsmoke.SetActive(false);

        GameObject RLsmoke = (GameObject)Instantiate(smoke, RL.transform.position, Quaternion.identity);
        RLsmoke.transform.parent = RL.transform;
        RLsmoke.name = "smoke";

        GameObject RRsmoke = (GameObject)Instantiate(smoke, RR.transform.position, Quaternion.identity);
        RRsmoke.transform.parent = RR.transform;
        RRsmoke.name = "smoke";
    }

    /// <summary>
    /// Fills body_paints with MeshRenderers from Model's direct children and from the children and
    /// grandchildren of each part group. The array is sized by child counts plus 100 slack, which
    /// must cover every grandchild renderer. Slots left unused stay null, and SetBodyColor skips
    /// them.
    /// </summary>
    public void LoadBodyMeshes()
    {
        body_paints = new MeshRenderer[transform.Find("Model").childCount + FrontBumpers.childCount + RearBumpers.childCount + SideSkirts.childCount + Wings.childCount + 100];
        int a = 0;
        for (int i = 0; i < transform.Find("Model").childCount; i++)
        {
            if (transform.Find("Model").GetChild(i).GetComponent<MeshRenderer>() != null)
            {
                body_paints[a] = transform.Find("Model").GetChild(i).GetComponent<MeshRenderer>();
            }
            // In Model the slot index advances for every child, so children without a renderer
            // leave a null slot; the part groups advance only on a renderer.
            a++;
        }

        for (int i = 0; i < FrontBumpers.childCount; i++)
        {
            if (FrontBumpers.GetChild(i).GetComponent<MeshRenderer>() != null)
            {
                body_paints[a] = FrontBumpers.GetChild(i).GetComponent<MeshRenderer>();
                a++;
            }
            for (int j = 0; j < FrontBumpers.GetChild(i).childCount; j++)
            {
                if (FrontBumpers.GetChild(i).GetChild(j).GetComponent<MeshRenderer>() != null)
                {
                    body_paints[a] = FrontBumpers.GetChild(i).GetChild(j).GetComponent<MeshRenderer>();
                    a++;
                }
            }
        }


        for (int i = 0; i < RearBumpers.childCount; i++)
        {
            if (RearBumpers.GetChild(i).GetComponent<MeshRenderer>() != null)
            {
                body_paints[a] = RearBumpers.GetChild(i).GetComponent<MeshRenderer>();
                a++;
            }
            for (int j = 0; j < RearBumpers.GetChild(i).childCount; j++)
            {
                if (RearBumpers.GetChild(i).GetChild(j).GetComponent<MeshRenderer>() != null)
                {
                    body_paints[a] = RearBumpers.GetChild(i).GetChild(j).GetComponent<MeshRenderer>();
                    a++;
                }
            }
        }


        for (int i = 0; i < SideSkirts.childCount; i++)
        {
            if (SideSkirts.GetChild(i).GetComponent<MeshRenderer>() != null)
            {
                body_paints[a] = SideSkirts.GetChild(i).GetComponent<MeshRenderer>();
                a++;
            }
            for (int j = 0; j < SideSkirts.GetChild(i).childCount; j++)
            {
                if (SideSkirts.GetChild(i).GetChild(j).GetComponent<MeshRenderer>() != null)
                {
                    body_paints[a] = SideSkirts.GetChild(i).GetChild(j).GetComponent<MeshRenderer>();
                    a++;
                }
            }
        }


        for (int i = 0; i < Wings.childCount; i++)
        {
            if (Wings.GetChild(i).GetComponent<MeshRenderer>() != null)
            {
                body_paints[a] = Wings.GetChild(i).GetComponent<MeshRenderer>();
                a++;
            }
            for (int j = 0; j < Wings.GetChild(i).childCount; j++)
            {
                if (Wings.GetChild(i).GetChild(j).GetComponent<MeshRenderer>() != null)
                {
                    body_paints[a] = Wings.GetChild(i).GetChild(j).GetComponent<MeshRenderer>();
                    a++;
                }
            }
        }
    }


    /// <summary>
    /// Black or clear hides the "neon" child object; any other colour shows it. The material colour
    /// is set in both cases.
    /// </summary>
    public void SetNeonColor(Color color)
    {
        NeonColorMaterial.color = color;

        if (color == Color.black || color == Color.clear)
        {
            transform.Find("neon").gameObject.SetActive(false);
        }
        else
        {
            transform.Find("neon").gameObject.SetActive(true);
        }
    }


    /// <summary>
    /// Tints every material whose name contains "Body" on the collected renderers, then remembers
    /// the colour for SetDecal. A gloss other than black gives metallic 0.8 and emission gloss /
    /// 5.2, so gloss (1,1,1) glows at about 0.19. Black gloss gives a matte finish with no
    /// emission.
    /// </summary>
    public void SetBodyColor(Color color, Color gloss)
    {
        for (int i = 0; i < body_paints.Length; i++)
        {
            if (body_paints[i] != null)
            {
                // Renderer.materials hands back the renderer's own material instances, so the tint
                // applies per renderer and not to the shared asset.
                for (int j = 0; j < body_paints[i].materials.Length; j++)
                {
                    if (body_paints[i].materials[j].name.Contains("Body"))
                    {
                        body_paints[i].materials[j].color = color;
                        if (gloss != Color.black)
                        {
                            body_paints[i].materials[j].SetFloat("_Metallic", 0.8f);
                            body_paints[i].materials[j].SetColor("_EmissionColor", gloss / 5.2f);
                        }
                        else
                        {
                            body_paints[i].materials[j].SetFloat("_Metallic", 0f);
                            body_paints[i].materials[j].SetColor("_EmissionColor", Color.black);
                        }
                    }
                }
            }

        }

        BodyColor = color;
    }

    /// <summary>
    /// Rim meshes with one material are tinted in that slot; meshes with more are tinted only in
    /// their second slot.
    /// </summary>
    public void SetRimsColor(Color color)
    {
        for (int i = 0; i < rims_paints.Length; i++)
        {
            if (rims_paints[i].materials.Length == 1)
            {
                rims_paints[i].material.color = color;
            }
            else
            {
                rims_paints[i].materials[1].color = color;
            }
        }

        RimsColor = color;
    }

    /// <summary>
    /// Shows child number rim and hides the others on each wheel's "Rims" group. The loop stops at
    /// childCount - 1, so the last child is never changed here. An index outside that range hides
    /// all the children it visits.
    /// </summary>
    public void SetRim(int rim)
    {

        for (int i = 0; i < FLWheel.transform.Find("WHEEL/Rims").childCount - 1; i++)
        {
            if (i == rim)
            {
                FLWheel.transform.Find("WHEEL/Rims").GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                FLWheel.transform.Find("WHEEL/Rims").GetChild(i).gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < FRWheel.transform.Find("WHEEL/Rims").childCount - 1; i++)
        {
            if (i == rim)
            {
                FRWheel.transform.Find("WHEEL/Rims").GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                FRWheel.transform.Find("WHEEL/Rims").GetChild(i).gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < RLWheel.transform.Find("WHEEL/Rims").childCount - 1; i++)
        {
            if (i == rim)
            {
                RLWheel.transform.Find("WHEEL/Rims").GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                RLWheel.transform.Find("WHEEL/Rims").GetChild(i).gameObject.SetActive(false);
            }
        }


        for (int i = 0; i < RRWheel.transform.Find("WHEEL/Rims").childCount - 1; i++)
        {
            if (i == rim)
            {
                RRWheel.transform.Find("WHEEL/Rims").GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                RRWheel.transform.Find("WHEEL/Rims").GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Loads the stored ratios scaled by 0.8, for example a stored 3.5 becomes 2.8. It always
    /// starts from the stored values, so repeated calls do not compound.
    /// </summary>
    public void SetGearBox()
    {
        gears[0] = PlayerPrefs.GetFloat(gameObject.name + "Gear1") * 0.8f;
        gears[1] = PlayerPrefs.GetFloat(gameObject.name + "Gear2") * 0.8f;
        gears[2] = PlayerPrefs.GetFloat(gameObject.name + "Gear3") * 0.8f;
        gears[3] = PlayerPrefs.GetFloat(gameObject.name + "Gear4") * 0.8f;
        gears[4] = PlayerPrefs.GetFloat(gameObject.name + "Gear5") * 0.8f;
        gears[5] = PlayerPrefs.GetFloat(gameObject.name + "Gear6") * 0.8f;
        if (gears.Length > 6)
        {
            gears[6] = PlayerPrefs.GetFloat(gameObject.name + "Gear7") * 0.8f;
        }
    }

    /// <summary>
    /// Adds stored integer values with weights 5, 4, 3, 40 and 6. For example Pistons 2, Exhaust 1,
    /// Intake 1, Turbo 1 and ECU 0 give 10 + 4 + 3 + 40 = 57. A positive Turbo value switches the
    /// turbo on; nothing here switches it off.
    /// </summary>
    public void SetPower()
    {
        THP = PlayerPrefs.GetInt(gameObject.name + "Pistons") * 5 +
                PlayerPrefs.GetInt(gameObject.name + "Exhaust") * 4 +
                PlayerPrefs.GetInt(gameObject.name + "Intake") * 3 +
                PlayerPrefs.GetInt(gameObject.name + "Turbo") * 40 +
                PlayerPrefs.GetInt(gameObject.name + "ECU") * 6;
        if (PlayerPrefs.GetInt(gameObject.name + "Turbo") > 0)
        {
            Turbo = true;
        }
    }

    /// <summary>
    /// Suspension travel is 0.21 plus v on all four wheels, so negative values lower the car; AI
    /// cars use -0.03, giving 0.18.
    /// </summary>
    public void SetDrop(float v)
    {
        FL.suspensionDistance = 0.21f + v;
        FR.suspensionDistance = 0.21f + v;
        RL.suspensionDistance = 0.21f + v;
        RR.suspensionDistance = 0.21f + v;
    }

    /// <summary>
    /// Tilts each wheel mount by v + 1 degrees about local Z, mirrored between sides, and moves it
    /// along X by v / 230 plus 0.017 from the stored base. With v = 10, FL tilts -11° and sits at
    /// front_offset - 0.0265. The right side uses the negated left offset, so the mounts are
    /// assumed symmetric about the centre.
    /// </summary>
    public void SetCamber(float v)
    {
        FL.transform.parent.localEulerAngles = new Vector3(0f, 0f, (-v - 1f));
        FR.transform.parent.localEulerAngles = new Vector3(0f, 0f, (v + 1f));
        RL.transform.parent.localEulerAngles = new Vector3(0f, 0f, (-v - 1f));
        RR.transform.parent.localEulerAngles = new Vector3(0f, 0f, (v + 1f));

        FL.transform.parent.localPosition = new Vector3(front_offset - v / 230f + 0.017f, FL.transform.parent.localPosition.y, FL.transform.parent.localPosition.z);
        FR.transform.parent.localPosition = new Vector3(-front_offset + v / 230f - 0.017f, FR.transform.parent.localPosition.y, FR.transform.parent.localPosition.z);
        RL.transform.parent.localPosition = new Vector3(rear_offset - v / 230f + 0.017f, RL.transform.parent.localPosition.y, RL.transform.parent.localPosition.z);
        RR.transform.parent.localPosition = new Vector3(-rear_offset + v / 230f - 0.017f, RR.transform.parent.localPosition.y, RR.transform.parent.localPosition.z);
    }

    /// <summary>
    /// Scales each wheel mount to 0.79 + v on Y and Z with X fixed at 0.82; everything under the
    /// mount, including the visual wheel, scales with it.
    /// </summary>
    public void SetRadius(float v)
    {
        FL.transform.parent.localScale = new Vector3(0.82f, 0.79f + v, 0.79f + v);
        FR.transform.parent.localScale = new Vector3(0.82f, 0.79f + v, 0.79f + v);
        RL.transform.parent.localScale = new Vector3(0.82f, 0.79f + v, 0.79f + v);
        RR.transform.parent.localScale = new Vector3(0.82f, 0.79f + v, 0.79f + v);
    }

    /// <summary>
    /// Shows only child id of the group and hides the rest; an out-of-range id hides them all.
    /// SetRearBumper, SetSideSkirts, SetWing and SetExhaust follow the same rule.
    /// </summary>
    public void SetFrontBumper(int id)
    {
        for (int i = 0; i < FrontBumpers.childCount; i++)
        {
            if (id == i)
            {
                FrontBumpers.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                FrontBumpers.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    public void SetRearBumper(int id)
    {
        for (int i = 0; i < RearBumpers.childCount; i++)
        {
            if (id == i)
            {
                RearBumpers.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                RearBumpers.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    public void SetSideSkirts(int id)
    {
        for (int i = 0; i < SideSkirts.childCount; i++)
        {
            if (id == i)
            {
                SideSkirts.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                SideSkirts.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// AI cars call this only half the time, so otherwise the wing choice from the prefab stays.
    /// </summary>
    public void SetWing(int id)
    {
        for (int i = 0; i < Wings.childCount; i++)
        {
            if (id == i)
            {
                Wings.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                Wings.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    public void SetExhaust(int id)
    {
        for (int i = 0; i < Exhaust.childCount; i++)
        {
            if (id == i)
            {
                Exhaust.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                Exhaust.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Looks up id in Engines; an unknown id leaves every engine field as it was. A match swaps the
    /// power curve, restarts the engine sound with the new clip, and takes MaxRPM and boost from
    /// this car's prefs.
    /// </summary>
    public void SetEngine(string id)
    {
        for (int i = 0; i < Engines.Length; i++)
        {
            if (id == Engines[i])
            {
                CurrentEngine = id;
                HP = EngineCurves[i];
                RevEngineSound.clip = EngineSounds[i];
                RevEngineSound.Play();
                SHP = EnginePowers[i];

                MaxRPM = (int)PlayerPrefs.GetFloat(gameObject.name + "RevLimit");
                turbo_bar = PlayerPrefs.GetFloat(gameObject.name + "Boost");

                // Boost scales base power, and a lean fuel ratio below 14.7 adds power in
                // proportion to boost. Base 200, boost 1.5 and ratio 13.7 give 200 × 1.25 + 1.0 ×
                // 12 = 262. The cast to int truncates.
                SHP = (int)(SHP * (0.5f + PlayerPrefs.GetFloat(gameObject.name + "Boost") / 2f) +
                            (14.7f - PlayerPrefs.GetFloat(gameObject.name + "FuelRatio")) * (8f * turbo_bar));


                // A boost below 0.01 disables the turbo sounds and BOV; any higher boost enables
                // them.
                if (turbo_bar < 0.01f)
                {
                    Turbo = false;
                }
                else
                {
                    Turbo = true;
                }

            }
        }
    }

    /// <summary>
    /// Id 0 clears the livery texture and restores BodyColor as the tint. Id n shows liveries[n -
    /// 1] with a white tint so the texture is not recoloured.
    /// </summary>
    public void SetDecal(int id)
    {
        if (id == 0)
        {
            BodyColorMaterial.mainTexture = null;
            BodyColorMaterial.color = BodyColor;
        }
        else
        {
            BodyColorMaterial.mainTexture = liveries[id - 1];
            BodyColorMaterial.color = Color.white;
        }
    }

    /// <summary>
    /// Runs after Awake as a coroutine. It decides ownership, then configures an owned car from
    /// random values (AI) or saved prefs (player) and prepares capture or replay buffers. A car
    /// owned elsewhere becomes a physics shell with zero friction, moved by received poses.
    /// </summary>
    IEnumerator Start()
    {

        // When offline every car counts as local. When connected the Photon view decides, and only
        // the owner announces its player name.
        if (PhotonNetwork.connected)
        {
            isMine = netview.isMine;

            if (isMine)
            {
                netview.RPC("SendPlayerInfo", PhotonTargets.Others, ObscuredPrefs.GetString("PlayerName"));
            }
        }
        else
        {
            isMine = true;
        }
        isOnline = PhotonNetwork.connected;
        // Everything below runs at least one frame after Awake, once the old rim objects are
        // destroyed.
        yield return new WaitForSeconds(0.01f);

        // The global GearBox pref selects automatic when it is 0, which is also its value when
        // never set.
        if (PlayerPrefs.GetInt("GearBox") == 0)
        {
            AutoGearBox = true;
        }
        else
        {
            AutoGearBox = false;
        }

        if (isMine)
        {
            // AI cars always shift automatically and get every ratio jittered by up to ±7 %, so
            // bots do not shift in step.
            if (AI)
            {
                AutoGearBox = true;
                for (int i = 0; i < gears.Length; i++)
                {
                    gears[i] *= Random.Range(0.93f, 1.07f);
                }
                if (Random.Range(0, 2) == 1)
                {
                    // Colour channels come from Random.Range(-1.5, 1.5) clamped to 0..1: half the
                    // time 0, about one time in six 1, otherwise in between. Gloss uses -1..2
                    // clamped, then divided by 4, so it never exceeds 0.25.
                    SetBodyColor(new Color(Mathf.Clamp(Random.Range(-1.5f, 1.5f), 0f, 1f), Mathf.Clamp(Random.Range(-1.5f, 1.5f), 0f, 1f), Mathf.Clamp(Random.Range(-1.5f, 1.5f), 0f, 1f)), new Color(Mathf.Clamp(Random.Range(-1f, 2f), 0f, 1f), Mathf.Clamp(Random.Range(-1f, 2f), 0f, 1f), Mathf.Clamp(Random.Range(-1f, 2f), 0f, 1f)) / 4f);
                }
                else
                {
                    SetBodyColor(new Color(Mathf.Clamp(Random.Range(-1.5f, 1.5f), 0f, 1f), Mathf.Clamp(Random.Range(-1.5f, 1.5f), 0f, 1f), Mathf.Clamp(Random.Range(-1.5f, 1.5f), 0f, 1f)), Color.black);
                }


                SetRimsColor(new Color(Mathf.Clamp(Random.Range(-1f, 2f), 0f, 1f), Mathf.Clamp(Random.Range(-1f, 2f), 0f, 1f), Mathf.Clamp(Random.Range(-1f, 2f), 0f, 1f)));


                SetFrontBumper(Random.Range(0, FrontBumpers.childCount));
                SetRearBumper(Random.Range(0, RearBumpers.childCount));
                SetSideSkirts(Random.Range(0, SideSkirts.childCount));
                if (Random.Range(0, 2) == 1)
                {
                    SetWing(Random.Range(0, Wings.childCount));
                }
                SetExhaust(Random.Range(0, Exhaust.childCount));

                // The upper bound excludes the last rim child, matching the range that SetRim can
                // show.
                SetRim(Random.Range(0, rim_asset.transform.childCount - 1));

                SetDrop(-0.03f);
                SetCamber(Random.Range(0f, 15f));

                // Bots keep the engine set on the prefab, with rev limit and boost from this car's
                // prefs.
                SetEngine(CurrentEngine);

            }
            else
            {

                // The gloss keys are never seeded in Awake, so until saved they read 0, which
                // gives black gloss and a matte finish.
                SetBodyColor(new Color(PlayerPrefs.GetFloat(gameObject.name + "BodyColorR"), PlayerPrefs.GetFloat(gameObject.name + "BodyColorG"), PlayerPrefs.GetFloat(gameObject.name + "BodyColorB")),
                                new Color(PlayerPrefs.GetFloat(gameObject.name + "BodyColorGlossR"), PlayerPrefs.GetFloat(gameObject.name + "BodyColorGlossG"), PlayerPrefs.GetFloat(gameObject.name + "BodyColorGlossB")));

                SetRimsColor(new Color(PlayerPrefs.GetFloat(gameObject.name + "RimsColorR"), PlayerPrefs.GetFloat(gameObject.name + "RimsColorG"), PlayerPrefs.GetFloat(gameObject.name + "RimsColorB")));

                SetGearBox();
                SetFrontBumper(PlayerPrefs.GetInt(gameObject.name + "FrontBumper"));
                SetRearBumper(PlayerPrefs.GetInt(gameObject.name + "RearBumper"));
                SetSideSkirts(PlayerPrefs.GetInt(gameObject.name + "SideSkirts"));
                SetWing(PlayerPrefs.GetInt(gameObject.name + "Wing"));
                SetExhaust(PlayerPrefs.GetInt(gameObject.name + "Exhaust"));

                SetEngine(PlayerPrefs.GetString(gameObject.name + "Engine"));

                SetDecal(PlayerPrefs.GetInt(gameObject.name + "Vinyls"));
                SetRim(PlayerPrefs.GetInt(gameObject.name + "Wheel"));
                SetDrop(PlayerPrefs.GetFloat(gameObject.name + "Drop"));
                SetCamber(PlayerPrefs.GetFloat(gameObject.name + "Camber"));
                SetRadius(PlayerPrefs.GetFloat(gameObject.name + "Radius"));

                sens = PlayerPrefs.GetFloat("Sensitivity");
            }

            // For an AI car this must find a Recorded_Drift, because its arrays are read directly
            // below.
            capture = FindObjectOfType<Recorded_Drift>();

            if (!AI)
            {
                // The player gets fresh buffers of max_frames (5000) entries for capture.
                position_history = new Vector3[max_frames];
                rotation_history = new Quaternion[max_frames];
                throttle_history = new float[max_frames];
                steering_history = new float[max_frames];
            }
            else
            {
                // The bot shares the recorder's arrays by reference. max_frames becomes their full
                // length, so replay loops over the whole array, not just the frames written.
                position_history = capture.position_history;
                rotation_history = capture.rotation_history;
                throttle_history = capture.throttle_history;
                steering_history = capture.steering_history;
                max_frames = position_history.Length;
                // The bot is moved by pulling its rigidbody toward recorded poses each step. Low
                // friction keeps the wheels from fighting that pull, and the tag marks it as
                // "Bot".
                GetComponent<Rigidbody>().angularDrag = 1f;
                GetComponent<Rigidbody>().isKinematic = false;
                GetComponent<BoxCollider>().enabled = true;
                transform.Find("Roof").GetComponent<BoxCollider>().enabled = true;
                transform.Find("CAM").gameObject.SetActive(false);

                gameObject.tag = "Bot";

                SetLowFriction(FL);
                SetLowFriction(FR);
                SetLowFriction(RL);
                SetLowFriction(RR);
            }

            if (Driveble)
            {

                // Moves one gear up from whatever gear the prefab starts in, after ShiftTime.
                StartCoroutine(ShiftUp());

                if (isOnline)
                {
                    // Broadcasts the saved configuration read straight from PlayerPrefs, not the
                    // fields applied above; receivers apply it through SendCarInfo.
                    yield return new WaitForSeconds(0.1f);
                    netview.RPC("SendCarInfo", PhotonTargets.Others, new Vector3(PlayerPrefs.GetFloat(gameObject.name + "BodyColorR"), PlayerPrefs.GetFloat(gameObject.name + "BodyColorG"), PlayerPrefs.GetFloat(gameObject.name + "BodyColorB")),
                                                                    new Vector3(PlayerPrefs.GetFloat(gameObject.name + "BodyColorGlossR"), PlayerPrefs.GetFloat(gameObject.name + "BodyColorGlossG"), PlayerPrefs.GetFloat(gameObject.name + "BodyColorGlossB")),
                                                                    new Vector3(PlayerPrefs.GetFloat(gameObject.name + "RimsColorR"), PlayerPrefs.GetFloat(gameObject.name + "RimsColorG"), PlayerPrefs.GetFloat(gameObject.name + "RimsColorB")),
                                                                    PlayerPrefs.GetFloat(gameObject.name + "Radius"), PlayerPrefs.GetFloat(gameObject.name + "Camber"), PlayerPrefs.GetFloat(gameObject.name + "Drop"),
                                                                    PlayerPrefs.GetInt(gameObject.name + "FrontBumper"), PlayerPrefs.GetInt(gameObject.name + "RearBumper"), PlayerPrefs.GetInt(gameObject.name + "SideSkirts"), PlayerPrefs.GetInt(gameObject.name + "Wing"), PlayerPrefs.GetInt(gameObject.name + "Exhaust"),
                                                                    PlayerPrefs.GetInt(gameObject.name + "Wheel"), PlayerPrefs.GetString(gameObject.name + "Engine"));
                }
            }

        }
        else
        {
            // A car owned elsewhere is simulated locally only as a collider: zero grip keeps its
            // wheels from driving it, and FixedUpdate eases it toward target_pos and target_rot.
            GetComponent<Rigidbody>().angularDrag = 1f;
            GetComponent<Rigidbody>().isKinematic = false;
            GetComponent<BoxCollider>().enabled = true;
            transform.Find("Roof").GetComponent<BoxCollider>().enabled = true;
            transform.Find("Headlights").gameObject.SetActive(false);
            transform.Find("CAM").gameObject.SetActive(false);

            gameObject.tag = "NetPlayer";

            SetZeroFriction(FL);
            SetZeroFriction(FR);
            SetZeroFriction(RL);
            SetZeroFriction(RR);
        }
    }

    /// <summary>
    /// Runs on other clients' copies of this car: it spawns a player_info label as a child and
    /// writes the name into its "name" TextMesh.
    /// </summary>
    [PunRPC]
    void SendPlayerInfo(string name)
    {
        GameObject info = (GameObject)Instantiate(player_info, transform.position, transform.rotation);
        info.transform.parent = transform;
        info.transform.Find("name").GetComponent<TextMesh>().text = name;
    }



    /// <summary>
    /// Plays the blow-off sound once per throttle lift; FixedUpdate clears BOV_played whenever the
    /// throttle is pressed again. It needs turbo pitch above 0.3, and the full-boost variant also
    /// needs engine pitch above 0.9. Both play at four times the turbo volume.
    /// </summary>
    public void BOV()
    {
        if (!BOV_played)
        {
            if (TurboSound.pitch > 0.3f)
            {
                if (RevEngineSound.pitch > 0.9f)
                {
                    FullBoostBOVSound.volume = TurboSound.volume * 4f;
                    FullBoostBOVSound.Play();
                }

                BOVSound.volume = TurboSound.volume * 4f;
                BOVSound.Play();
                BOV_played = true;
            }
        }
    }

    public void PlayRumble()
    {
        // The rumble is started only when not already playing, so repeated calls do not restart
        // it.
        if (RumbleSound.isPlaying == false)
        {
            RumbleSound.Play();
        }
    }

    public void StopRumble()
    {
        RumbleSound.Stop();
    }



    /// <summary>
    /// Runs every physics step. For an owned car: capture or replay, rev and torque model, brakes,
    /// automatic shifting, steering, camera, grip, drift flag and pose broadcast, in that order.
    /// For a car owned elsewhere it animates the wheels, emits smoke and eases toward the last
    /// received pose.
    /// </summary>
    void FixedUpdate()
    {
        if (isMine)
        {
            // Uses localVel from the previous step, since localVel is refreshed further down.
            // Lateral 3 and forward 10 give 3 / 11 × 40 ≈ 10.9°.
            drift_angle = Mathf.Clamp(localVel.x / (1f + Mathf.Abs(localVel.z)) * 40f, -90f, 90f);

            if (!AI)
            {
                //========================CAR CAPTURE===============================

                if (Recording && frame < max_frames)
                {
                    // One frame is captured every 0.05 / quality seconds, counted at 0.02 per
                    // step. At quality 1 that is every fourth physics step, so 5000 frames
                    // hold about 400 s; once they are full, capture stops.
                    if (delay_timer < (0.05f / quality))
                    {

                        delay_timer += 0.02f;
                    }
                    else
                    {
                        // The frame index is the slot, so capture stops once frame reaches
                        // max_frames; the R key only pauses and resumes without rewinding.
                        position_history[frame] = transform.position;
                        rotation_history[frame] = transform.rotation;
                        throttle_history[frame] = ThrottleValue;
                        // Stored normalised to -1..1 by SteerLock so replay can rescale it.
                        steering_history[frame] = FL.steerAngle / SteerLock;

                        // The recorder is found on every captured frame and handed the same array
                        // references, so it always sees the latest data.
                        Recorded_Drift rec = FindObjectOfType<Recorded_Drift>();

                        rec.position_history = position_history;
                        rec.rotation_history = rotation_history;
                        rec.throttle_history = throttle_history;
                        rec.steering_history = steering_history;

                        frame++;
                        delay_timer = 0f;
                    }
                }
            }
            else
            {
                if (Started)
                {
                    // An empty recording skips replay entirely, leaving the bot under physics
                    // only.
                    if (position_history.Length > 0)
                    {
                        Vector3 target_position = position_history[frame];
                        Quaternion target_rotation = rotation_history[frame];

                        //========================CAR PLAYBACK===============================
                        if (delay_timer < (0.052f / quality))
                        {
                            // Counted time grows by 0.02 × soft_start, so right after spawn frames
                            // advance much more slowly than 0.052 / quality.
                            delay_timer += 0.02f * soft_start;
                        }
                        else
                        {

                            target_position = position_history[frame] + new Vector3(Random.Range(-0.01f, 0.01f), 0f, Random.Range(-0.01f, 0.01f));
                            target_rotation = rotation_history[frame];
                            // The recorded throttle and steering drive the engine model and the
                            // front wheels; steering is softened by dividing by 1.2.
                            ThrottleValue = throttle_history[frame];
                            SteerValue = steering_history[frame] / 1.2f;

                            // After the last frame replay wraps to frame 0, so the bot loops its
                            // recording.
                            if (frame < (max_frames - 1))
                            {
                                frame++;
                            }
                            else
                            {
                                frame = 0;
                            }

                            delay_timer = 0f;
                        }

                        // Starting from 0, soft_start reaches about 0.5 after 43 steps (1 −
                        // 0.984^43).
                        soft_start = Mathf.Lerp(soft_start, 1f, 0.016f);

                        // Pulls the body 9 % of the way toward the pose at the current frame,
                        // which was just advanced, scaled by soft_start.
                        GetComponent<Rigidbody>().position = Vector3.Lerp(GetComponent<Rigidbody>().position, position_history[frame], 0.09f * soft_start);
                        GetComponent<Rigidbody>().rotation = Quaternion.Slerp(GetComponent<Rigidbody>().rotation, rotation_history[frame], 0.1f * soft_start);
                    }
                }
            }


            // ===================================CAR CONTROL=======================================

            if (DriveTrain < 0.5f)
            {
                // Engine speed is read from the driven axle as the mean absolute collider rpm, so
                // spinning backwards also counts as revs.
                rpm = (Mathf.Abs(FL.rpm) + Mathf.Abs(FR.rpm)) / 2f;
            }
            else
            {
                rpm = (Mathf.Abs(RL.rpm) + Mathf.Abs(RR.rpm)) / 2f;
            }

            // Rigidbody speed times 2.4, so 10 units per second reads 24. Shift, clutch and score
            // thresholds all use this scale.
            Speed = GetComponent<Rigidbody>().velocity.magnitude * 2.4f;

            localVel = transform.InverseTransformDirection(GetComponent<Rigidbody>().velocity);


            //=======================TURBO===========================

            if (Turbo)
            {
                // Turbo volume target is throttle / 2 × (pitch − 0.3) × boost; full throttle at
                // pitch 0.9 with boost 1 targets 0.3, approached 15 % per step. Turbo pitch
                // follows engine pitch.
                TurboSound.volume = Mathf.Lerp(TurboSound.volume, 1 * ThrottleValue / 2 * Mathf.Clamp(RevEngineSound.pitch - 0.3f, 0f, 10f) * turbo_bar, 0.15f);
                TurboSound.pitch = Mathf.Lerp(TurboSound.pitch, RevEngineSound.pitch * 1, 0.1f);

                // The full-boost hiss rises only with throttle on, the clutch nearly out, turbo
                // volume above 0.16 and pitch above 0.45; otherwise it fades 20 % per step. Its
                // volume feeds the WHP multiplier 1 + volume / 4, worth up to +17.5 % at boost 1.
                FullBoostSound.pitch = 0.9f + TurboSound.pitch * 0.1f;

                if (ThrottleValue > 0f && ClutchValue < 0.1f)
                {
                    if (TurboSound.volume > 0.16f)
                    {
                        if (RevEngineSound.pitch > 0.45)
                        {
                            FullBoostSound.volume = Mathf.Lerp(FullBoostSound.volume, 0.7f * turbo_bar, 0.04f);
                        }
                        else
                        {
                            FullBoostSound.volume = Mathf.Lerp(FullBoostSound.volume, 0f, 0.2f);
                        }
                    }
                    else
                    {
                        FullBoostSound.volume = Mathf.Lerp(FullBoostSound.volume, 0f, 0.2f);
                    }
                }
                else
                {
                    FullBoostSound.volume = Mathf.Lerp(FullBoostSound.volume, 0f, 0.2f);
                }


                // Pressing the throttle rearms the BOV; lifting off fires it through BOV(), which
                // plays at most once per lift.
                if (ThrottleValue > 0f)
                {

                    BOV_played = false;
                    BF_played = false;
                }
                else
                {
                    BOV();
                    if (BF_played == false)
                    {
                    }
                }
            }
            else
            {
                TurboSound.volume = 0f;
            }


            // Baseline engine volume is pitch × 0.4 × (1 + throttle), clamped to 0.1..1; pitch 1
            // at full throttle gives 0.8. The limiter branches below override it with 0.3.
            RevEngineSound.volume = Mathf.Clamp(RevEngineSound.pitch * 0.4f * (1 + ThrottleValue), 0.1f, 1f);

            // RevEngineSound.pitch is the engine's rev state; 1.0 stands for 7000 rpm.
            if (gear > 0)
            {
                if (!Shifting)
                {
                    if (RevEngineSound.pitch < MaxRPM / 7000f)
                    {

                        if (ClutchValue > 0)
                        {
                            // Below the limit and with the clutch partly in, pitch eases toward a
                            // wheel-derived value plus a throttle term. Clutch 0.2, rpm 900 and
                            // ratio 2.9 give 0.8 × 101 / 50 ≈ 1.62, clamped to the limit + 0.07.
                            // Pitch changes here only while ClutchValue is above 0.
                            RevEngineSound.pitch = Mathf.Lerp(RevEngineSound.pitch, Mathf.Clamp((1 - ClutchValue) * (1 + rpm / 9f) / (145f / gears[gear - 1]), 0.1f, MaxRPM / 7000f + 0.07f), 0.09f);

                            if (RevEngineSound.pitch < MaxRPM / 7000f)
                            {
                                RevEngineSound.pitch += (ThrottleValue / 19f * ClutchValue) * 2.4f;


                            }
                            else
                            {
                                // Rev limiter: volume drops, pitch falls 0.12, and above pitch 0.7
                                // a backfire fires one time in three.
                                RevEngineSound.volume = 0.3f;
                                RevEngineSound.pitch -= 0.12f;
                                if (Random.Range(0, 3) == 2 && RevEngineSound.pitch > 0.7f)
                                {
                                    ShotBackFire();
                                }
                            }
                        }
                    }
                    else
                    {
                        // Above the limit with no shift running, pitch falls 0.15 per step and
                        // 2000 brake torque is split onto the driven wheels by DriveTrain.
                        RevEngineSound.volume = 0.3f;
                        RevEngineSound.pitch -= 0.15f;

                        FL.brakeTorque = (1f - DriveTrain) * 2000;
                        FR.brakeTorque = (1f - DriveTrain) * 2000;

                        RL.brakeTorque = DriveTrain * 2000;
                        RR.brakeTorque = DriveTrain * 2000;

                    }
                }
                else
                {
                    // During a shift revs fall 0.015 per step down to 0.15, with a one-in-eight
                    // backfire chance above pitch 0.7.
                    if (RevEngineSound.pitch > 0.15)
                    {
                        RevEngineSound.volume = 0.3f;
                        RevEngineSound.pitch -= 0.015f;

                        if (Random.Range(0, 8) == 4 && RevEngineSound.pitch > 0.7f)
                        {
                            ShotBackFire();
                        }
                    }
                }

                if (gear >= 0)
                {
                    // Power flows only while wheel rpm is below the gear's ceiling, 1 + rpm / 10 <
                    // 150 / ratio × MaxRPM / 7000. Ratio 3 at 7000 gives 50, so rpm must stay
                    // below 490; past it WHP becomes -30 as engine braking.
                    if (1f + rpm / 10f < 150f / gears[gear - 1] * (MaxRPM / 7000f))
                    {
                        if (gear == 1)
                        {
                            if (Speed > 20f)
                            {
                                if (!NOS_Active)
                                {
                                    // WHP = (1 − clutch) × throttle × (SHP + THP, plus NOS_Power
                                    // when active) × boost bonus × (0.1 + ratio / 6) × curve at
                                    // pitch. With SHP 200, ratio 3, no boost and full throttle
                                    // that is 200 × 0.6 × the curve value.
                                    WHP = (1f - ClutchValue) * ThrottleValue * (SHP + THP) * (1f + FullBoostSound.volume / 4) * (0.1f + (gears[gear - 1] / 6)) * HP.Evaluate(RevEngineSound.pitch);
                                }
                                else
                                {
                                    WHP = (1f - ClutchValue) * ThrottleValue * (SHP + THP + NOS_Power) * (1f + FullBoostSound.volume / 4) * (0.1f + (gears[gear - 1] / 6)) * HP.Evaluate(RevEngineSound.pitch);
                                }
                            }
                            else
                            {
                                // First gear below Speed 20 uses a launch formula: power times 1 +
                                // 1 / (1 + Speed / 2), so double at standstill and about 1.1 times
                                // at Speed 18. The curve and ratio are ignored.
                                WHP = (SHP + THP) * (1 + 1 / (1 + (Speed / 2))) * (1 - ClutchValue) * ThrottleValue;
                            }
                        }
                        else
                        {
                            if (!NOS_Active)
                            {
                                WHP = (1f - ClutchValue) * ThrottleValue * (SHP + THP) * (1f + FullBoostSound.volume / 4) * (0.1f + (gears[gear - 1] / 6)) * HP.Evaluate(RevEngineSound.pitch);
                            }
                            else
                            {
                                WHP = (1f - ClutchValue) * ThrottleValue * (SHP + THP + NOS_Power) * (1f + FullBoostSound.volume / 4) * (0.1f + (gears[gear - 1] / 6)) * HP.Evaluate(RevEngineSound.pitch);
                            }
                        }

                    }
                    else
                    {
                        if (gear != 0)
                        {
                            WHP = -30f;
                        }
                    }
                }


            }
            else if (gear == -1)
            {
                // Reverse is limited by the first-gear ceiling. Manual mode drives it with
                // throttle, while automatic drives it with the brake input, matching the automatic
                // brake-to-reverse selection below.
                if (1f + rpm / 10f < 150f / gears[0] * (MaxRPM / 7000f))
                {
                    if (!AutoGearBox)
                    {
                        WHP = -ThrottleValue * (SHP + THP) * (0.1f + (gears[0] / 6)) * HP.Evaluate(RevEngineSound.pitch);
                    }
                    else
                    {
                        WHP = -BrakeValue * (SHP + THP) * (0.1f + (gears[0] / 6)) * HP.Evaluate(RevEngineSound.pitch);
                    }
                }
                else
                {
                    WHP = -30f;
                }


                // Reverse revs follow the wheels 20 % per step, with a limit margin of only 0.01,
                // and the throttle term is 4.4 times stronger than in forward gears.
                RevEngineSound.pitch = Mathf.Lerp(RevEngineSound.pitch, Mathf.Clamp((1 - ClutchValue) * (1 + rpm / 9f) / (145 / gears[0]), 0.1f, MaxRPM / 7000f + 0.01f), 0.2f);

                if (RevEngineSound.pitch < MaxRPM / 7000f)
                {
                    RevEngineSound.pitch += (ThrottleValue / 19f * ClutchValue) * 4.4f;
                }
                else
                {
                    RevEngineSound.volume = 0.3f;
                    RevEngineSound.pitch -= 0.15f;
                    if (Random.Range(0, 3) == 2 && RevEngineSound.pitch > 0.7f)
                    {
                        ShotBackFire();
                    }
                }
            }
            else
            {
                // In neutral no torque reaches the wheels and pitch free-revs: +throttle / 19 −
                // 0.01 per step below Speed 20. Above 20 it only decays 0.01 per step, whatever
                // the throttle.
                WHP = 0;

                if (LaunchControl == false)
                {
                    if (RevEngineSound.pitch < MaxRPM / 7000f)
                    {

                        if (RevEngineSound.pitch > 0.1f)
                        {
                            if (Speed < 20f)
                            {
                                RevEngineSound.pitch += (ThrottleValue / 19f) - 0.01f;
                            }
                            else
                            {
                                RevEngineSound.pitch += -0.01f;
                            }
                        }
                        else
                        {
                            RevEngineSound.pitch += (ThrottleValue / 19f);
                        }
                    }
                    else
                    {
                        RevEngineSound.volume = 0.3f;
                        RevEngineSound.pitch -= 0.19f;
                        if (Random.Range(0, 3) == 2 && RevEngineSound.pitch > 0.7f)
                        {
                            ShotBackFire();
                        }
                    }
                }
                else
                {
                    // Launch control holds revs near 0.75. From pitch 0.2 at full throttle it
                    // climbs about 0.03 per step, so roughly 18 steps to the cut, and at the cut
                    // it backfires one step in three whatever the pitch.
                    if (RevEngineSound.pitch < 0.75f)
                    {
                        if (RevEngineSound.pitch > 0.1f)
                        {
                            RevEngineSound.pitch += (ThrottleValue / 25f) - 0.01f;
                        }
                        else
                        {
                            RevEngineSound.pitch += (ThrottleValue / 25f);
                        }
                    }
                    else
                    {
                        RevEngineSound.volume = 0.3f;
                        RevEngineSound.pitch -= 0.13f;
                        if (Random.Range(0, 3) == 2)
                        {
                            ShotBackFire();
                        }
                    }
                }
            }

            // ========================BRAKE LIGHTS=============================

            if (BrakeValue > 0f)
            {
                // Brake lights follow any brake input above zero.
                Brakes.SetActive(true);
            }
            else
            {
                Brakes.SetActive(false);
            }

            //==============================================================================

            if (localVel.z > 2f)
            {
                // Above 2 units per second forward, braking adds a direct retarding force of 1000
                // × BrakeValue on top of brake torque.
                GetComponent<Rigidbody>().AddForce(transform.forward * -(1000 * BrakeValue));
            }

            if (!AI)
            {
                if (gear >= 0)
                {
                    // Target angle = input × SteerLock / (1 + Speed / (55 × (1 + sens / 3))) plus
                    // countersteer from lateral slip. With sens 0 at Speed 55, full input gives
                    // 20° of a 40° lock. Sliding sideways adds localVel.x / (1 + localVel.z / 15)
                    // × 5.4.
                    FL.steerAngle = Mathf.Clamp(Mathf.Lerp(FL.steerAngle, SteerValue * SteerLock / (1 + Speed / (55f * (1 + sens / 3))) + localVel.x / (1f + (localVel.z / 15f)) * 5.4f, 0.3f * (1 + sens / 2)), -SteerLock, SteerLock);
                    FR.steerAngle = Mathf.Clamp(Mathf.Lerp(FR.steerAngle, SteerValue * SteerLock / (1 + Speed / (55f * (1 + sens / 3))) + localVel.x / (1f + (localVel.z / 15f)) * 5.4f, 0.3f * (1 + sens / 2)), -SteerLock, SteerLock);
                }
                else
                {
                    // In reverse there is no countersteer, steering reduction uses Speed / 45, and
                    // the wheels follow at a fixed 25 % per step.
                    FL.steerAngle = Mathf.Clamp(Mathf.Lerp(FL.steerAngle, SteerValue * SteerLock / (1 + Speed / 45), 0.25f), -SteerLock, SteerLock);
                    FR.steerAngle = Mathf.Clamp(Mathf.Lerp(FR.steerAngle, SteerValue * SteerLock / (1 + Speed / 45), 0.25f), -SteerLock, SteerLock);
                }
            }
            else
            {
                // Bots ease FL toward the replayed input and copy its angle to FR, with no speed
                // reduction.
                FL.steerAngle = Mathf.Clamp(Mathf.Lerp(FL.steerAngle, SteerValue * SteerLock, 0.15f), -SteerLock, SteerLock);
                FR.steerAngle = FL.steerAngle;
            }

            // The cabin steering wheel turns 8 times the front-wheel angle. The speed needle
            // follows wheel rpm, and the rev needle turns 170° per unit of pitch, so pitch 1 reads
            // 170°.
            if (!AI)
            {
                //========================INTERIOR ROTATION===============================

                ang = Mathf.Lerp(ang, FL.steerAngle * 8f, 0.07f);
                spd = Mathf.Lerp(spd, rpm * 1.3f * speed_factor / 20, 0.1f);
                dash_rpm = Mathf.Lerp(dash_rpm, RevEngineSound.pitch * 170f * rpm_factor, 0.2f);

                InteriorWheel.localEulerAngles = new Vector3(0, ang, 0);

                RPM_dash.localEulerAngles = new Vector3(0, dash_rpm, 0);
                Speed_dash.localEulerAngles = new Vector3(0, spd, 0);


                delta_steer = ang - temp_ang;
                temp_ang = ang;

                // The hands animation speed is the steering-wheel change per step divided by 0.72,
                // so a still wheel freezes the animation.
                driver_hands.SetFloat("Speed", delta_steer / 0.72f);
            }

            if (gear > 0)
            {
                // Top speed per gear: at Speed 110 / ratio or above a 20000 backward force is
                // added each step. Ratio 2 caps near Speed 55.
                if (Speed >= 110f / gears[gear - 1])
                {
                    GetComponent<Rigidbody>().AddForce(transform.forward * -20000);
                }
            }

            // The clutch eases out 9 % per step below Speed 20 and 40 % above. The UpArrow press
            // in Update sets it to 1 below Speed 10 for a slipping launch.
            if (Speed < 20)
            {
                ClutchValue = Mathf.Lerp(ClutchValue, 0f, 0.09f);
            }
            else
            {
                ClutchValue = Mathf.Lerp(ClutchValue, 0f, 0.4f);
            }

            if (ebrake_kick > 0f)
            {
                ebrake_kick -= 0.04f;
            }

            // The kick arms only after the e-brake has been held, so it fires once per release and
            // not on every free step.
            if (EBrakeValue == 0f)
            {
                if (ebrake_kicked == false)
                {
                    ebrake_kick = 1f;
                    ebrake_kicked = true;
                }
            }
            else
            {
                ebrake_kicked = false;
            }




            //=======================PHYSICS=============================

            FL.motorTorque = WHP * (1f - DriveTrain) * 12f;
            // Each wheel gets WHP × 12, split by DriveTrain. With DriveTrain 0.7 and WHP 100 each
            // front wheel gets 360 and each rear wheel 840; negative WHP drives backwards.
            FR.motorTorque = WHP * (1f - DriveTrain) * 12f;
            RL.motorTorque = WHP * DriveTrain * 12f;
            RR.motorTorque = WHP * DriveTrain * 12f;

            if (AutoGearBox == false)
            {
                // Brake torque: front wheels 2200 × brake, rear 1000 × brake plus 5000 × e-brake.
                // These values replace any brake torque set earlier in this step.
                FL.brakeTorque = BrakeValue * 2200;
                FR.brakeTorque = BrakeValue * 2200;
                RL.brakeTorque = (BrakeValue * 1000) + (EBrakeValue * 5000);
                RR.brakeTorque = (BrakeValue * 1000) + (EBrakeValue * 5000);
            }
            else
            {
                // In automatic, moving forward brakes normally and cancels reverse. Stopped or
                // rolling back, the brake pedal alone selects reverse and throttle selects first
                // gear, with the service brakes released.
                if (localVel.z > 0.1f)
                {
                    FL.brakeTorque = BrakeValue * 2200;
                    FR.brakeTorque = BrakeValue * 2200;
                    RL.brakeTorque = (BrakeValue * 1000) + (EBrakeValue * 5000);
                    RR.brakeTorque = (BrakeValue * 1000) + (EBrakeValue * 5000);
                    if (gear < 0)
                    {
                        gear = 1;
                    }
                }
                else
                {
                    FL.brakeTorque = 0f;
                    FR.brakeTorque = 0f;
                    RL.brakeTorque = (EBrakeValue * 5000);
                    RR.brakeTorque = (EBrakeValue * 5000);

                    if (ThrottleValue == 0f)
                    {
                        if (BrakeValue > 0f)
                        {
                            gear = -1;
                        }
                    }
                    else
                    {
                        gear = 1;
                    }
                }
            }


            //=================================================================

            if (!WaitMode)
            {
                // Automatic shifting needs no shift in progress, so two shift coroutines never
                // overlap from here. Upshift happens above pitch MaxRPM / 7200 (about 1.04 at
                // 7500) and above Speed 70 / ratio; downshift below two thirds of that pitch and
                // below Speed 50 / ratio.
                if (AutoGearBox && !Shifting)
                {
                    if (gear > 0)
                    {
                        if (RevEngineSound.pitch > MaxRPM / 7200f && Speed > 70 / (gears[gear - 1]))
                        {
                            StartCoroutine(ShiftUp());
                        }

                        if (gear > 1 && RevEngineSound.pitch < MaxRPM / 7200f / 1.5f && Speed < 50 / (gears[gear - 1]))
                        {
                            StartCoroutine(ShiftDown());
                        }
                    }
                }


            }
            else
            {
                // Wait mode holds the car in place with the e-brake and neutral on every step.
                EBrakeValue = 1;
                gear = 0;
            }




            if (!AI)
            {


                if (Driveble)
                {
                    // Keyboard input is read only on Windows player or editor, and mobile only
                    // sets tilt steering. On other platforms nothing here writes the inputs.
                    if ((Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer))
                    {
                        PC_Control();
                    }

                    if ((Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer))
                    {
                        Mobile_Control();
                    }
                }
                else
                {
                    // A car that is not drivable is parked with the e-brake and a fixed small
                    // steer.
                    ThrottleValue = 0f;
                    BrakeValue = 0f;
                    EBrakeValue = 1f;
                    SteerValue = 0.15f;
                }
            }
            else
            {
                AutoGearBox = true;
            }

            if (gear != -1)
            {
                // Camera yaw follows slip ratio × 15, clamped to ±50°. Its height drops with slip.
                // Its depth is Speed / 120 − throttle × 0.1 + brake × 0.22 plus a slip term, not
                // based on CamTargetPos.z: Speed 60 at full throttle targets 0.4.
                Cam.transform.localEulerAngles = new Vector3(0f, Mathf.Clamp((localVel.x / (1f + Mathf.Abs(localVel.z))) * 15f, -50f, 50f), 0f);
                Cam.transform.localPosition = Vector3.Lerp(Cam.transform.localPosition, new Vector3(CamTargetPos.x,
                                                                                                        CamTargetPos.y - Mathf.Abs(Mathf.Clamp((localVel.x / (1f + Mathf.Abs(localVel.z))) * 15f, -20f, 20f) / 50),
                                                                                                        (Speed / 120f - ThrottleValue * 0.1f + BrakeValue * 0.22f + Mathf.Abs(Mathf.Clamp((localVel.x / (1f + Mathf.Abs(localVel.z))) * 20f, -20f, 20f) / 30f))), 0.07f);
            }
            else
            {
                // In reverse the camera faces backwards and snaps to its rest point.
                Cam.transform.localEulerAngles = new Vector3(0f, 180f, 0f);
                Cam.transform.localPosition = CamTargetPos;
            }

            // Once sliding faster than 1 unit per second sideways, a drift angle above 12° is
            // pushed further along the slide at 1500 per unit. Below 12° the slide is damped at
            // 3000 per unit. Lateral speed is clamped to ±2, and the force is scaled by 0.5 +
            // throttle / 2.
            if (Mathf.Abs(localVel.x) > 1f)
            {
                if (Mathf.Abs(drift_angle) > 12f)
                {
                    GetComponent<Rigidbody>().AddForce(transform.right * ((Mathf.Clamp(localVel.x, -2f, 2f) * 1500) * (0.5f + ThrottleValue / 2f)));
                }
                else
                {
                    GetComponent<Rigidbody>().AddForce(transform.right * ((Mathf.Clamp(localVel.x, -2f, 2f) * -3000) * (0.5f + ThrottleValue / 2f)));
                }
            }

            // Visual spin is rpm / 60 × 360 × Time.deltaTime degrees, which inside FixedUpdate is
            // the fixed step; 600 rpm at 0.02 s turns 72° per step. Front wheels then take yaw
            // from the collider's steer angle minus their current Z angle.
            FLWheel.Rotate((FL.rpm / 60) * 360 * Time.deltaTime, 0, 0);
            FLWheel.localEulerAngles = new Vector3(FLWheel.localEulerAngles.x, FL.steerAngle - FLWheel.localEulerAngles.z, FLWheel.localEulerAngles.z);

            FRWheel.Rotate((FR.rpm / 60) * 360 * Time.deltaTime, 0, 0);
            FRWheel.localEulerAngles = new Vector3(FRWheel.localEulerAngles.x, FR.steerAngle - FRWheel.localEulerAngles.z, FRWheel.localEulerAngles.z);

            RLWheel.Rotate((RL.rpm / 60) * 360 * Time.deltaTime, 0, 0);
            RRWheel.Rotate((RR.rpm / 60) * 360 * Time.deltaTime, 0, 0);

            // Moves each visual wheel to the collider's simulated position so suspension travel
            // shows.
            ApplyLocalPositionToVisuals(FL);
            ApplyLocalPositionToVisuals(FR);
            ApplyLocalPositionToVisuals(RL);
            ApplyLocalPositionToVisuals(RR);

            if (!AI)
            {
                if (RaceMode == false)
                {
                    // Only the player's grip is recomputed each step; bots keep the fixed low
                    // friction set in Start.
                    SetFriction(FL);
                    SetFriction(FR);
                    SetFriction(RL);
                    SetFriction(RR);
                }
                else
                {
                    SetFrictionRace(FL);
                    SetFrictionRace(FR);
                    SetFrictionRace(RL);
                    SetFrictionRace(RR);
                }
            }

            // Drifting is flagged only outside the "menu" scene, when drivable and with both rear
            // wheels grounded, at Speed 20 or more, in a forward gear, and with both rear sideways
            // slips above 0.4. Any other grounded or airborne case clears it.
            if (!AI)
            {
                if (score_manager != null)
                {
                    if (Application.loadedLevelName != "menu" && Driveble)
                    {

                        RR.GetGroundHit(out hitR);
                        RL.GetGroundHit(out hitL);

                        if (hitL.collider != null && hitR.collider != null)
                        {
                            if (Speed >= 20f)
                            {
                                if (gear > 0)
                                {
                                    if (Mathf.Abs(hitL.sidewaysSlip) > 0.4 && Mathf.Abs(hitR.sidewaysSlip) > 0.4)
                                    {
                                        score_manager.drifting = true;
                                    }
                                    else
                                    {
                                        score_manager.drifting = false;
                                    }
                                }
                                else
                                {
                                    score_manager.drifting = false;
                                }
                            }
                            else
                            {
                                score_manager.drifting = false;
                            }
                        }
                        else
                        {
                            score_manager.drifting = false;
                        }
                    }
                }

                //=============================ONLINE SECTION====================================

                if (isOnline)
                {
                    // Sent every physics step: position, rotation as xyz plus w, engine pitch, RL
                    // rpm, FL steer angle and the absolute drift angle. SendData rebuilds the
                    // quaternion from these on the other clients.
                    netview.RPC("SendData", PhotonTargets.Others, transform.position, new Vector3(transform.rotation.x, transform.rotation.y, transform.rotation.z), transform.rotation.w,
                                                                    RevEngineSound.pitch, RL.rpm, FL.steerAngle, Mathf.Abs(drift_angle));
                }
            }
        }
        else
        {
            // Remote copies get position and wheel state only from SendData: all four wheels spin
            // at the received rear rpm, and the fronts show the received steer angle.
            ApplyLocalPositionToVisuals(FL);
            ApplyLocalPositionToVisuals(FR);
            ApplyLocalPositionToVisuals(RL);
            ApplyLocalPositionToVisuals(RR);

            FLWheel.Rotate((rpm / 60) * 360 * Time.deltaTime, 0, 0);
            FLWheel.localEulerAngles = new Vector3(FLWheel.localEulerAngles.x, FL.steerAngle - FLWheel.localEulerAngles.z, FLWheel.localEulerAngles.z);

            FRWheel.Rotate((rpm / 60) * 360 * Time.deltaTime, 0, 0);
            FRWheel.localEulerAngles = new Vector3(FRWheel.localEulerAngles.x, FR.steerAngle - FRWheel.localEulerAngles.z, FRWheel.localEulerAngles.z);

            RLWheel.Rotate((rpm / 60) * 360 * Time.deltaTime, 0, 0);
            RRWheel.Rotate((rpm / 60) * 360 * Time.deltaTime, 0, 0);


            // The received drift angle is absolute, so any slide above 5° emits one rear smoke
            // particle per step. Smoke alpha is rpm / (25000 / (1 + Speed / 100)): rpm 1000 at
            // Speed 0 gives 0.04.
            if (drift_angle > 5f)
            {
                RR.transform.Find("smoke").GetComponent<ParticleSystem>().Emit(1);
                RL.transform.Find("smoke").GetComponent<ParticleSystem>().Emit(1);
                RR.transform.Find("smoke").GetComponent<ParticleSystem>().startColor = new Color(1f, 1f, 1f, rpm / (25000f / (1f + Speed / 100)));
                RL.transform.Find("smoke").GetComponent<ParticleSystem>().startColor = new Color(1f, 1f, 1f, rpm / (25000f / (1f + Speed / 100)));
            }

            RevEngineSound.volume = 0.7f;

            // Eases 10 % per step toward the last received pose.
            GetComponent<Rigidbody>().position = Vector3.Lerp(GetComponent<Rigidbody>().position, target_pos, 0.1f);
            GetComponent<Rigidbody>().rotation = Quaternion.Slerp(GetComponent<Rigidbody>().rotation, target_rot, 0.1f);

            // Beyond 80 units from the main camera the model and shadow are hidden, and they come
            // back within range. The activeInHierarchy checks avoid toggling on every step.
            if (Vector3.Distance(transform.position, Camera.main.transform.position) < 80f)
            {
                if (transform.Find("Model").gameObject.activeInHierarchy == false)
                {
                    transform.Find("shadow").gameObject.SetActive(true);
                    transform.Find("Model").gameObject.SetActive(true);
                }
            }
            else
            {
                if (transform.Find("Model").gameObject.activeInHierarchy == true)
                {
                    transform.Find("shadow").gameObject.SetActive(false);
                    transform.Find("Model").gameObject.SetActive(false);
                }
            }
        }
    }

    /// <summary>
    /// Plays the backfire sound at a random volume of 0.5–1 and pitch of 1.1–1.3. It ducks the
    /// engine to volume 0.1 and emits one particle from Backfire and from its first child.
    /// </summary>
    public void ShotBackFire()
    {
        BackfireSound.volume = Random.Range(0.5f, 1.0f);
        RevEngineSound.volume = 0.1f;
        BackfireSound.pitch = Random.Range(1.1f, 1.3f);
        BackfireSound.Play();
        Backfire.Emit(1);
        Backfire.transform.GetChild(0).GetComponent<ParticleSystem>().Emit(1);
    }

    /// <summary>
    /// Nudges the main camera by up to ±0.1° on each axis, divided by 1 + Speed / 10, so at Speed
    /// 90 the shake is a tenth as strong.
    /// </summary>
    public void ShakeCam()
    {
        GameObject.FindGameObjectWithTag("MainCamera").transform.Rotate(Random.Range(-0.1f, 0.1f) / (1f + Speed / 10), Random.Range(-0.1f, 0.1f) / (1f + Speed / 10), Random.Range(-0.1f, 0.1f) / (1f + Speed / 10));
    }

    /// <summary>
    /// Receives the owner's per-step state. The pose is only stored for easing in FixedUpdate,
    /// pitch is applied at once, and rpm holds the owner's rear-left rpm for wheel spin and smoke.
    /// </summary>
    [PunRPC]
    void SendData(Vector3 pos, Vector3 rot, float rot_w, float engine_sound, float target_rpm, float angle, float driftangle)
    {
        target_pos = pos;
        target_rot = new Quaternion(rot.x, rot.y, rot.z, rot_w);
        RevEngineSound.pitch = engine_sound;
        rpm = target_rpm;

        FL.steerAngle = angle;
        FR.steerAngle = angle;

        drift_angle = driftangle;
    }

    /// <summary>
    /// Applies an owner's broadcast configuration to this copy. SetEngine reads rev limit and boost
    /// from this device's own prefs for the same car name, not from the sender.
    /// </summary>
    [PunRPC]
    void SendCarInfo(Vector3 body_color, Vector3 body_gloss, Vector3 rims_color, float wheel_size, float camber, float drop,
     int front_bumper, int rear_bumper, int sideskirt, int wing, int exhaust, int rim, string engine)
    {
        SetRim(rim);
        SetDrop(drop);
        SetCamber(camber);
        SetRadius(wheel_size);
        SetFrontBumper(front_bumper);
        SetRearBumper(rear_bumper);
        SetSideSkirts(sideskirt);
        SetWing(wing);
        SetExhaust(exhaust);

        SetEngine(engine);

        SetBodyColor(new Color(body_color.x, body_color.y, body_color.z), new Color(body_gloss.x, body_gloss.y, body_gloss.z));
        SetRimsColor(new Color(rims_color.x, rims_color.y, rims_color.z));
    }

    /// <summary>
    /// Same show-one-hide-rest rule as the part setters, but the group is found by child name;
    /// Transform.Find returns null when no child has that name.
    /// </summary>
    public void SetAPart(string Category, int index)
    {
        Transform cat = transform.Find(Category);

        for (int i = 0; i < cat.childCount; i++)
        {
            if (i == index)
            {
                cat.GetChild(i).gameObject.SetActive(true);
            }
            else
            {
                cat.GetChild(i).gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// RPCs sent earlier with PhotonTargets.Others reached only the players present then, so the
    /// owner resends its configuration and name directly to each newly joined player.
    /// </summary>
    void OnPhotonPlayerConnected(PhotonPlayer player)
    {
        if (isMine)
        {
            netview.RPC("SendCarInfo", player, new Vector3(PlayerPrefs.GetFloat(gameObject.name + "BodyColorR"), PlayerPrefs.GetFloat(gameObject.name + "BodyColorG"), PlayerPrefs.GetFloat(gameObject.name + "BodyColorB")),
                                            new Vector3(PlayerPrefs.GetFloat(gameObject.name + "BodyColorGlossR"), PlayerPrefs.GetFloat(gameObject.name + "BodyColorGlossG"), PlayerPrefs.GetFloat(gameObject.name + "BodyColorGlossB")),
                                            new Vector3(PlayerPrefs.GetFloat(gameObject.name + "RimsColorR"), PlayerPrefs.GetFloat(gameObject.name + "RimsColorG"), PlayerPrefs.GetFloat(gameObject.name + "RimsColorB")),
                                            PlayerPrefs.GetFloat(gameObject.name + "Radius"), PlayerPrefs.GetFloat(gameObject.name + "Camber"), PlayerPrefs.GetFloat(gameObject.name + "Drop"),
                                            PlayerPrefs.GetInt(gameObject.name + "FrontBumper"), PlayerPrefs.GetInt(gameObject.name + "RearBumper"), PlayerPrefs.GetInt(gameObject.name + "SideSkirts"), PlayerPrefs.GetInt(gameObject.name + "Wing"), PlayerPrefs.GetInt(gameObject.name + "Exhaust"),
                                            PlayerPrefs.GetInt(gameObject.name + "Wheel"), PlayerPrefs.GetString(gameObject.name + "Engine"));
            netview.RPC("SendPlayerInfo", player, ObscuredPrefs.GetString("PlayerName"));
        }
    }

    /// <summary>
    /// Reads key presses, which Input.GetKeyDown reports per rendered frame, so they are handled
    /// here rather than in FixedUpdate. The shift keys start coroutines even if a shift is already
    /// running.
    /// </summary>
    void Update()
    {
        //======================UPDATES===========================\\
        if (isMine && !AI)
        {
            //=========ShiftUp==========
            if (Input.GetKeyDown(KeyCode.LeftShift))
            {
                StartCoroutine(ShiftUp());
            }

            //=========ShiftDown=========
            if (Input.GetKeyDown(KeyCode.LeftControl))
            {
                StartCoroutine(ShiftDown());
            }

            //===========LaunchControll==========
            if (Input.GetKeyDown(KeyCode.L))
            {
                LaunchControl = !LaunchControl;
            }

            if (Input.GetKeyDown(KeyCode.UpArrow))
            {
                if (Speed < 10)
                {
                    ClutchValue = 1f;
                }
            }


            // Toggling pauses or resumes capture at the current frame; the buffers are not
            // cleared.
            if (Input.GetKeyDown(KeyCode.R))
            {
                Recording = !Recording;
            }


            if (Input.GetKeyDown(KeyCode.G))
            {
                AutoGearBox = !AutoGearBox;
            }
        }

    }

    /// <summary>
    /// Clutch in and Shifting on, with a 400 impulse torque about the right axis, reversed after
    /// the wait. A turbo car fires the BOV and mutes the turbo. The gear stops at gears.Length, so
    /// with 6 ratios gear 6 stays 6. Above pitch 0.7 the clutch drops to 0.2 for a quick bite;
    /// otherwise it stays fully in and eases out in FixedUpdate.
    /// </summary>
    public IEnumerator ShiftUp()
    {
        ClutchValue = 1f;
        Shifting = true;
        GetComponent<Rigidbody>().AddTorque(transform.right * 400, ForceMode.Impulse);
        if (Turbo)
        {
            BOV();
            TurboSound.volume = 0f;
        }
        RevEngineSound.volume = 0.4f;
        yield return new WaitForSeconds(ShiftTime);
        if (gear < gears.Length)
        {
            gear++;
        }

        if (RevEngineSound.pitch > 0.7f)
        {
            ClutchValue = 0.2f;
        }
        else
        {
            ClutchValue = 1f;
        }

        GetComponent<Rigidbody>().AddTorque(transform.right * -400, ForceMode.Impulse);






        Shifting = false;
    }

    /// <summary>
    /// Mirrors ShiftUp with the opposite impulse. Above pitch 0.7 a backfire fires seven times in
    /// ten (Random.Range(0, 10) returns 3 to 9). The gear stops at -1, and the clutch is left fully
    /// in to ease out.
    /// </summary>
    public IEnumerator ShiftDown()
    {
        ClutchValue = 1;
        Shifting = true;
        GetComponent<Rigidbody>().AddTorque(transform.right * -400, ForceMode.Impulse);
        yield return new WaitForSeconds(ShiftTime);

        if (RevEngineSound.pitch > 0.7f && Random.Range(0, 10) > 2)
        {
            Backfire.Emit(1);
            Backfire.transform.GetChild(0).GetComponent<ParticleSystem>().Emit(1);
            BackfireSound.volume = RevEngineSound.volume;
            BackfireSound.Play();
        }

        if (gear > -1)
        {
            gear--;
        }

        ClutchValue = 1;
        RevEngineSound.volume = 0.3f;
        GetComponent<Rigidbody>().AddTorque(transform.right * 400, ForceMode.Impulse);
        Shifting = false;
    }

    /// <summary>
    /// Tilt steering applies only when ControlsMode is 1: acceleration X is doubled and clamped, so
    /// a 0.5 tilt gives full lock.
    /// </summary>
    public void Mobile_Control()
    {
        if (PlayerPrefs.GetInt("ControlsMode") == 1)
        {
            SteerValue = Mathf.Clamp(Input.acceleration.x * 2f, -1f, 1f);
        }
    }

    /// <summary>
    /// Throttle and brake are on or off. Holding Space sets clutch and e-brake; releasing it clears
    /// only the e-brake, and the clutch then eases out in FixedUpdate.
    /// </summary>
    public void PC_Control()
    {
        if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
        {
            ThrottleValue = 1;
        }
        else
        {
            ThrottleValue = 0;
        }

        if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
        {
            BrakeValue = 1;

        }
        else
        {
            BrakeValue = 0;
        }

        if (Input.GetKey(KeyCode.Space))
        {
            ClutchValue = 1f;
            EBrakeValue = 1;
        }
        else
        {
            EBrakeValue = 0;

        }

        SteerValue = Input.GetAxis("Horizontal");
    }

    /// <summary>
    /// Copies only the collider's world position to the visual wheel; spin and steering are set
    /// separately in FixedUpdate.
    /// </summary>
    void ApplyLocalPositionToVisuals(WheelCollider collider)
    {
        var visualWheel = collider.transform.parent.transform.Find("Wheel");
        Vector3 position;
        Quaternion rotation;
        collider.GetWorldPose(out position, out rotation);

        visualWheel.transform.position = position;
    }

    /// <summary>
    /// Recomputes grip only while the wheel touches ground, so airborne wheels keep their last
    /// curve. Rear sideways stiffness falls with lateral speed, forward slip, snow and the e-brake
    /// kick. With no slip it is 2.7 / 1.2 = 2.25; the front is 3.1 / 1.2 ≈ 2.58.
    /// </summary>
    private void SetFriction(WheelCollider wheel)
    {
        WheelHit hit;
        wheel.GetGroundHit(out hit);
        WheelFrictionCurve sideways = wheel.sidewaysFriction;
        WheelFrictionCurve forward = wheel.forwardFriction;

        if (hit.collider != null)
        {
            if (wheel != FL && wheel != FR)
            {
                if (EBrakeValue == 0f)
                {
                    // Lateral speed is clamped to between -|forward| / 2.8 and |forward| before it
                    // softens the rear grip.
                    sideways.stiffness = (2.7f / (1f + Mathf.Abs(Mathf.Clamp(localVel.x, -Mathf.Abs(localVel.z) / 2.8f, Mathf.Abs(localVel.z)) / 2.8f) / (1f + Mathf.Abs(localVel.z)) * 0.6f)) / (0.2f + (1f + Mathf.Abs(hit.forwardSlip * 5.8f))) / (1f + Snow) / (1f + (ebrake_kick * 1f));

                    // At large slip ratios rear grip is raised: at 130 or more it is multiplied by
                    // 1 + throttle / 1.1, and at 145 or more by 1.5 as well, to hold extreme
                    // angles.
                    if (Mathf.Abs(localVel.x / (1 + Mathf.Abs(localVel.z)) * 90f) >= 130f)
                    {
                        sideways.stiffness *= (1f + ThrottleValue / 1.1f);
                    }

                    if (Mathf.Abs(localVel.x / (1 + Mathf.Abs(localVel.z)) * 90f) >= 145f)
                    {
                        sideways.stiffness *= 1.5f;
                    }
                }
                else
                {
                    // A held e-brake drops rear sideways grip to 0.4 / (1 + Snow).
                    sideways.stiffness = 0.4f / (1f + Snow);
                }
            }
            else
            {
                sideways.stiffness = (3.1f / (1f + Mathf.Abs(Mathf.Clamp(localVel.x, -Mathf.Abs(localVel.z), Mathf.Abs(localVel.z)) / 6) / (1f + Mathf.Abs(localVel.z)) * 3f)) / (0.2f + (1f + Mathf.Abs(hit.forwardSlip * 1.4f))) / (1f + Snow);

            }

            // Forward grip is 3.6 / (1 + |sideways slip × 2|), so it is 3.6 with no slip. A fresh
            // e-brake kick of 1 divides it by 3.
            forward.stiffness = (3.6f / (1f + Mathf.Abs(hit.sidewaysSlip * 2f))) / (1f + Snow) / (1f + (ebrake_kick * 2f));

            if (Mathf.Abs(localVel.x / (1 + Mathf.Abs(localVel.z)) * 90f) >= 140f)
            {
                forward.stiffness /= 1.1f;
            }

            wheel.forwardFriction = forward;
            wheel.sidewaysFriction = sideways;
        }
    }

    /// <summary>
    /// A second grip model on the same pattern. With no slip, rear sideways is 4 / 1.9 ≈ 2.1, front
    /// 5.5 / 1.9 ≈ 2.9 and forward 3.6; a held e-brake gives rear 0.2.
    /// </summary>
    private void SetFrictionSLRR(WheelCollider wheel)
    {
        WheelHit hit;
        wheel.GetGroundHit(out hit);
        WheelFrictionCurve sideways = wheel.sidewaysFriction;
        WheelFrictionCurve forward = wheel.forwardFriction;

        if (hit.collider != null)
        {
            if (wheel != FL && wheel != FR)
            {
                if (EBrakeValue == 0f)
                {
                    sideways.stiffness = 4f / (0.9f + (1 + Mathf.Abs(hit.forwardSlip * 7.5f))) / (1f + Snow);
                }
                else
                {
                    sideways.stiffness = 0.2f / (1f + Snow);
                }
            }
            else
            {
                sideways.stiffness = 5.5f / (0.9f + (1 + Mathf.Abs(hit.forwardSlip * 2.5f))) / (1f + Snow);
            }

            forward.stiffness = (3.6f / (1f + Mathf.Abs(hit.sidewaysSlip * 1.4f))) / (1f + Snow);

            wheel.forwardFriction = forward;
            wheel.sidewaysFriction = sideways;
        }
    }

    /// <summary>
    /// Race grip model. With no slip, rear sideways is 5 / 1.9 ≈ 2.63, front 3.2 / 1.9 ≈ 1.68 and
    /// forward 5.6; both rear sideways and forward grip are divided by the e-brake kick.
    /// </summary>
    private void SetFrictionRace(WheelCollider wheel)
    {
        WheelHit hit;
        wheel.GetGroundHit(out hit);
        WheelFrictionCurve sideways = wheel.sidewaysFriction;
        WheelFrictionCurve forward = wheel.forwardFriction;

        if (hit.collider != null)
        {
            if (wheel != FL && wheel != FR)
            {
                if (EBrakeValue == 0f)
                {
                    sideways.stiffness = 5f / (0.9f + (1 + Mathf.Abs(hit.forwardSlip * 1.2f))) / (1f + Snow) / (1f + (ebrake_kick * 1f));
                }
                else
                {
                    sideways.stiffness = 0.2f / (1f + Snow);
                }
            }
            else
            {
                sideways.stiffness = 3.2f / (0.9f + (1 + Mathf.Abs(hit.forwardSlip * 1.1f))) / (1f + Snow);
            }

            forward.stiffness = (5.6f / (1f + Mathf.Abs(hit.sidewaysSlip * 1.4f))) / (1f + Snow) / (1f + (ebrake_kick * 1f));

            wheel.forwardFriction = forward;
            wheel.sidewaysFriction = sideways;
        }
    }

    /// <summary>
    /// Removes all tyre grip so the wheels of a car owned elsewhere never push its body; its pose
    /// comes only from SendData easing.
    /// </summary>
    private void SetZeroFriction(WheelCollider wheel)
    {
        WheelHit hit;
        wheel.GetGroundHit(out hit);
        WheelFrictionCurve sideways = wheel.sidewaysFriction;
        WheelFrictionCurve forward = wheel.forwardFriction;

        sideways.stiffness = 0f;
        forward.stiffness = 0f;

        wheel.forwardFriction = forward;
        wheel.sidewaysFriction = sideways;


    }

    /// <summary>
    /// Fixed grip of 0.4 sideways and 0.8 forward for bots, whose pose is pulled toward recorded
    /// frames.
    /// </summary>
    void SetLowFriction(WheelCollider wheel)
    {
        WheelHit hit;
        wheel.GetGroundHit(out hit);
        WheelFrictionCurve sideways = wheel.sidewaysFriction;
        WheelFrictionCurve forward = wheel.forwardFriction;

        sideways.stiffness = 0.4f;
        forward.stiffness = 0.8f;

        wheel.forwardFriction = forward;
        wheel.sidewaysFriction = sideways;
    }

    /// <summary>
    /// Above Speed 5 and against a "Metallic" collider, crash effects spawn at the first contact.
    /// With Visual_Damage, vertices within 2 × Speed / 40 of it are moved toward the mesh origin.
    /// MeshFilter.mesh gives this filter its own mesh copy, so other cars stay intact.
    /// </summary>
    public void OnCollisionEnter(Collision col)
    {

        if (Speed > 5f)
        {
            if (col.collider.CompareTag("Metallic"))
            {
                GameObject.Instantiate(crash_fx, col.contacts[0].point, Quaternion.identity);

                if (Visual_Damage)
                {

                    Vector3[] points = body_mesh.mesh.vertices;

                    for (int i = 0; i < points.Length; i++)
                    {
                        Vector3 target_vertex = transform.TransformPoint(points[i]) + mesh_offset;
                        if (Vector3.Distance(target_vertex, col.contacts[0].point) < 2 * Speed / 40)
                        {
                            Debug.DrawLine(target_vertex - Vector3.up * 0.01f, target_vertex, Color.green, 2f);
                            // Each vertex is divided by 1 + d × (1 + Speed / 40) / 90 with ±1 %
                            // jitter. At d = 1 and Speed 40 that is about 1.022, a 2.2 % pull, and
                            // vertices nearer the contact move less.
                            points[i] /= 1 + (Vector3.Distance(target_vertex, col.contacts[0].point) * (1 + (Speed / 40)) / 90) * Random.Range(0.99f, 1.01f);
                        }
                    }



                    body_mesh.mesh.vertices = points;
                    body_mesh.mesh.RecalculateBounds();
                }
            }
        }
    }

    /// <summary>
    /// Rotates point about pivot by Euler angles in Unity's order. Point (1,0,0) with pivot at the
    /// origin and angles (0,90,0) becomes (0,0,-1).
    /// </summary>
    public Vector3 RotatePointAroundPivot(Vector3 point, Vector3 pivot, Vector3 angles)
    {
        Vector3 dir = point - pivot; // get point direction relative to pivot
        dir = Quaternion.Euler(angles) * dir; // rotate it
        point = dir + pivot; // calculate rotated point
        return point; // return it
    }
}
