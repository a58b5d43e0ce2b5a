/*
 * Drives the demo end screen. Start picks a localized title from the player's saved level, Buy
 * opens a store page in the browser, and MainMenu loads the mainmenu scene through LoadingScreen.
 */
namespace TWD.UI
{
    using I2.Loc;
    using TMPro;
    using UnityEngine;

    public class BuyNow : MonoBehaviour
    {
        public TextMeshProUGUI labelTitle;

        private void Start()
        {
            // A saved level of 0x11 (17) or higher shows the demoended text, and lower levels show
            // demoversion.
            if (Main.main.Player.SaveData.Level >= 0x11)
            {
                this.labelTitle.text = LocalizationManager.GetTranslation("demoended", true, 0, true, false, null, null);
            }
            else
            {
                this.labelTitle.text = LocalizationManager.GetTranslation("demoversion", true, 0, true, false, null, null);
            }
        }

        private void Update()
        {
        }

        public void Buy()
        {
            Application.OpenURL("http://www.store.example/shop-secrets-of-magic-3-happy-halloween");
        }

        public void MainMenu()
        {
            LoadingScreen.LoadLevel("mainmenu");
        }
    }
}
