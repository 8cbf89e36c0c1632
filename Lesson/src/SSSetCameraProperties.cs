/*
 * On enter, saves the camera's projection mode, culling mask and background color, then applies
 * the configured ones; on exit it restores the saved values. With no camera assigned, it falls
 * back to MainCameraManager.mainCam, then Camera.main. It keeps that choice, so ExitStep relies on
 * EnterStep having run first.
 */
using UnityEngine;

//a step to set projection, culling mask and background color on a camera
public class SSSetCameraProperties : StepSetupObj {
	//the camera we want to affect
	public Camera targetCam;
	public bool orthographic;
	private bool wasOrthoGraphic;

	public LayerMask cullingMask;
	private int previousCullingMask;

	public Color backgroundColor = Color.white;
	private Color prevBackgroundColor;

	public override void EnterStep()
	{
		if (this.targetCam == null)
		{
			this.targetCam = MainCameraManager.mainCam;

			if (this.targetCam == null)
			{
				this.targetCam = Camera.main;
			}
		}

		wasOrthoGraphic = this.targetCam.orthographic;
		previousCullingMask = this.targetCam.cullingMask;
		prevBackgroundColor = this.targetCam.backgroundColor;

		this.targetCam.orthographic = this.orthographic;
		this.targetCam.cullingMask = this.cullingMask.value;
		this.targetCam.backgroundColor = this.backgroundColor;
	}

	public override void ExitStep()
	{
		this.targetCam.orthographic = this.wasOrthoGraphic;
		this.targetCam.cullingMask = this.previousCullingMask;
		this.targetCam.backgroundColor = this.prevBackgroundColor;
	}
	
	/// <summary>
	/// Refresh leaves the camera untouched, so any changes made since enter remain.
	/// </summary>
	public override void RefreshStep(){}

    public override void InterruptStep()
    {
    }
}
