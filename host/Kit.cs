using UnityEngine;

namespace Host
{
    /// <summary>
    /// The few calls every scene builder makes: objects, prefabs, cameras, texts and controls, named as the
    /// scripts' fields name them.
    /// </summary>
    public static class Kit
    {
        /// <summary>The achievement icons, one animation a value of AchievementManager.ID.</summary>
        public static readonly string[] AchievementIcons = System.Enum.GetNames(typeof(AchievementManager.ID));

        /// <summary>An empty object under parent (or at the root), at a local position.</summary>
        public static GameObject Obj(string name, GameObject parent, Vector3 localPosition)
        {
            GameObject go = new GameObject(name);
            if (parent != null)
            {
                go.transform.parent = parent.transform;
            }
            go.transform.localPosition = localPosition;
            return go;
        }

        /// <summary>An object kept out of the scene, for Instantiate to copy.</summary>
        public static GameObject Prefab(string name)
        {
            return Engine.CreatePrefab(name);
        }

        /// <summary>An orthographic camera looking down its forward axis.</summary>
        public static Camera MakeCamera(string name, string tag, Vector3 position, Vector3 eulerAngles, float orthographicSize)
        {
            GameObject go = Obj(name, null, position);
            go.tag = tag;
            go.transform.rotation = Quaternion.Euler(eulerAngles.x, eulerAngles.y, eulerAngles.z);
            Camera camera = go.AddComponent<Camera>();
            camera.orthographicSize = orthographicSize;
            return camera;
        }

        public static SpriteText Text(string name, GameObject parent, Vector3 localPosition, string text)
        {
            SpriteText sprite = Obj(name, parent, localPosition).AddComponent<SpriteText>();
            sprite.Text = text;
            return sprite;
        }

        /// <summary>A button that calls method on script when tapped.</summary>
        public static UIButton Button(string name, GameObject parent, Vector3 localPosition, MonoBehaviour script, string method)
        {
            return Control<UIButton>(name, parent, localPosition, script, method);
        }

        /// <summary>A toggle of the given number of states.</summary>
        public static UIStateToggleBtn Toggle(string name, GameObject parent, Vector3 localPosition, MonoBehaviour script, string method, int states)
        {
            UIStateToggleBtn toggle = Control<UIStateToggleBtn>(name, parent, localPosition, script, method);
            toggle.SetStateCount(states);
            return toggle;
        }

        public static UISlider Slider(string name, GameObject parent, Vector3 localPosition, MonoBehaviour script, string method)
        {
            return Control<UISlider>(name, parent, localPosition, script, method);
        }

        /// <summary>A sprite with its animations declared in order (index 0 first).</summary>
        public static PackedSprite Sprite(string name, GameObject parent, Vector3 localPosition, params string[] animations)
        {
            PackedSprite sprite = Obj(name, parent, localPosition).AddComponent<PackedSprite>();
            foreach (string animation in animations)
            {
                sprite.AddAnimation(animation, 1f);
            }
            return sprite;
        }

        /// <summary>An object drawn with a material of its own name.</summary>
        public static MeshRenderer Quad(string name, GameObject parent, Vector3 localPosition)
        {
            MeshRenderer renderer = Obj(name, parent, localPosition).AddComponent<MeshRenderer>();
            renderer.sharedMaterial = Mat(name);
            return renderer;
        }

        /// <summary>A blank material of that name.</summary>
        public static Material Mat(string name)
        {
            Material material = new Material();
            material.name = name;
            return material;
        }

        /// <summary>A drawn object whose texture is loaded through the ResourceLoader when it wakes.</summary>
        public static void TextureRequest(string name, GameObject parent, Vector3 localPosition, string texturePath)
        {
            MeshRenderer renderer = Quad(name, parent, localPosition);
            AssetLoadRequest request = renderer.gameObject.AddComponent<AssetLoadRequest>();
            request.MaterialNeedsTexture = renderer.sharedMaterial;
            request.TextureResourcePath = texturePath;
        }

        /// <summary>
        /// What every scene with sound holds: the ResourceLoader (unless one is kept from an earlier scene), the
        /// music source (its AudioMusic loads the settings) and the AudioManager with its audio effect prefab.
        /// </summary>
        public static void Audio()
        {
            if (GameObject.FindGameObjectWithTag(ResourceLoader.kTag) == null)
            {
                Obj("ResourceLoader", null, Vector3.zero).AddComponent<ResourceLoader>().tag = ResourceLoader.kTag;
            }
            GameObject music = Obj("AudioMusic", null, Vector3.zero);
            music.tag = "AudioMusic";
            AudioSource source = music.AddComponent<AudioSource>();
            source.clip = new AudioClip("Music");
            source.loop = true;
            source.Play();
            music.AddComponent<AudioMusic>();
            GameObject effect = Prefab("AudioEffect");
            Sfx(effect);
            GameObject manager = Obj("AudioManager", null, Vector3.zero);
            manager.tag = "AudioManager";
            manager.AddComponent<AudioManager>().audioEffectPrefab = effect;
        }

        /// <summary>Makes go an effects source (tag AudioSFx).</summary>
        public static AudioSource Sfx(GameObject go)
        {
            go.tag = "AudioSFx";
            go.AddComponent<AudioSoundEffect>();
            return go.AddComponent<AudioSource>();
        }

        private static T Control<T>(string name, GameObject parent, Vector3 localPosition, MonoBehaviour script, string method) where T : UIControl
        {
            GameObject go = Obj(name, parent, localPosition);
            go.AddComponent<BoxCollider>().size = new Vector3(2f, 2f, 2f);
            T control = go.AddComponent<T>();
            control.scriptWithMethodToInvoke = script;
            control.methodToInvoke = method;
            return control;
        }
    }
}
