using System;
using UnityEngine;

/// <summary>
/// Configurações da board
/// </summary>
[Serializable]
public class BoardConfiguration
{
    /// <summary>
    /// Velocidade de queda
    /// </summary>
    public int QuedaSpeed = 400;

    /// <summary>
    /// Velocidade de animação de matar token
    /// </summary>
    public int FadeOutSpeed = 5;
}
