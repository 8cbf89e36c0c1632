using UnityEngine;

public class GOAlterMaterialRenderQueue : MonoBehaviour
{

	/// The value to add to the material's render queue
	public int valueToAdd;                                          

	void Start ()
	{
		// Reading .material gives this renderer its own material instance, so only this object is
		// shifted. This runs once per Start, so re-enabling never adds again.
		gameObject.GetComponent<Renderer>().material.renderQueue += valueToAdd;
	}
    
}
