/*
 * Forwards each OnGUI call to the Reporter on the same GameObject.
 */
using UnityEngine;

public class ReporterGUI : MonoBehaviour {
	Reporter reporter ;
	
	void Awake()
	{
		reporter = this.gameObject.GetComponent<Reporter>();
	}
	
	void OnGUI()
	{
		reporter.OnGUIDraw();
	}
}
