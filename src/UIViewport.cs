/*
 * Fits this camera's viewport onto a screen rectangle marked by two anchor transforms, so that its
 * view appears where the anchors sit. Start takes the camera and falls back to the main camera as
 * the source. Every LateUpdate projects the anchors through the source camera and resizes this
 * camera to match.
 */
using UnityEngine;

/// <summary>
/// Attaching this script to your UI camera will make it possible to attach other cameras to its children, ensuring that their views show up in the correct place.
/// Note that this script must be a part of the UI camera's hierarchy, not the camera the viewport should be displaying.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	/// <summary>
	/// Camera whose view will be drawn to the screen.
	/// </summary>

	public Camera sourceCamera;

	/// <summary>
	/// Top-left anchor point.
	/// </summary>

	public Transform topLeft;

	/// <summary>
	/// Bottom-right anchor point.
	/// </summary>

	public Transform bottomRight;

	/// <summary>
	/// Size of the source viewer's pixel when it's at its full size.
	/// </summary>

	public float fullSize = 1f;

	Camera mCam;

	void Start()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate()
	{
		if (topLeft != null && bottomRight != null)
		{
			// Screen y grows upward, so the top-left anchor gives the larger y. For a 1000x500
			// screen with anchors at (100,400) and (300,100), the rect is (0.1, 0.2, 0.2, 0.6).
			Vector3 min = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 max = sourceCamera.WorldToScreenPoint(bottomRight.position);

			Rect rect = new Rect(min.x / Screen.width, max.y / Screen.height,
				(max.x - min.x) / Screen.width, (min.y - max.y) / Screen.height);

			// Scales the orthographic size with the rect's height: 0.6 gives 0.6 times fullSize.
			float value = fullSize * rect.height;

			// Writes only on change, so an unchanged frame leaves the camera alone.
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != value) mCam.orthographicSize = value;
		}
	}
}
