/*
 * UI relay: SelectPlanet forwards a name to Solar_ControleSistema.Selecionar, and RetroSelect
 * switches on the toggles whose id matches a name.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PlanetSelector : MonoBehaviour
{
	[System.Serializable]
	public class RetroReference
	{
		public string id;
		public Toggle button;
	}

	public Solar_ControleSistema controle;
	public List<RetroReference> retroToggles = new List<RetroReference>();

	public void SelectPlanet(string planet)
	{
		controle.Selecionar(planet);
	}

	public void RetroSelect(string planet)
	{
		// Every entry with a matching id is handled, not just the first, and toggles are only
		// switched on, never off.
		foreach (var reftoggle in retroToggles)
		{
			if (reftoggle.id == planet)
			{
				Debug.Log(reftoggle.button.isOn + " " + planet);
				if (!reftoggle.button.isOn)
				{
					reftoggle.button.isOn = true;
				}
				Debug.Log(">> " + reftoggle.button.isOn);
			}
		}
	}
}
