/*
 * Runs one match scene: Awake reads the map rectangle, picks online or offline Photon play from
 * the saved mode, seeds Unity's random generator and shuffles the spawn points; Start then sets up
 * the storm cylinder and timer, spawns the local player after a short delay and, on the master
 * client, spawns pickups once. Room custom properties (startTime, random, sw, GameTime) are the
 * shared state: the master writes them and OnPhotonCustomRoomPropertiesChanged applies them on
 * each client, while offline code calls that handler directly. Update derives the remaining time
 * from the server timestamp and shrinks the storm on a piecewise schedule. After the local player
 * dies, the kill-cam methods cycle the camera through living CharacterMotors, and the navmesh
 * helpers pick reachable points inside the storm and the map bounds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CoverShooter;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;

public class IngameManager : MonoBehaviour
{
    public bool DebugMode;
    
    /// <summary>
    /// When set, Awake disables this component, so Update never runs, and Start returns at once.
    /// </summary>
    public bool isLobby;
    
    public ThirdPersonCamera Camera;

    public Dictionary<int, Material> PickUpWeaponMats = new Dictionary<int, Material>();

    /// <summary>
    /// Keyed by player ID and holding a server timestamp; Dictionary.Add throws if the same ID is
    /// added a second time.
    /// </summary>
    public Dictionary<int, int> DeathTimes = new Dictionary<int, int>();

    public List<int> DeathCount = new List<int>();

    public Text TimeText;

    public Transform Plane;
    /// <summary>
    /// Static copy of stromImage so the static StormImageState can toggle it; Start assigns it only
    /// in storm modes.
    /// </summary>
    private static GameObject StromImage;

    /// <summary>
    /// Set in Awake; the static isOnStorm overloads read instance.RadiusFix, so Awake must have run
    /// before they are called.
    /// </summary>
    public static IngameManager instance;
    [SerializeField] private GameObject stromImage;

    /// <summary>
    /// Storm centre with y forced to 0, so a distance check is horizontal when the tested position
    /// also has its y zeroed.
    /// </summary>
    public static Vector3 StormOrigin;

    public static bool isBattleRoyale;

    public Transform MapCenter;

    public Transform StormCylinder;

    /// <summary>
    /// Current storm diameter (the cylinder's x scale); half of it times RadiusFix is the safe
    /// radius every storm test uses.
    /// </summary>
    public static float CylinderSize;

    /// <summary>
    /// Diameter at match start, which Update multiplies by the schedule fraction each frame.
    /// </summary>
    private float CylinderFullSize;

    /// <summary>
    /// Cached localScale; only x and z are rewritten, so the cylinder keeps its height.
    /// </summary>
    private Vector3 CylinderScale;

    /// <summary>
    /// Seconds remaining in the match; Update recomputes it from the server clock once StartTime is
    /// known.
    /// </summary>
    public float GameTime;

    /// <summary>
    /// Total match length in seconds, the denominator of the storm fraction.
    /// </summary>
    public float fullTime;

    /// <summary>
    /// HUD objects hidden when the player spawns and shown when the player jumps; null entries are
    /// skipped.
    /// </summary>
    public GameObject[] ShowWhenJump;

    [SerializeField]
    private GameObject JumpButton;

    public Dictionary<int, Transform> CharacterOwners = new Dictionary<int, Transform>();

    private PhotonView photonView;

    /// <summary>
    /// Server timestamp taken when SetProperies starts; it is published only if this client is the
    /// master.
    /// </summary>
    private int startTime;

    /// <summary>
    /// Local player's transform, set by SpawnPlayer; it is null until the spawn happens.
    /// </summary>
    public static Transform myPlayer;

    public Image Scope;

    public Transform pivot;

    public static Transform AiTarget;

    public ClothItems clothItems;
    public GameObject ParachuteModelPrefab;
    
    public Terrain terrain;

    /// <summary>
    /// Holds minX, maxX, minZ and maxZ, filled in Awake from MapBound.
    /// </summary>
    public float[] MapBounds = new float[4];

    [SerializeField]
    private Vector3[] WeaponSpawnPoints;

    public List<Transform> CharactersforAim;

    [SerializeField]
    private GameObject KillCamDisp;

    [SerializeField]
    private AutoCam VehicleAutoCamera;
    
    public GameObject FallingTrail;

    public AudioSource ambient;
    
    public GameObject WinGong;

    public GameObject HouseKit;
    
    [SerializeField]
    private Transform MapBound;

    public GameObject FireButton;

    /// <summary>
    /// Fire button's active state from before the scope opened, restored when the scope closes.
    /// </summary>
    private bool lastfireActive;

    private Vector3 CamOriginPos;

    private IngameScript ingameScript;

    /// <summary>
    /// Reference destination: a point counts as reachable only if a complete navmesh path leads
    /// from it to here.
    /// </summary>
    public Transform SpawnHelper;

    /// <summary>
    /// Allocated once in Awake and reused by RandomPoint and GetRandomWeaponPos, so each call
    /// overwrites it.
    /// </summary>
    private NavMeshPath path;

    /// <summary>
    /// Last state applied to the storm image, so SetActive is called only when the state changes.
    /// </summary>
    private static bool stormState;

    private void Awake()
    {
        instance = this;

        // In the lobby only the jump HUD is shown; no bounds, networking or spawn setup runs.
        if (isLobby)
        {
            enabled = false;
            ShowWhenJumped();
            return;
        }
        // MapBound's scale is the playable area. For example, position x 0 with scale x 1000 gives
        // -500 to 500. The object is destroyed once its values have been read.
        MapBounds[0] = MapBound.position.x - MapBound.localScale.x / 2;
        MapBounds[1] = MapBound.position.x + MapBound.localScale.x / 2;
        MapBounds[2] = MapBound.position.z - MapBound.localScale.z / 2;
        MapBounds[3] = MapBound.position.z + MapBound.localScale.z / 2;
        Destroy(MapBound.gameObject);
        spawnEnemies = FindObjectOfType<SpawnEnemies>();
        path = new NavMeshPath();
        CamOriginPos = Camera.transform.position;
        
        // Modes 5 to 8 play online; every other mode forces a local offline room.
        if (PlayerPrefs.GetInt("Mode", 1) == 5 || PlayerPrefs.GetInt("Mode", 1) == 6 || PlayerPrefs.GetInt("Mode", 1) == 7 || PlayerPrefs.GetInt("Mode", 1) == 8)
        {
            inOnline = true;
            
            PhotonNetwork.offlineMode = false;
            PhotonNetwork.player.NickName = PlayerPrefs.GetString("yourname");
        }
        else
        {
            inOnline = false;
            PhotonNetwork.Disconnect();
            PhotonNetwork.offlineMode = true;
            // In offline mode CreateRoom makes a local room, so the later PhotonNetwork.room
            // checks find a room.
            PhotonNetwork.CreateRoom("fde");
        }
        
        // Online play needs a PlayerNetwork instance; without one the scene returns to the Lobby.
        if (!PhotonNetwork.offlineMode && !PlayerNetwork.Instance)
        {
            SceneManager.LoadScene("Lobby");
            return;
        }

        // Offline play takes a random seed from 1 to 999. Online play starts at 0 and adds a value
        // from the room name, so every client in the same room gets the same seed.
        int random = PhotonNetwork.offlineMode ? UnityEngine.Random.Range(1, 1000) : 0;
        
        if (!PhotonNetwork.offlineMode)
        {
            // Each room-name character found in this table adds its index to the seed, and
            // characters not in it add nothing. Example: "ab" gives a=10 plus b=23, a seed of 33;
            // "ba" gives the same seed.
            char[] seedChars = {'q', 'w', 'e', 'r', 't', 'z', 'u', 'i', 'o', 'p','a','s','d','f','g','h','j','k','l','y','x','c','v','b','n','m','1','2','3','4','5','6','7','8','9'};
            
            string roomName = PhotonNetwork.room.Name.ToLower();
            
            for (int a = 0; a < roomName.Length; a++)
            {
                for (int b = 0; b < seedChars.Length; b++)
                {
                    if (seedChars[b] ==roomName[a])
                    {
                        random += b;
                        break;
                    }
                }
            }
        }
        // With the same seed and the same SpawnPoints, every client produces the identical shuffle
        // below.
        UnityEngine.Random.InitState(random);

        ingameScript = GetComponent<IngameScript>();
        
        Vector3[] spawnPoints = ingameScript.SpawnPoints;

        int count = spawnPoints.Length;
        
        int picked = 0;

        bool[] used = new bool[count];
        
        Vector3[] shuffled = new Vector3[count];
        
        // Shuffles the spawn points. A random start index is advanced to the next unused slot,
        // wrapping around. Each point is used exactly once, and the loop ends after count picks. An
        // empty SpawnPoints array would make the first Random.Range return 0 and index out of
        // range.
        while (true)
        {
            int pick = UnityEngine.Random.Range(0, count);

            for (int a = 0; a < count; a++)
            {
                // Example: count 4, slots 1 and 2 used, pick 1. Offset 0 hits 1, offset 1 hits 2,
                // and offset 2 lands on free slot 3.
                if (!used[(pick + a) % count])
                {
                    pick = (pick + a) % count;
                    
                    break;
                }
            }
            
            used[pick] = true;

            shuffled[picked] = spawnPoints[pick];

            picked++;

            if (picked == count)
            {
                break;
            }
        }
        
        // Written back so SpawnPlayerToMontain indexes the shuffled order.
        ingameScript.SpawnPoints = shuffled;
        
        spawnEnemies.Awake2(myPlayer);
    }

    private IEnumerator SpawnPlayerToMontainWait(bool random)
    {
        // Start uses this to delay the spawn by 0.2 seconds.
        yield return new WaitForSeconds(0.2f);

        SpawnPlayerToMontain(random);
    }

    /// <summary>
    /// With random false the point is the player ID modulo the point count: ID 7 with 5 points
    /// takes index 2. Because every client shares the shuffle, players with distinct IDs below the
    /// count get distinct points.
    /// </summary>
    public void SpawnPlayerToMontain(bool random)
    {
        Vector3 pos;
        
        if (random)
        {
            pos = ingameScript.SpawnPoints[UnityEngine.Random.Range(0, ingameScript.SpawnPoints.Length)];
        }
        else
        {
            pos = ingameScript.SpawnPoints[PhotonNetwork.player.ID % ingameScript.SpawnPoints.Length];
        }
        
        
        // Faces the player toward the world Y axis at the player's own height, which means toward
        // the origin horizontally.
        SpawnPlayer(pos, Quaternion.LookRotation(new Vector3(0, pos.y, 0) - pos, Vector3.up));
    }

    public void ShowWhenJumped()
    {
        for (int a = 0; a < ShowWhenJump.Length; a++)
        {
            if (ShowWhenJump[a] != null)
            {
                ShowWhenJump[a].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Hides the jump button and shows the HUD; outside debug mode it calls Kick on the player's
    /// HorseScript with the player's forward direction, the camera's Vertical value and 1000.
    /// </summary>
    public void JumpBtnPress()
    {
        JumpButton.SetActive(false);
        ShowWhenJumped();
        
        if (!DebugMode)
        {
            myPlayer.GetComponent<CharacterMotor>().HorseScript.Kick(myPlayer.transform.forward, Camera.Vertical, 1000);
        }
    }
    
    /// <summary>
    /// Resets the camera to player mode first, then instantiates the selected character's prefab
    /// for all clients. The data array carries saved cosmetic ints: the hat and skin of the
    /// selected character, ChainS and HorseSkin.
    /// </summary>
    private void SpawnPlayer(Vector3 pos, Quaternion rotation)
    {
        PlayerCamera();

        float randomX = UnityEngine.Random.Range(0, 5f);

        object[] data =
        {
            SaveSystem.GetInt("Hat" + SaveSystem.GetInt("Character")),
            SaveSystem.GetInt("ChainS"), SaveSystem.GetInt("HorseSkin"), SaveSystem.GetInt("Skin" + SaveSystem.GetInt("Character"))
        };
       
        
        // Debug mode ignores pos, places the player at a random navmesh point and presses jump at
        // once.
        if (!DebugMode)
        {
            GameObject go = PhotonNetwork.Instantiate("Player" + SaveSystem.GetInt("Character"),
                pos,
                rotation, 0, data);
            
            myPlayer = go.transform;
        }
        else
        {
            GameObject go = PhotonNetwork.Instantiate("Player" + SaveSystem.GetInt("Character"),
                GetRandomPoint(),
                rotation, 0, data);
            
            myPlayer = go.transform;

            JumpBtnPress();
        }

        // The HUD stays hidden and the jump button visible until JumpBtnPress runs.
        for (int a = 0; a < ShowWhenJump.Length; a++)
        {
            if (ShowWhenJump[a] != null)
            {
                ShowWhenJump[a].SetActive(false);
            }
        }
        
        JumpButton.SetActive(true);
    }
    
    /// <summary>
    /// Returns early while a kill-cam target exists. Otherwise it prefers the recorded killer if
    /// that character is alive and not the local player, and falls back to the first living
    /// non-local character.
    /// </summary>
    public void KillCamOn()
    {
        if (KillCamCharacter != null)
        {
            return;
        }
        
        int killerID = myPlayer.GetComponent<CharacterHealth>().killerID;

        // A killerID of -1 is treated as no recorded killer, which skips straight to the fallback
        // search.
        if (killerID != -1)
        {
            foreach (CharacterMotor charm in CharacterMotors)
            {
                if (charm.GetMyID() == killerID)
                {
                    if (charm.IsAlive && charm.GetMyID() != PhotonNetwork.player.ID)
                    {
                        KillCamCharacter = charm;
                    }
                    
                    // Stops at the killer's motor even when it is dead or local, leaving the
                    // choice to the fallback search.
                    break;
                }
            }
        }

        if (!KillCamCharacter)
        {
            foreach (CharacterMotor charm in CharacterMotors)
            {
                if (charm.IsAlive && charm.GetMyID() != PhotonNetwork.player.ID)
                {
                    KillCamCharacter = charm;
                    break;
                }
            }
        }

        // A new AliveCheck coroutine starts each time a target is newly chosen here.
        if (KillCamCharacter)
        {
            Camera.Target = KillCamCharacter;
            Camera.isKillCam = true;
            KillCamDisp.SetActive(true);
            KillCamDisp.GetComponent<Text>().text = KillCamCharacter.PlayerName;
            StartCoroutine(AliveCheck());
            HealthGui.characterHealth = KillCamCharacter.GetComponent<CharacterHealth>();
            EndScreenGui esgui = FindObjectOfType<EndScreenGui>();
            
            if (esgui)
            {
                esgui.GetComponent<Animator>().enabled = true;
            }
            
            // A winner name stored by ShowWinner while the kill cam was off is announced now.
            if (winner != string.Empty)
            {
                Instantiate(WinGong);
                GuiManager.instance.ShowWinner(winner);
            }
        }
    }

    /// <summary>
    /// Clears the target so the next KillCamOn picks a new one.
    /// </summary>
    public void KillCamOff()
    {
        if (Camera.isKillCam)
        {
            KillCamDisp.SetActive(false);
            KillCamCharacter = null;
            Camera.isKillCam = false;
        }
    }

    private CharacterMotor KillCamCharacter;

    public bool GameEnded;

    /// <summary>
    /// Every 3 seconds counts the living motors. When none remain it shows the end screen and
    /// stops; otherwise KillCamOn runs, which does nothing while a target exists.
    /// </summary>
    private IEnumerator GameEndCounter()
    {
        int aliveCount = 0;
        while (true)
        {
            aliveCount = 0;

            for (int a = 0; a < CharacterMotors.Count; a++)
            {
                if (CharacterMotors[a].IsAlive)
                {
                    aliveCount++;
                }
            }

            if (aliveCount < 1)
            {
                GuiManager.instance.ShowEndScreen();
                break;
            }
            
            KillCamOn();
            yield return new WaitForSeconds(3);
        }
    }

    /// <summary>
    /// Polls every 3 seconds and moves to the next character when the watched one has died; it
    /// keeps looping for as long as its coroutine runs.
    /// </summary>
    private IEnumerator AliveCheck()
    {
        while (true)
        {
            yield return new WaitForSeconds(3);

            if (KillCamCharacter && !KillCamCharacter.IsAlive)
            {
                NextCam();
            }
        }
    }

    /// <summary>
    /// Finds the current target's index, then scans forward with wrap-around and skips the current
    /// target. Example: Count 4 at index 2 checks 3, 0 and 1. If nobody else is alive,
    /// KillCamCharacter ends null and the camera keeps its old target.
    /// </summary>
    public void NextCam()
    {
        int id = -1;
        
        for (int a = 0; a < CharacterMotors.Count; a++)
        {
            if (CharacterMotors[a] == KillCamCharacter)
            {
                id = a;
                break;
            }
        }
        
        KillCamCharacter = null;

        for (int m = 1; m < CharacterMotors.Count; m++)
        {
            int cmid = id + m;

            if (cmid > CharacterMotors.Count - 1)
            {
                cmid -= CharacterMotors.Count;
            }
            
            if (CharacterMotors[cmid].IsAlive)
            {
                KillCamCharacter = CharacterMotors[cmid];
                break;
            }
        }
        
        if (KillCamCharacter)
        {
            Camera.Target = KillCamCharacter;
            
            HealthGui.characterHealth = KillCamCharacter.GetComponent<CharacterHealth>();
            
            KillCamDisp.GetComponent<Text>().text = KillCamCharacter.PlayerName;
        }
    }
    
    /// <summary>
    /// Mirror of NextCam that scans backward. Example: Count 4 at index 1 checks 0, 3 and 2.
    /// </summary>
    public void PrevCam()
    {
        int id = -1;
        
        for (int a = 0; a < CharacterMotors.Count; a++)
        {
            if (CharacterMotors[a] == KillCamCharacter)
            {
                id = a;
                break;
            }
        }
        
        KillCamCharacter = null;

        for (int m = 1; m < CharacterMotors.Count; m++)
        {
            int cmid = id - m;

            if (cmid < 0)
            {
                cmid += CharacterMotors.Count;
            }
            
            if (CharacterMotors[cmid].IsAlive)
            {
                KillCamCharacter = CharacterMotors[cmid];
                break;
            }
        }
        
        if (KillCamCharacter)
        {
            Camera.Target = KillCamCharacter;
            
            HealthGui.characterHealth = KillCamCharacter.GetComponent<CharacterHealth>();
            
            KillCamDisp.GetComponent<Text>().text = KillCamCharacter.PlayerName;
        }
    }
    /// <summary>
    /// Hands the view to the vehicle camera: the third-person camera is disabled and reparented
    /// under the AutoCam's first child, and the AutoCam follows VehicleEnter.EnterableVehicle,
    /// which must be set before the call.
    /// </summary>
    public void VehicleCamera()
    {
        VehicleAutoCamera.gameObject.SetActive(true);
        Camera.enabled = false;
        Camera.transform.SetParent(VehicleAutoCamera.transform.GetChild(0));
        Camera.GetComponent<UnityEngine.Camera>().fieldOfView = 60;
        GetComponent<MSSceneControllerFree>().enabled = true;
        VehicleAutoCamera.Target = VehicleEnter.EnterableVehicle.transform;
        
        VehicleAutoCamera.gameObject.SetActive(true);
        
        // After 0.1 seconds VWait places the camera 4 units behind its parent with a 7.4 degree
        // pitch.
        StartCoroutine(VWait());
    }

    private IEnumerator VWait()
    {
        yield return new WaitForSeconds(0.1f);

        Camera.transform.localPosition = new Vector3(0, 0, -4);
        Camera.transform.localRotation = Quaternion.Euler(7.4f, 0, 0);
    }
    
    /// <summary>
    /// Undoes VehicleCamera; SpawnPlayer calls it, so every spawn starts in player-camera mode.
    /// </summary>
    public void PlayerCamera()
    {
        Camera.transform.SetParent(null);
        Camera.enabled = true;
        VehicleAutoCamera.gameObject.SetActive(false);
        GetComponent<MSSceneControllerFree>().enabled = false;
    }
	
    /// <summary>
    /// Opening the scope saves the fire button's state and forces the button visible; closing
    /// restores the saved state. Opening twice in a row saves true as the state to restore.
    /// </summary>
    public void ScopeSetActive(bool b)
    {
        if (b)
        {
            lastfireActive = FireButton.activeSelf;
            FireButton.SetActive(true);
        }
        
        else FireButton.SetActive(lastfireActive);
        
        Scope.gameObject.SetActive(b);
    }
    
    private IEnumerator JumpButtonShow()
    {
        Terrain terrain = FindObjectOfType<Terrain>();
        
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
        }
    }
    [SerializeField]
    private Vector3[] WeaponRandomPos;

    /// <summary>
    /// Scanned by the kill-cam methods and GameEndCounter; list order sets the order of the NextCam
    /// and PrevCam cycle.
    /// </summary>
    public List<CharacterMotor> CharacterMotors = new List<CharacterMotor>();

    public List<int> PlayerIDs = new List<int>();

    /// <summary>
    /// Searched by GetClosestWeapon and GetRandomWeaponPos.
    /// </summary>
    public List<Transform> PickUpWeapons = new List<Transform>();

    public LayerMask lm2;

    /// <summary>
    /// Player IDs; a disconnecting player missing from this list is removed from the counter.
    /// </summary>
    public List<int> Jumped = new List<int>();

    /// <summary>
    /// Scales the storm radius: at 0.99 the safe zone is 1% smaller than the drawn cylinder.
    /// </summary>
    public float RadiusFix = 0.99f;
    
    public float TilingX = 450;
    /// <summary>
    /// Makes up to 1000 tries. Each draws a point in a sphere of the given range around center,
    /// rejects it if it lies outside the map rectangle or past the safe radius (this distance
    /// includes height, because randomPoint keeps its y), snaps it to the navmesh within 200 units
    /// and keeps it only if y &gt; -5 and a complete path reaches SpawnHelper. After 1000 misses it
    /// returns false with Vector3.zero.
    /// </summary>
    public bool RandomPoint(Vector3 center, float range, out Vector3 result)
    {
        for (int i = 0; i < 1000; i++)
        {
            Vector3 randomPoint = center + UnityEngine.Random.insideUnitSphere * range;
            if(CheckBound(randomPoint) || Vector3.Distance(randomPoint, StormOrigin) > ((CylinderSize/ 2) * RadiusFix))
            {
                continue;
            }
            NavMeshHit hit;
            if (NavMesh.SamplePosition(randomPoint, out hit, 200, NavMesh.AllAreas))
            {
                if (hit.position.y > -5 && NavMesh.CalculatePath(hit.position, SpawnHelper.position, NavMesh.AllAreas, path) && path.status == NavMeshPathStatus.PathComplete)
                {
                    result = hit.position;
                    return true;
                }
            }
        }
        
        result = Vector3.zero;
        return false;
    }

    /// <summary>
    /// Searches within 100 units of this object; the success flag is dropped, so a failed search
    /// returns Vector3.zero.
    /// </summary>
    public Vector3 GetRandomPoint()
    {
        Vector3 point;
        RandomPoint(transform.position, 100, out point);

        return point;
    }

    /// <summary>
    /// Clamps pos into the map rectangle and returns true if any axis was moved. Example: with x
    /// bounds -500 to 500, pos.x 620 becomes 500 and the result is true.
    /// </summary>
    public bool CheckBound(ref Vector3 pos)
    {
        cb = false;

        if (MapBounds[0] > pos.x)
        {
            pos.x = MapBounds[0];

            cb = true;
        }
        else if (MapBounds[1] < pos.x)
        {
            pos.x = MapBounds[1];

            cb = true;
        }
        
        if (MapBounds[2] > pos.z)
        {
            pos.z = MapBounds[2];

            cb = true;
        }
        else if (MapBounds[3] < pos.z)
        {
            pos.z = MapBounds[3];
        
            cb = true;
        }

        return cb;
    }

    private bool cb;
    /// <summary>
    /// Returns true when pos lies outside the rectangle, without changing it; points exactly on an
    /// edge count as inside.
    /// </summary>
    public bool CheckBound(Vector3 pos)
    {
        if (MapBounds[0] > pos.x)
        {
            return true;
        }
        
        if (MapBounds[1] < pos.x)
        {
            return true;
        }
        
        if (MapBounds[2] > pos.z)
        {
            return true;
        }
        
        if (MapBounds[3] < pos.z)
        {
            return true;
        }

        return false;
    }
    
   
    
    /// <summary>
    /// Makes up to 5 rounds, 3 seconds apart, and stops as soon as the sw flag has been seen. Only
    /// the master spawns: it first publishes sw (offline by calling the handler directly), then
    /// places 60 weapons at distinct WeaponRandomPos entries and up to 80 items at distinct
    /// WeaponSpawnPoints.
    /// </summary>
    private IEnumerator SpawnWeapons()
    {
        int i = 0;
        while (i < 5)
        {
            yield return new WaitForSeconds(3);

            if (!spawnedWeapons)
            {
                if (PhotonNetwork.isMasterClient)
                {
                    ExitGames.Client.Photon.Hashtable PH = new ExitGames.Client.Photon.Hashtable();
                    PH.Add("sw", true);
                    
                    if (PhotonNetwork.offlineMode)
                    {
                        OnPhotonCustomRoomPropertiesChanged(PH);
                    }
                    else
                    {
                        PhotonNetwork.room.SetCustomProperties(PH);
                    }

                    bool f;
                    Item randomWeapon = new Item();

                    List<int> used = new List<int>();
                    int cw = 0;
                    for (int a = 0; a < 60; a++)
                    {
                        f = true;
                        while (f)
                        {
                            // Redraws until the item has a prefab and is neither ChainSaw nor
                            // Medkit; weaponItems must hold at least one such item or this loop
                            // never ends.
                            randomWeapon = IngameScript.weaponItems.Items[UnityEngine.Random.Range(0, IngameScript.weaponItems.Items.Length)];
                            f = randomWeapon.prefab == null || randomWeapon.type == WeaponType.ChainSaw || randomWeapon.type == WeaponType.Medkit;
                        }
                        
                        // Rarity is sent as instantiation data: Uncommon is 1, Rare is 2 and
                        // anything else is 0.
                        object[] data = {(randomWeapon.rarity == "Uncommon" ? 1 : randomWeapon.rarity == "Rare" ? 2 : 0)};
                        
                        // Draws up to 10000 random indexes looking for an unused one. If all tries
                        // fail, as with fewer than 60 entries, cw keeps its last drawn value and
                        // that position is reused.
                        for (int b = 0; b < 10000; b++)
                        {
                            cw = UnityEngine.Random.Range(0, WeaponRandomPos.Length);
                            if (!used.Contains(cw))
                            {
                                used.Add(cw);
                                break;
                            }
                        }
                        
                        PhotonNetwork.Instantiate(randomWeapon.name, WeaponRandomPos[cw], Quaternion.identity, 0, data);
                    }

                    List<int> used2 = new List<int>();
                    
                    Vector3 randomPos2 = Vector3.zero;
                    // Total is capped at the pool size so the retry loop below can finish; a--
                    // repeats a slot after a duplicate draw. Example: with 50 points, all 50 are
                    // used for 16 wood, 15 medkits and 19 weapons.
                    int Total = 80;

                    if (WeaponSpawnPoints.Length < Total)
                    {
                        Total = WeaponSpawnPoints.Length;
                    }
                    
                    int cw2;
                    for (int a = 0; a < Total; a++)
                    {
                        cw2 = UnityEngine.Random.Range(0, WeaponSpawnPoints.Length);
                        if (!used2.Contains(cw2))
                        {
                            randomPos2 = WeaponSpawnPoints[cw2];
                            used2.Add(cw2);
                        }
                        else
                        {
                            a--;
                            continue;
                        }

                        if (a < 16)
                        {
                            PhotonNetwork.Instantiate("Wood2", randomPos2, Quaternion.identity, 0);
                        }
                        else if (a < 31)
                        {
                            object[] data = new object[] {0};
                            PhotonNetwork.Instantiate("Medkit", randomPos2, Quaternion.identity, 0, data);
                        }
                        else
                        {
                            f = true;
                            while (f)
                            {
                                randomWeapon = IngameScript.weaponItems.Items[UnityEngine.Random.Range(0, IngameScript.weaponItems.Items.Length)];
                                f = randomWeapon.prefab == null || randomWeapon.type == WeaponType.ChainSaw || randomWeapon.type == WeaponType.Medkit;
                            }
                        
                            object[] data = {(randomWeapon.rarity == "Uncommon" ? 1 : randomWeapon.rarity == "Rare" ? 2 : 0)};
                        
                            PhotonNetwork.Instantiate(randomWeapon.name, randomPos2, Quaternion.identity, 0, data);
                        }
                    }
                    
                    
                    break;
                }
            }
            else
            {
                break;
            }
            i++;
        }
    }

    /// <summary>
    /// The master publishes startTime and a random seed once. Other clients check up to 5 times, 3
    /// seconds apart, and apply the full room properties once startTime exists.
    /// </summary>
    private IEnumerator SetProperies()
    {
        startTime = PhotonNetwork.ServerTimestamp;
        int i = 0;
        while (i < 5)
        {
            if (!PhotonNetwork.room.CustomProperties.ContainsKey("startTime"))
            {
                if (PhotonNetwork.isMasterClient)
                {
                    ExitGames.Client.Photon.Hashtable PH = new ExitGames.Client.Photon.Hashtable();
                    PH.Add("startTime", startTime);
                    PH.Add("random", UnityEngine.Random.Range(1, 10000));
                    
                    if (PhotonNetwork.offlineMode)
                    {
                        OnPhotonCustomRoomPropertiesChanged(PH);
                    }
                    else
                    {
                        PhotonNetwork.room.SetCustomProperties(PH);
                    }
                    
                    break;
                }
            }
            else
            {
                OnPhotonCustomRoomPropertiesChanged(PhotonNetwork.room.CustomProperties);
                break;
            }
            
            yield return new WaitForSeconds(3);
            i++;
        }
    }

    /// <summary>
    /// Changes the overlay only on a state change; StromImage must have been assigned in Start,
    /// which happens only in storm modes.
    /// </summary>
    public static void StormImageState(bool state)
    {
        if (!state)
        {
            if (stormState)
            {
                stormState = false;
                StromImage.SetActive(false);
            }
        }
        else if (!stormState)
        {
            stormState = true;
            StromImage.SetActive(true);
        }
    }

    private bool inOnline;

    /// <summary>
    /// Compares horizontal distance with the safe radius. Example: CylinderSize 200 and RadiusFix
    /// 0.99 give a radius of 99, so a point 100 away is in the storm.
    /// </summary>
    public static bool isOnStorm(Vector3 position)
    {
        position.y = 0;
        return Vector3.Distance(position, StormOrigin) > CylinderSize / 2 * instance.RadiusFix;
    }
    
    /// <summary>
    /// Subtracts range first, so objects near the edge count as inside. Example: distance 103 minus
    /// range 5 is 98, not above 99, so the result is false.
    /// </summary>
    public static bool isOnStorm(Vector3 position, float range)
    {
        position.y = 0;
        return Vector3.Distance(position, StormOrigin) - range > CylinderSize / 2 * instance.RadiusFix;
    }
    
    /// <summary>
    /// The out argument overwrites the preset pos, so a failed search returns Vector3.zero, not
    /// pos.
    /// </summary>
    public Vector3 RandomPointOnStorm(Vector3 pos)
    {
        Vector3 result = pos;
        RandomPoint(pos, 100, out result);

        return result;
    }

    /// <summary>
    /// Repeatedly takes the nearest pickup not yet examined and accepts the first one that lies
    /// inside the safe radius (height included), has a weaponID other than -1, is not a ChainSaw,
    /// and snaps to a reachable navmesh point. If none qualifies, the last examined position is
    /// returned; with an empty list the result is zero.
    /// </summary>
    public Vector3 GetRandomWeaponPos(Vector3 pos, bool first)
    {
        Vector3 weapon = Vector3.zero;
        Transform closestTransform = null;

        bool useOwn = UnityEngine.Random.Range(0, 2) == 0;
        
        useOwn = true;
        float closest = Mathf.Infinity;
        float dist;
        List<int> used = new List<int>();
        for (int a = 0; a < 1000; a++)
        {
            if (PickUpWeapons.Count < 1)
            {
                break;
            }
            
            if (useOwn)
            {
                closestTransform = null;
                closest = Mathf.Infinity;
                int closestIndex = -1;
                
                for (int d = 0; d < PickUpWeapons.Count; d++)
                {
                    dist = Vector3.Distance(PickUpWeapons[d].position, pos);
                    if (closest > dist && !used.Contains(d))
                    {
                        closest = dist;
                        closestTransform = PickUpWeapons[d];
                        closestIndex = d;
                    }
                }

                if (closestTransform == null)
                {
                    return weapon;
                }

                used.Add(closestIndex);
            }
            else
            {
                closestTransform = PickUpWeapons[UnityEngine.Random.Range(0, PickUpWeapons.Count)];
            }
            
            weapon = closestTransform.position;
            
            if (Vector3.Distance(weapon, StormOrigin) < CylinderSize / 2 * instance.RadiusFix)
            {
                PickUpWeapon pw = closestTransform.GetComponent<PickUpWeapon>();
                if (pw.weaponID != -1)
                {
                    if (IngameScript.weaponItems.Items[pw.weaponID].type != WeaponType.ChainSaw)
                    {
                        NavMeshHit hit;
                        if (NavMesh.SamplePosition(weapon, out hit, 200, NavMesh.AllAreas))
                        {
                            if (hit.position.y > -5 && NavMesh.CalculatePath(hit.position, SpawnHelper.position, NavMesh.AllAreas, path) && path.status == NavMeshPathStatus.PathComplete)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        // Logs when the result is zero, which happens here when no pickups were listed.
        if (weapon == Vector3.zero)
        {
            Debug.LogError("Fosó molyadék");
        }

        return weapon;
    }

    /// <summary>
    /// Returns the nearest pickup strictly closer than smallest, or null. Example: with smallest 1
    /// and pickups at 0.4 and 0.7, the 0.4 one is returned.
    /// </summary>
    public Transform GetClosestWeapon(Vector3 pos, float smallest = 1)
    {
        Transform closest = null;

        float dist;
        for (int a = 0; a < PickUpWeapons.Count; a++)
        {
            dist = Vector3.Distance(pos, PickUpWeapons[a].position);

            if (smallest > dist)
            {
                smallest = dist;
                closest = PickUpWeapons[a];
            }
        }

        return closest;
    }
    
    private int CheckNum;

    private void Start()
    {
        if (isLobby)
        {
            return;
        }
        
        // Every mode except 4 runs the storm: mode 0 uses the saved gametime in minutes (default
        // 7, so 7 gives 420 seconds), other modes use 7 minutes, and an online room's GameTime
        // property overrides both.
        if (PlayerPrefs.GetInt("Mode", 1) != 4)
        {
            StromImage = this.stromImage;

            isBattleRoyale = true;
            
            StormOrigin = StormCylinder.position;
            StormOrigin.y = 0;

            GameTime = 200;
            
            if (PlayerPrefs.GetInt("Mode", 1) == 0)
            {
                GameTime = PlayerPrefs.GetInt("gametime", 7) * 60;
            }
            else
            {
                GameTime = 7 * 60;
            }
            
            if (!PhotonNetwork.offlineMode && PhotonNetwork.room != null)
            {
                if (PhotonNetwork.room.CustomProperties.ContainsKey("GameTime"))
                {
                    // The room property must be stored as an int for this cast.
                    GameTime = (int) PhotonNetwork.room.CustomProperties["GameTime"] * 60;
                }
            }
            
            fullTime = GameTime;
            
            CylinderScale = StormCylinder.localScale;
            CylinderSize = StormCylinder.localScale.x;
            CylinderFullSize = CylinderSize;
            
            StormCylinder.gameObject.SetActive(true);
            
            // Parks the camera 38.4 units behind pivot until SpawnPlayer calls PlayerCamera and
            // unparents it.
            Camera.transform.SetParent(pivot);
            Camera.transform.localPosition = new Vector3(0, 0, -38.4f);
            Camera.transform.localRotation = Quaternion.identity;
            
            StartCoroutine(SpawnPlayerToMontainWait(false));
       
            StartCoroutine(SpawnWeapons());
            
            StartCoroutine(JumpButtonShow());
        }
        else
        {
            // Mode 4 has no timer or storm; once StormCylinder is destroyed, Update's storm block
            // stops running.
            Destroy(TimeText.gameObject);
            isBattleRoyale = false;
            
            Destroy(StormCylinder.gameObject);
            
            StartCoroutine(SpawnPlayerToMontainWait(false));
        }

        // Starts the ambient clip at a random offset.
        ambient.time = UnityEngine.Random.Range(0, ambient.clip.length);
        
        photonView = GetComponent<PhotonView>();
        
        // Without a room, the start time and seed are set locally and no properties are exchanged.
        if (PhotonNetwork.room != null)
        {
            StartCoroutine(SetProperies());
        }
        else
        {
            StartTime = PhotonNetwork.ServerTimestamp;
            RandomNum = UnityEngine.Random.Range(1, 10000);
        }
        
        if (!PhotonNetwork.offlineMode)
        {
            playerCounterGui = FindObjectOfType<PlayerCounterGui>();
            
            // Win checking runs only if more than one player was present at start.
            if (PhotonNetwork.playerList.Length > 1)
            {
                isValidWin = true;
                StartCoroutine(Check());
            }
            for (int p = 0; p < PhotonNetwork.playerList.Length; p++)
            {
                playerCounterGui.Add(PhotonNetwork.playerList[p].ID);
            }
        }
    }

    private PlayerCounterGui playerCounterGui;
    
    public bool isValidWin;
    
    /// <summary>
    /// Only an online session responds: it leaves the room, loads scene 0 and sets
    /// MenuScript.Disconnected for the menu.
    /// </summary>
    public void OnDisconnectedFromPhoton()
    {
        if (inOnline)
        {
            PhotonNetwork.LeaveRoom(true);
            PhotonNetwork.Disconnect();
            PhotonNetwork.LoadLevel(0);
            MenuScript.Disconnected = true;
            print("OnDisconnectedFromPhoton");
        }
    }

    /// <summary>
    /// A player who left before jumping is removed from the counter and given a death time. The
    /// name shown drops everything up to the first ")", so "(3)Bob" shows as "Bob"; a name without
    /// ")" is shown whole.
    /// </summary>
    public void OnPhotonPlayerDisconnected(PhotonPlayer player)
    {
        if (!isLobby)
        {
            if (!Jumped.Contains(player.ID))
            {
                FindObjectOfType<PlayerCounterGui>().Del(player.ID);

                DeathTimes.Add(player.ID, PhotonNetwork.ServerTimestamp);
            }
            
            EventDisp.instance.ShowEvent(player.NickName.Substring(player.NickName.IndexOf(")") + 1) + " Disconnected");
        }
    }
    
    /// <summary>
    /// The winner is announced now if the kill cam is active; otherwise it is stored for KillCamOn.
    /// </summary>
    [PunRPC] public void ShowWinner(string name, PhotonMessageInfo info)
    {
        if (Camera.isKillCam)
        {
            Instantiate(WinGong);
            GuiManager.instance.ShowWinner(name);
        }
        else
        {
            winner = name;
        }
       
    }
    private string winner = String.Empty;
    /// <summary>
    /// Polls once per second; after the win is set, playerCounterGui.win makes the condition stop
    /// matching.
    /// </summary>
    private IEnumerator Check()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);

            // After five one-second checks with fewer than two players left, the local player wins
            // and the death flow runs. An unspawned player is first spawned, then jumps.
            if (PhotonNetwork.playerList.Length < 2 && !playerCounterGui.win && playerCounterGui.counts.Count < 2)
            {
                CheckNum++;
                if (CheckNum >= 5)
                {
                    if (!myPlayer)
                    {
                        SpawnPlayerToMontain(false);
                        JumpBtnPress();
                    }
                    playerCounterGui.win = true;
                    CharacterMotor.myPlayerT.GetComponent<ResetOnDeath>().OnDead();
                }
            }
        }
    }

    /// <summary>
    /// Applies shared room state. startTime sets StartTime, which starts Update's timer. random
    /// reseeds the generator and moves MapCenter and the storm to an integer x and z from -100 to
    /// 99, the same on every client. sw stops SpawnWeapons. GameTime converts minutes to seconds.
    /// </summary>
    public void OnPhotonCustomRoomPropertiesChanged(ExitGames.Client.Photon.Hashtable propertiesThatChanged)
    {
        if (propertiesThatChanged.ContainsKey("startTime"))
        {
            startTimeisExist = true;
            StartTime = (int)propertiesThatChanged["startTime"];
        }

        if (propertiesThatChanged.ContainsKey("random"))
        {
            RandomNum = (int)propertiesThatChanged["random"];
            UnityEngine.Random.InitState(RandomNum);
            MapCenter.position = new Vector3(UnityEngine.Random.Range(-100, 100), 1.22f, UnityEngine.Random.Range(-100, 100));
            StormCylinder.position = MapCenter.position;
            StormOrigin = StormCylinder.position;
            StormOrigin.y = 0;
        }

        if (propertiesThatChanged.ContainsKey("sw"))
        {
            spawnedWeapons = true;
        }
        
        if (propertiesThatChanged.ContainsKey("GameTime"))
        {
            GameTime = (int)propertiesThatChanged["GameTime"] * 60;
            fullTime = GameTime;
        }
    }

    /// <summary>
    /// Zero means not yet known, and Update skips the storm and timer while it is zero.
    /// </summary>
    public int StartTime;
    
    public int RandomNum;

    private bool startTimeisExist;

    private bool spawnedWeapons;

    public SpawnEnemies spawnEnemies;

    /// <summary>
    /// Ambient volume is full (0.35) at y 30 or below and falls to 0 at y 130. Example: y 80 gives
    /// 0.5 * 0.35 = 0.175.
    /// </summary>
    private void Update()
    {
        if (myPlayer)
        {
            ambient.volume = Mathf.Clamp(1 - (myPlayer.position.y - 30)/100, 0, 1) * 0.35f;
        }

        if (StartTime != 0 && StormCylinder)
        {
            // ServerTimestamp is in milliseconds. Example: fullTime 420 with 60000 ms elapsed
            // leaves 360 seconds.
            GameTime = fullTime - (PhotonNetwork.ServerTimestamp - StartTime) / 1000f;

            // When under 60 seconds remain, shows the end-revival panel and the gong once, except
            // in mode 4.
            if (!showedEndRevival)
            {
                if (GameTime < 60)
                {
                    showedEndRevival = true;

                    if (PlayerPrefs.GetInt("Mode", 1) != 4)
                    {
                        Instantiate(instance.WinGong);
                        GuiManager.instance.EndRevival.SetActive(true);
                    }
                }
            }
            
            // Once time runs out the storm diameter is 0.
            if (GameTime < 0)
            {
                GameTime = 0;
                
                sz = 0;
                addy = 1.22f;
            }
            else
            {
                // sz starts as the remaining fraction f. From f 1 to 0.75 the cylinder rises from
                // 248.78 below 1.22 up to 1.22 while its size goes from 0.88 to 0.66. It holds
                // 0.66 to f 0.66, eases to 0.41 by f 0.5 and holds to 0.41. It then shrinks
                // linearly to 0.08 at f 0.16 and holds to 0.027, then runs f*2.96 toward 0. The
                // pieces meet, e.g. f 0.58 gives 0.58*0.91 = 0.528.
                sz = GameTime / fullTime;
                addy = 1.22f;
                if (sz > 0.75f)
                {
                    addy -= 250 * ((sz - 0.75f) * 4);
                    sz *= 0.88f;
                }
                else if (sz > 0.66f)
                {
                    sz = 0.66f;
                }
                else if (sz > 0.5f)
                {
                    sz *= 1 - 0.18f * (1 - (sz - 0.5f) / 0.16f);
                }
                else if (sz > 0.41f)
                {
                    sz = 0.41f;
                }
                else if (sz > 0.16f)
                {
                    sz = 0.41f - (1 - (sz - 0.16f) / 0.25f) * 0.33f;
                }
                else if (sz > 0.08f)
                {
                    sz = 0.08f;
                }
                else if (sz > 0.027f)
                {
                    sz = 0.08f;
                }
                else
                {
                    sz *= 2.96f;
                }
            }

            // Example: GameTime 125.7 shows "2:05".
            min = Mathf.FloorToInt(GameTime / 60f);
            sec = Mathf.FloorToInt(GameTime % 60f);
        
            TimeText.text = min + ":" + sec.ToString("00");
            
            CylinderSize = CylinderFullSize * sz;

            CylinderScale.x = CylinderSize;
            CylinderScale.z = CylinderSize;

            // Only the cylinder's y changes, to addy; its x and z stay where the random handler
            // put them.
            stormPos = StormCylinder.position;
            stormPos.y = addy;
            StormCylinder.position = stormPos;
            StormCylinder.localScale = CylinderScale;

            // The storm overlay shows while the local player stands outside the safe radius.
            StormImageState(myPlayer && isOnStorm(myPlayer.position));
        }
    }

    /// <summary>
    /// y position the cylinder gets this frame.
    /// </summary>
    private float addy;
    
    private int min;
    
    private int sec;

    /// <summary>
    /// Storm diameter as a fraction of CylinderFullSize.
    /// </summary>
    private float sz;

    private Vector3 stormPos;

    /// <summary>
    /// Ensures the end-revival panel and gong appear only once.
    /// </summary>
    private bool showedEndRevival;
}
