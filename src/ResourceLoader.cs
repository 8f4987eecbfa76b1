using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Singleton that tracks which materials share each texture resource, so a texture is unloaded only
/// once no material uses it.
/// </summary>
public class ResourceLoader : MonoBehaviour{
	
	public enum TextureQuality {
		Normal,
		High,
	};
	
	private const int numPixelsHighTextures = 500000;	
	private TextureQuality autoTextureQuality;
	
	public static string kTag = "ResourceLoader";
	private static ResourceLoader myInstance;
	public static ResourceLoader Instance {
		get {
			if (myInstance == null) {
				myInstance = GameObject.FindGameObjectWithTag(kTag).GetComponent<ResourceLoader>();
			}
			return myInstance;
		}
	}
	
	private static AsyncOperation unloadOperation;
	private Dictionary<string, List<Material>> listMaterials = new Dictionary<string, List<Material>>();
	
	/// <summary>
	/// A second instance arriving with a new scene destroys itself so the first loader and its
	/// material map survive.
	/// </summary>
	void Awake() {
		if (myInstance != null && myInstance != this) {
			Destroy(gameObject);
			return;
		}
		
		myInstance = this;
		DontDestroyOnLoad(gameObject);	
	}
	
	void Start(){
		// Quality is decided once at startup; later resolution changes do not switch texture sets.
		int numPixels = Screen.width * Screen.height;
		
		if (numPixels < numPixelsHighTextures) {
			autoTextureQuality = TextureQuality.Normal;
		} else {
			autoTextureQuality = TextureQuality.High;
		}
	}
	
	void OnDestroy() {
		UnloadAllTextures();
	}
	
	void OnApplicationQuit() {
		UnloadAllTextures();
	}
	
	/*
	 * Override load for when there is a single texture to be applied.
	 * */
	public void ApplyTextureResourceToMaterial(string textureResourceName, Material toApply) {
		ApplyTextureResourceToMaterial(textureResourceName, toApply, 1, 1);
	}
	
	/// <summary>
	/// A material is bound to at most one resource: it is first detached from any previous one,
	/// then added to this resource's list.
	/// </summary>
	public void ApplyTextureResourceToMaterial(string resourcePath, Material toSet, int tileX, int tileY) {
		
		//Check to see if this material has already been associated to this resource.
		if (listMaterials.ContainsKey(resourcePath)) {
			//If so then there is nothing to do!
			List<Material> materialList = listMaterials[resourcePath];
			// Already bound to this resource, so the texture is kept as is and the tiling
			// arguments are ignored.
			if (materialList.Contains(toSet)) {
				return;
			}
		}
		
		
		UnloadMaterialFromResource(toSet);
		
		if ( (!listMaterials.ContainsKey(resourcePath)) || listMaterials[resourcePath] == null) {
			//If the key does not exist, create a new definition for it.
			List<Material> materialList = new List<Material>();
			materialList.Add(toSet);
			listMaterials.Add(resourcePath, materialList);
		} else {
			//If it does exist - simply append the material to the resource definition.
			List<Material> materialList = listMaterials[resourcePath];
			materialList.Add(toSet);
		}
		
		// Falls back to the plain resource when no "@2X" version loads, so High quality still
		// works with only normal textures.
		if (autoTextureQuality == TextureQuality.High) {
			toSet.mainTexture = Resources.Load(resourcePath + "@2X") as Texture2D;
		}	
		if (toSet.mainTexture == null) {
			toSet.mainTexture = Resources.Load(resourcePath) as Texture2D;
		}
		
		toSet.mainTextureScale = new Vector2(tileX,tileY);
	}
	
	public void UnloadMaterialFromResource(Material toRemove) {
		if (toRemove == null) {
			return;
		}
		
		// Keys are copied because the dictionary is changed after the loop.
		List<string> allKeys = new List<string>(listMaterials.Keys);
		string resourceToRemove = string.Empty;
		foreach (string resourceName in allKeys){
			List<Material> materialList = listMaterials[resourceName]; 
			bool wasBound = false;
			if (materialList != null && materialList.Count > 0) {
				wasBound = materialList.Remove(toRemove);
			}
			
			// Only the resource this material was bound to is dropped, once its list is empty.
			if (wasBound && materialList.Count <= 0) {
				//We can assume this material list is either empty or doesn't exist,
				//time to dump it's texture.
				if (toRemove.mainTexture != null) {
					resourceToRemove = resourceName;
					Resources.UnloadAsset(toRemove.mainTexture);
					break;
				}
			}
		}
		
		if (resourceToRemove != string.Empty) {
			listMaterials.Remove(resourceToRemove);
		}
		
		// Cleared in every case so the material no longer holds the texture, whether or not it was
		// unloaded.
		toRemove.mainTexture = null;
	}
	
	public void ForceUnloadResource(string resourceName) {
		if (listMaterials.ContainsKey(resourceName)) {
			List<Material> materialList = listMaterials[resourceName]; 
			if (materialList != null && materialList.Count > 0) {
				// All materials in the list share one texture, so unloading the first one's
				// texture frees it for all.
				Resources.UnloadAsset(materialList[0].mainTexture);
				foreach(Material m in materialList) {
					m.mainTexture = null;
				}
			}
			listMaterials.Remove(resourceName);
		}
	}
	
	public void UnloadAllTextures() {
		List<string> allKeys = new List<string>(listMaterials.Keys);
		
		foreach (string resourceToRemove in allKeys){
			ForceUnloadResource(resourceToRemove);
		}
	}

	
	/// <summary>
	/// Spreads unloading over frames, one resource per frame, starting a frame after the call.
	/// </summary>
	public IEnumerator CoroutineUnloadAllTextures() {
		yield return null;
		
		List<string> allKeys = new List<string>(listMaterials.Keys);
		foreach (string resourceToRemove in allKeys){
			ForceUnloadResource(resourceToRemove);
			yield return null;
		}
		
	}
}
