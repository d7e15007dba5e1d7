/*
 * Loads each scene named in m_MergeScene additively on top of the scene already loaded, except
 * that scene itself. A static flag, never reset, makes only the first instance do this. Later
 * copies destroy themselves, so scenes are not merged twice.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneManager : Singleton<SceneManager>
{
    [SerializeField]
    private List<string> m_MergeScene = new List<string>();

    // シングルトン判定
    private static bool m_Semaphore = false;

    private void Awake()
    {
        if( m_Semaphore )
        {
            Destroy(this.gameObject);
            return;
        }
        m_Semaphore = true;

        string sceneName = Application.loadedLevelName;

        foreach (var scene in m_MergeScene)
        {
            if( scene == sceneName ){ continue; }
            Application.LoadLevelAdditive(scene);
        }
    }
}
