/*
 * Shows the damage number as a TextMeshPro label. The label starts hidden and is placed over a 3D
 * position converted to canvas coordinates.
 */
using TMPro;
using UnityEngine;

public class UIDamage : MonoBehaviour
{
    private TMP_Text tMP_Text;


    private void Awake()
    {

        tMP_Text = GetComponent<TMP_Text>();

        
        tMP_Text.enabled = false;
    }

    public void SetText(string text)
    {
        tMP_Text.text = text;
    }

    public void SetActive(bool active)
    {                        
        tMP_Text.enabled = active;
    }


    public void SetPosition(Actor actor, Team enemies, Vector3 myposition)
    {

        // The world point is converted to screen space and then into the parent RectTransform's
        // local space. The null camera assumes a screen-space overlay canvas.
        Vector2 resultPosition;
        // スクリーン座標をCanvasのローカル座標に変換
        RectTransformUtility.ScreenPointToLocalPointInRectangle(
            transform.parent as RectTransform
            , Camera.main.WorldToScreenPoint(myposition)
            , null
            , out resultPosition
        );
        // ローカル座標に微調整値を足す

        if(actor.battleStatus.Size < 4){

            resultPosition += new Vector2(-16f, 20f);
        }
        else{

            resultPosition += new Vector2(-24f, 30f);
        }

        
        // Canvasのローカル座標に変換した座標値をUIの座標にセット
        (transform as RectTransform).localPosition = resultPosition;

    }
}
