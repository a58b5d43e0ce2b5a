using UnityEngine;

public class formMenu : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    /// <summary>
    /// Opens the options dialog with a fade and no delay.
    /// </summary>
    private void Options() {
        Dialogs.ShowDialog(Main.main.formOptions, 0f, ShowDialogEffect.Fade, null);
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
