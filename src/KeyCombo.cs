/*
 * Recognises a timed input sequence when Check is called once per frame. Each matching input
 * advances currentIndex. A pause longer than allowedTimeBetweenButtons restarts from the first
 * entry. Finishing the sequence returns true once and rearms it.
 */
using UnityEngine;

public class KeyCombo : MonoBehaviour {

	public string[] buttons;
	private int currentIndex;
	private float timeLastButtonPressed;

	public float allowedTimeBetweenButtons = 0.4f;

	public KeyCombo(string[] b){

		buttons = b;

	}

	public bool Check (){

		// On the first call timeLastButtonPressed is 0, so once game time exceeds the allowed gap
		// the index simply starts at 0.
		if(Time.time > timeLastButtonPressed + allowedTimeBetweenButtons){
			
			currentIndex = 0;

		}

		if(currentIndex < buttons.Length){
			
			// "down", "up" and "left" read the raw axes and are true for as long as they are held,
			// while "right" means a left mouse click. Any other string is looked up as an Input
			// button name.
			if(((buttons[currentIndex] == "down") && (Input.GetAxisRaw("Vertical") == -1))
				||
				((buttons[currentIndex] == "up") && (Input.GetAxisRaw("Vertical") == 1))
				||
				((buttons[currentIndex] == "left") && (Input.GetAxisRaw("Horizontal") == -1))
				||
				((buttons[currentIndex] == "right") && (Input.GetMouseButtonDown(0)))
				||
				((buttons[currentIndex] != "down") && (buttons[currentIndex] != "up") && (buttons[currentIndex] != "left") && (buttons[currentIndex] != "right") && (Input.GetButtonDown(buttons[currentIndex])))){
				
				timeLastButtonPressed = Time.time;
				currentIndex++;

			}

			if(currentIndex >= buttons.Length){
				
				currentIndex = 0;
				return true;

			}
		
			return false;

		}
		else{
			
			return false;

		}

	}


}
