/*
 * Switches the tutor to the configured state whenever this object is enabled.
 */
using UnityEngine;

public class OnEnableSetTutorState : MonoBehaviour {

		public string state = string.Empty;

		void OnEnable(){

			ZalreviaTutorHandler.SetTutorState(state);
		}
}
