/*
 * Holds one difficulty's level progress: played and completed flags, and stars.
 */
using UnityEngine;

public class LevelInfoDifficulty
{

    public bool Played;
    public bool Completed;
    public int Stars; // star collected

    public Difficulty Difficulty;



	public LevelInfoDifficulty()
	{
	}
}
