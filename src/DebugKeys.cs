/*
 * Debug controls that persist across scenes. They toggle kill mode and fast time in DebugSettings,
 * set the player's health to int.MaxValue, and reset scenes through SourceSceneAdder.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugKeys : MonoBehaviour
{

    [SerializeField] GameObject editor;
    [SerializeField] GameObject mobile;
    [SerializeField] Text editorText;

    [SerializeField] Text mobileKillModeText;
    [SerializeField] Text mobileFastModeText;

    void Start()
    {
        DontDestroyOnLoad(this);
        DebugSettings.Instance.killMode = false;
        DebugSettings.Instance.fastTimeMode = false;
        editor.SetActive(false);
    }

    void Update()
    {
        // A timeScale of 0 is left alone, so a pause is not undone; otherwise a multiplier of 3,
        // for example, runs the game at triple speed.
        if (Time.timeScale != 0)
            Time.timeScale = DebugSettings.Instance.fastTimeMode ? DebugSettings.Instance.fastTimeMultiplier : 1;
    }

    public void GodMode()
    {
        Character playerCharacter = Character.GetPlayer();
        if (playerCharacter)
            playerCharacter.CurrentHealth = int.MaxValue;


    }

    public void KillMode()
    {
        // The label is flipped by comparing its current text, so it matches the flag only if it
        // starts as "Enable Kill Mode" while killMode is false.
        mobileKillModeText.text = mobileKillModeText.text == "Enable Kill Mode" ? "Disable Kill Mode" : "Enable Kill Mode";
        DebugSettings.Instance.killMode = !DebugSettings.Instance.killMode;
    }

    public void FastMode()
    {
        mobileFastModeText.text =  mobileFastModeText.text == "Fast Time" ? "Normal Time" : "Fast Time";
        DebugSettings.Instance.fastTimeMode = !DebugSettings.Instance.fastTimeMode;
    }

    public void ResetScenes()
    {
        FindObjectOfType<SourceSceneAdder>().ResetScenes();
    }
}
