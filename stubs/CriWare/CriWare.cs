// Stand-in for CRI ADX2's Unity plug-in (CriWare): a sound source that holds its cue and volume.
// No sound is made.
using UnityEngine;

namespace CriWare
{
    public class CriAtomSource : Behaviour
    {
        public string cueName = "";
        public float volume = 1;
        /// <summary>
        /// Play and Stop do nothing in this stub; in CriWare they start and stop the cue.
        /// </summary>
        public void Play() { }
        public void Stop() { }
    }
}
