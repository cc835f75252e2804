// Stand-in for InstantGui's GUI element: it holds the text it shows.
using UnityEngine;

public class InstantGuiElement : MonoBehaviour {
	public string text;
}
