/*
 * Shows the player's points balance and the points needed for gold, silver and bronze trophies,
 * read from static GameLevel methods. A coroutine started after a short delay rewrites the text in
 * a loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using Scrpts.Game_Level;

public class GamePointsUI : MonoBehaviour
{
	[Header("UI Properties")]
	[SerializeField] private TMP_Text pointsText = null;

	[Header("Properties")]
	[SerializeField] private GameLevel gameLevel = null;

	private IEnumerator Start()
	{
		// The refresh loop starts only after three end-of-frame waits, so its first read of
		// GameLevel comes three frames after Start.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		StartCoroutine(OnUpdateText());
	}

	private IEnumerator OnUpdateText()
	{
		while (true)
		{
			pointsText.text = string.Format("points: {0} \n required for: \n Gold  {1} \n Silver  {2} \n Bronze  {3}", 
				GameLevel.GetPointsBalance(), 
				GameLevel.GetPointsRequiredForTrophy(TrophyType.Gold),
				GameLevel.GetPointsRequiredForTrophy(TrophyType.Silver),
				GameLevel.GetPointsRequiredForTrophy(TrophyType.Bronze));
			
			// Two waits per pass refresh the text every second frame; the loop ends only when the
			// coroutine stops with this object.
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
		}
	}
}
