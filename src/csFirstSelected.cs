/*
 * Clears the UI selection once, in the first Update after the component starts or is re-enabled.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class csFirstSelected : MonoBehaviour
{
    private bool _initialized;

    private void Start()
    {
        Initialize();
    }

    private void OnEnable()
    {
        Initialize();
    }

    public void Initialize()
    {
        _initialized = true;
    }

    void Update()
    {
        if(_initialized)
        {
            EventSystem.current.SetSelectedGameObject(null);
            // Resetting the flag limits the clear to one frame per enable.
            _initialized = false;
        }
    }
}
