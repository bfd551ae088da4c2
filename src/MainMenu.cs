/*
 * Drives the main menu through Animator triggers that switch between the main page, the map list
 * and the shop. A static startState lets other scenes open the menu directly on a given page. A
 * static loading-panel action lets the static StartMap show this menu's loading panel before a map
 * scene loads.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenu : MonoBehaviour
{
    public enum State
    {
        main,
        menu
    }
    
    /// <summary>
    /// A non-empty value is used as an Animator trigger in Start and also skips the intro.
    /// </summary>
    public static string startState = string.Empty;
    
    [SerializeField] private GameObject panelChangeColorBlood;
    [SerializeField] private GameObject panelMain;
    [SerializeField] private GameObject panelLoading;
    [SerializeField] private Animator animator;
    [SerializeField] private AnimationsLauncher animationsLauncher;

    private int hashShop;
    private int hashMaps;
    private int hashShopToMaps;

    /// <summary>
    /// This action is bound in Start to this instance's panel, so StartMap needs a MainMenu that
    /// has already started.
    /// </summary>
    private static Action showLoadingPanel;
    private Dictionary<string, bool> valuesEnable;

    private void Start()
    {
        valuesEnable = HelperStateUI.valuesForMenu;

        hashShop = Animator.StringToHash("Shop");
        hashMaps = Animator.StringToHash("Maps");
        hashShopToMaps = Animator.StringToHash("Shop To Maps");

        if (startState != string.Empty)
        {
            ChangeState(startState);

            animationsLauncher.DisableIntro();
        }

        panelLoading.SetActive(false);

        // The panel is hidden first, and the action only shows it when a map is started.
        showLoadingPanel = () =>
        {
            panelLoading.SetActive(true);
        };
    }

    /// <summary>
    /// Из основного на Карты или Магазин
    /// </summary>
    /// <param name="state"></param>
    public void ChangeState (string state)
    {
        animator.SetTrigger(state);
        ManagerPanelMaps.MoveScroll(0);
    }

    /// <summary>
    /// Возвращает на определённый лист
    /// </summary>
    public void Back ()
    {
        // Back picks its trigger from the current state on layer 0: Shop goes back to Maps, and
        // Maps or the shop-to-maps transition goes to the menu.
        var currentInfoAnim = animator.GetCurrentAnimatorStateInfo(0);

        if (currentInfoAnim.shortNameHash == hashShop)
        {
            animator.SetTrigger("Shop->Maps");
            ManagerPanelMaps.MoveScroll(0);
        }
        else if (currentInfoAnim.shortNameHash == hashShopToMaps || 
            currentInfoAnim.shortNameHash == hashMaps)
        {
            animator.SetTrigger("Menu");
        }
    }

    public static void StartMap(string nameMap)
    {
        showLoadingPanel();
        SceneManager.LoadScene(nameMap);
    }

    public void OpenPanelChangeColorBlood()
    {
        Instantiate(panelChangeColorBlood, transform);
    }

    public void LoadEndless()
    {
        // If the endless map scene cannot be loaded, a log message is written instead of an
        // exception.
        try
        {
            SceneManager.LoadScene("Map Endless");
        }
        catch (Exception)
        {
            Debug.Log("Нет Карты");
        }
    }

    public void Quit()
    {
        Application.Quit();
    }
}
