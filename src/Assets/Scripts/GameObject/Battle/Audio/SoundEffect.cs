/*
 * Plays named sound effects. callSE looks up the clip by name in the inspector-filled
 * soundEffectList. It then routes the clip to one of two child AudioSources, sets a volume chosen
 * by name and plays it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Audio;
using Cysharp.Threading.Tasks;

/*SE用*/
public class SoundEffect : MonoBehaviour
{
    /// <summary>
    /// One name-to-clip entry, marked Serializable so the list can be filled in the inspector.
    /// </summary>
    [Serializable]
    public class SoundDictionary
    {
        public AudioClip clip;
        public string soundName;
    }

    [SerializeField] private List<SoundDictionary> soundEffectList;

    /*呼び出されるたびaudiosourceを変えるメソッド*/
    public void callSE(string SEname)
    {
        var SE = GetsoundEffect(SEname);
        AudioSource audioSource = null;
        // The focus sound and any unlisted name go to child 0, while the enemy-death and damage
        // sounds go to child 1; assigning a new clip and calling Play restarts that child's
        // source, so two sounds on the same child do not overlap.
        switch (SEname)
        {
            case "フォーカスタイムライン":
                audioSource = this.transform.GetChild(0).gameObject.GetComponent<AudioSource>();
                audioSource.clip = SE;
                audioSource.volume = 0.35f;
                break;
            case "敵死亡":
                audioSource = this.transform.GetChild(1).gameObject.GetComponent<AudioSource>();
                audioSource.clip = SE;
                audioSource.volume = 0.5f;
                break;
            case "ダメージ":
                audioSource = this.transform.GetChild(1).gameObject.GetComponent<AudioSource>();
                audioSource.clip = SE;
                audioSource.volume = 0.1f;
                break;
            default:
                audioSource = this.transform.GetChild(0).gameObject.GetComponent<AudioSource>();
                audioSource.clip = SE;
                audioSource.volume = 0.2f;
                break;
        }
        audioSource.Play();
    }

    public AudioClip GetsoundEffect(string a)
    {
        // The first entry with a matching name wins, and an unknown name returns null, which
        // callSE then assigns as the clip.
        foreach (SoundDictionary data in soundEffectList)
        {
            if (data.soundName == a)
            {
                return data.clip;
            }
        }
        return null;
    }


}
