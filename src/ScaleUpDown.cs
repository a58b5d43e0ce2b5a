/*
 * Pulses the object's local scale between MinValue and MaxValue at Speed units per second on the
 * selected axes, holding the other axes at 1. Awake sets the resting scale from PadraoMin, and
 * while Active is false that resting value is applied again every frame.
 */
using System;
using UnityEngine;

public class ScaleUpDown : MonoBehaviour
{
    [Header("Config")]
    public Boolean PadraoMin;
    public float MinValue = .9f;
    public float MaxValue = 1;
    public float Speed = 1;
    public Boolean ScaleX = true;
    public Boolean ScaleY = true;
    public Boolean ScaleZ = true;

    [Header("Runtime")]
    public Boolean Active = true;
    /// <summary>
    /// 0 means growing and 1 means shrinking; it keeps its value while inactive, so the pulse
    /// resumes in the same direction.
    /// </summary>
    private int UpDown = 0;
    public Vector3 Scale;
    public float ScaleAnim;
    private void Awake()
    {
        getScale();
    }
    void Update()
    {

        // While not Active the scale rests at its default instead of pulsing.
        if (!Active)
        {
            getScale();

        }
        else if (UpDown == 0)
        {
            ScaleAnim += Time.deltaTime * Speed;
            Scale = new Vector3(ScaleX ? ScaleAnim : 1, ScaleY ? ScaleAnim : 1, ScaleZ ? ScaleAnim : 1);
            // Clamps at the limit and reverses direction, so with MinValue 0.9, MaxValue 1 and
            // Speed 1 a full grow-and-shrink cycle takes about 0.2 seconds.
            if (ScaleAnim > MaxValue)
            {
                ScaleAnim = MaxValue;
                Scale = new Vector3(ScaleX ? ScaleAnim : 1, ScaleY ? ScaleAnim : 1, ScaleZ ? ScaleAnim : 1);
                UpDown = 1;
            }
        }
        else
        {
            ScaleAnim -= Time.deltaTime * Speed;
            Scale = new Vector3(ScaleX ? ScaleAnim : 1, ScaleY ? ScaleAnim : 1, ScaleZ ? ScaleAnim : 1);
            if (ScaleAnim < MinValue)
            {
                ScaleAnim = MinValue;
                Scale = new Vector3(ScaleX ? ScaleAnim : 1, ScaleY ? ScaleAnim : 1, ScaleZ ? ScaleAnim : 1);
                UpDown = 0;
            }

        }

        gameObject.transform.localScale = Scale;


    }

    private void getScale()
    {
        Scale = PadraoMin ? new Vector3(ScaleX ? MinValue : 1, ScaleY ? MinValue : 1, ScaleZ ? MinValue : 1) : new Vector3(ScaleX ? MaxValue : 1, ScaleY ? MaxValue : 1, ScaleZ ? MaxValue : 1);
        ScaleAnim = PadraoMin ? MinValue : MaxValue;

    }
}
