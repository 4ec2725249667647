using UnityEngine;

public class ScenePersist : MonoBehaviour
{
    private void Awake()
    {
        // Kept across loads until a reload asks for the level to restart fresh.
        DontDestroyOnLoad(gameObject);
    }

    public void ResetScenePersist()
    {
        Destroy(gameObject);
    }
}
