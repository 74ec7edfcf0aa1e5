/*
 * Caches its own RectTransform in space when Start runs.
 */
using UnityEngine;
public class LastCardSpaceScript : MonoBehaviour
{
    public RectTransform space;

    void Start()
    {
        space = GetComponent<RectTransform>();
    }
}
