/*
 * Lists chapter assets and exposes one loaded copy of itself through a lazily found static
 * accessor.
 */
using System.Collections.Generic;
using UnityEngine;
using Sirenix.OdinInspector;

[CreateAssetMenu(fileName = "allChaptersInfos", menuName = "Data/All Chapters Infos")]

public class AllChapterInfos : ScriptableObject
{
    private static AllChapterInfos instance;

    public List<ChapterInfos> chapterList;

    public static AllChapterInfos Instance
    {
        get
        {   
            if (!instance)
            {
                AllChapterInfos[] results = Resources.FindObjectsOfTypeAll<AllChapterInfos>();
                // With several loaded copies the first found wins; with none it returns null and
                // searches again on the next call.
                instance = results.Length > 0 ? results[0] : null;
            }
            return instance;
        }
    }
}
