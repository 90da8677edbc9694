/*
 * Copies the main camera's orthographic size onto a second camera every frame, in edit mode too.
 * OnValidate fills missing references with Camera.main and this object's Camera.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraFollow : MonoBehaviour 
{
    public Camera mainCamera;
    public Camera followingCamera;

    void OnValidate()
    {
        if(mainCamera == null)
            mainCamera = Camera.main;
        if(followingCamera == null)
            followingCamera = GetComponent<Camera>();
    }

	void Update () 
    {
        followingCamera.orthographicSize = mainCamera.orthographicSize;
	}
}
