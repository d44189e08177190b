using UnityEngine;


//This is a simple script that sets up the depthTexture mode of the camera to
// DepthTextureMode.Depth.

[RequireComponent(typeof(Camera))]
public class EnableCameraDepthInForward : MonoBehaviour {

    // Use this for initialization
    void Start() {
        Set();
    }

    void Set() {
        // Only sets Depth when no mode is set, so an existing depth texture mode is left as it
        // was.
        if (GetComponent<Camera>().depthTextureMode == DepthTextureMode.None) {

            GetComponent<Camera>().depthTextureMode = DepthTextureMode.Depth;

        }
    }
}
