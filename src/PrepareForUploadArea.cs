using UnityEngine;
using UnityEngine.UI;

public class PrepareForUploadArea : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }
}
