/*
 * Generic base that gives a component type T a single static instance. The getter finds or creates
 * it on demand, and Awake keeps the first instance and destroys the GameObject of any later
 * duplicate.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : Component
{
    private static T instance;

    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<T>();
                if (instance == null)
                {
                    instance = new GameObject().AddComponent<T>();
                }
            }
            return instance;
        }
    }

    private void Awake()
    {
        gameObject.name = GetComponentName();

        if (instance == null)
        {
            instance = this as T;
        }
        else
        {
            Destroy(gameObject);
        }
    }

    string GetComponentName()
    {
        string s = this.ToString();
        // Component.ToString gives "objectName (TypeName)". For "Menu (InAppShopController)" this
        // returns "InAppShopController".
        int start = s.IndexOf("(") + 1;
        int end = s.IndexOf(")", start);
        return s.Substring(start, end - start);
    }
}
