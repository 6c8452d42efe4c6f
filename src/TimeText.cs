/*
 * Holds only message data. In each rating a newline breaks the line, and a double newline leaves a
 * blank line after the first line.
 */
using UnityEngine;
using System;

/// <summary>
/// Ratings for the fastest times, five each (GetText picks one at random): under 10.5, 11 and 12
/// seconds a pit.
/// </summary>
[Serializable]
public class TimeText : MonoBehaviour
{
	/// <summary>
	/// The under-10.5 s set. Program prints any drawn text with each newline written as \n, so a
	/// rating drawn on screen shows on one output line.
	/// </summary>
	public string[] tenFive = {
		"Unbelievable!\nThe fastest crew on pit road!",
		"Is that even legal?\n\nThe other crews are still looking for their wrenches.",
		"Blink and you missed it!\nA record-breaking pit.",
		"Perfection!\n\nYour driver won't know what hit him.",
		"Pit Crew Legend!\nNobody does it faster."
	};

	public string[] eleven = {
		"Lightning fast!\nThat's championship pitting.",
		"Outstanding!\n\nYour driver just gained three spots.",
		"Now that's how a pro crew works!",
		"Fantastic!\nThe crew chief is all smiles.",
		"Amazing speed!\n\nOnly the very best are quicker."
	};

	public string[] twelve = {
		"Excellent pit!\nYou're ready for the big leagues.",
		"Very fast!\n\nA few more like that and the race is yours.",
		"Superb work!\nThe car is back out in no time.",
		"Great hustle!\n\nThe crew chief is impressed.",
		"Sharp pitting!\nYou're closing in on the leaders."
	};
}
