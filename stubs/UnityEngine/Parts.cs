// Stand-in for the Unity engine: sound, pictures, UI text, 2D bodies and colliders, and scenes, as far
// as the game's scripts use them. A sound plays nothing and a picture is a name.
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class AudioSource : Component
    {
        float level = 1;
        bool playing;
        int startFrame;
        /// <summary>A source that loops plays on; any other ends with the frame it started in.</summary>
        public bool loop;

        public float volume
        {
            get => level;
            set => level = Mathf.Clamp01(value);
        }

        public bool isPlaying => playing && (loop || startFrame == Engine.frame);

        public void Play()
        {
            playing = true;
            startFrame = Engine.frame;
            Engine.played.Add(this);
        }
    }

    public class Sprite : Object
    {
        public Sprite(string name) { this.name = name; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public enum ForceMode2D { Force, Impulse }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);
    }

    /// <summary>Mass 1: an impulse adds the force to the velocity.</summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public bool isKinematic;

        public void AddForce(Vector2 force, ForceMode2D mode) =>
            velocity = velocity + (mode == ForceMode2D.Impulse ? force : force * Time.deltaTime);
    }

    /// <summary>Every collider is an axis-aligned box of size around its object's position plus offset.</summary>
    public class Collider2D : Component
    {
        internal struct Rect { public float xMin, xMax, yMin, yMax; }

        public bool isTrigger;
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);

        internal Rect Box()
        {
            Vector3 p = transform.position;
            float x = p.x + offset.x, y = p.y + offset.y;
            return new Rect { xMin = x - size.x / 2, xMax = x + size.x / 2, yMin = y - size.y / 2, yMax = y + size.y / 2 };
        }
    }

    public class BoxCollider2D : Collider2D { }

    public class PolygonCollider2D : Collider2D { }

    public class Collision2D
    {
        public GameObject gameObject;
    }
}

namespace UnityEngine.UI
{
    public class Image : Component
    {
        public Sprite sprite;
    }

    public class Text : Component
    {
        public string text = "";
        public Color color = new Color(1, 1, 1);
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName) => Engine.LoadAtFrameEnd(sceneName);

        public static Scene GetActiveScene() => new Scene { name = Engine.scene };

        internal static void Clear() => sceneLoaded = null;

        internal static void Loaded(string name)
        {
            foreach (Delegate handler in sceneLoaded?.GetInvocationList() ?? new Delegate[0])
            {
                try
                {
                    ((Action<Scene, LoadSceneMode>) handler)(new Scene { name = name }, LoadSceneMode.Single);
                }
                catch (Exception e)
                {
                    Engine.Report(handler.Method.DeclaringType.Name + "." + handler.Method.Name, e);
                }
            }
        }
    }
}
