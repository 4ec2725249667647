/*
 * Keeps lives and the key display across scene loads as one persistent object. Awake removes
 * duplicates and keeps the first instance alive between scenes. ProcessPlayerDeath either spends a
 * life and reloads the current scene or, with no lives left, plays the game over clip and returns
 * to scene 0. Each frame the key text is refreshed from the KeyCollect in the current scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

public class GameSession : MonoBehaviour
{
    [SerializeField] private KeyCollect player;
    [SerializeField] private int playerLives = 3;
    [SerializeField] private TextMeshProUGUI livesText;
    [SerializeField] private TextMeshProUGUI keysText;
    [SerializeField] private AudioClip gameOver;

    public static GameSession Instance{get; private set;}

    private void Awake()
    {
        // A copy placed in a reloaded scene meets the surviving instance here and removes itself,
        // so the lives count carries over.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        
        Application.targetFrameRate = -1;
    }

    private void Start()
    {
        livesText.text = playerLives.ToString();
    }

    private void Update()
    {
        UpdateKey();
    }

    public void ProcessPlayerDeath()
    {
        // With playerLives at 3, the first three deaths reload the level; the fourth death, at 0,
        // triggers game over.
        if(playerLives > 0)
        TakeLife();
        else StartCoroutine(GameOverSequenceCoroutine());
    }

    private void TakeLife()
    {
        playerLives--;
        FindFirstObjectByType<ScenePersist>().ResetScenePersist();
        
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        
        livesText.text = playerLives.ToString();
    }

    private void UpdateKey()
    {
        if(keysText == null) return;

        int sceneIndex = SceneManager.GetActiveScene().buildIndex;
        // Build index 1 hides the key display; every other scene shows it.
        if(sceneIndex == 1)
        {
            keysText.gameObject.SetActive(false);
            return;
        }

        keysText.gameObject.SetActive(true);

        // The cached reference is lost with each scene load, so it is looked up again whenever it
        // is null.
        if(player == null)
        player = FindFirstObjectByType<KeyCollect>();
        
        if(player != null)
        {
        // The fixed total of 4 matches the count that KeyCollect checks for the win.
        keysText.text = player.GetKeyCounter() + "/" + 4;
        }
    }

    private IEnumerator GameOverSequenceCoroutine()
    {
        AudioSource.PlayClipAtPoint(gameOver, Camera.main.transform.position);

        yield return new WaitForSecondsRealtime(gameOver.length);
        ResetGameSession();
    }

    private void ResetGameSession()
    {
        FindFirstObjectByType<ScenePersist>().ResetScenePersist();
        // Scene 0 is loaded and this object destroyed, so a later session starts with full lives.
        SceneManager.LoadScene(0); 
        Destroy(gameObject);
    }
}
