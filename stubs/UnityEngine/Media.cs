// Stand-in for Unity's rendering, audio, camera, 2D physics and immediate GUI: headless, nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>Blank named placeholder for art.</summary>
    public class Sprite : Object { }

    /// <summary>Blank named placeholder for a sound.</summary>
    public class AudioClip : Object { }

    /// <summary>
    /// Prints the clip's name instead of playing it, and prints nothing while muted; Unity plays
    /// the clip, silently when the source is muted.
    /// </summary>
    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = Color.white;
        public int sortingOrder;
    }

    public class AudioSource : Behaviour
    {
        public bool mute;
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (!mute) Console.WriteLine("sound " + clip?.name);
        }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        float HalfWidth => orthographicSize * Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * HalfWidth, c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3((p.x - c.x) / (2 * HalfWidth) + 0.5f, (p.y - c.y) / (2 * orthographicSize) + 0.5f, p.z - c.z);
        }
    }

    public class Collider2D : Behaviour { }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);
    }

    public enum RigidbodyType2D { Dynamic, Kinematic, Static }

    public class Rigidbody2D : Component
    {
        public RigidbodyType2D bodyType;
        public float angularVelocity;
        public Vector2 velocity;
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public static class Physics2D
    {
        /// <summary>The active BoxCollider2D whose box holds the point, on a layer in the mask.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            // Direction and distance are ignored: this stub only tests whether the origin lies
            // inside each unscaled, unrotated box and returns the first match in Engine.Objects
            // order; Unity casts along the direction up to the distance and returns the nearest
            // hit.
            foreach (GameObject go in Engine.Objects)
            {
                var box = go.GetComponent<BoxCollider2D>();
                if (box == null || !box.enabled || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0) continue;
                Vector3 c = go.transform.position;
                if (Math.Abs(origin.x - c.x) <= box.size.x / 2 && Math.Abs(origin.y - c.y) <= box.size.y / 2)
                    return new RaycastHit2D { collider = box };
            }
            return new RaycastHit2D();
        }
    }

    public struct LayerMask
    {
        static List<string> names;
        int mask;
        public static implicit operator int(LayerMask m) => m.mask;
        public static implicit operator LayerMask(int m) => new LayerMask { mask = m };

        /// <summary>Reads the layer names from the game's ProjectSettings/TagManager.asset.</summary>
        public static int NameToLayer(string layerName)
        {
            if (names == null)
            {
                names = new List<string>();
                bool inLayers = false;
                foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset")))
                {
                    string t = line.Trim();
                    if (t.EndsWith(":")) inLayers = t == "layers:";
                    else if (inLayers && t.StartsWith("-")) names.Add(t.Substring(1).Trim());
                }
            }
            return names.IndexOf(layerName);
        }
    }

    public enum TextAnchor { UpperLeft }

    public class GUIStyleState
    {
        public Color textColor;
    }

    public class GUIStyle
    {
        public TextAnchor alignment;
        public int fontSize;
        public GUIStyleState normal = new GUIStyleState();
    }

    public static class GUI
    {
        /// <summary>The labels drawn this frame, for the host's screen print.</summary>
        public static readonly List<string> labels = new List<string>();
        public static void Label(Rect position, string text, GUIStyle style) => labels.Add(text);
    }
}
