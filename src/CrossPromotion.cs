/*
 * Downloads a text list of promoted games, fetches each game's image, and shows the images one by
 * one on a sprite, switching every five seconds and opening the shown game's link on Click. The
 * object shifts 300 units right once the list arrives, then slides back with an eased relative
 * tween only if at least one game loaded. Ready gates the timer in Update, so nothing cycles
 * before loading ends.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using DG.Tweening;
using UnityEngine;

[System.Serializable]
public class CrossGame
{
    public Sprite Art;
    public string Link;
    public CrossGame(Sprite _art, string _link)
    {
        Art = _art;
        Link = _link;
    }
}
public class CrossPromotion : MonoBehaviour
{
    public string baseurl = "http://www.games.example/MoreGames/";
    public string moregamesfile = "moregames.txt";
    public bool Ready;
    public List<CrossGame> CrossGames = new List<CrossGame>();

    public int ActiveGame;
    public SpriteRenderer CrossSprite;
    public float NextGameTickCount = 5f;
    // Use this for initialization

    IEnumerator Start()
    {
        WWW _Itemsdata_ = new WWW(baseurl + moregamesfile);
        yield return _Itemsdata_;
        transform.Translate(300, 0, 0);
        string dataString = _Itemsdata_.text;
        using (StringReader reader = new StringReader(dataString))
        {
            string line = string.Empty;
            do
            {
                line = reader.ReadLine();
                // Each usable line reads image;link, so lines without a semicolon are skipped and
                // any fields after the second are ignored.
                if (line != null && line.Contains(";"))
                {
                    var info = line.Split(char.Parse(";"));
                    WWW ImageDownload = new WWW(baseurl + info[0]);
                    yield return ImageDownload;
                    var _texture = ImageDownload.texture;
                    // The pivot sits at the lower-left corner with one pixel per world unit, so a
                    // 512-pixel-wide image spans 512 units.
                    Sprite _sprite = Sprite.Create(_texture, new Rect(0, 0, _texture.width, _texture.height), new Vector2(0, 0), 1);

                    CrossGames.Add(new CrossGame(_sprite, info[1]));

                }
            }
            while (line != null);
        }

        if (CrossGames.Count > 0)
        {
            Ready = true;
            // NextGame increments before it shows anything, so with three games the first image
            // shown is index 1; with one game it wraps back to 0.
            NextGame();
            transform.DOLocalMoveX(-300, 1f).SetRelative().SetEase(Ease.OutBack);
        }
    }

    public void NextGame()
    {
        ActiveGame++;
        if (ActiveGame > CrossGames.Count - 1)
        {
            ActiveGame = 0;
        }
        CrossSprite.sprite = CrossGames[ActiveGame].Art;
        NextGameTickCount = 5f;
    }
    // Update is called once per frame
    void Update()
    {
        if (Ready)
        {
            NextGameTickCount -= Time.deltaTime;
            if (NextGameTickCount <= 0)
            {
                NextGame();
            }
        }
    }

    public void Click()
    {
        if (ActiveGame < 0 || ActiveGame >= CrossGames.Count)
        {
            return;
        }

        Application.OpenURL(CrossGames[ActiveGame].Link);

    }
}
