/*
 * Serializable obstacle kinds; None is zero, the default for unset fields.
 */
using System;

[Serializable]
public enum TabObstacle
{
    None,
    Chain,
    Ice,
    BigRock,
}
