using UnityEngine;

// Sets the global ambient lightning to a given color
public class SSSetAmbientLight : StepSetupObj {

	//used to store the last color;
	private Color lastAmbientLight;
	private Color lastTopAmbientLight;
	private Color lastSideAmbientLight;
	private Color lastBottomAmbientLight;
	private Material lastSkybox;
	//the backdrop material we want to set when this step is enabled
	public Material skybox;

	//the color we want to replace the Ambient light with
	public Color ambientLightToSet = Color.grey;

	//the color settings for when using ambient lights with 4 components 
	public Color topAmbientLightToSet = Color.grey;
	public Color sideAmbientLightToSet = Color.grey;
	public Color bottomAmbientLightToSet = Color.grey;

	// Map the ambientLightToSet to ambient light
	public override void EnterStep(){

		//get current ambient light setting
		this.lastAmbientLight = RenderSettings.ambientLight;
		this.lastTopAmbientLight = RenderSettings.ambientSkyColor;
		this.lastSideAmbientLight = RenderSettings.ambientEquatorColor;
		this.lastBottomAmbientLight = RenderSettings.ambientGroundColor;

		//set the light to the given color
		RenderSettings.ambientLight = this.ambientLightToSet;
		RenderSettings.ambientSkyColor = this.topAmbientLightToSet;
		RenderSettings.ambientEquatorColor = this.sideAmbientLightToSet;
		RenderSettings.ambientGroundColor = this.bottomAmbientLightToSet;

		// The skybox is saved after the colors but before it is replaced, so ExitStep can put back
		// whatever was active on entry.
		this.lastSkybox = RenderSettings.skybox;

		RenderSettings.skybox = skybox;
	}



	// Back ambientLight to what it was
	public override void ExitStep(){

		RenderSettings.ambientLight = this.lastAmbientLight;
		RenderSettings.ambientSkyColor = this.lastTopAmbientLight;
		RenderSettings.ambientEquatorColor = this.lastSideAmbientLight;
		RenderSettings.ambientGroundColor = this.lastBottomAmbientLight;

		RenderSettings.skybox = this.lastSkybox;
	}



	/// <summary>
	/// Reapplies the configured values without saving the current ones, so the values saved on
	/// entry stay the ones ExitStep restores.
	/// </summary>
	public override void RefreshStep(){

		//set the light to the given color
		RenderSettings.ambientLight = this.ambientLightToSet;
		RenderSettings.ambientSkyColor = this.topAmbientLightToSet;
		RenderSettings.ambientEquatorColor = this.sideAmbientLightToSet;
		RenderSettings.ambientGroundColor = this.bottomAmbientLightToSet;

		RenderSettings.skybox = skybox; 
	}

	//what to do when the step is cut
	public override void InterruptStep(){}
}
