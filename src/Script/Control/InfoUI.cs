/*
 * Sets an HP display to the fraction hp/max: the player's bar as its Image fill, an enemy's as its
 * mask's x scale. For example, 30 of 120 HP gives 0.25.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InfoUI : MonoBehaviour
{
    public TMP_Text SpUIText;

    /*プレイヤーのHPバー*/
    public void ChangeUIHPBar(Image bar, int max, int hp, bool firsttask)
    {
        bar.fillAmount = (float)hp / max;
    }

    /*敵のHPバー(マスクの横幅)*/
    public void ChangeHPBar(Transform mask, int max, int hp)
    {
        mask.localScale = new Vector3((float)hp / max, 1, 1);
    }
}
