using UnityEngine;

/// <summary>
/// The player; other scripts reach it through _sharedInstance.
/// </summary>
public class PlayerController : MonoBehaviour
{
    public static PlayerController _sharedInstance;

    private void Awake()
    {
        _sharedInstance = GetComponent<PlayerController>();
    }
}
