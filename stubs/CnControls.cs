// Stand-in for CnControls, the on-screen joystick and buttons: it answers with the buttons and axes
// that the host feeds through UnityEngine.Input.
using UnityEngine;

namespace CnControls {
	public static class CnInputManager {
		public static bool GetButton (string buttonName) => Input.held.Contains (buttonName);
		public static float GetAxis (string axisName) => Input.axes.TryGetValue (axisName, out float value) ? value : 0;
	}
}
