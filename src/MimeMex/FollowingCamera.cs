/*
 * Keeps the camera at the target's position plus an offset on the chosen axes after movement
 * updates. It also reports the orthographic view rectangle and tweens the zoom between limits
 * taken from Values.
 */
using UnityEngine;
using DG.Tweening;

namespace MimeMex{
public class FollowingCamera : MonoBehaviour {

	public  Transform target;

	public Vector3 offset;
	public bool follow_x;
	public bool follow_y;
	public bool follow_z;

    private Camera cam;

	void Start () {
        cam = GetComponent<Camera>();	
	}
	
	void LateUpdate () {
	
		if (target != null && (target.position + offset) != transform.position){
			Vector3 pos = transform.position;
			
			if (follow_x){
				pos.x = target.position.x + offset.x;
			}
			
			if (follow_y){
				pos.y = target.position.y + offset.y;
			}
			
			if (follow_z){
				pos.z = target.position.z + offset.z;
			}

			transform.position = pos;
		}
	}


    /// <summary>
    /// Needs Start to have cached the camera. A size of 5 on a 1920x1080 screen gives a box 17.78
    /// wide and 10 tall, centred on the camera, with zero depth.
    /// </summary>
    public Bounds OrthographicBounds() {
        float screenAspect = (float)Screen.width / (float)Screen.height;
        float cameraHeight = cam.orthographicSize * 2;
        Bounds bounds = new Bounds(
            cam.transform.position,
            new Vector3(cameraHeight * screenAspect, cameraHeight, 0));
        return bounds;
    }

    public void ZoomIn() {
        DOTween.To(() => cam.orthographicSize, x => cam.orthographicSize = x, Values.instance.MinimumCameraSize, Values.instance.ZoomSpeed);
    }

    public void ZoomOut() {
        DOTween.To(() => cam.orthographicSize, x => cam.orthographicSize = x, Values.instance.MaximumCameraSize, Values.instance.ZoomSpeed);
    }
}
}
