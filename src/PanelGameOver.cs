/*
 * Shows the game-over message and offers a restart or a return to the map list, both counted for
 * ads.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PanelGameOver : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI txtGameOverMessage;

    public void Show(string message)
    {
        gameObject.SetActive(true);
        txtGameOverMessage.text = message;
    }

    public void Restart()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        // Ads are shown once the counter passes 3.
        Advertising.countSession++;
        if (Advertising.countSession > 3)
        {
            Advertising.ShowAds();
        }
    }

    public void LoadMaps()
    {
        SceneManager.LoadScene("Menu");
        MainMenu.startState = "Maps";
        Advertising.countSession++;
        if (Advertising.countSession > 3)
        {
            Advertising.ShowAds();
        }
    }
}
