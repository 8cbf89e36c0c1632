using UnityEngine;

//set the back of the camera to the given background color
public class SSSetCameraBackgroundColor : StepSetupObj{

	// my own camera in case I don't want the main one
	public Camera myCamera = null;

	private Color lastAmbientLight;

	public Color newBackGround = Color.grey;

	// Set the camera background to the given color
	public override void EnterStep () {
		
		// Falls back first to MainCameraManager.mainCam, then to Camera.main; once resolved the
		// camera is kept for later calls.
		if(this.myCamera == null){
			this.myCamera = MainCameraManager.mainCam;
			
			if(this.myCamera == null){
				this.myCamera = Camera.main;
			}
		}

		// The previous background color is saved here and put back in ExitStep.
		lastAmbientLight = this.myCamera.backgroundColor;

		this.myCamera.backgroundColor = this.newBackGround;
	}
	
	

	// Back ambientLight to what it was
	public override void ExitStep() {
		this.myCamera.backgroundColor = this.lastAmbientLight;
	}

	

	/// <summary>
	/// Only the background is reapplied; the color saved on entry is left untouched.
	/// </summary>
	public override void RefreshStep () {
		this.myCamera.backgroundColor = this.newBackGround;
	}

	public override void InterruptStep(){}
}
