/*
 * When the player enters this trigger, shows the menu, hides the canvas and disables the player.
 */
using UnityEngine;

public class GroundKiller : MonoBehaviour {

	public GameObject canvas;
	public GameObject menu;

	void OnTriggerEnter(Collider other)
	{
		if(other.CompareTag("Player"))
		{
			menu.SetActive(true);
			canvas.SetActive(false);
			other.gameObject.SetActive(false);
		}
	}
}
