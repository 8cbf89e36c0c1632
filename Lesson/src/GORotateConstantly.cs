using UnityEngine;

/// <summary>
/// Rotates the GameObject indefinitely at a constant speed
/// </summary>
public class GORotateConstantly : MonoBehaviour
{
	/// Controls whether the startAngle applies on local or global space
	public Space space;								
	/// The rotation speed in degrees
	public float degreesPerSecond = 5f;                         
	/// The axis to be rotated on
	public Vector3 axis = Vector3.up;                           
	/// If the object is currently rotating
	public bool isRotating = true;                 
	/// If should randomize the starting position
	public bool randomStart;                                    
	/// Setting this to a value greater than 0 will cause the rotation to occur in descrete steps.
	public int discreteSteps;									
	/// If the rotation should be reset whenever the object is enabled again
	public bool resetOnEnable = true;

	private bool initialized = false;
	private Quaternion startRot;
	private float currTime;
	private float frequency;
	private int lastProp;

	//The starting angle on the rotation axis
	public float startAngle = 0f;

	//The current angle rotated so far
    protected float currAngle = 0f;             
	
	// OnEnable is called when the object begin to be enable
	private void OnEnable()
	{
		//Calculate the frequency based on the degrees per second
		frequency = degreesPerSecond / 360;

		//Checks if it hasn't been initialized
		if (!initialized) {
			
			//Transforms the starting transformation
			transform.Rotate(axis, startAngle, space);
			// startAngle applies only on the first enable. Later enables reset to startRot or
			// randomize instead.
			currAngle = startAngle;

			//Sets the start position
			startRot = transform.localRotation;

			//Marks as initialized
			initialized = true;

		} else if (resetOnEnable) {

			//Checks if it shoul oose the start angle
			if(randomStart)
				//Sets to a random angle
				transform.Rotate(axis, UnityEngine.Random.Range(0f, 360f), space);
			else
				//Resets to the start position
				transform.localRotation = startRot;
		}
	}

	protected void Update()
	{
		
		//Checks if it is rotating
		if (isRotating)
		{

			//Goes in the continuous rotation mode
			if (discreteSteps == 0)
			{
				//Calculates the rotatio nfor the frame
				float rot = degreesPerSecond * Time.deltaTime;

				//Calculates the resulting angle
				currAngle += rot;

				//Rotates the base angle
				transform.Rotate(axis, rot, space);

				//Excedes
				if (currAngle >= 360)
				{
					// Wraps only upward, so a negative speed lets currAngle fall without bound.
					currAngle %= 360;
				}

			}else{
				//Otherwise it goes in a discrete stepping way
				
				//Adds tot the current time
                currTime += Time.deltaTime;

				//Excedes
                currTime %= 1f/frequency;

				//Gets the discrete step we are stepping on
                int prop = (int)(currTime * frequency * discreteSteps);

				//Checks if we shuold change
                if(prop != lastProp){

					//Rotates
                    transform.localRotation = startRot;
                    // Sets an absolute angle from startRot rather than adding, so steps never
                    // drift.
                    transform.Rotate(axis, ((360)*((float)prop/(float)discreteSteps)), space);

					//Stores the step
                    lastProp = prop;

                }
                
			}
		}
	}

	/// Sets `isRotating` to true
	public void Play ()
	{
		isRotating = true;
	}

	/// Sets `isRotating` to false
	public void Stop ()
	{
		isRotating = false;
	}
    
	/// Allows for the degrees per second to be set
	public void SetSpeed(float degreesPerSecond)
	{
		this.degreesPerSecond = degreesPerSecond;
		// frequency is otherwise recomputed only in OnEnable, so writing degreesPerSecond directly
		// leaves discrete mode at the old rate.
		frequency = degreesPerSecond / 360;
	}

}
