/*
 * Generic singleton base: instance returns the cached component, else the first object of type T
 * found in the scene, else a new GameObject named after T that carries a fresh T. destroy removes
 * the cached object and clears the cache, so the next access searches or creates again.
 */
using UnityEngine;

public abstract class SingleObject<T> : MonoBehaviour where T : SingleObject<T>
    {
        private static T _instance = null;      //static instance

        public static T instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType(typeof(T)) as T;
                    if (_instance == null)
                    {
                        _instance = new GameObject(typeof(T).ToString(), typeof(T)).GetComponent<T>();
                    }
                }
                return _instance;
            }
        }

        public static bool isInstance()
        {
            return (_instance == null) ? false : true;
        }

        public static void destroy()
        {
            if (isInstance())
            {
                Destroy(_instance.gameObject);
            }
            _instance = null;
        }
    }
