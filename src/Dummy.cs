using UnityEngine;

/// <summary>
/// Component whose Start and Update are empty; attaching it adds no behaviour.
/// </summary>
public class Dummy : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
