/*
 * Shows one completed-objective slot. Show sets the sprite and starts the slot at zero scale, then
 * tweens it to full size after the given delay. For "chest_closed" or "bag_gold" it also spawns a
 * coin bonus. Hide only collapses the scale, and the object stays active.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;
using UnityEngine.UI;
using TWD.UI;

public class ObjectiveCompleted : MonoBehaviour
{
    public Image spriteObjective;
    public TextMeshProUGUI labelQtde;
    

    public int Total;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Show(Sprite _sprite, float _delay, int _total, int _gold, string Name = "") {

        spriteObjective.sprite = _sprite;
        this.gameObject.transform.localScale = new Vector3(0f, 0f, 1f);
        this.gameObject.SetActive(true);

        if (Name == "chest_closed" || Name == "bag_gold") {

            // The coin amount scales with the quantity: for example, chest_closed with _total 3
            // gives 6000, and bag_gold with 3 gives 600.
            CoinBonus.Spawn(Name == "chest_closed" ? (2000 * _total) : (200 * _total), this.transform.position, _delay, this.gameObject);
            this.transform.DOScale(Vector3.one, .2f).SetDelay(_delay).SetEase(Ease.InOutBack);
        } else {
            this.transform.DOScale(Vector3.one, .2f).SetDelay(_delay).SetEase(Ease.InOutBack);
        }
        
        Total = _total;
        labelQtde.text = " x" + Total.ToString();
    }

    public void Hide() {
        // Hide zeroes only x and y; it does not deactivate the object, and a later Show tweens it
        // back.
        this.gameObject.transform.localScale = new Vector3(0f, 0f, 1f);
    }
}
