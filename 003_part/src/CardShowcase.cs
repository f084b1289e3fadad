/*
 * Shows or dims card objects according to which orbs the saved game records as found. Awake
 * refreshes the cards, and Start publishes this instance as the static showcase unless its
 * build-specific controller is terminal.
 */
using System;
using Boo.Lang;
using UnityEngine;

[Serializable]
public class CardShowcase : MonoBehaviour
{
	[NonSerialized]
	public static CardShowcase showcase;

	[Serializable]
	public class Card
	{
		public GameObject card;

		public int indexInDatabase;
	}

	public Card[] cards;

	public BuildSpecificObject buildSpecificController;

	public void Awake ()
	{
		UpdateCards ();
	}

	public void Start ()
	{
		if (!buildSpecificController.terminal)
			showcase = this;
	}

	public void UpdateCards ()
	{
		SavedGame.Load (delegate(SavedGameState s) {
			BoolArray boolArray = s.orbsFound;
			// Once the game is complete, every card is shown and unfound ones are greyed and made
			// partly transparent; before that, only found cards are active.
			if (s.gameComplete) {
				for (int index = 0, count = cards.Length; index < count; index++) {
					cards [index].card.SetActive (true);
					if (!boolArray [cards [index].indexInDatabase])
						cards [index].card.GetComponent<exSprite> ().color = new Color (0.568f, 0.568f, 0.568f, 0.505f);
				}
			} else {
				for (int index = 0, count = cards.Length; index < count; index++) {
					cards [index].card.SetActive (boolArray [cards [index].indexInDatabase]);
				}
			}
		});
	}
}
