/*
 * Scrubs a named animator state to the slider's value, used as normalized time on the given layer,
 * whenever the slider moves, at Start and on re-enable.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ControlAnimationBySlider : MonoBehaviour
{
    public Slider mySlider;
    public string animationName = string.Empty;
    public int layer;
    public Animator[] myAnimators;

	void Start()
	{
		mySlider.onValueChanged.AddListener(delegate {UpdateAnimators(mySlider.value);});
		UpdateAnimators(mySlider.value);
		StartCoroutine(WaitAndRefresh());
	}

	void OnEnable()
	{
		StartCoroutine(WaitAndRefresh());
	}

	IEnumerator WaitAndRefresh()
	{
		// Animators on inactive objects are skipped, so the value is applied again one frame
		// later.
		yield return null;
		UpdateAnimators(mySlider.value);
	}

	public void Refresh()
	{
		UpdateAnimators(mySlider.value);
	}

	public void UpdateAnimators(float perc)
	{
		foreach(Animator animator in myAnimators)
		{
			if(animator.gameObject.activeInHierarchy)
				animator.Play(animationName,layer,perc);
		}
	}
}
