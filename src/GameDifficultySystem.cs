/*
 * Keeps one shared difficulty value. DifficultyIncrease and DifficultyReduce step it by one within
 * -100 to 100, Reset returns it to 0, and SetDifficulty stores any value without clamping.
 */
using UnityEngine;

public class GameDifficultySystem : MonoBehaviour 
{
	public static int difficulty;

	public static void Reset()
	{
		difficulty = 0;
	}

	public static void DifficultyIncrease()
	{
		difficulty = (difficulty+1 > 100 ? 100 : difficulty+1);
	}

	public static void DifficultyReduce()
	{
		difficulty = (difficulty-1 < -100 ? -100 : difficulty-1);
	}

	public static void SetDifficulty(int _difficulty)
	{
		difficulty = _difficulty;
	}
}
