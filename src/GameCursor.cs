/*
 * Moves a cursor image with particles along with the mouse across the UI canvas on desktop
 * platforms. It stays hidden after each scene change until the mouse moves horizontally.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GameCursor : MonoBehaviour
{
    public Image Image;
    public int LastScene = -1;

    Vector2 pos;

    void Start()
    {
        // On Android and iOS the whole object is switched off, so Update never runs there.
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
            gameObject.SetActive(false);
        Image.enabled = false;
    }

    void Update()
    {
        if (SceneManager.GetActiveScene().buildIndex != LastScene)
        {
            Image.enabled = false;
            GetComponentInChildren<ParticleSystem>().Stop();
            LastScene = SceneManager.GetActiveScene().buildIndex;
        }

        if (Input.GetAxis("Mouse X") != 0)
        {
            // Particles are restarted only when the image goes from hidden to shown, not on every
            // frame of movement.
            if (!Image.enabled)
                GetComponentInChildren<ParticleSystem>().Play();
            Image.enabled = true;
        }

        // The mouse's screen point is converted into a local point of the canvas and then back
        // into world space, so the cursor follows the canvas's camera.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(Main.main.Canvas.transform as RectTransform, Input.mousePosition, Main.main.Canvas.worldCamera, out pos);
        transform.position = GameUtils.Translate(Main.main.Canvas.transform.TransformPoint(pos), 0, 0, -100);
    }
}
