/*
 * Builds a column of credit rows from a fixed list and scrolls it upward. Awake creates one child
 * copy of the text template per entry, then calls Reset. Reset moves the column back to its local
 * origin, hides the back button and starts a timer that shows the button again after 5.5 seconds.
 * Because Reset is public, other code can restart the scroll.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreditsScroller : MonoBehaviour
{
	public GameObject textObject;

	public GameObject backButton;

	private float speed = 12.5f;

	/// <summary>
	/// Each entry becomes one row; entries that are a single space act as blank spacer rows.
	/// </summary>
	private List<string> credits = new List<string>
	{
		"Producer - Stan Tehdvil",
		"Project Manager - Beelze Bub",
		" ",
		" ",
		"Business Manager - Al Capone",
		"Marketing Manager - Joseph Stalin",
		"Lead Game Programmer - Dracula",
		"Associate Producer - Pol Pot",
		"Lead Artist - Vladimir the Impaler",
		"Original Story - Joseph Goebbels",
		" ",
		" ",
		"Programming:",
		"Josef Mengele",
		"Osama Bin Laden",
		"Maximilien Robespierre",
		"Kim Il Sung",
		" ",
		" ",
		"2D Artists:",
		"Ayatollah Ruhollah Khomeini",
		"Attila the Hun",
		"Ivan the Terrible",
		"Mao Zedong",
		" ",
		" ",
		"Writers:",
		"Tomas de Torquemada",
		"Leopold II",
		"Otto Eichmann",
		"King Henry IIX",
		" ",
		" ",
		"Designers:",
		"Nero",
		"Oliver Cromwell",
		"Benito Mussolini",
		" ",
		" ",
		"Music and Sound FX:",
		"Emperor Hirohito",
		"Caligula",
		"Genghis Khan",
		" ",
		" ",
		"Programming Support:",
		"Tamerlane the Great",
		"Qi Shi Huang",
		"Sadam Hussein",
		" ",
		" ",
		"Beta Testers:",
		"Queen Mary I",
		"Reinhard Heydrich",
		"Heinrich Himmler",
		" ",
		"All rights reserved",
		"Satantech Incorporated"
	};

	private void Awake()
	{
		GenerateCredits();
		Reset();
	}

	public void Reset()
	{
		StartCoroutine(RevealBackButton());
		backButton.SetActive(false);
		transform.localPosition = new Vector2(0f, 0f);
	}

	private IEnumerator RevealBackButton()
	{
		yield return new WaitForSeconds(5.5f);
		TicketManager.instance.CheckFindTicket(1);
		backButton.SetActive(true);
	}

	private void Update()
	{
		if (!PauseMenu.paused)
		{
			// Moves the world position up 12.5 units per second, which is about 16.7 rows of 0.75
			// units each second; nothing moves while paused.
			transform.position += new Vector3(0f, speed * Time.deltaTime);
		}
	}

	private void GenerateCredits()
	{
		for (int i = 0; i < credits.Count; i++)
		{
			GameObject item = Instantiate(textObject);
			item.SetActive(true);
			item.GetComponent<TriText>().ChangeText(credits[i]);
			// The row is parented first, so the position set next is taken from the column's
			// current position.
			item.transform.parent = transform;
			item.transform.position = transform.position;
			// Row i sits 0.75 × i units below the column, so the third entry (i = 2) is 1.5 units
			// down.
			item.transform.position -= new Vector3(0f, 0.75f * i);
		}
	}
}
