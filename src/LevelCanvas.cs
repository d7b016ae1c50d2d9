/*
 * Component whose Start and Update methods are empty, so it has no behaviour.
 */
using UnityEngine;

public class LevelCanvas : MonoBehaviour
{
    void Start()
    {
    }

    void Update()
    {
    }
}
