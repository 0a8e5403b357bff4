/*
 * Shows the heal number as a TextMeshPro label, placed by fixed coordinates rather than by 3D
 * position.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class UIHeal : MonoBehaviour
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


    public void SetPosition(Actor actor, Team enemies)
    {
        RectTransform rectTransform = GetComponent<RectTransform>();


        // Enemies are spread 200 units apart around their slot index: index 0 gives x = -400,
        // index 2 gives 0 and index 4 gives 400. An actor missing from the active list gets index
        // -1, which gives x = -600. Anyone else uses the fixed spot (-400, -100).
        if(enemies.isMember(actor)){

            List<Actor> actors = enemies.getActiveMember();

            int index = actors.IndexOf(actor);

            rectTransform.localPosition = new Vector3((index - 2) * 200, 300, 0);
        }
        else{
            rectTransform.localPosition = new Vector3(-400, -100, 0);

        }

    }
}
