using UnityEngine;

/// <summary>
/// Loading overlay. The child is hidden on Start and shown or hidden locally or through RPC.
/// </summary>
public class LoadingScript : MonoBehaviour
{
    public GameObject child;

    void Start()
    {
        child.SetActive(false);
    }


    /// <summary>
    /// Shows the loading screen.
    /// </summary>
    [RPC]
    public void ShowLoadingScreen()
    {
        child.SetActive(true);
    }

    /// <summary>
    /// Hides the loading screen.
    /// </summary>
    [RPC]
    public void HideLoadingScreen()
    {
        child.SetActive(false);
    }
}
