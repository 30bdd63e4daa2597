/*
 * Sets up the match scene in Awake by tuning rendering to the current quality level. The
 * post-processing layer, the volume on this object, the main camera's far clip and the terrain's
 * heightmap error all change. The highest level also swaps in another profile and spawns a dust
 * effect that follows the camera. Awake also fills the static weaponItems table that Inventory and
 * InventoryGui read. While the scene runs, pressing T saves a screenshot.
 */
using UnityEngine;
using UnityStandardAssets.Utility;
using UnityEngine.Events;
using UnityEngine.Rendering.PostProcessing;

public class IngameScript : MonoBehaviour
{
	/// <summary>
	/// Shared weapon table, assigned in Awake and read statically by other scripts, so it is null
	/// until an IngameScript has woken or InventoryGui has loaded it.
	/// </summary>
	public static WeaponItems weaponItems;
    public Terrain terrain;
    PostProcessVolume postProcessVolume;
    [SerializeField]
    PostProcessLayer processingLayer;
    [SerializeField]
    PostProcessProfile profile1;
    [SerializeField]
    PostProcessProfile profile2;
    [SerializeField]
    PostProcessProfile profile2IOS;

    public Terrain GrassTerrain;
    public GameObject[] GrassPrefabs;
    [SerializeField]
    GameObject DustEffect;
    public Vector3[] SpawnPoints;
	/// <summary>
	/// Levels run from cheapest to richest. Lower heightmapPixelError means finer terrain: 200 at
	/// level 0, 100 at levels 1 and 2, 60 at levels 3 and 4, and 30 at level 5.
	/// </summary>
	void Awake ()
	{
        AdScript.DestroyBanner();
       
        var postProcessVolume = GetComponent<PostProcessVolume>();
        var quaility = QualitySettings.GetQualityLevel();
        // Levels 0 and 1 differ only in terrain error; both cut the far clip plane to 800. Levels
        // 2 and 3 keep the scene's far clip.
        if (quaility == 0)
        {
            processingLayer.enabled = false;
            postProcessVolume.enabled = false;
            Camera.main.farClipPlane = 800;
            terrain.heightmapPixelError = 200;

        }
        else if (quaility == 1)
        {
            processingLayer.enabled = false;
            postProcessVolume.enabled = false;
            Camera.main.farClipPlane = 800;
            terrain.heightmapPixelError = 100;

        }
        else if (quaility == 2)
        {
            processingLayer.enabled = false;
            postProcessVolume.enabled = false;
            terrain.heightmapPixelError = 100;

        }
        else if (quaility == 3)
        {
            processingLayer.enabled = false;
            postProcessVolume.enabled = false;
            terrain.heightmapPixelError = 60;
        }
        else if (quaility == 4)
        {
            // Level 4 enables post-processing with the volume's existing profile and fast-mode
            // FXAA; the settings object is read, changed and assigned back.
            postProcessVolume.enabled = true;
            terrain.heightmapPixelError = 60;
            processingLayer.enabled = true;
            processingLayer.antialiasingMode = PostProcessLayer.Antialiasing.FastApproximateAntialiasing;
            var fxaa = processingLayer.fastApproximateAntialiasing;
            fxaa.fastMode = true;
            processingLayer.fastApproximateAntialiasing = fxaa;
        }
        else if (quaility == 5)
        {
            postProcessVolume.enabled = true;
            postProcessVolume.profile = profile2;
            terrain.heightmapPixelError = 30;
            processingLayer.enabled = true;
            processingLayer.antialiasingMode = PostProcessLayer.Antialiasing.FastApproximateAntialiasing;
            var fxaa = processingLayer.fastApproximateAntialiasing;
            fxaa.fastMode = true;
            processingLayer.fastApproximateAntialiasing = fxaa;

            // The dust instance's FollowTarget is pointed at the main camera, so the effect
            // travels with the view.
            var instance = Instantiate(DustEffect);
            instance.GetComponent<FollowTarget>().target = Camera.main.transform;
        }

            // The cast yields null if the Resources asset named WeaponItems is not a WeaponItems.
            weaponItems = Resources.Load("WeaponItems") as WeaponItems;
	}

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.T))
        {
            // Random.Range with ints excludes the upper bound, so file names run from Pic1.png to
            // Pic999.png.
            ScreenCapture.CaptureScreenshot("Pic" + Random.Range(1, 1000) + ".png");
        }
    }
}
