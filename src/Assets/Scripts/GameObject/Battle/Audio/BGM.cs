/*
 * Plays battle music through a child CriAtomSource. SetBGM picks a cue from the BGMs list
 * according to the player's name. gameoverBGM and victoryBGM stop the current cue and start a
 * fixed one.
 */
using System.Collections.Generic;
using Cysharp.Threading.Tasks;
using UnityEngine;
using CriWare;

/*Dataの内容に合うように、BGMをPlayしたり、戦闘終了後にBGMを止めるメソッドを作成する*/
public class BGM : MonoBehaviour
{
    [SerializeField] private List<string> BGMs = new List<string>();
    
    /*主人公の情報を引数としてBGMを再生するメソッド*/
    public async UniTask SetBGM (Player player)
    {
        // The source is looked up on every call; only two player names map to cues, BGMs[0] at
        // volume 0.5 and BGMs[1] at 1, and any other name plays nothing.
        CriAtomSource source = GetComponentInChildren<CriAtomSource>();
        switch (player.name)
        {
            case "リファルス":
                Debug.Log(BGMs[0]);
                source.cueName = BGMs[0];
                source.volume = 0.5f;
                source.Play();
                break;
            case "ウィッカ":
                Debug.Log(BGMs[1]);
                source.cueName = BGMs[1];
                source.volume = 1f;
                source.Play();
                break;
        }
        
    }

    /*全滅した時の曲を再生するメソッド*/
    public async UniTask gameoverBGM()
    {
        CriAtomSource source = GetComponentInChildren<CriAtomSource>();
        // Stopping first ends the battle cue before the cue name is replaced and the new cue
        // starts.
        source.Stop();
        source.cueName = "gameover";
        source.volume = 1f;
        source.Play();
    }

    /*エリアボスを倒した時の曲を再生するメソッド*/
    public async UniTask victoryBGM()
    {
        CriAtomSource source = GetComponentInChildren<CriAtomSource>();
        source.Stop();
        source.cueName = "victory";
        source.volume = 0.2f;
        source.Play();
    }
}
