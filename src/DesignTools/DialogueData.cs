using UnityEngine;
using System.Collections.Generic;

namespace DesignTools
{
    /// <summary>
    /// Serializable lets these lists be edited and saved as Inspector fields.
    /// </summary>
    [System.Serializable]
    public class DialogueSequence
    {
        // This is just used to do organizationish stuff, so this entry in the list
        // has a name to show up as.
        public string sequenceID;
        // Will also need to know where a message goes if we are changing dialogue.
        public GameObject messageReceiver;
        public float startDelay;

        public List<DialogueEntry> sequence;
    }

    [System.Serializable]
    public class DialogueEntry
    {
        /// <summary>
        /// Gives the Inspector a multi-line text box.
        /// </summary>
        [Multiline]
        public string dialogueText;

        public TypedText typedText;

        // Leave empty for no message.
        public string messageID;
        public string soundID;

        public bool doScreenEffect;
        public ScreenEffectType screenEffect;

        // Object to activate when text is displayed
        public GameObject activateGameObject;
 
        public float typeSpeed;
        public float waitTime;

        /// <summary>
        /// The initializer applies to newly added entries. Entries already saved keep their stored
        /// value.
        /// </summary>
        public bool clearAfterWait = true;
    }
}
