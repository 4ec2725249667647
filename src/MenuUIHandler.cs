/*
 * Menu buttons start scene 1 or quit. When the menu opens, any surviving GameSession is destroyed,
 * so a new run begins with fresh lives.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuUIHandler : MonoBehaviour
{
    private void Start()
    {
        GameSession session = FindAnyObjectByType<GameSession>();
        if (session != null)
        {
            Destroy(session.gameObject);
        }
    }
    
    public void StartNew()
    {
        SceneManager.LoadScene(1);
    }
    
    public void Exit()
    {
        Application.Quit();
    }
}
