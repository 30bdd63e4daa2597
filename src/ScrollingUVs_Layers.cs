/*
 * Scrolls a texture by adding uvAnimationRate times deltaTime to an offset each frame and setting
 * it on the shared material, so every renderer sharing it scrolls too.
 */
using UnityEngine;

public class ScrollingUVs_Layers : MonoBehaviour {
	public Vector2 uvAnimationRate = new Vector2(1.0f, 0.0f);
	public string textureName = "_MainTex";

	Vector2 uvOffset = Vector2.zero;

	void LateUpdate() 
	{   

            uvOffset += (uvAnimationRate * Time.deltaTime);
        // The offset keeps accumulating while the renderer is disabled; only applying it is
        // skipped.
        if (GetComponent<Renderer>().enabled)
        {
            
            GetComponent<Renderer>().sharedMaterial.SetTextureOffset(textureName, uvOffset);
        }
	}
}
