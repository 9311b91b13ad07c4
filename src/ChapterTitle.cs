/*
 * Shrinks two GUIText labels found by name, "Chapter_text" and "Title_text", to nothing and then
 * destroys its own object. The timer starts at 6.5 s and sizes stay put for the first 3.5 s. Over
 * the last 3 s each size becomes floor(Lerp(0, start, timer/3)): at timer 1.5, a 40-point font
 * shows at 20.
 */
using UnityEngine;

public class ChapterTitle : MonoBehaviour 
{
	GUIText chapter;
	GUIText title;

	float chapterSize;
	float titleSize;

	float timer;
	float maxTime = 3;
	float timeBeforeShrink = 3.5f;

	void Start ()
	{
		chapter = GameObject.Find("Chapter_text").GetComponent<GUIText>();
		title = GameObject.Find("Title_text").GetComponent<GUIText>();

		chapterSize = chapter.fontSize;
		titleSize = title.fontSize;

		timer = maxTime + timeBeforeShrink;
	}
	
	void Update () 
	{
		if ( timer > 0.1f )
		{
			if ( timer < maxTime )
			{
				int i = Mathf.FloorToInt( Mathf.Lerp(0, chapterSize, timer/maxTime) );
				if ( chapter.fontSize != i ) chapter.fontSize = i;

				i = Mathf.FloorToInt( Mathf.Lerp(0, titleSize, timer/maxTime) );
				if ( title.fontSize != i ) title.fontSize = i;
			}
			timer-= 1*Time.deltaTime;
		}
		else
		{
			// Reached once the timer has fallen to 0.1 or less.
			Destroy( gameObject );
		}
	}
}
