using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[Serializable]
public class ZalreviaTutorState {
	public string stateID;
	public AudioClip[] clips;
	public TextAsset[] subtitleText;
	public bool randomizeOne;
	public bool playOnlyOnce = true;
}

public class ZalreviaTutorHandler : MonoBehaviour {

	private static ZalreviaTutorHandler instance;

	/// <summary>
	/// Holds a state asked for before any instance existed; Start applies it.
	/// </summary>
	private static string initialState = string.Empty;
	
	public ZalreviaTutorState[] states;

	Dictionary<string, ZalreviaTutorState> statesByID;

	ZalreviaTutorState currentState;

	AudioSource source;
	float[] samples;

	//feedback
	public GameObject audioFeedback;
	public Renderer [] audioFeedbackRenderers;

	//the lineRenderer that represents the connection between object and the tutor
	LineRenderer lineRenderer;

	//placement
	Vector3 vel = Vector3.zero;
	public float timeToReach = 1.0f;

	public float maxDistTolerance = 0.3f;

	//remembers states we already played once so we dont play it again
	static List<string> playedStates;

	//this is to avoid playing subtitles when changing states and the state is not found
	string lastStateIDFailed = string.Empty;

	//subtitle visuals
	public GameObject subtitlesGO;
	
	public Text subtitlesText;

	//mutted visual feedback
	public GameObject muttedFeedback;

	//the tutor body that looks towards the camera
	public Transform myMesh;

	void Awake(){
		instance = this;
		source = gameObject.GetComponent<AudioSource>();

		if(ZalreviaTutorHandler.playedStates == null){
			ZalreviaTutorHandler.playedStates = new List<string>();
		}

		// Four samples are enough for a rough loudness reading in AudioUpdater.
		samples = new float[4];
	}

	void Start(){
		StartCoroutine(AudioUpdater());

		// Applies a state that SetTutorState was given before this object woke up.
		if(initialState != string.Empty){
			this.SetState(ZalreviaTutorHandler.initialState);
		}

		InputManager.RegisterClickInputListener(gameObject.GetComponent<Collider>(), UserClicked);

		lineRenderer = this.gameObject.AddComponent<LineRenderer>();
		lineRenderer.startWidth = 0.003f;
		lineRenderer.endWidth = 0.003f;
		lineRenderer.positionCount = 0;

		this.muttedFeedback.SetActive(false);
	}

	private void UserClicked(Ray ray, int button, string inputID){

		this.ToggleMutted();

	}

	public void ToggleMutted(){
		
		// Volume works as the mute flag: above 0.5 counts as audible and becomes 0, anything else
		// becomes 1.
		if(this.source.volume > 0.5f){
			this.source.volume = 0f;
			this.muttedFeedback.SetActive(true);
		}
		else{
			this.source.volume = 1f;
			this.muttedFeedback.SetActive(false);
		}
	}
	
	private void InitializeStates(){
		statesByID = new Dictionary<string, ZalreviaTutorState>();
		foreach (ZalreviaTutorState state in this.states)
		{
			// Dictionary.Add throws on a duplicate stateID, so IDs must be unique.
			statesByID.Add(state.stateID, state);
		}
	}

	void Update(){
		PlaceTutor();

		this.audioFeedback.SetActive(this.source.isPlaying);
	}

	IEnumerator AudioUpdater()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.06f);
			// The samples are only refreshed while a clip plays; otherwise the last values stay
			// and the glow holds its last brightness.
			if(source.isPlaying)
				source.GetOutputData(samples, 0);

			//get the amplitude of current frame~
			float amplitude = (Mathf.Abs(samples[0] * 3) + Mathf.Abs(samples[1] * 3) + Mathf.Abs(samples[2] * 3) + Mathf.Abs(samples[3] * 3));

			//set the emmissive accordingly
			for(int i = 0; i < audioFeedbackRenderers.Length; i++){
				// Accessing material makes a separate material instance for each renderer.
				audioFeedbackRenderers[i].material.color = new Color(Mathf.Clamp01(amplitude), 0f, 0f);
				audioFeedbackRenderers[i].material.SetColor("_EmissionColor", audioFeedbackRenderers[i].material.color);
			}
		}
	}

	private void PlaceTutor(){
		Vector3 nextPosition = MainCameraManager.instance.CurrentSelection().tutorPosition.position;

		// The tutor only starts moving once it is more than maxDistTolerance from its target, so
		// small shifts of the viewpoint leave it still.
		if(Vector3.Distance(this.transform.position, nextPosition) > maxDistTolerance){
			this.transform.position = Vector3.SmoothDamp(this.transform.position, 
				nextPosition, ref vel, timeToReach);
		}

		//this shows some amount of expression
		//get the distance between the tutor and the camera
		float distToCam = Vector3.Distance(myMesh.position, MainCameraManager.mainCam.transform.position);
		//look at a point that is in front of the camera at the dist of the tutor, on the same point (this way the tutor will always stay FROZEN looking at us
		//and not looking to the same point we're looking, that looks weird and a lot of the time it also seems like the tutor is walking towards us)
		myMesh.LookAt(MainCameraManager.mainCam.transform.position + MainCameraManager.mainCam.transform.forward * distToCam * 0.5f);

	}

	/// <summary>
	/// Before any instance exists, the request is kept in initialState rather than dropped; only
	/// the latest one is kept.
	/// </summary>
	public static void SetTutorState(string stateID){

		if(ZalreviaTutorHandler.instance == null){
			ZalreviaTutorHandler.initialState = stateID;
			return;
		}

		instance.SetState(stateID);

		
	}

	public void SetTheTutorState(string stateID){
		instance.SetState(stateID);
	}
	
	private void SetState(string stateID){
		if (statesByID == null)
		{
			InitializeStates();
		}


		// Asking again for the state that is already playing does nothing, so audio is not
		// restarted.
		if (this.currentState != null && stateID == this.currentState.stateID && this.source.isPlaying)
		{
			return;
		}

		// Neither the plain ID nor the ID with the language suffix exists. The ID is kept so
		// AddTutorStates can retry it once more states are registered, and the current audio and
		// subtitles stop.
		if(!statesByID.ContainsKey(stateID) && !this.statesByID.ContainsKey(stateID + "_" + GlobalSettings.LanguageCodes[GlobalSettings.languageIndex])){
			//continue later

			this.lastStateIDFailed = stateID;

			// The coroutine was started by its name string, so it can only be stopped by that same
			// name.
			this.StopCoroutine("PlayAllClipsOfCurrentState");

			source.Stop();

			if(this.subtitlesGO != null){
				this.subtitlesGO.SetActive(false);
			}

			return;
		}
		//set for now
		this.lastStateIDFailed = string.Empty;

		this.StopCoroutine("PlayAllClipsOfCurrentState");

		this.source.Stop();
		if(this.subtitlesGO != null){
			this.subtitlesGO.SetActive(false);
		}

		string stateToSet = stateID;
		// A version with the current language suffix, such as ID_EN, wins over the plain ID.
		if(this.statesByID.ContainsKey(stateID + "_" + GlobalSettings.LanguageCodes[GlobalSettings.languageIndex])){
			stateToSet = stateID + "_" + GlobalSettings.LanguageCodes[GlobalSettings.languageIndex];
		}

		this.currentState = statesByID[stateToSet];
		// The resolved ID, suffix included, is what gets recorded, so each language version counts
		// as played on its own.
		if(this.currentState.playOnlyOnce == false || !ZalreviaTutorHandler.playedStates.Contains(this.currentState.stateID) ){
			ZalreviaTutorHandler.playedStates.Add(this.currentState.stateID);

			this.StartCoroutine("PlayAllClipsOfCurrentState");
		}
	}

	private IEnumerator PlayAllClipsOfCurrentState(){

		if (this.currentState.randomizeOne){

		}

		// A single subtitle covers the whole state; when there is one subtitle per clip, the loop
		// below changes it for each clip.
		if(this.currentState.subtitleText.Length == 1 && this.subtitlesGO != null){

            if (this.subtitlesGO.GetComponentInChildren<ScrollRect>() != null)
            {
                this.subtitlesGO.GetComponentInChildren<ScrollRect>().verticalNormalizedPosition = 1f;
            }
            if (this.subtitlesText != null)
            {
                this.subtitlesText.text = this.currentState.subtitleText[0].text;
            }
			this.subtitlesGO.SetActive(true);
		}

		for (int i = 0; i < this.currentState.clips.Length; i++){

			if(this.currentState.subtitleText.Length == this.currentState.clips.Length && this.subtitlesGO != null){

                if (this.subtitlesGO.GetComponentInChildren<ScrollRect>() != null)
                {
                    this.subtitlesGO.GetComponentInChildren<ScrollRect>().verticalNormalizedPosition = 1f;
                }
                if (this.subtitlesText != null)
                {
                    this.subtitlesText.text = this.currentState.subtitleText[i].text;
                }
                this.subtitlesGO.SetActive(true);
			}

			source.clip = currentState.clips[i];
			
			source.Play();

			// Waits for the full clip length in real playback time; muting leaves the timing the
			// same.
			yield return new WaitForSeconds(source.clip.length);
		}

		if(this.subtitlesGO != null){
			this.subtitlesGO.SetActive(false);
		} 
	}

	public void OnCollisionEnter(Collision collision){
		// A random "Hit" clip plays on collision, but only when no other audio is playing.
		if(this.statesByID != null && this.statesByID.ContainsKey("Hit") && !source.isPlaying){
            source.PlayOneShot(statesByID["Hit"].clips[UnityEngine.Random.Range(0, statesByID["Hit"].clips.Length)]);
        }
	}

	//use this function to add additive states on each experience dynamically
	public static void AddTutorStates(ZalreviaTutorState[] statesToAdd){
		if(instance == null){return;}

		if(instance.statesByID == null){
			instance.InitializeStates();
		}

		// Throws if an added ID already exists, so additive states must not repeat IDs already
		// registered.
		foreach (ZalreviaTutorState state in statesToAdd)
		{
			instance.statesByID.Add(state.stateID, state);
		}

		// Retries the last state that could not be found, in case these new states provide it.
		if(instance.lastStateIDFailed != string.Empty){
			instance.SetState(instance.lastStateIDFailed);
		}
	}

	//use this function to remove individual states on an experience
	public static void RemoveTutorStates(ZalreviaTutorState[] statesToRemove){
		if(instance == null){return;}

		if(instance.statesByID == null){
			instance.InitializeStates();
		}
		
		foreach (ZalreviaTutorState state in statesToRemove)
		{
			// Removal does not stop a state that is already playing.
			if(instance.statesByID.ContainsKey(state.stateID)){
				instance.statesByID.Remove(state.stateID);
			}
		}
	}

	public static Transform GetTutorBodyTransform(){

		return instance.myMesh;
	}
}
