/*
 * Shows a debug label listing tags that any code can add, remove or replace through static calls.
 * Changes rebuild a shared message string and set a flag, and the instance's Update copies the
 * message to the label. In non-debug builds the object deactivates itself in Start.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Dalledex.UI
{
    public class UIDiagnosis : MonoBehaviour
    {
        /// <summary>
        /// Static state shared by every instance and by every static caller.
        /// </summary>
        static HashSet<string> _tags = new HashSet<string>();
        static string _message = string.Empty;
        static bool _messageUpdated = false;

        [SerializeField]
        private UILabel _label;

        protected void Start()
        {
            if (!Debug.isDebugBuild)
            {
                gameObject.SetActive(false);
                return;
            }

            // Resets the message to the label's current text, so tags added before this point show
            // only after the next change.
            _message = _label.text;
            _messageUpdated = false;
        }

        protected void Update()
        {
            if (_messageUpdated)
            {
                _label.text = _message;
                _messageUpdated = false;
            }
        }

        public static void Add(string tag)
        {
            if (_tags.Contains(tag))
            {
                Debug.LogWarning("Tag already exists: " + tag);
                return;
            }

            _tags.Add(tag);
            UpdateMessage();
        }

        public static void Remove(string tag)
        {
            if (!_tags.Contains(tag))
            {
                Debug.LogWarning("Tag not found: " + tag);
                return;
            }

            _tags.Remove(tag);
            UpdateMessage();
        }

        /// <summary>
        /// Each half of the swap works on its own: a missing old tag or an existing new tag is
        /// logged, the other half still runs, and the message is always rebuilt.
        /// </summary>
        public static void Replace(string oldTag, string newTag)
        {
            if (!_tags.Contains(oldTag))
            {
                Debug.LogWarning("Tag not found: " + oldTag);
            }
            else
            {
                _tags.Remove(oldTag);
            }

            if (_tags.Contains(newTag))
            {
                Debug.LogWarning("Tag already exists: " + newTag);
            }
            else
            {
                _tags.Add(newTag);
            }

            UpdateMessage();
        }

        private static void UpdateMessage()
        {
            string[] tags = new string[_tags.Count];
            _tags.CopyTo(tags);
            // HashSet gives no ordering guarantee, so the tag order in the label is unspecified.
            _message = String.Join(" + ", tags);
            _messageUpdated = true;
        }
    }
}
