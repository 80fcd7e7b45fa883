/*
 * Before each render, passes the object's world position and scale, and the rendering camera's
 * view matrix and its inverse, to the particle material.
 */
using UnityEngine;

public class ParticleScaling : MonoBehaviour
{
    public void OnWillRenderObject ()
    {
        Material material = GetComponent<ParticleSystem>().renderer.material;
        material.SetVector("_Center", transform.position);
        material.SetVector("_Scaling", transform.lossyScale);
        // Camera.current is the camera rendering at this moment.
        material.SetMatrix("_Camera", Camera.current.worldToCameraMatrix);
        material.SetMatrix("_CameraInv", Camera.current.worldToCameraMatrix.inverse);    
    }
}
