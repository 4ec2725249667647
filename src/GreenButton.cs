/*
 * Reveals the green button once every listed jelly enemy is gone. Start copies the array into the
 * list, and each Update prunes destroyed entries; when the list is empty the button is activated
 * once. An empty array activates it on the first frame.
 */
using System.Collections.Generic;
using UnityEngine;

public class GreenButton : MonoBehaviour
{
    [SerializeField] private GameObject greenButton;
    [SerializeField] private GameObject[] jellyEnemy;
    [SerializeField] private List<GameObject> jelly = new List<GameObject>();
    [SerializeField] private bool hasBeenActivated;

    private void Start()
    {
        jelly.AddRange(jellyEnemy);
    }

    private void Update()
    {
        if (hasBeenActivated) return;

        // Destroyed Unity objects compare equal to null, so this drops enemies that have been
        // killed.
        jelly.RemoveAll(item => item == null);

        if (jelly.Count == 0)
        {
            greenButton.gameObject.SetActive(true);
            hasBeenActivated = true;
        }
    }
}
