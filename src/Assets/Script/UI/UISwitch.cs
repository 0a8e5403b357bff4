/*
 * Shows or hides the SelectAction category panel, found by its hierarchy path at start.
 * categorySwitch flips the panel and the isVisible tracker together.
 */
using UnityEngine;

public class UISwitch : MonoBehaviour
{
    //Category
    private GameObject category;

    //表示判定
    private bool isVisible = true;


    // Start is called before the first frame update
    void Start()
    {
        category = GameObject.Find("UI/SelectAction/Category");
    }

    private void categorySwitch()
    {
        if (isVisible)
        {
            category.SetActive(false);
            isVisible = !isVisible;
        }
        else
        {
            category.SetActive(true);
            isVisible = !isVisible;
        }
    }
}
