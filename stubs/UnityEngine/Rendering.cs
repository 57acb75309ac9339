/*
 * Stand-in for Unity's art and rendering objects: blank placeholders (Sprite, Texture, Texture2D,
 * Material, UnityEngine.U2D.SpriteAtlas), the renderer components
 * (SpriteRenderer, MeshRenderer, ParticleSystem, Animator, Animation) keeping the state the game
 * sets, and the UnityEngine.Rendering namespace. Nothing is drawn.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object
    {
        public Vector2 pivot;
    }

    public class Texture : Object { }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Vector2 GetTextureOffset(string name) => offsets.TryGetValue(name, out var v) ? v : Vector2.zero;
        public void SetTextureOffset(string name, Vector2 value) { offsets[name] = value; }
        public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
    }

    public class Renderer : Component
    {
        public string sortingLayerName = "Default";
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class MeshRenderer : Renderer { }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    // State: the state last played.
    public class Animator : Behaviour
    {
        public string State;
        public float speed = 1;
        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { State = stateName; }
        public void SetBool(string name, bool value) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(State);
    }

    public struct AnimatorStateInfo
    {
        readonly string state;
        internal AnimatorStateInfo(string state) { this.state = state; }
        public bool IsName(string name) => state == name;
    }

    // State: the clip last played.
    public class Animation : Behaviour
    {
        public string State;
        public bool Play(string animation) { State = animation; return true; }
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        // A blank sprite named as asked.
        public Sprite GetSprite(string name) => new Sprite { name = name };
    }
}

// The game only imports this namespace (RoomController); one of its real types makes it exist.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode { Off }
}
