/*
 * Closes a popup: releasing the mouse over this texture while parent is active hides parent and
 * toggles each Button-tagged GUITextureAnim.
 */
using UnityEngine;

public class BackButtonScript : MonoBehaviour
{
    public GameObject parent;

    // Update is called once per frame
    void LateUpdate()
    {
        if (guiTexture.HitTest(Input.mousePosition))
            if (parent.activeInHierarchy)
            {
                if (Input.GetMouseButtonUp(0))
                {
                    parent.SetActive(false);
                    // Parent is hidden first, so the tag search, which skips inactive objects,
                    // excludes its buttons.
                    GameObject[] buttons = GameObject.FindGameObjectsWithTag("Button");
                    foreach (GameObject item in buttons)
                    {
                        item.GetComponent<GUITextureAnim>().ChangeState();
                    }
                }
            }
    }
}
