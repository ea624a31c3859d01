/*
 * Runs the level-up screen. Showing it pauses the game and deals random upgrades onto the buttons.
 * Each upgrade applies a percentage change to a Player stat, then hides the screen and restores
 * the time scale. Player calls setActiveTrueLevelUpGameobject on each new level.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LevelUP : MonoBehaviour
{   
    [SerializeField] private List<Button> buttons = new List<Button>();
    [SerializeField] private List<TextMeshProUGUI> textMeshPros = new List<TextMeshProUGUI>();
    [SerializeField] private List<string> strings = new List<string>();
    [SerializeField] private int min = 5;
    [SerializeField] private int max = 8;

    [SerializeField] private GameObject player;
    [SerializeField] private GameObject levelUpGameobject;

    public List<Action> methods;

    void Start()
    {           
        setActiveFalseLevelUpGameobject();
    }

    public void IncreaseMovementSpeed(float increasePercent)
    {
        Player playerCode = player.GetComponent<Player>();
        float defaultValue = playerCode.moveSpeed;
        // A percent increase: a moveSpeed of 2.5 raised by 6 percent becomes 2.65.
        playerCode.moveSpeed = defaultValue + (increasePercent * defaultValue) / 100;
        setActiveFalseLevelUpGameobject();
    }

    public void IncreaseDamage(float increasePercent)
    {
        Player playerCode = player.GetComponent<Player>();
        float defaultValue = playerCode.playerDamage;
        playerCode.playerDamage = defaultValue + (increasePercent * defaultValue) / 100;
        setActiveFalseLevelUpGameobject();
    }

    public void IncreaseStanimaRetime(float increasePercent)
    {
        Player playerCode = player.GetComponent<Player>();
        float defaultValue = playerCode.stanimaReTime;
        // Subtracting shortens the stamina refill time, so a higher percent means faster
        // regeneration.
        playerCode.stanimaReTime = defaultValue - (increasePercent * defaultValue) / 100;
        setActiveFalseLevelUpGameobject();
    }

    public void IncreasePlayerMaxHealth(float increasePercent)
    {
        Player playerCode = player.GetComponent<Player>();
        float defaultValue = playerCode.playerMaxHealth;
        playerCode.playerMaxHealth = defaultValue + (increasePercent * defaultValue) / 100;
        setActiveFalseLevelUpGameobject();
    }

    public void setActiveFalseLevelUpGameobject()
    {
        levelUpGameobject.SetActive(false);
        Time.timeScale = 1f;
    }

    public void setActiveTrueLevelUpGameobject()
    {
        Time.timeScale = 0f;
        levelUpGameobject.SetActive(true);
        setLevelUpButtons(buttons);
    }

    public void setLevelUpButtons(List<Button> buttonList)
    {
        // stringleri kopyala
        List<string> uniqueStrings = new List<string>(strings);
        // Percentages come from integer Random.Range(min, max), which leaves out max, so the
        // defaults give 5, 6 or 7. Each draw happens inside its lambda, at click time.
        methods = new List<Action>
        {
           ()=> IncreaseMovementSpeed(getRandomNumber(min,max)),
           () => IncreaseDamage(getRandomNumber(min,max)),
           () => IncreaseStanimaRetime(getRandomNumber(min,max)),
           () => IncreasePlayerMaxHealth(getRandomNumber(min,max))
        };

        // kopya method kulanma
        foreach (var button in buttonList)
        {
            // The same index picks both the method and its label, and both are then removed, so no
            // two buttons get the same upgrade. The labels in strings must follow the order of
            // methods, and there can be at most four buttons.
            int randomNumber = getRandomNumber(0, methods.Count);

            // Methodu ata
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(methods[randomNumber].Invoke);
            // methodu sildik
            methods.RemoveAt(randomNumber);

            button.GetComponentInChildren<TextMeshProUGUI>().text = uniqueStrings[randomNumber];
            uniqueStrings.RemoveAt(randomNumber);

        }

    }

    // random number
    private int getRandomNumber(int min, int max)
    {
        return UnityEngine.Random.Range(min, max);
    }





}
