// The match scene, "Western", and the assets its scripts load through Resources.
using System.Linq;
using CoverShooter;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using UnityStandardAssets.Cameras;
using UnityStandardAssets.Utility;

public static partial class Scenes
{
    public static readonly Vector3[] SpawnPoints = Enumerable.Range(0, 12).Select(i => Quaternion.Euler(0, i * 30, 0) * new Vector3(0, 80, 150)).ToArray();
    static GameObject hitEffect, dustEffect, winGong;

    /// <summary>WeaponItems (guns 0-72, the chain sword 73, the medkit 74, the chain sword's looks 75 and 76), each item's pickup, the riders, wood.</summary>
    static void Assets()
    {
        var items = Engine.AddAsset("WeaponItems", ScriptableObject.CreateInstance<WeaponItems>());
        items.ItemBgs = new[] { "Empty", "Common", "Uncommon", "Rare" }.Select(n => new Sprite { name = n }).ToArray();
        items.Items = Enumerable.Range(0, 77).Select(i => new Item
        {
            name = i < 73 ? (WeaponType)(i % 4) + "_" + i : new[] { "HandHeld_0", "Medkit", "HandHeld_1", "HandHeld_2" }[i - 73],
            type = i < 73 ? (WeaponType)(i % 4) : i == 74 ? WeaponType.Medkit : WeaponType.ChainSaw,
            rarity = new[] { "Common", "Uncommon", "Rare" }[i % 3],
        }).ToArray();
        for (int i = 0; i < 75; i++)
        {
            Item item = items.Items[i];
            item.sprite = new Sprite { name = item.name };
            item.prefab = Engine.Prefab("Models/" + item.name);
            Obj("LeftHand", item.prefab);
            if (i < 73)
            {
                item.prefab.AddComponent<Gun>();
            }
            GameObject pickup = Engine.Prefab(item.name);
            pickup.AddComponent<PhotonView>();
            Add<PickUpWeapon>(pickup, "weaponID", i);
        }
        items.Items[75].sprite = new Sprite { name = "HandHeld_1" };
        items.Items[76].sprite = new Sprite { name = "HandHeld_2" };
        Rider("Player0", false);
        Rider("Bot", true);
        Engine.Prefab("Wood2").AddComponent<PhotonView>();
        hitEffect = Engine.Prefab("Effects/Hit");
        dustEffect = Engine.Prefab("Effects/Dust");
        dustEffect.AddComponent<FollowTarget>();
        winGong = Engine.Prefab("Effects/WinGong");
        winGong.AddComponent<AudioSource>();
    }

    static void Rider(string path, bool bot)
    {
        GameObject rider = Engine.Prefab(path);
        rider.AddComponent<PhotonView>();
        rider.AddComponent<Rigidbody>();
        rider.AddComponent<Collider>();
        Add<CharacterMotor>(rider, "isBot", bot).IK.RightHand = Obj("RightHand", rider).transform;
        rider.AddComponent<CharacterHealth>();
        Add<Inventory>(rider, "weaponOffset", new Vector3(0, 0.1f, 0), "weaponRotation", new Vector3(0, 90, 0));
        rider.AddComponent<Actor>();
        rider.AddComponent<HorseScript>();
        rider.AddComponent<ResetOnDeath>();
        if (bot)
        {
            rider.AddComponent<FighterBrain>();
        }
    }

    static Vector3[] Grid(int columns, int rows, float spacing)
    {
        return Enumerable.Range(0, columns * rows).Select(i => new Vector3((i % columns - columns / 2) * spacing, 0, (i / columns - rows / 2) * spacing)).ToArray();
    }

    static GameObject Hidden(GameObject go)
    {
        go.SetActive(false);
        return go;
    }

    static void Western()
    {
        GameObject canvas = Obj("Canvas");
        ErrorPopUp(canvas);
        GameObject endScreen = Hidden(Obj("EndScreen", canvas, typeof(EndScreenGui), typeof(Animator)));
        endScreen.GetComponent<Animator>().enabled = false;
        Leaderboard(endScreen, false);
        GameObject inventory = Obj("Inventory", canvas, typeof(InventoryGui));
        for (int i = 0; i < 6; i++)
        {
            Obj("Icon", Obj("Slot" + i, inventory, typeof(Image)), typeof(Image));
        }
        Add<GuiManager>(Obj("GuiManager", canvas), "inventoryGui", inventory.GetComponent<InventoryGui>(), "ResetButton", Obj("ResetButton", canvas),
            "MenuButton", Obj("MenuButton", canvas), "EndRevival", Hidden(Obj("EndRevival", canvas)), "EndScreen", endScreen,
            "KilledText", Hidden(Label("Killed", canvas).gameObject).GetComponent<Text>(), "WinnerText", Hidden(Label("Winner", canvas).gameObject).GetComponent<Text>(),
            "Hitmarker", Hidden(Obj("Hitmarker", canvas)).transform);
        GameObject ammo = Obj("Ammo", canvas);
        Add<AmmoGui>(ammo, "panel", Hidden(Obj("AmmoPanel", ammo)), "text", Label("AmmoText", ammo));
        Add<HealthGui>(Obj("Health", canvas), "text", Label("HealthText", canvas));
        Add<EventDisp>(Obj("Events", canvas), "text", Label("EventText", canvas));
        Add<PlayerCounterGui>(Obj("PlayerCounter", canvas), "text", Label("PlayersLeft", canvas));
        Add<KillCounterGui>(Obj("KillCounter", canvas), "text", Label("KillCount", canvas));
        Hidden(Obj("Menu", canvas, typeof(IngameMenu)));

        GameObject camera = Obj("MainCamera", null, typeof(Camera), typeof(ThirdPersonCamera), typeof(PostProcessLayer));
        GameObject vehicleCamera = Obj("VehicleCamera", null, typeof(AutoCam));
        Obj("VehiclePivot", vehicleCamera);
        Add<Pool>(Obj("Pool"), "Effects", new[] { hitEffect });
        GameObject horse = Obj("Horse", null, typeof(Animator));
        GameObject cart = Obj("HorseCart", null, typeof(PhotonView), typeof(AudioSource), typeof(Rigidbody));
        cart.GetComponent<PhotonView>().viewID = 2;
        Add<SynchronizeVehicle>(cart, "DamageTrigger", Hidden(Obj("DamageTrigger", cart)), "SteeringWheel", Obj("SteeringWheel", cart).transform,
            "HorseAnimator", horse.GetComponent<Animator>(), "FrontWheels", new[] { Obj("WheelL", cart).transform, Obj("WheelR", cart).transform });
        cart.transform.position = new Vector3(20, 0, 20);
        Obj("EnterZone", cart, typeof(VehicleEnter));

        GameObject terrain = Obj("Terrain", null, typeof(Terrain));
        GameObject mapBound = Obj("MapBound");
        mapBound.transform.localScale = new Vector3(1000, 1, 1000);
        GameObject storm = Hidden(Obj("StormCylinder"));
        storm.transform.localScale = new Vector3(1000, 200, 1000);
        GameObject ambient = Obj("Ambient", null, typeof(AudioSource));
        ambient.GetComponent<AudioSource>().clip = new AudioClip();
        GameObject fireButton = Obj("FireButton", canvas);

        GameObject manager = Obj("GameManager", null, typeof(PhotonView), typeof(KillAndDeathCounter), typeof(PostProcessVolume), typeof(MSSceneControllerFree));
        manager.GetComponent<PhotonView>().viewID = 1;
        Add<IngameScript>(manager, "terrain", terrain.GetComponent<Terrain>(), "processingLayer", camera.GetComponent<PostProcessLayer>(),
            "profile1", ScriptableObject.CreateInstance<PostProcessProfile>(), "profile2", ScriptableObject.CreateInstance<PostProcessProfile>(), "DustEffect", dustEffect,
            "SpawnPoints", SpawnPoints);
        manager.AddComponent<SpawnEnemies>();
        Add<IngameManager>(manager, "Camera", camera.GetComponent<ThirdPersonCamera>(), "TimeText", Label("Time", canvas), "stromImage", Hidden(Obj("StormImage", canvas)),
            "MapCenter", Obj("MapCenter").transform, "StormCylinder", storm.transform, "JumpButton", Hidden(Obj("JumpButton", canvas)),
            "ShowWhenJump", new[] { fireButton }, "pivot", Obj("CameraPivot").transform, "Scope", Hidden(Obj("Scope", canvas, typeof(Image))).GetComponent<Image>(),
            "terrain", terrain.GetComponent<Terrain>(), "WeaponSpawnPoints", Grid(10, 8, 40), "WeaponRandomPos", Grid(8, 8, 50),
            "KillCamDisp", Hidden(Label("KillCam", canvas).gameObject), "VehicleAutoCamera", vehicleCamera.GetComponent<AutoCam>(),
            "ambient", ambient.GetComponent<AudioSource>(), "WinGong", winGong, "MapBound", mapBound.transform, "FireButton", fireButton,
            "SpawnHelper", Obj("SpawnHelper").transform);
    }
}
