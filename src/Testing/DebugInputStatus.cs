/*
 * Start only logs an error pointing to InputProvider; this code never writes the public input
 * fields.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Testing
{
    [RequireComponent(typeof(Text))]
    public class DebugInputStatus : MonoBehaviour
    {
        public Text text;
        public bool debugLog;
        public Vector2 move;
        public Vector2 look;
        public int fire1;
        public int jump;

        // Use this for initialization
        private void Start ()
        {
            Debug.LogError("Obsolete: use InputProvider instead!");
        }
    }
}
