/*
 * Pulses ObjectToScale while Active is true and, for key tokens, switches between sprite and key
 * in each LateUpdate. Setting Active from false to true starts an endless yoyo scale to (0.95,
 * 0.85, 1). Setting it from true to false kills that tween and scales back to full size in 0.2
 * seconds.
 */
using DG.Tweening;
using UnityEngine;

public class TokenSelecionadoEffect : MonoBehaviour
{
    private bool _active;
    
    public Token Token;

    public bool Active
    {
        get { return _active; }
        set {
            // Setting the same value again starts or kills nothing.
            if (value == false && _active) 
            {
                SelectedEffect.Kill(true);
                ObjectToScale.transform.DOScale(Vector3.one, 0.2f);
            }
            if (_active == false && value == true)
            {
                
                SelectedEffect = ObjectToScale.transform.DOScale(new Vector3(0.95f, 0.85f, 1), 0.5f).SetLoops(-1, LoopType.Yoyo).SetEase(Ease.InOutSine);
            }

            _active = value; 
        }
    }

    public GameObject ObjectToScale;
    Tweener SelectedEffect;

    void Awake()
    {
      Token = gameObject.GetComponent<Token>();
    }

    // Update is called once per frame
    void LateUpdate()
    {   
        if (Token != null)
        {
            // Only Key1..Key4 tokens swap sprite and key: the sprite shows while selected,
            // the key when not.
            if (Token.Info.TipoToken >= TipoToken.Key1 && Token.Info.TipoToken <= TipoToken.Key4)
            {
                Token.tokenSprite.enabled = Active;
                Token.Key.gameObject.SetActive(!Active);
            }
            
        }
    }
}
