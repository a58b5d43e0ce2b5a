/*
 * Shows a number on a text mesh and counts it up or down to each new Value over one second. The
 * first value is written immediately.
 */
using UnityEngine;
using TMPro;
using DG.Tweening;

public class labelCounter : MonoBehaviour
{
    public TextMeshPro label;
    bool Started;
    public string StringFormat;
    float _oldvalue;
    float _value;
    Tween counting;

    public float Value
    {
        set
        {
            // A count that is interrupted stores its progress in _value, so the next count starts
            // from the shown number. For example, 0 to 100 stopped at 40 with a new value of 200
            // counts from 40 to 200.
            _oldvalue = _value;
            _value = value;

            if (!Started)
            {
                Started = true;
                updatelabel(_value);
            }
            else
            {
                // A count still running is stopped, so only the new one writes the label.
                counting.Kill();
                // Setting the same value again starts no count.
                if (_oldvalue != _value)
                    counting = DOTween.To(() => _oldvalue, x => { _value = x; updatelabel(_value); }, _value, 1.0f);
            }
        }
    }

    void updatelabel(float _value)
    {
        // With no format string, the value is rounded up, so 12.3 shows as 13.
        if (StringFormat != "")
            label.text = string.Format(StringFormat, _value);
        else
            label.text = Mathf.CeilToInt(_value).ToString();
    }

    void Start()
    {

    }

    void OnDestroy()
    {
        // Stops a running count so that it does not keep writing to the label after the object is
        // destroyed.
        counting.Kill();
    }


    void Update()
    {

    }
}
