/*
 * Shows a highlight image, this object's first child's Image, while the button is selected and
 * hides it on deselect.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

internal class UISelectCharacter : MonoBehaviour, ISelectHandler, IDeselectHandler
{
    Image selectImage;

    void Start()
    {
        selectImage = transform.GetChild(0).GetComponent<Image>();
    }

    public void OnSelect(BaseEventData eventData)
    {
        // The null check covers select events that arrive before Start has cached the image.
        if (selectImage != null)
        {
            selectImage.enabled = true;
        }
    }

    public void OnDeselect(BaseEventData eventData)
    {
        if (selectImage != null)
        {
            selectImage.enabled = false;
        }
    }
}
