/*
 * Per-chapter asset pairing an index with its title fragment, background sprite and main music
 * clip.
 */
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "_info", menuName = "Data/Chapter Infos")]

public class ChapterInfos : ScriptableObject
{
    public int chapterIndex;
    public DialogueFragment   chapterName;
    public Sprite chapterBackground;
    public AudioClip mainMusic;
}
