/*
 * Links a toggle to Solar_ControleSistema: switching it on selects id, switching it off does
 * nothing, and RetroSelect turns the toggle on from code.
 */
using UnityEngine;
using UnityEngine.UI;

public class Solar_CallbackToggle : MonoBehaviour
{
	public string id;
	public Solar_ControleSistema controle;
	public Toggle targetToggle;

	void Start()
	{
		if (targetToggle == null)
		{
			targetToggle = GetComponent<Toggle>();
		}
	}

	public void Select(bool isOn)
	{
		if (isOn)
		{
			controle.Selecionar(id);
		}
	}

	public void RetroSelect()
	{
		if (targetToggle != null)
		{
			targetToggle.isOn = true;
		}
	}
}
