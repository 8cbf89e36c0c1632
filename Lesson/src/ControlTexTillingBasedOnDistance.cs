using UnityEngine;

/// <summary>
/// Controls the tilling of a texture based on how far two objects of the game are between each other
/// </summary>
public class ControlTexTillingBasedOnDistance : MonoBehaviour
{
	/// The origin anchor
	public Transform obj1;                                          
	/// The destiny anchor
	public Transform obj2;                                          

	/// The maximum distance acceptable (at which point the last tiles will be applied)
	public float maxDist = 0.5f;
	/// The minimum distance acceptable (at which point the first tiles will be applied)
	public float minDist = 0.05f;
	/// The lowest X tiling to be applied to the texture
	public float minXTile = 1f;
	/// The highest X tiling to be applied to the texture
	public float maxXTile = 3f;

	/// The lowest Y tiling to be applied to the texture
	public float minYTile = 1f;
	/// The highest Y tiling to be applied to the texture
	public float maxYTile = 3f;
	/// Whether the values should be inverted or not
	public bool inverted;

	/// The material animators
	public GOAnimateMaterialOffset[] materialAnimators;				

	/// The last measured distance
	private float lastDist = -1f;

	void OnEnable ()
	{
		// Forces the next Update to reapply tiling, since a measured distance is never -1.
		lastDist = -1;
	}

	void Update ()
	{
		float dist = Vector3.Distance (obj1.position, obj2.position);	
		// An unchanged distance skips rewriting tiling on every animator; the comparison is exact
		// float equality.
		if (dist == lastDist) {
			return;
		}
		lastDist = dist;

		float perc = 0f;
		if (dist >= maxDist) {							
			perc = 1f;									
		} else if (dist <= minDist) {					
			perc = 0f;				
		} else {										
			// With the default bounds 0.05 and 0.5, a distance of 0.2 gives 0.15 / 0.45 ≈ 0.33.
			// Distances at or beyond the maximum give 1, at or below the minimum 0.
			perc = (dist - minDist) / (maxDist - minDist);	
		}

		if (inverted) {perc = 1 - perc;}
		foreach (GOAnimateMaterialOffset m in materialAnimators) {
			// perc 0 yields the minimum tiling and 1 the maximum; inverted swaps which end a given
			// distance maps to.
			m.xTiling = minXTile + ((maxXTile - minXTile) * perc);
			m.yTiling = minYTile + ((maxYTile - minYTile) * perc);
		}
	}
}
