/*
 * Zooms both orthographic cameras together by tweening their sizes from their current values.
 * Reset returns them to 10.37, the same minimum zoom the animation controller uses.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour {

	[SerializeField]
	private Camera myCamera;
	[SerializeField]
	private Camera camera02;
	[SerializeField]
	private float zoomSpeed;
	private float targetCameraZoomSize;
	private float nowCameraZoomSize;

	private bool zoom;

	[SerializeField]
	private Blur blur;

	public void Reset()
	{
		Zoom(10.37f);
	}

	public void Zoom(float size)
	{
		TweenOrthoSize tos = myCamera.GetComponent<TweenOrthoSize>();
		tos.from = myCamera.orthographicSize;
		tos.to = size;
		tos.ResetToBeginning();
		tos.PlayForward();

		tos = camera02.GetComponent<TweenOrthoSize>();
		tos.from = camera02.orthographicSize;
		tos.to = size;
		tos.ResetToBeginning();
		tos.PlayForward();
	}

	public void OpenBlurEffect()
	{
	}

	public void CloseBlurEffect()
	{
	}
}
