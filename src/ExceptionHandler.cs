using UnityEngine;

public class ExceptionHandler : MonoBehaviour
{
    //quick and practical class in support of debugging

    public bool isException = false;

    public string output = string.Empty;
    public string stack = string.Empty;


    void OnEnable()
    {
        // Hooked in OnEnable and unhooked in OnDisable so a disabled or destroyed handler no
        // longer receives log callbacks.
        Application.logMessageReceived += HandleLog;
    }
    void OnDisable()
    {
        Application.logMessageReceived -= HandleLog;
    }


    private void HandleLog(string logString, string stackTrace, LogType type)
    {
        // Output and stack always hold the latest message of any type, while the flag tracks only
        // whether that latest one was an exception.
        output = logString;
        stack = stackTrace;

        //we only care about the errors, if we need any logs, we can get them on the Unity console
        if (type == LogType.Exception)
            isException = true;
        else
            isException = false;
    }
}
