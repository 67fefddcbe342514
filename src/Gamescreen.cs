/*
 * Activates the end panel it holds; endpanel must be set first.
 */
using UnityEngine;

public class Gamescreen : MonoBehaviour
{
    public GameObject endpanel;

    public void endscreen()
    {
        endpanel.SetActive(true);
    }
}
