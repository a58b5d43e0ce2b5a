/*
 * Each frame redraws the web line between offset positions of the parent and TeiaPonto, so it
 * follows both.
 */
using DG.Tweening;
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;

public class Spider : MonoBehaviour
{
    public LineRenderer Teia;
    public GameObject TeiaPonto;
    public void Update()
    {
        Teia.SetPosition(0, transform.parent.position.Translate(5, 30, 0));
        Teia.SetPosition(1, TeiaPonto.transform.position.Translate(0, -10, 0));
    }
}
