/*
 * Handles the out-of-moves dialog. Buy spends 500 gold, closes the dialog and adds ten moves over
 * time. When gold is short, it temporarily swaps the coin icon for a shortfall message.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;
using TWD.UI;

public class formOutOfMoves : MonoBehaviour
{

    public RectTransform btBuy;
    public RectTransform Coin;
    public RectTransform NeedMoreCoins;
    public TextMeshProUGUI labelNeedMoreCoins;
    

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Buy() {

        // A player with exactly 500 gold can buy, and is left with 0.
        if (Main.main.Player.SaveData.Gold >= 500) {

            CoinUse.Spawn(500f, btBuy.transform.position);
            Main.main.Player.SaveData.Gold -= 500;

            DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx_use_coin");

            DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx-coins");
                        
            // The coroutine runs on Main.main, so it does not depend on this dialog's object,
            // which is closed right after.
            Main.main.StartCoroutine(Plus10Moves());
            Dialogs.CloseDialog(this.gameObject);

            Board.board.Statistics.BoughtExtraMoves = true;
        } else {

            // The first button found under this dialog stays disabled until the shortfall popup
            // has finished.
            GetComponentInChildren<UnityEngine.UI.Button>().interactable = false;

            Coin.transform.DOScale(new Vector3(0f, 0f, 1f), .2f);

            DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx-needmorecoins");

            // The message receives the shortfall; for example, 320 gold shows 180.
            labelNeedMoreCoins.SetText(I2.Loc.LocalizationManager.GetTranslation("needmorecoins"), 500 - Main.main.Player.SaveData.Gold);
            NeedMoreCoins.transform.localScale = new Vector3(0f, 0f, 1f);
            NeedMoreCoins.gameObject.SetActive(true);
            NeedMoreCoins.transform.DOScale(Vector3.one, .5f).SetEase(Ease.OutBack);
            // This runs alongside the grow tween, and its 1-second delay lets the message show
            // before it shrinks. The tween's completion hides the message and restores the coin
            // and the button.
            NeedMoreCoins.transform.DOScale(new Vector3(0f, 0f, 1f), .5f).SetEase(Ease.InBack).SetDelay(1f)
               .OnComplete(() => {
                   NeedMoreCoins.gameObject.SetActive(false);
                   Coin.transform.DOScale(Vector3.one, .3f).SetEase(Ease.OutBack);
                   GetComponentInChildren<UnityEngine.UI.Button>().interactable = true;
               });
        }
    }

    /// <summary>
    /// After half a second it resumes play and then adds one move every 0.1 s, so the limit counts
    /// up visibly over about a second.
    /// </summary>
    private IEnumerator Plus10Moves() {

        yield return new WaitForSeconds(.5f);

        LevelInterface.instance.Playing = true;
        for (int i = 1; i <= 10; i++) {
            Board.board.Info.MovementsLimit++;
            DarkTonic.MasterAudio.MasterAudio.PlaySound("sfx-results-number-increase");
            yield return new WaitForSeconds(.1f);
        }
    }
}
