/*
 * Loads the scene named in m_nextSceneName, which can also be triggered from the inspector context
 * menu, or quits the application.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneDirector : MonoBehaviour
{
    [SerializeField]
    private string m_nextSceneName;

    [ContextMenu("NextScene")]
    public void NextScene()
    {
        // An empty or null name makes NextScene do nothing.
        if (!string.IsNullOrEmpty(m_nextSceneName))
        {
            SceneManager.LoadScene(m_nextSceneName);
        }
    }

    public void QuitApp()
    {
        // Unity ignores Application.Quit in the editor.
        Application.Quit();
    }
}
