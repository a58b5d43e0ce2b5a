using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class formQuitGame : MonoBehaviour
{
    
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void QuitGame()
    {        
        // Ignored in the Unity editor.
        Application.Quit();
    }

    public void CloseQuitGame()
    {
        // Closes only this dialog, and the game keeps running.
        Dialogs.CloseDialog(GetComponent<Dialog>());
    }
}
