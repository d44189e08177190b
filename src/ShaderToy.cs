/*
 * Feeds a material's _Phase from accumulated smoothed frame time, also in edit mode, and renders
 * the camera image through a fixed-size temporary texture; outside the editor _Phase stays 0.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ShaderToy : MonoBehaviour {

    public bool run;

    private float time;

    public MeshRenderer meshRenderer;

    public Material shader;

    public int horizontalResolution = 640;
    public int verticalResolution = 480;

    public void Update() {
        if (this.run)
        {
            if (Application.isEditor)
                this.time += Time.smoothDeltaTime;
            else
                this.time = 0;

            this.shader.SetFloat("_Phase", this.time);
        }
    }

    void OnRenderImage(RenderTexture source, RenderTexture destination)
    {
        // Blitting through rt rescales the image to this resolution, 640x480 by default, then to
        // the destination; it is released every frame.
        RenderTexture rt = RenderTexture.GetTemporary(this.horizontalResolution, this.verticalResolution);

        Graphics.Blit(source, rt);
        Graphics.Blit(rt, destination);

        RenderTexture.ReleaseTemporary(rt);
    }

}
