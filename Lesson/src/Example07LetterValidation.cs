using UnityEngine;
using UnityEngine.UI;
using MaterialUI;

/// <summary>
/// This example shows you how to create a text validator using MateriaUI's interfaces
/// </summary>
public class Example07LetterValidation : MonoBehaviour, ITextValidator
{
	private MaterialInputField m_MaterialInputField;

	public void Init(MaterialInputField materialInputField)
	{
		m_MaterialInputField = materialInputField;
	}

	public bool IsTextValid()
	{
		// Text can't contain any non letters or spaces.
		var regex = new System.Text.RegularExpressions.Regex("[^a-zA-Z ]");
		if (regex.IsMatch(m_MaterialInputField.inputField.text))
		{
			m_MaterialInputField.validationText.text = "Must only contain letters";
			return false;
		}
		else
		{
			return true;
		}
	}
}
