// Stand-in for UnityEngine's rendering types: plain values that the scripts set and read, no renderer.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Sprite : Object { }

    public class Font : Object { }

    public class Shader : Object { }

    public class Material : Object
    {
        public Shader shader;
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        public void SetFloat(string n, float v) { floats[n] = v; }
    }

    public class Renderer : Component { public Material material; }
    public class MeshRenderer : Renderer { }

    public enum DepthTextureMode { None = 0, Depth = 1 }

    public class Camera : Behaviour { public DepthTextureMode depthTextureMode; }

    public class RenderTexture : Object
    {
        public static RenderTexture GetTemporary(int width, int height) { return new RenderTexture(); }
        public static void ReleaseTemporary(RenderTexture rt) { }
    }

    /// <summary>
    /// Blit copies no pixels here, unlike Unity, which renders the source into the destination.
    /// </summary>
    public static class Graphics { public static void Blit(RenderTexture source, RenderTexture dest) { } }

    public class Canvas : Behaviour { public int sortingOrder; }

    public class CanvasGroup : Component { public float alpha = 1f; }
}
