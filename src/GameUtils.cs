using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

// Funcoes de apoio usadas pelo jogo todo
public static class GameUtils
{
    // Retorna a posicao deslocada de x, y e z
    public static Vector3 Translate(this Vector3 position, float x, float y, float z = 0)
    {
        return new Vector3(position.x + x, position.y + y, position.z + z);
    }

    // Embaralha a lista (Fisher-Yates) com o Random informado
    public static void Shuffle<T>(this IList<T> list, System.Random random)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = random.Next(i + 1);
            T item = list[i];
            list[i] = list[j];
            list[j] = item;
        }
    }

    // Embaralha a lista com o UnityEngine.Random
    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            T item = list[i];
            list[i] = list[j];
            list[j] = item;
        }
    }

    // Tempo com labels, ex: 75 -> "1m 15s", 40 -> "40s"; negativo leva o sinal
    public static string SecondsToTimeText(int seconds)
    {
        string sign = seconds < 0 ? "-" : "";
        seconds = Mathf.Abs(seconds);
        if (seconds < 60)
            return string.Format("{0}{1}s", sign, seconds);

        return string.Format("{0}{1}m {2:00}s", sign, seconds / 60, seconds % 60);
    }

    // Tempo sem labels, ex: 75 -> "01:15"
    public static string SecondsToTimeTextWithOutLabels(this int seconds)
    {
        string sign = seconds < 0 ? "-" : "";
        seconds = Mathf.Abs(seconds);
        return string.Format("{0}{1:00}:{2:00}", sign, seconds / 60, seconds % 60);
    }

    // Indica se o transform tem algum tween rodando
    public static bool IsTweening(this Transform transform)
    {
        return DOTween.IsTweening(transform);
    }
}
