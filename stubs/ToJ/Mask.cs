// Stand-in for ToJ's Alpha Mask component (no rendering here): holds whether masking is on.
using UnityEngine;

namespace ToJ
{
    public class Mask : MonoBehaviour
    {
        public bool isMaskingEnabled = true;
    }
}
