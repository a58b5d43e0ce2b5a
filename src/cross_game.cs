/*
 * Describes one promoted game through its per-publisher platform entries. Link and free status
 * come from the entry that matches the running Main.main.Config.Publisher, falling back to
 * DefaultLink or to free.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable so JsonUtility can fill it from games.txt.
/// </summary>
[System.Serializable]
public class cross_game
{
	public string DefaultLink = "http://www.studio.example";

	public List<cross_game_platform> Platforms = new List<cross_game_platform>();
	public string AvatarImageName;
	public string BannerImageName;
	public int DiscountPorcentage;
	public string Name;
	public bool New;

	public cross_game (string _name, string _avatarimagename, bool _new, int _discountporcentage)
	{
		Name = _name;
		AvatarImageName = _avatarimagename;
		New = _new;
		DiscountPorcentage = _discountporcentage;
		// Every game built this way starts with one platform entry, which takes its publisher,
		// link and free flag from cross_game_platform's defaults.
		Platforms.Add(new cross_game_platform());
	}

	/// <summary>
	/// The first platform entry matching the running publisher wins; otherwise DefaultLink.
	/// </summary>
	public string GetLink()
	{
		foreach (cross_game_platform p in Platforms ) 
		{
			if (p.GamePlatform == Main.main.Config.Publisher) 
				return p.Link;
		}
		return DefaultLink;
	}

	/// <summary>
	/// True when any platform entry names the given publisher, whatever its link or free flag.
	/// </summary>
	public bool HavePlatform(Publisher _platform)
	{
		foreach (cross_game_platform p in Platforms ) 
		{
			if (p.GamePlatform == _platform) 
				return true;
		}
		return false;
	}

	public bool IsFree()
	{
		foreach (cross_game_platform p in Platforms) 
		{
			if (p.GamePlatform == Main.main.Config.Publisher) {
				return p.Free;
			}
		}
		// A game with no entry for the current publisher counts as free.
		return true;
	}
}
