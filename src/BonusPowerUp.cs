/*
 * Flies a bonus effect from beside the board onto a token over half a second and, on arrival,
 * turns that token into the requested type and returns the effect object to the "BoardItems" pool.
 */
using UnityEngine;
using DG.Tweening;

public class BonusPowerUp : MonoBehaviour
{
    public Token TokenToTurn;
    public TipoToken SpawnWhat;

    void Start()
    {
    }

    void Update()
    {
    }

    public void Animate(Token _token, TipoToken spawn)
    {
        DarkTonic.MasterAudio.MasterAudio.PlaySound("bonus_powerup");
        TokenToTurn = _token;
        SpawnWhat = spawn;
        // Starting 30 units to the side and at zero scale, the effect grows to full size in 0.4 s
        // while still travelling.
        transform.Translate(new Vector3(30, 0));
        transform.localScale = new Vector3(0, 0, 1);
        transform.DOScale(Vector3.one, 0.4f).SetEase(Ease.OutSine);
        // The token is reconfigured, given its new sprite and unblocked only once the move
        // finishes.
        transform.DOMove(TokenToTurn.transform.position, 0.5f).SetEase(Ease.InOutSine).OnComplete(() =>
        {
            TokenToTurn.Info.Configure(SpawnWhat);
            TokenToTurn.tokenSprite.sprite = Board.board.getTokenSprite(TokenToTurn.Info.TokenSprite);
            TokenToTurn.Blocked = false;
            PathologicalGames.PoolManager.Pools["BoardItems"].Despawn(transform);
        });
    }
}
