using UnityEngine;

public class ligo : MonoBehaviour {
    // Use this for initialization
    void Start () {
        // Fixed lightmap slot for this renderer.
        GetComponent<Renderer>().lightmapIndex = 14;
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
