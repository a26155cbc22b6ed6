/***********************************************
  * eCameraMode
  ***********************************************/


/// <summary>
/// Framing the camera follows the runner with.
/// </summary>
public enum eCameraMode
{
	Run,
	Jump,
	Slide
}
