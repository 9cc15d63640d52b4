/*
 * Shows one randomly chosen tip; each entry in tips is a localization key.
 */
using UnityEngine;
using I2.Loc;
using UnityEngine.UI;

public class LoadingTips : MonoBehaviour {
	public string[] tips;
	
	private Text text;

	void Awake (){
		text = GetComponent <Text> ();
	}

	void Start () {
		text.text = ScriptLocalization.Get (tips [Random.Range (0, tips.Length)]);
	}
}
