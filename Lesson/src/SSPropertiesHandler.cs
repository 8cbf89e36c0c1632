/*
 * Slider callbacks for size, orbit speed and orbit distance, forwarded to Solar_ControleSistema.
 * The size slider's normalized position is kept no higher than the distance slider's: raising size
 * pushes distance up, and lowering distance pulls size down.
 */
using UnityEngine;
using UnityEngine.UI;

public class SSPropertiesHandler : MonoBehaviour
{
	public Solar_ControleSistema controle;
	public Slider sizeSlider, speedSlider, distanceSlider;
	public float sizePow = 1f;
	public float sizeToDistance = 0.45f;

	public void PlanetSizeSliderChange(float value)
	{
		if (sizeSlider.normalizedValue > distanceSlider.normalizedValue)
		{
			distanceSlider.normalizedValue = sizeSlider.normalizedValue;
		}
		controle.Tamanho(value);
	}

	public void OrbitSpeedSliderChange(float value)
	{
		controle.Velocidade(value);
	}

	public void OrbitDistanceSliderChange(float value)
	{
		if (sizeSlider.normalizedValue > distanceSlider.normalizedValue)
		{
			sizeSlider.normalizedValue = distanceSlider.normalizedValue;
		}
		// The value is raised to sizePow first: with 2, 0.5 becomes 0.25; with 1 it passes
		// unchanged.
		controle.Distancia(Mathf.Pow(value, sizePow));
	}
}
