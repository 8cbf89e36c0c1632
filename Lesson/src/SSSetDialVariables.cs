using UnityEngine;

//a step to set the angle, scale and height of a dial
public class SSSetDialVariables : StepSetupObj {
	//the dial we want to affect
	public DialInputHandler dial;


	//the angle to set on the dial
	[Range(-180f, 180f)]
	public float angle;
	//inverse percentage on the verticality and bubble scale of the dial
	[Range(0f, 1f)]
	public float scalePerc = 0.5f;
    [Range(0f, 1f)]
    public float heightPerc = 0.5f;

    /// <summary>
    /// Angle is kept within -180 to 180 and both percentages within 0 to 1 by the inspector ranges.
    /// </summary>
    public override void EnterStep(){
		
		// With no dial assigned, the step only logs and leaves the scene as it is.
		if (this.dial == null) {
			Debug.Log ("Dial is null on the SSSetDialVariables, nothing will happen...");
			return;
		}

		this.dial.SetupDialPositions (angle, scalePerc, heightPerc);

	}
	
	public override void ExitStep(){}
	
	public override void RefreshStep(){
        EnterStep();
	}

    public override void InterruptStep()
    {
    }
}
