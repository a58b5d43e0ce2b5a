using UnityEngine;

// Esc e Enter apertados que nenhum dialogo tratou; valem so no frame em que foram apertados
public static class ReturnEscapeEvent
{
    static int EscapeFrame = -1;
    static int OkFrame = -1;

    public static bool EscapePressed
    {
        get { return EscapeFrame == Time.frameCount; }
        set { EscapeFrame = value ? Time.frameCount : -1; }
    }

    public static bool OkPressed
    {
        get { return OkFrame == Time.frameCount; }
        set { OkFrame = value ? Time.frameCount : -1; }
    }
}
