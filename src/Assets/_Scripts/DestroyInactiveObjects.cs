/*
 * On Awake, immediately destroys each root object of the active scene whose own active flag is
 * off; objects that are inactive only because a parent is inactive are not roots, so they are left
 * alone.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class DestroyInactiveObjects : MonoBehaviour
{
    private void Awake()
    {
        GameObject[] rootObjects = SceneManager.GetActiveScene().GetRootGameObjects();
        for (int i = 0; i < rootObjects.Length; i++)
        {
            if (!rootObjects[i].activeSelf)
            {
                if (rootObjects[i].transform.parent == null)
                {
                    DestroyImmediate(rootObjects[i]);
                }
            }
        }
    }
}
