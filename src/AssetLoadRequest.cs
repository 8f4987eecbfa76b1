/*
 * Fills a material's missing main texture when woken, asking ResourceLoader to apply the texture
 * at TextureResourcePath with the given tiling counts.
 */
using UnityEngine;

public class AssetLoadRequest : MonoBehaviour {
	public Material MaterialNeedsTexture;
	public string TextureResourcePath;
	public int TextureXTile = 1;
	public int TextureYTile = 1;
	
	void Awake() {
		
		if (MaterialNeedsTexture != null &&
			MaterialNeedsTexture.mainTexture == null)
			
			ResourceLoader.Instance.ApplyTextureResourceToMaterial(TextureResourcePath,
																	MaterialNeedsTexture,
																	TextureXTile,
																	TextureYTile);
	}
}
