/*
 * Steps a SpriteRenderer forward or backward through a sprite array, wrapping at both ends. With
 * three frames, NextFrame from 2 goes to 0 and PreviousFrame from 0 goes to 2. The array must not
 * be empty.
 */
using UnityEngine;

public class FrameSwitcher : MonoBehaviour
{
	[SerializeField] private Sprite[] frames;
    [SerializeField, Space(8)] private int currentFrame;


	// Use this for initialization
	void Start () {

	}
	
	public void NextFrame () {
        currentFrame++;
        if (currentFrame >= frames.Length)
            currentFrame = 0;
        GetComponent<SpriteRenderer>().sprite = frames[currentFrame];
    }
    public void PreviousFrame() {
        currentFrame--;
        if (currentFrame < 0)
            currentFrame = (frames.Length-1);
        GetComponent<SpriteRenderer>().sprite = frames[currentFrame];
    }
}
