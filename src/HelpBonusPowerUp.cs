/*
 * When enabled, moves each board token whose type is PowerUp01 or later, together with every
 * transform beneath it, onto the "UIGlobal" layer. It then places this panel above or below
 * according to a recorded y position. When disabled, it puts the same kind of tokens back on the
 * "Board" layer, so enable and disable should come in pairs.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class HelpBonusPowerUp : MonoBehaviour
{
    public float Y;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void OnEnable() {

        foreach (Token _token in Board.board.TokenList) {
            // Counts every TipoToken at or after PowerUp01 as a power-up.
            if ((int)_token.Info.TipoToken >= (int)TipoToken.PowerUp01) {
                _token.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                foreach (Transform _child in _token.transform.GetComponentsInChildren<Transform>()) {
                    _child.gameObject.layer = LayerMask.NameToLayer("UIGlobal");
                    // Y is overwritten for each child, so it ends as the local y of the last
                    // transform visited; if no power-up token exists, it keeps its previous value.
                    Y = _child.localPosition.y;
                }
                    
            }            
        }

        // For example, Y = 300 gives an anchor of (27, 220) and Y = 600 gives (27, -220).
        GetComponent<RectTransform>().anchoredPosition = (Y < 500f) ? new Vector2(27f, 220f) : new Vector2(27f, -220f);
    }

    private void OnDisable() {
        foreach (Token _token in Board.board.TokenList) {
            if ((int)_token.Info.TipoToken >= (int)TipoToken.PowerUp01) {
                _token.gameObject.layer = LayerMask.NameToLayer("Board");
                foreach (Transform _child in _token.transform.GetComponentsInChildren<Transform>()) {
                    _child.gameObject.layer = LayerMask.NameToLayer("Board");
                }
            }
        }
    }
}
