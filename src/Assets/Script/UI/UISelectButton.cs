/*
 * Shows a selection marker, the button's second child Image, while the button is selected, and
 * plays a sound effect through the BGM object on each selection. Start must run before the first
 * selection, since it caches the Image.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class UISelectButton : MonoBehaviour, ISelectHandler, IDeselectHandler
{
	Image selectImage;

	void Start()
	{
		// GameObjectとImageはボタン配下の子オブジェクトで、ボタンと同じくプレハブ化してあります
		selectImage = transform.GetChild(1).GetComponent<Image>();
	}

	// 選択状態になった時
	public void OnSelect(BaseEventData eventData)
	{
        GameObject.Find("BGM").GetComponent<SoundEffect>().callSE("選択移動");
		selectImage.enabled = true;
	}

	// 非選択状態になった時
	public void OnDeselect(BaseEventData eventData)
	{
		selectImage.enabled = false;
	}
}
