/*
 * Holds a serializable list of cross_game objects, plus the per-platform record giving each game a
 * publisher, a link and a free flag.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class cross_games
{
    public List<cross_game> Games = new List<cross_game>();
    public void Add(cross_game _game)
    {
        Games.Add(_game);
    }

}

[System.Serializable]
public class cross_game_platform
{
    public Publisher GamePlatform = Publisher.GoogleAndroidFree;
    public string Link = "http://www.studio.example";
    public bool Free = true;
    
}
