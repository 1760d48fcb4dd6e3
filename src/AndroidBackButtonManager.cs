/*
 * Keeps a stack of back-button handlers and, on each Escape press while enabled, calls the most
 * recently added one. Handlers are removed by delegate equality, and Awake publishes this
 * component through the static field.
 */
using System.Collections.Generic;
using UnityEngine;

public class AndroidBackButtonManager : MonoBehaviour
{
    public static AndroidBackButtonManager _sharedInstance;
    public delegate void VoidCallback();

    private List<VoidCallback> _backButtonEventList = new List<VoidCallback> ();

    public bool _isEnabled = true;

    private void Awake()
    {
        _sharedInstance = GetComponent<AndroidBackButtonManager>();
    }

    public void SetBackButtonEvent(VoidCallback backButtonEvent)
    {
        _backButtonEventList.Add(backButtonEvent);
    }

    public void RemoveBackButtonEvent(VoidCallback backButtonEvent)
    {
        Debug.Log(backButtonEvent);
        _backButtonEventList.Remove(backButtonEvent);
    }

    public void ClearBackButtonEvent()
    {
        _backButtonEventList.Clear();
    }

    void Update()
    {
        if(_isEnabled && Input.GetKeyDown(KeyCode.Escape) && _backButtonEventList.Count > 0)
        {
            VoidCallback eventCallback = _backButtonEventList[_backButtonEventList.Count - 1];

            // The bottom handler is never popped, so with one entry left every Escape press calls
            // it again.
            if(_backButtonEventList.Count > 1)
            {
                _backButtonEventList.RemoveAt(_backButtonEventList.Count - 1);
            }

            eventCallback();
        }
    }
}
