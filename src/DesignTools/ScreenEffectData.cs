/*
 * Serializable data for designer-made screen effect sequences. Each sequence names a receiver
 * object and holds an ordered list of entries, and each entry gives an effect type, its length, a
 * wait after it, start and stop switches and an optional message.
 */
using UnityEngine;
using System.Collections.Generic;

namespace DesignTools
{
    [System.Serializable]
    public class ScreenEffectSequence
    {
        public string sequenceID;
        public GameObject messageReceiver;

        public List<ScreenEffectEntry> sequence;
    }

    [System.Serializable]
    public class ScreenEffectEntry
    {
        [HideInInspector]
        public string entryName;
        public ScreenEffectType type;
        public float length;
        public float waitTimeAfter;

        public bool startEffect;
        public bool stopEffect;
        
        // Leave empty for no message
        public string messageID;
    }
}
