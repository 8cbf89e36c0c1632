using UnityEngine;
using UnityEngine.UI;
using MaterialUI;

/// <summary>
/// This example shows you how to create a Length validator using MaterialUI's interfaces
/// </summary>
public class Example07LengthValidation : MonoBehaviour, ITextValidator
{
	private MaterialInputField m_MaterialInputField;

	public void Init(MaterialInputField materialInputField)
	{
		m_MaterialInputField = materialInputField;
	}

	public bool IsTextValid()
	{
		// Empty text passes. From 11 characters on it fails and sets the message under the field.
		// Init must run first.
		if (m_MaterialInputField.inputField.text.Length <= 10) // We validate that the text has at most 10 characters
		{
			return true;
		}
		else
		{
			m_MaterialInputField.validationText.text = "Must be at most 10 characters";
			return false;
		}
	}
}
