/*
 * Attaches s_mainCamera to the main camera on Start and hands it the MainScreen reference.
 */
using UnityEngine;

public class s_scene2 : MonoBehaviour
{
    public GameObject MainScreen;

    public s_scene2()
    {
    }

    private void Start()
    {
        Camera.main.gameObject.AddComponent<s_mainCamera>();
        Camera.main.gameObject.GetComponent<s_mainCamera>().MainScreen = MainScreen;
    }
}
