/*
 * Registers its tutor states with the tutor handler on Awake and removes them by ID on destroy. A
 * context-menu command splits each state into two suffixed copies.
 */
using System.Collections.Generic;
using UnityEngine;

public class AdditiveTutorStates : MonoBehaviour {

	public ZalreviaTutorState[] states;

	void Awake(){
		ZalreviaTutorHandler.AddTutorStates(states);
	}

	void OnDestroy(){
		ZalreviaTutorHandler.RemoveTutorStates(states);
	}

	[ContextMenu("DuplicateStatesForBothLanguages")]
	void DoTheWholeShebang(){
		List<ZalreviaTutorState> newStates = new List<ZalreviaTutorState>(states);

		// Walking backwards keeps each Insert from shifting unprocessed entries: [A,B] becomes
		// [A_EN,A_PT,B_EN,B_PT], and both copies share the same clip and subtitle arrays.
		for(int i = newStates.Count - 1; i >= 0; i--){
			ZalreviaTutorState newState = new ZalreviaTutorState();
			newState.stateID = newStates[i].stateID + "_EN";
			newState.clips = newStates[i].clips;
			newState.playOnlyOnce = newStates[i].playOnlyOnce;
			newState.randomizeOne = newStates[i].randomizeOne;
			newState.subtitleText = newStates[i].subtitleText;

			newStates[i].stateID = newStates[i].stateID + "_PT";

			newStates.Insert(i, newState);
		}

		states = newStates.ToArray();
    }
}
